/*
 * Builds monster models through one load adapter instead of per-part adapters. The constructor
 * creates the queue and the path-direct build information, which CpModelBuilder leaves to
 * subclasses. Each accepted RequestReload enqueues that adapter and runs the queue. On success the
 * shaders are re-attached and the model is hidden before the listener is notified.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// モンスターモデルビルダー.
	/// 
	/// 引数に指定した情報を元に、モンスターモデルを構築するビルダークラス
	/// </summary>
	public class CpMonsterModelBuilder : CpModelBuilder
	{
		private CpModel monster_model_;
		private CpMonsterModelBuilderAdapter_LoadModel adapter_model_;

		public CpMonsterModelBuilder(CpMasterData master_data, CpModelManager model_manager, string name, string root_bone, int idx = -1, RuntimeAnimatorController controller = null, float scale_rate = 1.0f) :
		base(master_data, model_manager, name, root_bone, idx, controller, scale_rate)
		{
			master_data_ = master_data;
			model_manager_ = model_manager;
			is_requesting_ = false;
			builder_index_ = idx;
			monster_model_ = null;

			request_queue_ = new Queue<CpCharacterModelBuilderAdapter>(CpModelBuilder.kDefaultQueueSize);

			// ビルド情報
			building_information_ = new CpModelBuildingInfomationPathDirect();
			building_information_.ScaleRate = scale_rate;

			// モンスターモデルアダプター
			adapter_model_ = new CpMonsterModelBuilderAdapter_LoadModel(this);
		}

		/// <summary>
		/// モデルの再構築を要求する。
		///
		/// </summary>
		/// <param name="build_info">モデルの構成情報</param>
		/// <param name="user_data">任意のユーザーデータ</param>
		/// <param name="listener">モデルビルド完了時に呼ばれるリスナー</param>
		public override bool RequestReload(CpModelBuildingInfomation build_info, object user_data = null, ICpCharacterModelBuilderListener listener = null)
		{
			return RequestReloadImpl_(build_info, user_data, listener);
		}

		protected override bool RequestReloadImpl_(CpModelBuildingInfomation build_info, object user_data = null, ICpCharacterModelBuilderListener listener = null)
		{
			// 要求中はリクエスト受付拒否
			if (is_requesting_ || null == character_) {
				return false;
			}

			user_data_ = user_data;
			listener_ = listener;

			// Enqueued on every accepted request, so each build runs the load adapter once;
			// ExecuteImpl drains the queue between builds.
			request_queue_.Enqueue(adapter_model_);

			// 差分をコピーする(全要素切り替えるもの以外は選択肢として切り替えないようになっているはず)
			building_information_.Import(build_info);

			is_requesting_ = true;
			ExecuteImpl();

			return true;
		}

		/// <summary>
		/// Runs only on success: the caller receives the model hidden and with shaders re-attached,
		/// and must make it visible itself. OnFailed is not overridden, so a failed load skips both
		/// steps.
		/// </summary>
		public override void OnComplete_CharacterModelBuilderAdapter(object user_data)
		{
			CpChopinGameUtility.ReAttachShaderForRendererAll(Character.gameObject, false);
			Visible = false;
			base.OnComplete_CharacterModelBuilderAdapter(user_data);
		}

		public CpModel MonsterModel
		{
			set
			{
				monster_model_ = value;
			}
			get { return monster_model_; }
		}

		public CpModelBuildingInfomationPathDirect BuildInfo
		{
			get { return building_information_ as CpModelBuildingInfomationPathDirect; }
		}

		/// <summary>
		/// Replaces the adapter that later requests enqueue.
		/// </summary>
		public CpMonsterModelBuilderAdapter_LoadModel AdapterModel
		{
			set
			{
				adapter_model_ = value;
			}
		}

	}
}
