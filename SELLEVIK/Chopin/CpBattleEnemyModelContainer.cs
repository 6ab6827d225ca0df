/*
 * Loads enemy models asynchronously and lends them out during battle. Load creates one
 * EnemyModelLoader per table entry and counts it; the loader asks CpModelManager for the prefab
 * and, on success, wraps the instance in a CpEnemyCharacter and calls back. LoadCallBack moves the
 * result into model_list_ under this object's transform and raises OnCompleteLoadAll once the
 * counter drops to zero. Parentage marks availability: RentModel detaches a matching model and
 * ReturnModel reattaches it. Init must run before Load so the loaders receive a model manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
	public class CpBattleEnemyModelContainer : MonoBehaviour
	{
		/// <summary>
		/// モデル格納データ
		/// </summary>
		public class ModelData
		{
			/// <summary> キャラクタークラス </summary>
			public CpCharacter model_;
			/// <summary> モデルID </summary>
			public int model_id_ = -1;
			/// <summary> ファイルパス </summary>
			public string uri_ = string.Empty;

			public ModelData()
			{
			}

			/// <summary>
			/// 解放処理
			/// </summary>
			public void Final(CpModelManager model_manager)
			{
				// Destroys the character object and unloads its asset by the stored uri; each step
				// is skipped when its target is null.
				model_id_ = -1;
				if (null != model_)
				{
					Destroy(model_.gameObject);
				}
				if (null != model_manager)
				{
					model_manager.Unload(uri_);
				}
			}
		}

		/// <summary>
		/// モデルローダークラス
		/// </summary>
		protected class EnemyModelLoader : ICpModelManagerListener
		{
			/// <summary> アニメーター取得半径 </summary>
			private const float kRadius = 1f;

			/// <summary> キャラクター情報 </summary>
			public CpEnemyCharacter character_;
			/// <summary> アニメーション </summary>
			public RuntimeAnimatorController animater_;
			/// <summary> モデルID </summary>
			public int model_id_ = -1;
			/// <summary> ファイルパス </summary>
			public string uri_ = string.Empty;
			/// <summary> 破棄用にマネージャーのキャッシュ </summary>
			private CpModelManager manager_;
			/// <summary> 例外コールバックキャッシュ </summary>
			private System.Action<int> exception_callback_;

			/// <summary>
			/// モデル生成時に呼ばれるコールバック
			/// </summary>
			public event System.Action<EnemyModelLoader> OnCreateCompleted;

			/// <summary>
			/// モデルロード失敗時に呼ばれるコールバック
			/// </summary>
			public event System.Action<EnemyModelLoader> OnLoadFailed;

			public void SetExceptionCallBack(System.Action<int> function)
			{
				exception_callback_ = function;
			}

			/// <summary>
			/// 解放処理
			/// </summary>
			public void Final()
			{
				// Clearing the events and manager_ makes any later success callback take the
				// failure path in OnModelLoadSuccess.
				character_ = null;
				animater_ = null;
				model_id_ = -1;
				OnCreateCompleted = null;
				OnLoadFailed = null;
				manager_ = null;
			}

			/// <summary>
			/// モデルを読み込む
			/// </summary>
			public void LoadModel(ModelEnemyTable.ModelEnemyData info, CpModelManager manager)
			{
				manager_ = manager;

				// A loader that already holds a character ignores further requests, although
				// manager_ is still replaced above.
				if (null != character_)
				{
					return;
				}
				model_id_ = info.ModelId;

				// The "bundle/prefab" string is passed both as the uri and as user data, and comes
				// back as user_data to be stored in uri_.
				string uri = string.Format("{0}/{1}", info.AssetBundleName, info.PrefabName);
				manager_.Load(uri, this, uri);
			}

			/// <summary>
			/// モデルロード成功時のコールバック
			/// </summary>
			public void OnModelLoadSuccess(string model_name, object user_data)
			{
				// manager_ is null only after Final, so a load that finishes after the loader was
				// released is reported as a failure, which throws.
				if (null == manager_)
				{
					OnModelLoadFailed(null, "Enemy Model : " + model_name + " EnemyModelLoader : finaled.");
					return;
				}
				var model = manager_.Create(model_name);
				if (null == model)
				{
					OnModelLoadFailed(null, "Enemy Model : " + model_name + " CpModelManager:Create() can't create.");
					return;
				}

				var cp_model = model.GetComponent<CpModel>();
				if (null == cp_model)
				{
					// The instance has no CpModel, so its asset is unloaded and the instance
					// destroyed before the failure is reported.
					manager_.Unload(model_name);
					Destroy(model);
					OnModelLoadFailed(null, "Enemy Model : " + model_name + " has no CpModel.");
					return;
				}
				character_ = CpEnemyCharacter.Create(cp_model);
				if (character_.gameObject.GetComponent<CpGalsalorTween>() == null)
				{
					character_.gameObject.AddComponent<CpGalsalorTween>();
				}
				CpChopinGameUtility.ReAttachShaderForRendererAll(character_.gameObject, false);
				uri_ = user_data as string;
				if (null != OnCreateCompleted)
				{
					OnCreateCompleted(this);
				}
			}

			/// <summary>
			/// モデルロード失敗時のコールバック
			/// </summary>
			public void OnModelLoadFailed(CpResourceURI uri, object user_data)
			{
				// OnLoadFailed subscribers run before the exception is raised, because
				// LoadFaildException always ends in a throw.
				if (null != OnLoadFailed)
				{
					OnLoadFailed(this);
				}
				LoadFaildException(uri, user_data);
			}

			/// <summary>
			/// ロード失敗例外生成
			/// </summary>
			private void LoadFaildException(CpResourceURI uri, object user_data)
			{
				string message = "【CpBattleEnemyModelContainer】\n";
				if (null != uri)
				{
					message += string.Format("EnemyModel load error PackageName : {0} / Location : {1} / FileName : {2}\n",
						uri.PackageName, uri.Location, uri.FileName);
				}
				if (null != user_data)
				{
					message += string.Format("{0}\n", user_data.ToString());
				}
				if (null != exception_callback_)
				{
					// The error code goes to the callback first, and only then does
					// CpBattleException carry the built message out.
					exception_callback_((int)CpBattleSceneFsm.ExceptionCode.ENEMY_MODEL_LOAD_FAILED);
				}
				throw new CpBattleException(message);
			}

			/// <summary>
			/// アタッチされているシェーダーを作り直す
			/// </summary>
			protected virtual void ReAttachShader(GameObject model)
			{
				 CpChopinGameUtility.ReAttachShaderForRendererAll(model, false);
			}
		}

		/// <summary> カウント </summary>
		protected int count_;
		/// <summary> モデル格納リスト </summary>
		protected List<ModelData> model_list_ = new List<ModelData>();
		/// <summary> 敵モデルの読みこみをするインスタンスのリスト </summary>
		protected List<EnemyModelLoader> loader_list_ = new List<EnemyModelLoader>();
		/// <summary> モデルマネージャーキャッシュ </summary>
		protected CpModelManager model_manager_;

		/// <summary>
		/// モデルリスト
		/// </summary>
		public List<ModelData> ModelList { get { return model_list_; } }

		/// <summary>
		/// すべてのモデルがロードされたときに呼ばれるコールバック
		/// </summary>
		public event Action<CpBattleEnemyModelContainer> OnCompleteLoadAll;

		/// <summary>
		/// 初期化処理
		/// </summary>
		public void Init()
		{
			if (null == model_manager_)
			{
				model_manager_ = FindObjectOfType<CpModelManager>();
			}
		}

		/// <summary>
		///	モデルを読み込む
		/// </summary>
		public virtual void Load(ModelEnemyTable.ModelEnemyData info)
		{
			var loader = new EnemyModelLoader();
			if (null != loader)
			{
				loader_list_.Add(loader);
				loader.OnCreateCompleted += LoadCallBack;
				loader.LoadModel(info, model_manager_);
				// The counter is raised after LoadModel returns; e.g. three Load calls leave
				// count_ at 3 and the third LoadCallBack brings it to 0.
				++count_;
			}
		}

		/// <summary>
		///	読み込みコールバック
		/// </summary>
		protected void LoadCallBack(EnemyModelLoader loader)
		{
			ModelData model_data = new ModelData();
			model_data.model_id_ = loader.model_id_;
			model_data.model_ = loader.character_;
			// Parenting the character under the container is what marks it as available to
			// RentModel.
			model_data.model_.transform.parent = transform;
			model_data.uri_ = loader.uri_;
			model_list_.Add(model_data);
			loader.OnCreateCompleted -= LoadCallBack;
			// Once its result is copied out, the loader is unsubscribed, released and dropped from
			// the list.
			loader.Final();
			if (null != loader_list_)
			{
				loader_list_.Remove(loader);
			}
			// OnCompleteLoadAll fires whenever the counter reaches zero or below, so it can fire
			// again if more loads are started later.
			if (--count_ <= 0)
			{
				if (null != OnCompleteLoadAll)
				{
					OnCompleteLoadAll(this);
				}
			}
		}


		/// <summary>
		///	モデルを借りる
		/// </summary>
		public CpCharacter RentModel(int model_id)
		{
			foreach (var model in model_list_)
			{
				// A model whose parent is not the container is on loan and is skipped; the first
				// available model with the matching id is detached and returned, otherwise null.
				if (model.model_.transform.parent != transform)
				{
					continue;
				}

				if (model.model_id_ != model_id)
				{
					continue;
				}

				model.model_.transform.parent = null;

				return model.model_;
			}
			return null;
		}

		/// <summary>
		///	モデルを返す
		/// </summary>
		public void ReturnModel(CpCharacter model)
		{
			if (model != null)
			{
				// Returning only reparents the model to the container; a null model is ignored.
				model.transform.parent = transform;
			}
		}

		/// <summary>
		///	モデルの解放
		/// </summary>
		public void UnLoadModels()
		{
			foreach (var model in model_list_)
			{
				model.Final(model_manager_);
			}
			// After every entry has been released, the list is replaced by a new one with the old
			// capacity.
			int capacity = model_list_.Count;
			model_list_.Clear();
			model_list_ = new List<ModelData>(capacity);
		}


		/// <summary>
		///	ローダーの解放
		/// </summary>
		public void FinalLoaders()
		{
			foreach (var loader in loader_list_)
			{
				if (null != loader)
				{
					loader.Final();
				}
			}
		}

		/// <summary>
		/// 破棄
		/// </summary>
		private void OnDestroy()
		{
			// Models are released before loaders, and each list is set to null once it has been
			// processed.
			UnLoadModels();
			model_list_ = null;
			FinalLoaders();
			loader_list_ = null;
		}

	}
}
