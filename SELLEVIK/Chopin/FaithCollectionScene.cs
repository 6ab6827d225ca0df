/*
 * Runs a collection screen for faith characters as a state machine. Initialize builds the title,
 * background and cameras, then hands control to FaithCollectionMain, which places one page of
 * models from the faith table at slot positions projected into canvas space. Tapping a loaded slot
 * sends ViewMode with that slot's GameObject. ViewMode clones the slot, tweens the clone to the
 * center and turns the camera locator with horizontal drags until back returns to the main state.
 * Back from the main state, or a failed model load, goes to Exit, which releases everything, runs
 * the close callback and pops the scene.
 */
using SELLEVIK.Chopin.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SELLEVIK.Chopin
{
	/**
	 * @brief	コレクションシーン
	 */
	public class FaithCollectionScene : CpSceneBaseWith3DModel
    {
		/// <summary>
		/// Passed in as the scene's StartParameter. Initialize falls back to an empty instance, so
		/// SceneStartParam_ is non-null once that state has run.
		/// </summary>
		public class SceneStartParameter
		{
			/// <summary>
			/// Invoked by the Exit state just before PopScene, and only when set.
			/// </summary>
			public Action	close_callback;
		}

		// 変数
		#region Variable
		[SerializeField]
		private Camera					model_camera_;

		/// <summary>
		/// Optional; when null, SetupEnvironment creates no background.
		/// </summary>
		[SerializeField]
		private GameObject				faith_bg_prefab_;

		[SerializeField]
		private FaithCollectionModelLoader faith_model_loader_;

		[SerializeField]
		private FaithCollectionMainUI	faith_collection_ui_base_;

		[SerializeField]
		private FaithModelViewUI		faith_model_view_ui_base_;

		/// <summary>
		/// Parent of the page's model slots. It is hidden while a model is in view mode and shown
		/// again when the main state is entered.
		/// </summary>
		[SerializeField]
		private Transform				model_location_;

		/// <summary>
		/// Parent under which ViewMode places its clone of the tapped slot; the clone is tweened
		/// toward this transform's origin.
		/// </summary>
		[SerializeField]
		private Transform				view_mode_model_location_;

		#endregion
		// 変数

		// 静的変数
		#region StaticVariable
		protected static readonly string kFaithBGCanvasName = "FaithCollectionBGCanvas";

		// 奥行き
		protected static readonly float kCanvasDepth = 5.0f;
		// メインカメラの奥行き
		protected static readonly float kMainCameraDepth = 1.0f;
		// 背景の深度補正
		protected static readonly float kBgCanvasDepthCorrectionValue = 0.5f;
		#endregion
		// 静的変数

		// プロパティ
		#region Property

		public Camera ModelCamera { get { return model_camera_; } }
		/// <summary>
		/// Stays null when no background prefab is assigned, and both shadow calls in the main
		/// state check it first.
		/// </summary>
		private FaithBg							FaithBackground { get; set;                 }
		private FaithCollectionModelLoader		ModelLoader { get { return faith_model_loader_; } }
		private FaithCollectionMainUI			FaithCollectionMainUI { get; set; }
		private FaithModelViewUI				FaithModelViewUI { get; set; }
		public SceneStartParameter				SceneStartParam_ { get; set; }
		#endregion
		// プロパティ

		/**
		 * @brief	ステートテーブルの初期化
		 */
		protected override void InitStateTableImpl_()
		{
			// Initialize leads to the main state, main and view mode switch back and forth, and
			// only main leads to Exit, so leaving from view mode passes through the main state.
			state_machine_.AddTransition<Initialize, FaithCollectionMain>((int)StateEvent.Main);
			state_machine_.AddTransition<FaithCollectionMain, ViewMode>((int)StateEvent.ViewMode);
			state_machine_.AddTransition<ViewMode, FaithCollectionMain>((int)StateEvent.Main);
			state_machine_.AddTransition<FaithCollectionMain, Exit>((int)StateEvent.Exit);
			state_machine_.SetStartState<Initialize>();
		}

		/**
		 * @brief	環境の構築
		 */
		public override bool SetupEnvironment()
		{
			if(!base.SetupEnvironment())
			{
				return false;
			}

			// The background is optional. Without it FaithBackground stays null, and the shadow
			// calls in the main state are skipped.
			if(null != faith_bg_prefab_)
			{
				GameObject bg_object = GameObject.Instantiate(faith_bg_prefab_);
				GetBGCanvas(kFaithBGCanvasName).AddUI(bg_object);
				FaithBackground = bg_object.AddComponent<FaithBg>();
				// The background receives the model camera and the loader's slot transforms, so
				// faith_model_loader_ must already be assigned here.
				FaithBackground.SetCharaSlotPosition(model_camera_, faith_model_loader_.GetModelPosition());
			}
			return true;
		}

		/**
		 * @brief	メインカメラの設定
		 */
		protected override void SetupMainCamera()
		{
			// The parameter object is created once and reused on later calls.
			if(camera_parameter_ == null)
			{
				camera_parameter_ = new CameraParam();
			}
			main_camera_ = Camera.main;
			// Captures the main camera's settings before its depth is raised to kMainCameraDepth.
			camera_parameter_.Import(main_camera_);
			main_camera_.depth = kMainCameraDepth;

			// While the scene is active, the background canvas is drawn through the model camera;
			// ReleaseMainCamera hands it back to the main camera.
			UnityEngine.Canvas bg_canvas = SearchTargetCanvas(kFaithBGCanvasName);
			if(null != bg_canvas)
			{
				bg_canvas.worldCamera = model_camera_;
			}
		}

		protected override float GetCanvasDepth()
		{
			return kCanvasDepth;
		}

		protected override float GetBGCanvasDepth()
		{
			// Places the background canvas halfway to the main camera's far clip plane; a far
			// plane of 1000 puts it at 500.
			return Camera.main.farClipPlane * kBgCanvasDepthCorrectionValue;
		}

		/**
		 * @brief	メインカメラの解放
		 */
		protected override void ReleaseMainCamera()
		{
			// Reverses SetupMainCamera: the background canvas goes back to the main camera, the
			// base release runs, and then the depth is set to 0.
			UnityEngine.Canvas bg_canvas = SearchTargetCanvas(kFaithBGCanvasName);
			if(null != bg_canvas)
			{
				bg_canvas.worldCamera = main_camera_;
			}
			base.ReleaseMainCamera();
			main_camera_.depth = 0.0f;
		}

		/**
		 * @brief	解放
		 */
		public void Release()
		{
			// Runs both from the Exit state and from OnDestroy, so ReleaseAllModel and
			// ReleaseMainCamera can be reached more than once per scene.
			faith_model_loader_.ReleaseAllModel();
			ReleaseMainCamera();
		}

		protected override void OnDestroy()
		{
			Release();
			base.OnDestroy();
		}

		/**
		 * @brief	戦友の詳細を表示
		 */
		protected void ShowFaithDetail(FaithInfo info)
		{
			if(info == null) return;

			// Opens the detail view with a no-op callback.
			ShowFaithDetail(info, CpChopinGameUtility.DummyFunction, null, true, false, false);
		}

		#region FSM

		/**
		 * @brief	FSMイベント
		 */
		enum StateEvent
		{
			Finished	= 0,
			Back		= 1,
			Main		= 2,
			ViewMode	= 3,
			Exit		= 4,
		}

		#region InitState

		/**
		 * @brief	初期化ステート
		 */
		protected class Initialize : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			FaithCollectionScene scene_;

			/**
			 * @brief	開始
			 */
			public override void Enter()
			{
				// Loading is hidden and the title is set up at once; environment and camera setup
				// are deferred to a coroutine started last.
				scene_ = Owner as FaithCollectionScene;

				// Loadingを閉じる
				scene_.GetCommonLoading().Hide();

				// タイトルパネルを作成する
				scene_.InstantiateTitlePanel();
				scene_.SceneTitleBinderScript.ChangeSceneTitle(TextTablePeer.GetText(TextTablePeer.KEY.FAITH_TITLE_COLLECTION));
				scene_.SceneTitleBinderScript.Opened();

				// 開始パラメータを設定する
				scene_.SceneStartParam_ = (Owner.StartParameter as SceneStartParameter) ?? new SceneStartParameter();

				scene_.StartCoroutineCall(DelayEnable());
			}

			protected IEnumerator DelayEnable()
			{
				scene_.SetupEnvironment();

				// カメラ
				scene_.SetupMainCamera();
				// The UI camera is the main camera just configured. The 3D camera is the model
				// camera, set up with 0.01 and the listed layer names.
				Camera camera_ui = Camera.main;
				Camera camera_3d = scene_.ModelCamera;
				scene_.SetupUICamera(ref camera_ui);
				scene_.Setup3DCamera(0.01f, ref camera_3d, new[]
				{
					"TransparentFX", "Ignore Raycast", "Water", "Default", "UI"
				});

				scene_.SetupGlowCamera(camera_3d);
				// The model camera is switched on only after a half-second wait. Fade-in and the
				// switch to the main state follow it.
				yield return new WaitForSeconds(0.5f);
				camera_3d.gameObject.SetActive(true);

				scene_.FadeIn(null);
				// No transition parameter is needed by the main state.
				scene_.SendEvent((int)StateEvent.Main, null);
			}
		}
		#endregion

		#region MainState
		/**
		 * @brief	メインステート
		 */
		protected class FaithCollectionMain : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			FaithCollectionScene scene_;
			/// <summary>
			/// Last page recorded by OnPageSelect. It is handed to the UI on each Enter, so
			/// returning from view mode reopens that page.
			/// </summary>
			int now_select_page_;
			
			/**
			 * @brief	開始
			 */
			public override void Enter()
			{
				scene_ = Owner as FaithCollectionScene;

				// The main UI is instantiated once and reused; is_first_setup tells Setup whether
				// this is its first build.
				bool is_first_setup = false;
				if(scene_.FaithCollectionMainUI == null)
				{
					scene_.FaithCollectionMainUI
						= GameObject.Instantiate(scene_.faith_collection_ui_base_);
					scene_.Canvas.AddUI(scene_.FaithCollectionMainUI.gameObject);
					is_first_setup = true;
				}
				scene_.FaithCollectionMainUI.gameObject.SetActive(true);
				scene_.model_location_.gameObject.SetActive(true);

				// モデル一覧を作成
				scene_.ModelLoader.ReleaseAllModel();

				// Each slot's world position goes through the model camera to viewport coordinates
				// (0 to 1), is scaled by the canvas size and is shifted by the pivot. With a
				// 1080×1920 canvas, pivot 0.5 and viewport (0.25, 0.75): (270, 1440) minus (540,
				// 960) gives (-270, 480).
				var model_position = new List<Vector2>();
				for(var i = 0; i < scene_.ModelLoader.GetModelPosition().Length; ++i)
				{
					scene_.ModelLoader.GetModelPosition()[i].gameObject.SetActive(true);
					Vector3 position = scene_.ModelLoader.GetModelPosition()[i].position;
					var view_pos
						= scene_.ModelCamera.WorldToViewportPoint(position);
					var view_size
						= scene_.Canvas.GameObject.GetComponent<RectTransform>();
					view_pos.x *= view_size.sizeDelta.x;
					view_pos.y *= view_size.sizeDelta.y;
					view_pos.x -= view_size.sizeDelta.x * view_size.pivot.x;
					view_pos.y -= view_size.sizeDelta.y * view_size.pivot.y;
					model_position.Add(view_pos);
				}

				// UIを作成
				scene_.FaithCollectionMainUI
					.Setup(FaithTablePeer.GetTable().GetAllData,
							model_position,
							now_select_page_,
							OnPageSelect,
							OnFaithInfoDetail,
							OnFaithModelClick,
							is_first_setup);

				// The owned count comes from the user's faith container and the total from the
				// table, so the counter reads owned out of all table entries.
				int own_faith_count = scene_.GetGameMain().UserInfo.FaithContainer.List.Count;
				int faith_count = FaithTablePeer.GetTable().GetAllData.Count;
				scene_.FaithCollectionMainUI.SetFaithCountUI(
					own_faith_count, faith_count
				);

				// ボタン接続
				scene_.ButtonEventBinderTitle.SetOnClickDelegater(OnClickBackButton);
				// The back key and the title back button both lead to Exit. ViewMode binds its own
				// handler on entry, so these are bound again each time this state is entered.
				scene_.SetOnPressBackKeyCallback(OnClickBackButton, false);
			}

			/**
			 * @brief	ページが切り替えられた
			 */
			private void OnPageSelect(int page, bool play_se)
			{
				// Page entries follow table order with index = page × kPageFaithCount + i,
				// stopping at the table's end. With a page size of 5 and 12 entries, page 2 holds
				// only indices 10 and 11. Each entry is looked up in the user's container by
				// FaithId.
				var now_page_list = new List<FaithInfo>();
				for(var i = 0; i < FaithCollectionMainUI.kPageFaithCount; ++i)
				{
					int index
						= page * FaithCollectionMainUI.kPageFaithCount + i;
					if(index >= FaithTablePeer.GetTable().GetAllData.Count)
					{
						break;
					}
					int faith_id
						= FaithTablePeer.GetTable().GetAllData[index].FaithId;
					var faith_info
						= scene_.GetGameMain().UserInfo.FaithContainer.GetFaith(faith_id);
					now_page_list.Add(faith_info);
				}

				// The loading overlay stays up until OnModelLoadComplete hides it.
				scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);

				// リストに表示情報を設定
				scene_.FaithCollectionMainUI.SetNowPageFaithInfo(now_page_list);

				// 地面のシャドウ
				if(null != scene_.FaithBackground)
				{
					// The shadow count follows the number of entries on the page, so a short last
					// page shows fewer shadows.
					scene_.FaithBackground.SetActiveModelSlotShadow(now_page_list.Count);
				}

				// モデル一覧を作成
				scene_.ModelLoader.LoadAll(now_page_list, OnModelLoadComplete);

				if(play_se)
				{
					// SE
					scene_.PlaySE(CpSoundEnum.kOkSoundId);
				}

				// Recorded after the load is requested, so the next Enter passes this page back to
				// the UI.
				now_select_page_ = page;
			}

			/**
			 * @brief	戦友の詳細
			 */
			private void OnFaithInfoDetail(FaithInfo faith_info)
			{
				if(faith_info == null) return;

				// Entries with FaithId 0 do not open a detail view.
				if(faith_info.FaithId == 0) return;

				scene_.ShowFaithDetail(faith_info, CpChopinGameUtility.DummyFunction, null, false, false, true);
			}

			/**
			 * @brief	戦友モデルのタップ
			 */
			private void OnFaithModelClick(int slot_id)
			{
				// -1 means no slot. A slot with no children has no loaded model and is ignored.
				if(slot_id == -1) return;

				var pos = scene_.ModelLoader.GetModelPosition(slot_id);
				if(pos == null || pos.childCount == 0) return;

				// SE
				scene_.PlaySE(CpSoundEnum.kOkSoundId);

				// The slot's GameObject travels as the transition parameter, and ViewMode reads
				// its local position and scale as the tween start. The UI and slot parent are
				// hidden and the shadows cleared after the event is sent.
				scene_.SendEvent((int)StateEvent.ViewMode, pos.gameObject);
				scene_.FaithCollectionMainUI.gameObject.SetActive(false);
				scene_.model_location_.gameObject.SetActive(false);

				// モデルの地面シャドウを削除する
				if(null != scene_.FaithBackground)
				{
					scene_.FaithBackground.SetActiveModelSlotShadow(0);
				}
			}

			/**
			 * @brief	モデルの読み込み完了
			 */
			private void OnModelLoadComplete(bool success)
			{
				scene_.GetCommonLoading().Hide();

				// After a failed load, the overlay is hidden and the scene leaves through Exit.
				if (!success)
				{
					// エラー処理
					scene_.SendEvent((int)StateEvent.Exit, null);
				}
			}

			/**
			 * @brief	戻るボタンを押した
			 */
			private void OnClickBackButton(GameObject item)
			{
				OnClickBackButton();
			}
			private void OnClickBackButton()
			{
				scene_.PlaySE(CpSoundEnum.kCancelSoundId);

				scene_.SendEvent((int)StateEvent.Exit, null);
			}

			/**
			 * @brief	終了
			 */
			public override void Exit()
			{
			}
		}
		#endregion

		#region ViewModeState
		/**
		 * @brief	モデル表示モード
		 */
        protected class ViewMode
				: CpModelViewStateBase, ICpGalsalorTweenListener
		{
			/// <summary>
			/// Left uninitialized, so it holds the float default 0. The tween value runs from 0 to
			/// 1 over half a second and is used directly as the Lerp factor.
			/// </summary>
			private readonly float kTweenFromValue;
			private readonly float kTweenDurationTime
				= 0.5f;
			private readonly float kTweenToValue
				= 1.0f;

			/// <summary>
			/// Captured on the first entry only and reapplied on every exit, which undoes any drag
			/// rotation.
			/// </summary>
			private Vector3 backup_camera_locator_rotation_ = Vector3.zero;
			private GameObject view_model_object_;
			private Vector3 model_from_position_ = Vector3.zero;
			private Vector3 model_from_scale_ = Vector3.zero;
			FaithCollectionScene	scene_;
			CpGalsalorTween				tween_;

			/**
			 * @brief	開始
			 */
			protected override void EnterImpl_()
			{
				scene_ = Owner as FaithCollectionScene;

				// この状態への遷移伝達中に、オブジェクトを持たせられていることを確認する
				GameObject faith_model_view_object
					= (GameObject)scene_.state_machine_.TransitionParameter;
				// Without an object sent with the ViewMode event, the state returns straight to
				// the main state.
				if(faith_model_view_object == null)
				{
                    scene_.SendEvent((int)StateEvent.Main, null);
					return;
				}

				// モデル表示モードのUI作成
				if(scene_.FaithModelViewUI == null)
				{
					// The UI, event binder, camera locator, rotation backup and tween component
					// are created on the first entry only; later entries reuse them.
					scene_.FaithModelViewUI
						= GameObject.Instantiate(scene_.faith_model_view_ui_base_);
					scene_.Canvas.AddUI(scene_.FaithModelViewUI.gameObject);
					modelview_event_binder_ = scene_.FaithModelViewUI.GetModelViewEventBinder();
					camera_locator_ = scene_.LocatorCameraRotation;

					backup_camera_locator_rotation_ = scene_.LocatorCameraRotation.localRotation.eulerAngles;

					tween_ = scene_.FaithModelViewUI.gameObject.AddComponent<CpGalsalorTween>();
				}
				scene_.FaithModelViewUI.gameObject.SetActive(true);

				// モデル表示オブジェクトの位置、大きさを初期値にする
				view_model_object_ = GameObject.Instantiate(faith_model_view_object, scene_.view_mode_model_location_);

				// トゥイーンから見たときの初期位置とスケールを取る
				model_from_position_ = faith_model_view_object.transform.localPosition;
				model_from_scale_ = faith_model_view_object.transform.localScale;

				// トゥイーン
				SetTween();

				// ボタン接続
				scene_.ButtonEventBinderTitle.SetOnClickDelegater(OnClickBackButton);
				scene_.SetOnPressBackKeyCallback(OnClickBackButton, false);
			}

			/**
			 * @brief	トゥイーン作成
			 */
			private void SetTween()
			{
				// Without a tween component, the clone snaps to the origin at unit scale and the
				// drag handlers attach at once. Otherwise both wait for OnTweenComplete, so
				// dragging is off while the model moves.
				if(tween_ == null)
				{
					view_model_object_.transform.localPosition = Vector3.zero;
					view_model_object_.transform.localScale = Vector3.one;

					AttachEventHandler();
				}
				else
				{
					// トゥイーンを開始
					tween_.Listener = this;
					// The QuadOut ease shapes the values passed to OnTweenUpdate between
					// kTweenFromValue and kTweenToValue.
					tween_.Tween = new CpGalsalorTweenValueTo()
					{
						From = kTweenFromValue,
						To = kTweenToValue,
					};
					tween_.DurationTime = kTweenDurationTime;
					tween_.Ease = new CpEaseQuadOut();
					tween_.Play();
				}
			}

			/**
			 * @brief	戻るボタンを押した
			 */
			private void OnClickBackButton(GameObject item)
			{
				OnClickBackButton();
			}
			private void OnClickBackButton()
			{
				scene_.PlaySE(CpSoundEnum.kCancelSoundId);

				// Back returns to the main state, which rebuilds the page and reloads its models.
				scene_.SendEvent((int)StateEvent.Main, null);
			}

			/**
			 * @brief	終了
			 */
			protected override void ExitImpl_()
			{
				// Handlers are detached before the clone is destroyed. The locator's Euler angles
				// are then set back to the stored values.
				DetachEventHandler();

				GameObject.DestroyObject(view_model_object_);
				scene_.FaithModelViewUI.gameObject.SetActive(false);

                camera_locator_.eulerAngles = backup_camera_locator_rotation_;
			}

			protected IEnumerator DelayEnter()
			{
				yield break;
			}

			protected IEnumerator WillExit()
			{
				yield break;
			}

			/**
			 * @brief	何も表示されていないところがタッチされた
			 */
			protected override void OnTappedViewArea()
			{
			}

			void callback_func(GameObject target_object)
			{
			}

			void OnFinished_FadeOut()
			{
				scene_.StartCoroutineCall( DelayFadeOut() );
			}

			IEnumerator DelayFadeOut()
			{
				yield break;
			}

			#region ICpGalsalorTweenListener

			/**
			 * @brief	トゥイーン処理完了通知
			 */
			public void OnTweenComplete(CpGalsalorTween context)
			{
				// Sets the exact end values, and only then attaches the drag handlers.
				view_model_object_.transform.localPosition = Vector3.zero;
				view_model_object_.transform.localScale = Vector3.one;
				AttachEventHandler();
			}

			/**
			 * @brief	トゥイーン一時停止通知
			 */
			public void OnTweenPause(CpGalsalorTween context)
			{
			}

			/**
			 * @brief	トゥイーン開始通知
			 */
			public void OnTweenStart(CpGalsalorTween context)
			{
			}

			/**
			 * @brief	トゥイーン処理中
			 */
			public void OnTweenUpdate(float value, CpGalsalorTween context)
			{
				// A value of 0 keeps the slot's local position and scale; a value of 1 reaches the
				// origin at unit scale. At 0.5, a slot at (2, 0, 0) with scale 0.6 sits at (1, 0,
				// 0) with scale 0.8.
				view_model_object_.transform.localPosition = Vector3.Lerp(model_from_position_, Vector3.zero, value);
				view_model_object_.transform.localScale = Vector3.Lerp(model_from_scale_, Vector3.one, value);
			}

			#endregion
		}
		#endregion

		#region ExitState
		/**
		 * @brief	終了ステート
		 */
		protected class Exit : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			FaithCollectionScene scene_;

			/**
			 * @brief	開始
			 */
			public override void Enter()
			{
				scene_ = Owner as FaithCollectionScene;

				scene_.StartCoroutineCall(PopSceneCoroutine());
			}

			IEnumerator PopSceneCoroutine()
			{
				// Waits until a FaithCollectionScene is the top scene again, so release and pop
				// happen only once nothing is stacked above it.
				while (!(scene_.GetGameMain().TopScene is FaithCollectionScene))
				{
					yield return null;
				}

				// Models are released here and again inside Release.
				scene_.ModelLoader.ReleaseAllModel();
				scene_.Release();

				scene_.FadeOut(() =>
				{
				}, false);

				// The close callback runs half a second after the fade-out starts and before
				// PopScene.
				yield return new WaitForSeconds(0.5f);
				if(scene_.SceneStartParam_.close_callback != null)
				{
					scene_.SceneStartParam_.close_callback();
				}
				scene_.PopScene();
			}
		}
		#endregion

		#endregion

		/**
		 * @brief	モデル表示ステートの基底
		 */
		protected class CpModelViewStateBase : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			// 縦ドラッグの補間値
			[SerializeField]
			protected float		vertical_drag_interpolate_
				= 0.25f;

			// 横ドラッグの補間値
			[SerializeField]
			protected float		horizontal_drag_interpolate_
				= 0.5f;

			[SerializeField]
			protected float		view_angle_limit_up_
				= 45.0f;

			[SerializeField]
			protected float		view_angle_limit_bottom_
				= 315.0f;

			/// <summary>
			/// Range for angle_x_. The pitch sent to the locator is angle_x_ minus half of this, so
			/// 0..90 maps to -45..45 degrees.
			/// </summary>
			private static readonly float kRotateAngleLimit = 90.0f;

			[SerializeField]
			protected Transform	camera_locator_;

			protected Vector2 start_position_ = Vector2.zero;

			protected bool		is_dragged_ = false;

			/// <summary>
			/// Starts at 45, which gives a pitch of 0.
			/// </summary>
			protected float		angle_x_ = kRotateAngleLimit / 2.0f;

			protected CpModelViewEventBinder		modelview_event_binder_;

			/**
			 * @brief	開始
			 */
			public override void Enter()
			{
				// Subclasses override the Impl hooks rather than Enter, Update and Exit.
				EnterImpl_();
			}

			/**
			 * @brief	アップデート
			 */
			public override void Update()
			{
				UpdateImpl_();
			}

			/**
			 * @brief	終了
			 */
			public override void Exit()
			{
				ExitImpl_();
			}

			protected virtual void EnterImpl_()
			{
			}

			protected virtual void UpdateImpl_()
			{
			}

			protected virtual void ExitImpl_()
			{
			}

			/// <summary>
			/// Attach and detach must stay paired. Each attach adds one subscription per event, so
			/// attaching twice without a detach delivers every event twice.
			/// </summary>
			protected virtual void AttachEventHandler()
			{
				if(null != modelview_event_binder_)
				{
					modelview_event_binder_.OnPointerDownDelegater += OnPointerDown;
					modelview_event_binder_.OnPointerUpDelegater += OnPointerUp;
					modelview_event_binder_.OnBeginDragDelegater += OnBeginDrag;
					modelview_event_binder_.OnEndDragDelegater += OnEndDrag;
					modelview_event_binder_.OnDragDelegater += OnDrag;
				}
			}

			protected virtual void DetachEventHandler()
			{
				if (null != modelview_event_binder_)
				{
					modelview_event_binder_.OnDragDelegater -= OnDrag;
					modelview_event_binder_.OnEndDragDelegater -= OnEndDrag;
					modelview_event_binder_.OnBeginDragDelegater -= OnBeginDrag;
					modelview_event_binder_.OnPointerUpDelegater -= OnPointerUp;
					modelview_event_binder_.OnPointerDownDelegater -= OnPointerDown;
				}
			}

			protected virtual bool HitInDraggableArea( Vector3 vec )
			{
				return true;
			}

			protected virtual float GetDistanceToDetermineDragging()
			{
				return 1.0f;
			}

			protected virtual void OnTappedViewArea()
			{
			}

			protected void OnPointerDown( PointerEventData event_data )
			{
				// Each press records its start point and resets the drag flag; a release that
				// never crossed the threshold counts as a tap.
				start_position_ = event_data.position;

				is_dragged_ = false;
			}

			public void OnPointerUp( PointerEventData event_data )
			{
				if(!is_dragged_)
				{
					OnTappedViewArea();
				}
			}

			public void OnBeginDrag( PointerEventData event_data )
			{
			}

			public void OnEndDrag( PointerEventData event_data )
			{
			}

			public void OnDrag( PointerEventData event_data )
			{
				if(null == camera_locator_)
				{
					return;
				}

				// The first move beyond the threshold only marks the gesture as a drag; rotation
				// starts on the next event. The distance is the total offset from the press point,
				// converted by CpUtility before it is compared with
				// GetDistanceToDetermineDragging.
				if(!is_dragged_)
				{
					Vector2 length = event_data.position - start_position_;
					float dist = length.magnitude;
					if(GetDistanceToDetermineDragging() > CpUtility.ConvertVecto3ToMilliMeter(dist))
					{
						return;
					}

					is_dragged_ = true;
				}
				else
				{
					// Only yaw follows the drag: delta.x × horizontal_drag_interpolate_ is added
					// to the current Y angle, so a 10-pixel move at 0.5 turns 5 degrees. Pitch is
					// rebuilt from the clamped angle_x_ and roll is forced to 0.
					float angle_y = camera_locator_.eulerAngles.y;

					angle_y += event_data.delta.x * horizontal_drag_interpolate_;

					if(0.0f > angle_x_)
					{
						angle_x_ = 0.0f;
					}

					if(angle_x_ > kRotateAngleLimit)
					{
						angle_x_ = kRotateAngleLimit;
					}

					camera_locator_.eulerAngles = new Vector3(angle_x_ - kRotateAngleLimit * 0.5f, angle_y, 0.0f);
				}
			}
		}
	}

	/**
	 * @brief  戦友のキャラを把持するスロットのサイズ調整
	 */
	public class CollectionModelSlotTransform : MonoBehaviour
	{
		// 基本の大きさ
		[SerializeField]
		private Vector3 base_position = Vector3.zero;
		[SerializeField]
		private Vector3 base_scale = Vector3.zero;
		// ベースになった画面サイズ
		private static readonly float kBaseScreenRate = 1.6f;

		private void Awake()
		{
			//今の画面の比率を出す
			float height = Screen.height;
			float width = Screen.width;
			// Measures how much taller than 1.6 (height / width) the screen is, clamped at 0 so
			// that wider screens keep the base values. A 1080×2340 screen gives 2.1667 − 1.6 ≈
			// 0.567.
			float now_screen_rate = height / width - kBaseScreenRate;

			if(now_screen_rate < 0)
			{
				now_screen_rate = 0;
			}

			//　ポジションの調整
			float position_x = base_position.x - (base_position.x * now_screen_rate) / 1.5f;
			this.transform.localPosition = new Vector3(position_x, base_position.y, base_position.z);

			// 大きさの調整
			var scale_x = base_scale.x - now_screen_rate/2.5f;
			var scale_y = base_scale.y - now_screen_rate/2.5f;
			var scale_z = base_scale.z - now_screen_rate/2.5f;
			transform.localScale = new Vector3(scale_x, scale_y, scale_z);
		}
	}
}
