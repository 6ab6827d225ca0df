/*
 * Drives a character model build as a queue of adapters that run one at a time. RequestReload
 * imports the build information, marks the builder busy and calls ExecuteImpl. ExecuteImpl
 * dequeues one adapter and executes it with the builder as listener, and the adapter's OnComplete
 * or OnFailed callback re-enters ExecuteImpl for the next one. When the queue is empty, the busy
 * flag clears and the caller's listener is notified. URIs reported by equipment and motion
 * adapters are collected so DestroyModel can unload them along with the character object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Core;
using System.Linq;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// モデルビルダー.
	/// 引数に指定した情報を元に、キャラクターモデルを構築する
	/// ビルダークラス。
	/// </summary>
	public class CpModelBuilder : ICpCharacterModelBuilderAdapterListener
	{
		protected static readonly int kDefaultModeiListSize = 4;
		protected static readonly int kDefaultQueueSize = 32;

		protected CpMasterData master_data_;
		protected CpModelManager model_manager_;
		protected CpResourceManager resource_manager_;
		protected CpCharacter character_;
		protected RuntimeAnimatorController runtime_animator_controller_;
		protected Dictionary<int, Transform> dict_bear_arms_;
		protected CpModelBuildingInfomation building_information_;
		/// <summary>
		/// True from an accepted RequestReload until ExecuteImpl finds the queue empty; requests
		/// made in that interval are refused.
		/// </summary>
		protected bool is_requesting_;
		protected object user_data_;
		protected ICpCharacterModelBuilderListener listener_;
		/// <summary>
		/// Not created in this class, and neither is building_information_. A subclass constructor
		/// must create both before RequestReload or DestroyModel is used.
		/// </summary>
		protected Queue<CpCharacterModelBuilderAdapter> request_queue_;
		protected List<SkinnedMeshRenderer> skins_;
		protected int builder_index_ = -1;

		public bool LowDetailMode;
		protected List<string> uri_list_;
		protected List<string> motion_uri_list_;

		/// <summary>
		/// Creates the character immediately, so the builder owns a character object until
		/// DestroyModel. The controller goes to the character, not to runtime_animator_controller_.
		/// </summary>
		public CpModelBuilder(CpMasterData master_data, CpModelManager model_manager, string name, string root_bone, int idx = -1, RuntimeAnimatorController controller = null, float scale_rate = 1.0f)
		{
			resource_manager_ = GameObject.FindObjectOfType<CpResourceManager>();

			master_data_ = master_data;
			model_manager_ = model_manager;
			is_requesting_ = false;
			builder_index_ = idx;

			character_ = CpPlayerCharacter.Create(name, root_bone, scale_rate);
			character_.SetAnimatorController(controller);
		}
		
		private CpModelBuilder()
		{
		}

		public bool Visible
		{
			set
			{
				Character.gameObject.SetActive(value);
			}
			get
			{
				return Character.gameObject.activeSelf;
			}
		}

		public CpCharacter Character
		{
			set
			{
				// The builder owns its character, so assigning a new one destroys the old
				// GameObject.
				if(null != character_) {
					GameObject.Destroy(character_.gameObject);
				}
				character_ = value;
			}
			get { return character_; }
		}

		public RuntimeAnimatorController RuntimeAnimatorController
		{
			set
			{
				runtime_animator_controller_ = value;
			}
			get { return runtime_animator_controller_; }
		}

		/// <summary>
		/// Changes the animator layer weight.
		/// </summary>
		/// <param name="target_layer">レイヤー名</param>
		/// <param name="weight">Weight.</param>
		public void ChangeAnimatorLayerWeight(string target_layer, float weight)
		{
			// Sets only the first layer whose name matches; an unknown name changes nothing.
			for (int i = 0; i < Character.ActiveAnimator.layerCount; i++) {
				string l_name = Character.ActiveAnimator.GetLayerName(i);
				if (target_layer == l_name) {
					Character.ActiveAnimator.SetLayerWeight (i, weight);
					break;
				}
			}
		}

		/// <summary>
		/// Unloads every URI recorded during builds: equipment models through the model manager and
		/// motion controllers through the resource manager. It then destroys the character, so any
		/// later RequestReload returns false because character_ is null.
		/// </summary>
		public void DestroyModel()
		{
			// 新規に要求される前に破棄されたので、元になったprefabやペインティング済みのテクスチャが参照されているはずを開放
			request_queue_.Clear();

			if (uri_list_ != null)
			{
				foreach (var uri in uri_list_)
				{
					model_manager_.Unload(uri);
				}
				uri_list_.Clear();
			}
			if (motion_uri_list_ != null)
			{
				foreach (var uri in motion_uri_list_)
				{
					resource_manager_.Unload(uri);
				}
				motion_uri_list_.Clear();
			}

			if (null != character_)
			{
				GameObject.Destroy(character_.gameObject);
				character_ = null;
			}

		}

		/// <summary>
		/// モデルの再構築を要求する。
		/// モデルの構成要素は全て引数で指定した情報に従って構築されるので、
		/// 破壊部位情報等、構築に必要な情報は必ず渡すこと。
		/// </summary>
		/// <param name="build_info">モデルの構成情報</param>
		/// <param name="user_data">任意のユーザーデータ</param>
		/// <param name="listener">モデルビルド完了時に呼ばれるリスナー</param>
		public virtual bool RequestReload(CpModelBuildingInfomation build_info, object user_data = null, ICpCharacterModelBuilderListener listener = null)
		{
			return RequestReloadImpl_(build_info, user_data, listener);
		}

		/// <summary>
		/// Stores user_data and listener only when the request is accepted, so a call refused
		/// during a build leaves the listener that the running build will notify.
		/// </summary>
		protected virtual bool RequestReloadImpl_(CpModelBuildingInfomation build_info, object user_data = null, ICpCharacterModelBuilderListener listener = null)
		{
			// 要求中はリクエスト受付拒否
			if (is_requesting_ || null == character_) {
				return false;
			}

			user_data_ = user_data;
			listener_ = listener;

			// 差分をコピーする(全要素切り替えるもの以外は選択肢として切り替えないようになっているはず)
			building_information_.Import(build_info);

			// Set before ExecuteImpl because adapters may complete synchronously and re-enter
			// ExecuteImpl, which clears the flag once the queue runs dry.
			is_requesting_ = true;
			ExecuteImpl();

			return true;
		}

		protected void ExecuteImpl()
		{
			// With an empty queue the request finishes at once. A request with nothing queued
			// clears is_requesting_ and calls the listener before RequestReload returns.
			if (0 < request_queue_.Count) {
				CpCharacterModelBuilderAdapter adapter = request_queue_.Dequeue();
				adapter.LowDetailMode = LowDetailMode;
				// A synchronous adapter, such as the base class, calls back into ExecuteImpl from
				// inside Execute. Later adapters, and even the completion listener, may therefore
				// run before this adapter's URIs are recorded below.
				adapter.Execute(null, this);

				if (adapter is CpCharacterModelBuilderAdapter_LoadEquipmentModel)
				{
					if (uri_list_ == null) uri_list_ = new List<string>(4);
					foreach (var uri in adapter.UriList) uri_list_.Add(uri);
				}
				else if (adapter is CpCharacterModelBuilderAdapter_LoadMotionController)
				{
					if (motion_uri_list_ == null) motion_uri_list_ = new List<string>(4);
					foreach (var uri in adapter.UriList) motion_uri_list_.Add(uri);
				}
                // Cleared after copying so the same adapter instance, run again in a later build,
                // does not report its URIs twice.
                adapter.UriList.Clear();
			} else {
				is_requesting_ = false;
				if (null != listener_) {
					listener_.OnComplete_CharacterModelBuild(user_data_);
				}
			}
		}

		/// <summary>
		/// Caches the renderers, including those on inactive children, and rescans only when the
		/// cache is null or a refresh is forced.
		/// </summary>
		private void GetSkinnedMeshes(bool force_update = false)
		{
			if (null == skins_ || force_update) {
				skins_ = new List<SkinnedMeshRenderer>();
				skins_ = Character.GetComponentsInChildren<SkinnedMeshRenderer>(true).ToList<SkinnedMeshRenderer>();
			}
		}

		public bool UpdateWhenOffScreen
		{
			set {
				// Forces a rescan so parts attached since the last scan are included.
				GetSkinnedMeshes(true);
				foreach (var skin in skins_) {
					skin.updateWhenOffscreen = value;
				}
			}
		}

		/// <summary>
		/// OnComplete_CharacterModelBuilderAdapter responder
		/// CharacterModelBuilderAdaptorからモデル構築終了通知を受け取る。
		/// </summary>
		/// <param name="user_data">User data.</param>
		public virtual void OnComplete_CharacterModelBuilderAdapter(object user_data)
		{
			ExecuteImpl();
		}

		/// <summary>
		/// OnFailed_CharacterModelBuilderAdapter responder
		/// CharacterModelBuilderAdaptorからモデル構築終了通知を受け取る。
		/// </summary>
		/// <param name="user_data">User data.</param>
		public void OnFailed_CharacterModelBuilderAdapter(object user_data)
		{
			// A failed step still advances the queue, so the build ends with
			// OnComplete_CharacterModelBuild even when parts failed.
			ExecuteImpl();
		}

		public CpMasterData MasterData { get { return master_data_; } }
		public CpModelManager ModelManager { get { return model_manager_; } }
		public CpResourceManager ResourceManager { get { return resource_manager_; } }
		public CpModelBuildingInfomation BuildingInformation { get { return building_information_; } }
		public CpAvatarInfo AvatarInfo { get { return building_information_.AvatarInfo; } }
		public CpEquipmentIdInfo EquipmentIdInfo { get { return building_information_.EquipmentIdInfo; } }
		public int BuilderIndex { get { return builder_index_; } }

	}

}
