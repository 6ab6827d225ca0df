/*
 * Runs the starting job selection screen as a state machine. InitState starts the BGM, builds the
 * UI and preset data through SetupEnvironment, then fades in. LoadState rebuilds the 3D character
 * for the current choice, and IdleState waits for the OK button. SelectConfirmState and
 * SelectConfirmCloseState open and close a two-button popup, ExitState fades out, and
 * ForceSyncState sends the avatar info and moves on. The states share fields on this object:
 * build_info_ holds the avatar shown, selecting_index_ the chosen table row, and
 * is_complete_model_setup_ the flag LoadState polls. Flicking the panel updates both and raises
 * Reload, which sends any state back to LoadState.
 */
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;


namespace SELLEVIK.Chopin
{
	/// <summary>
	/// 初期職選択画面のステートマシン
	/// </summary>
	public class CpTribeSelectSceneFsm : CpSceneBaseWith3DModel, ICpCharacterModelBuilderListener
	{
		//=========================================================================
		//initConst
		//=========================================================================
		/// <summary>
		/// メインカメラの深度
		/// </summary>
		protected static readonly float kMainCameraDepth = 1;

		/// <summary>
		/// 初期職選択画面背景のUIのレイヤー名
		/// </summary>
		protected static readonly string kTribeSelectBGCanvasName = "TribeSelectBGCanvas";




		//=========================================================================
		//initInspector
		//=========================================================================
		/// <summary>
		/// 初期職選択画面背景UIのプレハブ
		/// </summary>
		[SerializeField]
		protected GameObject tribe_select_bg_prefab_ = null;

		/// <summary>
		/// 初期職選択のプレハブ
		/// </summary>
		[SerializeField]
		protected GameObject tribe_select_prefab_ = null;

		/// <summary>
		/// 初期職選択画面のプレハブ
		/// </summary>
		[SerializeField]
		protected GameObject tribe_select_panel_prefab_ = null;

		/// <summary>
		/// アニメーターコントローラのリスト（点滅防止のために表示時と非表示時で別のプレハブが必要）
		/// </summary>
		[SerializeField]
		protected List<RuntimeAnimatorController> list_animator_controller_ = null;




		//=========================================================================
		//initPrivateField
		//=========================================================================
		/// <summary>
		/// 各職における、アニメーションの配列（要素数：6の配列）から、配列インデックス（要素数：10）へのマッピング
		/// </summary>
		protected Dictionary<int, int> dict_animation_index_ = new Dictionary<int, int>
				{
						{ 11, 0},
						{ 12, 1},
						{ 21, 2},
						{ 22, 3},
						{ 31, 4},
						{ 32, 5},
						{ 41, 6},
						{ 42, 6},
						{ 51, 7},
						{ 52, 7},
				};

		/// <summary>
		/// ボタンのイベント系のいちを格納する
		/// </summary>
		protected CpUIButtonEventBinder button_event_binder_ = null;

		/// <summary>
		/// モデルのセットアップが完了しているかどうか
		/// </summary>
		protected bool is_complete_model_setup_ = false;

		/// <summary>
		/// キャラクターの後ろで表示する黒丸のTransform
		/// </summary>
		protected Transform character_blind_transform_ = null;


		/// <summary>
		/// modelviewのイベント系の位置
		/// </summary>
		protected CpModelViewEventBinder modelview_event_binder_ = null;

		/// <summary>
		/// ロケーターのスクリプト
		/// </summary>
		protected CpTribeSelectLocator tribe_select_locator_script_ = null;

		/// <summary>
		/// 初期職画面の本体スクリプト
		/// </summary>
		protected CpTribeSelectPanel tribe_select_panel_script_ = null;

		/// <summary>
		/// 選択している初期職
		/// </summary>
		protected int selecting_index_ = 0;




		//=========================================================================
		//initProtectedField
		//=========================================================================
		/// <summary>
		/// モデル更新情報
		/// </summary>
		protected CpModelBuildingInfomation build_info_ = null;

		/// <summary>
		/// モデル構築スクリプト
		/// </summary>
		protected CpCharacterModelBuilder model_builder_ = null;




		//=========================================================================
		//Stateに必要なクラス
		//=========================================================================
		/// <summary>
		/// 初期化ステート
		/// </summary>
		protected class InitState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
										, ICpTransitionEventListener
		{
			/// <summary>
			/// Used as both fade times passed to ChangeBGM.
			/// </summary>
			private static readonly float kBgmCrossFadeTime = 1f;

			private CpTribeSelectSceneFsm tribe_select_fsm_ = null;

			public override void Enter()
			{
				// Every state casts Owner back to the scene class to reach its helpers and shared
				// fields.
				tribe_select_fsm_ = Owner as CpTribeSelectSceneFsm;

				Queue<string> requests = new Queue<string>();
				// Only the character select BGM is queued, so the load callback fires once that
				// single file is ready.
				requests.Enqueue(tribe_select_fsm_.GetGameMain().MasterData.GetBgmUriPath(CpSoundEnum.kCharacterSelectBgmId));



				// 読み込みが終わったら呼ばれる
				tribe_select_fsm_.LoadAudio(requests, OnFinished_LoadAudio);
			}

			private void OnFinished_LoadAudio()
			{
				// The BGM can be started only after its audio is loaded, which is why this runs in
				// the load callback rather than in Enter.
				tribe_select_fsm_.ChangeBGM(CpSoundEnum.kCharacterSelectBgmId, kBgmCrossFadeTime, kBgmCrossFadeTime);


				// Builds the UI, camera and preset data. It must come before the fade-in so the
				// first frame shown already has the screen in place.
				tribe_select_fsm_.SetupEnvironment();


				// 遷移セットアップ
				Setup();
			}


			#region セットアップ
			private void Setup()
			{
				var transit_fsm = tribe_select_fsm_.TutorialProgressFsm;
				// The tutorial progress request gets DelayEnable as its callback, so the fade-in
				// waits until that request reports back.
				transit_fsm.Request(TutorialProgress.TribeSelectStart, DelayEnable);

				var character_camera = tribe_select_fsm_.CharaCamera;
				tribe_select_fsm_.SetupGlowCamera(character_camera);
			}

			public override void Exit()
			{

			}

			private void DelayEnable()
			{
				// FadeIn calls OnTransitionEffectEnd when done; that callback sends Finished,
				// which moves to LoadState.
				tribe_select_fsm_.FadeIn(OnTransitionEffectEnd, false);
			}

			public void OnTransitionEffectEnd()
			{
				Fsm.SendEvent((int)StateEvent.Finished);
			}
			#endregion
		}

		/// <summary>
		/// ロードステート
		/// </summary>
		protected class LoadState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpTribeSelectSceneFsm tribe_select_fsm_ = null;

			public override void Enter()
			{
				tribe_select_fsm_ = Owner as CpTribeSelectSceneFsm;

				// The loading overlay stays up until the model has been built or has failed.
				tribe_select_fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);

				// Scale one shows the black circle behind the character while the model is being
				// rebuilt; DelayEnter sets it back to zero once the build is done.
				tribe_select_fsm_.character_blind_transform_.localScale = Vector3.one;

				// The rebuild runs as a coroutine so Enter returns at once and the wait below
				// spans several frames.
				tribe_select_fsm_.StartCoroutineCall(DelayEnter());
			}

			public override void Exit()
			{

			}

			IEnumerator DelayEnter()
			{
				// Sets is_complete_model_setup_ to false, destroys any old model and starts an
				// asynchronous build for build_info_.
				tribe_select_fsm_.SetupModelBuilder();


				// OnComplete_CharacterModelBuild and OnFaild_CharacterModelBuild both set the flag
				// to true. A failed build therefore also ends this wait, and the screen moves on
				// to Idle without a model.
				while (!tribe_select_fsm_.is_complete_model_setup_)
					yield return new WaitForEndOfFrame();


				tribe_select_fsm_.character_blind_transform_.localScale = Vector3.zero;


				tribe_select_fsm_.GetCommonLoading().Hide();


				// 発光演出を行う
				if (tribe_select_fsm_)
				{
					tribe_select_fsm_.SetupGlowScene();
				}

				// Finished leads to IdleState. A Reload raised later comes back here through the
				// any-state transition.
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// MVステートの基底クラス
		/// </summary>
		protected class ModelViewStateBase : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			/// <summary>
			/// カメラが向く方向
			/// </summary>
			[SerializeField]
			protected Transform camera_locator_ = null;

			/// <summary>
			/// モデルをタップし続けている中でドラッグしているかどうか
			/// </summary>
			protected bool is_hitting_in_area_ = false;

			/// <summary>
			/// ドラッグしているかどうか。
			/// </summary>
			protected bool is_dragging_ = false;

			/// <summary>
			/// いわゆるフリック用のレイアウトでのイベントのやりとりクラス
			/// </summary>
			protected CpModelViewEventBinder modelview_event_binder_ = null;

			/// <summary>
			/// 縦スクロールのインタポレート
			/// </summary>
			[SerializeField]
			protected float vertical_drag_interpolate_ = 0.25f;

			/// <summary>
			/// 横スクロールのインタポレート
			/// </summary>
			[SerializeField]
			protected float horizontal_drag_interpolate_ = 0.5f;

			/// <summary>
			/// ビューの上限の角度
			/// </summary>
			[SerializeField]
			protected float view_angle_limit_up_ = 45;

			/// <summary>
			/// ビューの下限の角度
			/// </summary>
			[SerializeField]
			protected float view_angle_limit_bottom_ = 315;

			/// <summary>
			/// スクリーン座標を中心原点に変換するかどうかのフラグ
			/// </summary>
			protected bool is_convert_center_base_position_ = true;

			/// <summary>
			/// The vertical angle range in degrees; OnDrag maps angle_x_ in 0..90 to a pitch of
			/// -45..45.
			/// </summary>
			private static readonly float kRotateAngleLimit = 90;

			/// <summary>
			/// タップを開始した座標
			/// </summary>
			protected Vector3 tap_start_position_ = Vector3.zero;

			/// <summary>
			/// Starts at 45, the middle of the range, which gives a pitch of 0 in OnDrag.
			/// </summary>
			protected float angle_x_ = kRotateAngleLimit * 0.5f;

			/// <summary>
			/// Enter, Update and Exit forward to the virtual Impl_ methods, so subclasses override
			/// those rather than the state hooks.
			/// </summary>
			public override void Enter()
			{
				EnterImpl_();
			}

			public override void Update()
			{
				UpdateImpl_();
			}

			public override void Exit()
			{
				ExitImpl_();
			}

			/// <summary>
			/// Enterの実装
			/// </summary>
			protected virtual void EnterImpl_()
			{
			}

			/// <summary>
			/// Updateの実装
			/// </summary>
			protected virtual void UpdateImpl_()
			{
			}

			/// <summary>
			/// Exitの実装
			/// </summary>
			protected virtual void ExitImpl_()
			{
			}


			/// <summary>
			/// コールバックの登録
			/// </summary>
			protected virtual void AttachEventHandler()
			{
				// Attached handlers receive pointer events only while the state is active;
				// DetachEventHandler must run before the binder is set to null, or the handlers
				// stay registered.
				if (null != modelview_event_binder_)
				{
					modelview_event_binder_.OnPointerDownDelegater += OnPointerDown;
					modelview_event_binder_.OnPointerUpDelegater += OnPointerUp;
					modelview_event_binder_.OnBeginDragDelegater += OnBeginDrag;
					modelview_event_binder_.OnEndDragDelegater += OnEndDrag;
					modelview_event_binder_.OnDragDelegater += OnDrag;
				}
			}

			/// <summary>
			/// コールバックの解除
			/// </summary>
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


			/// <summary>
			/// Records where a touch began, clears the drag flag and checks whether the touch falls
			/// in the draggable area. The check uses centred coordinates when
			/// is_convert_center_base_position_ is true.
			/// </summary>
			protected virtual void TouchDownHandler(Vector2 pos)
			{
				Vector3 touch_pos = new Vector3(pos.x, pos.y, 0);

				tap_start_position_ = touch_pos;


				is_dragging_ = false;


				if (is_convert_center_base_position_)
				{
					touch_pos = ConvertUnityDisplayCoordinate(touch_pos);
				}


				is_hitting_in_area_ = HitInDraggableArea(touch_pos);
			}

			protected virtual void TouchUpHandler(Vector2 pos)
			{
			}

			/// <summary>
			/// ドラッグにより回転可能な部分をタップしているかどうか
			/// </summary>
			/// <param name="vec"></param>
			/// <returns>true=>キャラクター上にある／false=>そうでない</returns>
			protected virtual bool HitInDraggableArea(Vector3 vec)
			{
				// The base version treats the whole screen as draggable; subclasses can narrow it.
				return true;
			}

			/// <summary>
			/// Moves the origin to the screen centre and divides by the shorter side of the 640x960
			/// reference resolution. On a 1080x1920 screen, (540, 960) becomes (0, 0) and (1080,
			/// 1920) becomes (0.84375, 1.5).
			/// </summary>
			protected virtual Vector3 ConvertUnityDisplayCoordinate(Vector3 pos)
			{
				Vector3 convert_pos = Vector3.zero;

				// canvasスケーラーYのReference Resolution
				float reference_res_width = 640;
				float reference_res_height = 960;

				// Min of 640 and 960 is 640, so both axes are divided by the same value and keep
				// their aspect ratio.
				float base_res = Mathf.Min(reference_res_width, reference_res_height);

				// 画面中心を原点とする
				convert_pos.x = pos.x - Screen.width * 0.5f;
				convert_pos.y = pos.y - Screen.height * 0.5f;

				// 基準解像度の比率に調整する
				convert_pos.x /= base_res;
				convert_pos.y /= base_res;

				return convert_pos;
			}




			/// <summary>
			/// ドラッグ中と判定する距離
			/// </summary>
			/// <returns></returns>
			protected virtual float GetDistanceToDetermineDragging() { return 1.0f; }



			#region イベントハンドラ

			protected void OnPointerDown(PointerEventData event_data)
			{

			}

			public void OnPointerUp(PointerEventData event_data)
			{

			}

			public void OnBeginDrag(PointerEventData event_data)
			{

			}

			public void OnEndDrag(PointerEventData event_data)
			{

			}
			#endregion




			/// <summary>
			/// Turns the camera locator around the Y axis by the horizontal drag amount. The X
			/// angle is clamped to 0..90 and written as a pitch between -45 and 45.
			/// </summary>
			public void OnDrag(PointerEventData event_data)
			{
				// Returns early when IdleState has not set a locator or has cleared it on exit.
				if (null == camera_locator_)
					return;





				float angley = camera_locator_.eulerAngles.y;




				// With horizontal_drag_interpolate_ at 0.5, a drag of 20 pixels along x turns the
				// view by 10 degrees.
				angley += event_data.delta.x * horizontal_drag_interpolate_;



				// Clamps angle_x_ to 0..kRotateAngleLimit before it is used for the pitch.
				if(0 > angle_x_)
				{
					angle_x_ = 0;
				}
				if(angle_x_ > kRotateAngleLimit)
				{
					angle_x_ = kRotateAngleLimit;
				}

				// Subtracting 45 centres the range: angle_x_ 0 gives -45, 45 gives 0, and 90 gives
				// 45. The Z angle is 0.
				camera_locator_.eulerAngles = new Vector3(angle_x_ - (kRotateAngleLimit * 0.5f), angley);
			}
		}

		/// <summary>
		/// 入力を受け付けるステート
		/// </summary>
		protected class IdleState : ModelViewStateBase
		{
			private CpTribeSelectSceneFsm tribe_select_fsm_ = null;
			private Dictionary<string, Action> dict_bind_function_ = null;

			/// <summary>
			/// The button table is filled once per instance here, not in Enter. Dictionary.Add
			/// would throw on a second call with the same name.
			/// </summary>
			public IdleState()
			{
				SetupButtonCallback();
			}
			protected override void EnterImpl_()
			{
				tribe_select_fsm_ = Owner as CpTribeSelectSceneFsm;
				camera_locator_ = tribe_select_fsm_.LocatorCameraRotation;
				// The binder comes from the UI prefab made in CreatePrefabs, so it is null if
				// tribe_select_prefab_ was not set; AttachEventHandler then does nothing.
				modelview_event_binder_ = tribe_select_fsm_.modelview_event_binder_;

				AttachEventHandler();

				// Button clicks are handled only while Idle; ExitImpl_ removes this handler again
				// so that a later re-entry does not add it twice.
				tribe_select_fsm_.button_event_binder_.onclick_delegater_ += callback_func;
			}

			protected override void ExitImpl_()
			{
				// Detaching happens before modelview_event_binder_ is cleared because
				// DetachEventHandler skips everything when the binder is null.
				DetachEventHandler();

				camera_locator_ = null;
				modelview_event_binder_ = null;

				tribe_select_fsm_.button_event_binder_.onclick_delegater_ -= callback_func;
			}

			/// <summary>
			/// ボタンをタップしたときのコールバック関数をまとめる
			/// </summary>
			private void SetupButtonCallback()
			{
				if (null == dict_bind_function_)
				{
					dict_bind_function_ = new Dictionary<string, Action>();
				}


				// 名前とメソッドはテキトーに合わせてます
				dict_bind_function_.Add("tcs_btn", OnClick_Ok);
			}
			/// <summary>
			/// button eventの呼び出し用
			/// </summary>
			/// <param name="target_object"></param>
			private void callback_func(GameObject target_object)
			{
				// Buttons are matched by GameObject name. Only a button named tcs_btn does
				// anything; clicks on any other button are ignored.
				if (dict_bind_function_.ContainsKey(target_object.name))
				{
					dict_bind_function_[target_object.name]();
				}
				else
				{
					// 押されたボタンのコールバック登録がない
				}
			}


			/// <summary>
			/// Okボタン
			/// </summary>
			private void OnClick_Ok()
			{
				tribe_select_fsm_.PlaySE(CpSoundEnum.kTapSoundId);

				// SelectConfirm moves to SelectConfirmState, which opens the confirm popup.
				Fsm.SendEvent((int)StateEvent.SelectConfirm);
			}
		}

		/// <summary>
		/// 選択確認を表示するステート
		/// </summary>
		protected class SelectConfirmState : ModelViewStateBase
		{
			protected static readonly string kPopupTitle = "確認";
			/// <summary>
			/// {0} is filled with the chosen character's TutorialCharaName.
			/// </summary>
			protected static readonly string kPopupBodyFormat = "{0} を選択してゲームを開始します。\nよろしいですか？";

			private CpTribeSelectSceneFsm tribe_select_fsm_ = null;

			protected override void EnterImpl_()
			{
				tribe_select_fsm_ = Owner as CpTribeSelectSceneFsm;

				// The popup is created on first use and kept on the scene object, so later visits
				// to this state reuse the same instance.
				if (tribe_select_fsm_.CommonPopup2Btn == null)
				{
					tribe_select_fsm_.CommonPopup2Btn = GameObject.Instantiate(tribe_select_fsm_.GetCommonPopS2Btn());
					tribe_select_fsm_.AddForeGroundCanvas(tribe_select_fsm_.CommonPopup2Btn);
					tribe_select_fsm_.CommonPopup2Btn.Closed();
				}
				// Handlers are added on each Enter and removed in ExitImpl_, so the popup fires
				// exactly one handler pair for the current visit.
				tribe_select_fsm_.CommonPopup2Btn.OnClickCancelEvent += OnClick_ConfirmCancelBtn;
				tribe_select_fsm_.CommonPopup2Btn.OnClickOkEvent += OnClick_ConfirmOkBtn;

				// selecting_index_ was last set by OnChanged_Panel or SetupPresetInfo, so the
				// popup names the character shown on the panel.
				var tribe = tribe_select_fsm_.GetTutorialCharaInfo(tribe_select_fsm_.selecting_index_);

				tribe_select_fsm_.CommonPopup2Btn.SetUp(kPopupTitle, string.Format(kPopupBodyFormat, tribe.TutorialCharaName), "ＯＫ", "キャンセル", false);
				tribe_select_fsm_.CommonPopup2Btn.Open();
			}
			protected override void ExitImpl_()
			{
				tribe_select_fsm_.CommonPopup2Btn.OnClickCancelEvent -= OnClick_ConfirmCancelBtn;
				tribe_select_fsm_.CommonPopup2Btn.OnClickOkEvent -= OnClick_ConfirmOkBtn;
			}

			/// <summary>
			/// 確認ボタン処理
			/// </summary>
			private void OnClick_ConfirmOkBtn()
			{
				tribe_select_fsm_.PlaySE(CpSoundEnum.kOkSoundId);

				// The popup is closed here directly. Finished then moves to ExitState without
				// waiting for the close to complete.
				tribe_select_fsm_.CommonPopup2Btn.Close();
				Fsm.SendEvent((int)StateEvent.Finished);
			}
			/// <summary>
			/// 選び直しボタン処理
			/// </summary>
			private void OnClick_ConfirmCancelBtn()
			{
				tribe_select_fsm_.PlaySE(CpSoundEnum.kCancelSoundId);

				// Cancel does not close the popup here; SelectConfirmCloseState closes it and
				// waits for the close callback before returning to Idle.
				Fsm.SendEvent((int)StateEvent.SelectConfirmClose);
			}
		}

		/// <summary>
		/// 選択確認を閉じるステート
		/// </summary>
		protected class SelectConfirmCloseState : ModelViewStateBase
		{
			protected override void EnterImpl_()
			{
				CpTribeSelectSceneFsm tribe_select_fsm = Owner as CpTribeSelectSceneFsm;

				// Finished is sent only from the close callback, so IdleState starts once the
				// popup has finished closing.
				tribe_select_fsm.CommonPopup2Btn.Close(() =>
				{
					Fsm.SendEvent((int)StateEvent.Finished);
				});
			}
		}

		/// <summary>
		/// 選択後のステート
		/// </summary>
		protected class ExitState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private static readonly float kBgmFadeOutTime = 1f;

			protected CpTribeSelectSceneFsm tribe_select_fsm_ = null;

			public override void Enter()
			{
				tribe_select_fsm_ = Owner as CpTribeSelectSceneFsm;

				// The BGM fade-out and the screen fade-out run together; only the screen fade
				// reports back.
				tribe_select_fsm_.StopCurrentBGM(null, kBgmFadeOutTime, true);

				// When the fade ends, OnFinish_FadeOut sends Finished, which moves to
				// ForceSyncState.
				tribe_select_fsm_.FadeOut(OnFinish_FadeOut,false);
			}

			public override void Exit()
			{
				base.Exit();

				var self = Owner as CpTribeSelectSceneFsm;
				if (self)
				{
					// Releases the glow camera set up in InitState when this state is left.
					self.ReleaseGlowCamera(false);
				}

			}

			private void OnFinish_FadeOut()
			{
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}


		/// <summary>
		/// Last state of the screen. It shows the loading overlay, sends the chosen avatar info
		/// through CpImageChangeClient and, on success, runs the callback that leads to the next
		/// scene.
		/// </summary>
		protected class ForceSyncState :
			CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase,
			ICpImageChangeClientListener
		{
			private CpImageChangeClient client_ = null;

			private CpTribeSelectSceneFsm tribe_select_fsm_ = null;

			public ForceSyncState()
			{
			}

			public override void Enter()
			{

				this.tribe_select_fsm_ = (Owner as CpTribeSelectSceneFsm);
				// DumpNowState is called before the request starts, with false as its argument.
				tribe_select_fsm_.DumpNowState(false);

				// ローディングを表示
				tribe_select_fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);


				tribe_select_fsm_.StartCoroutineCall(DelayEnter());
			}

			public override void Exit()
			{
				if (client_ != null)
				{
					client_ = null;
					// ローディングを閉じる処理は別でまとめてしています。
				}
			}

			protected IEnumerator DelayEnter()
			{
				// 数フレーム待機
				for (int i = 0; i < 3; i++)
				{
					// Three WaitForEndOfFrame steps let three frames pass before the request is
					// sent.
					yield return new WaitForEndOfFrame();
				}
				client_ = new CpImageChangeClient();
				// Passes this state as the listener, so the result comes back in
				// OnSucceeded_ImageChange.
				client_.DoRequest(tribe_select_fsm_.build_info_.AvatarInfo, this);
			}

			public void OnSucceeded_ImageChange(ImageChangeResponse response)
			{
				// A null response or a non-zero result only hides the loading overlay; the state
				// stays where it is and no callback runs.
				if (response == null || response.result != 0)
				{
                    tribe_select_fsm_.GetCommonLoading().Hide();

                }
				else
				{
					// On a zero result the start parameter's callback runs. The loading overlay is
					// not hidden on this path.
					tribe_select_fsm_.GoToNextScene();
				}
			}

		}




		/// <summary>
		/// 環境をセットアップする
		/// </summary>
		/// <returns>セットアップに成功したかどうか</returns>
		public override bool SetupEnvironment()
		{
			// If the base setup fails, none of the prefabs, preset data or camera settings below
			// are created.
			if (!base.SetupEnvironment())
			{
				return false;
			}

			// CreatePrefabs must run before SetupMainCamera, which looks up the background canvas
			// that CreatePrefabs adds.
			CreatePrefabs();
			SetupCommonDialog();
			// Sets up build_info_ for row 0 so LoadState has an avatar to build.
			SetupPresetInfo();
			SetupMainCamera();

			return true;
		}

		/// <summary>
		/// 次のシーンへ進む
		/// </summary>
		protected void GoToNextScene()
		{
			// The start parameter is read as a Dictionary<int, object> whose key 1 holds an
			// Action. If key 1 is missing, the dictionary indexer throws KeyNotFoundException. If
			// the value is not an Action, nothing runs.
			Dictionary<int, object> start_param = StartParameter as Dictionary<int, object>;
			if (start_param != null)
			{
				Action callback = start_param[1] as Action;
				if (callback != null)
				{
					callback();
				}
			}
		}

		/// <summary>
		/// 各要素を生成し親にアタッチする
		/// </summary>
		protected void CreatePrefabs()
		{
			// 背景背景の設定
			if (null != tribe_select_bg_prefab_)
			{
				GameObject obj = GameObject.Instantiate(tribe_select_bg_prefab_);

				// The first copy of the background prefab goes on the background canvas that
				// SetupMainCamera later links to the character camera.
				var canvas = GetBGCanvas(kTribeSelectBGCanvasName);
				canvas.AddUI(obj);

				// A second copy of the same prefab is put on the main Canvas. Its transform is
				// kept so LoadState can show it with scale one and hide it with scale zero.
				GameObject chara_blind = GameObject.Instantiate(tribe_select_bg_prefab_);
				GetCanvas("Canvas").AddUI(chara_blind);

				character_blind_transform_ = chara_blind.GetComponent<Transform>();
			}

			if (null != tribe_select_prefab_)
			{
				// This prefab supplies the button binder, the model view binder in its children
				// and the locator. It is made before the panel so the locator exists when the
				// panel is parented.
				GameObject obj = GameObject.Instantiate(tribe_select_prefab_);
				GetCanvas("Canvas").AddUI(obj);

				button_event_binder_ = obj.GetComponent<CpUIButtonEventBinder>();

				modelview_event_binder_ = obj.GetComponentInChildren<CpModelViewEventBinder>();

				tribe_select_locator_script_ = obj.GetComponent<CpTribeSelectLocator>();
			}

			if (null != tribe_select_panel_prefab_)
			{
				GameObject obj = GameObject.Instantiate(tribe_select_panel_prefab_);
				RectTransform rect_transform = obj.GetComponent<RectTransform>();
				// The panel goes under the locator's panel slot when one was found, otherwise
				// under this object. With false as the second argument, the local position and
				// scale are kept.
				if (null != tribe_select_locator_script_)
				{
					rect_transform.SetParent(tribe_select_locator_script_.TransformPanelLocator, false);
				}
				else
				{
					rect_transform.SetParent(this.GetComponent<Transform>(), false);
				}




				tribe_select_panel_script_ = obj.GetComponent<CpTribeSelectPanel>();


				var query = GetGameMain().MasterData.TutorialCharaTable.GetAllData;

				// The panel is built from the full table, so panel index i matches
				// GetTutorialCharaInfo(i).
				tribe_select_panel_script_.Setup(query);
				// OnChangePanel is assigned only after Setup, so any index change raised during
				// Setup finds it null and does not start a Reload.
				tribe_select_panel_script_.OnChangePanel = OnChanged_Panel;

				tribe_select_panel_script_.OnTappedLeftArrow = OnTapped_Arrow;
				tribe_select_panel_script_.OnTappedRightArrow = OnTapped_Arrow;
			}
		}

		/// <summary>
		/// 共通ダイアログのセットアップ
		/// </summary>
		protected void SetupCommonDialog()
		{

			var popup = GetCommonPopS2Btn();
		}

		/// <summary>
		/// 初期職情報をセットアップ
		/// </summary>
		protected void SetupPresetInfo()
		{
			// The avatar variant of the building info is used; ImportPresetInfo then fills its
			// AvatarInfo.
			build_info_ = new CpModelBuildingInfomationAvatar();

			// The screen always starts on the first table row.
			selecting_index_ = 0;

			ImportPresetInfo(selecting_index_);
		}

		/// <summary>
		/// 指定の初期職情報をモデル構築情報に登録する
		/// </summary>
		/// <param name="index"></param>
		protected void ImportPresetInfo(int index)
		{
			// Copies job, gender, hair, eyes and the three palettes from the table row into
			// build_info_. The model shows them only after LoadState rebuilds it.
			TutorialCharaTable.TutorialCharaData preset_info = GetTutorialCharaInfo(index);

			// 職業
			build_info_.AvatarInfo.Tribe = preset_info.TribeId;

			// 性別
			build_info_.AvatarInfo.Gender = preset_info.GenderId;

			// 髪形
			build_info_.AvatarInfo.HairType = preset_info.HairType;

			// 瞳
			build_info_.AvatarInfo.EyeType = preset_info.EyeType;

			// 肌色
			build_info_.AvatarInfo.SurfacePalette = preset_info.SurfacePalette;

			// 髪色
			build_info_.AvatarInfo.HairPalette = preset_info.HairPalette;

			// 瞳色
			build_info_.AvatarInfo.EyePalette = preset_info.EyePalette;

		}
		/// <summary>
		/// Reads row index from the tutorial character table. The index must lie within the list's
		/// bounds, or the list indexer throws.
		/// </summary>
		protected TutorialCharaTable.TutorialCharaData GetTutorialCharaInfo(int index)
		{
			var data = GetGameMain().MasterData.TutorialCharaTable.GetAllData;

			return data[index];
		}
		/// <summary>
		/// Returns the number of rows in the same table that GetTutorialCharaInfo reads.
		/// </summary>
		protected int GetTutorialCharaCount()
		{
			var data = GetGameMain().MasterData.TutorialCharaTable.GetAllData;

			return data.Count;
		}

		/// <summary>
		/// 職業と性別からキーを生成
		/// </summary>
		/// <param name="tribe">職業</param>
		/// <param name="gender">性別</param>
		/// <returns>キー</returns>
		public int CalcTribeKey(int tribe, int gender)
		{
			int key = 0;

			// Job times ten plus gender. Job 4 with gender 2 gives 42. This stays unique only
			// while gender is 0 to 9.
			key = tribe * 10 + gender;

			return key;
		}

		/// <summary>
		/// 職業と性別からキーを生成
		/// </summary>
		/// <param name="avatar_info">アバター情報</param>
		/// <returns>キー</returns>
		public int CalcTribeKey(CpAvatarInfo avatar_info)
		{
			return CalcTribeKey(avatar_info.Tribe, avatar_info.Gender);
		}


		/// <summary>
		/// 再構築する
		/// </summary>
		protected void Reload()
		{
			// build_info_ must be updated before Reload is raised, because LoadState builds from
			// it.
			ImportPresetInfo(selecting_index_);


			// Reload is registered as an any-state transition, so this returns the machine to
			// LoadState from whatever state it is in.
			state_machine_.SendEvent((int)StateEvent.Reload);
		}
		/// <summary>
		/// Called by the panel when its page changes. It stores the position of the entry in the
		/// table's list, then rebuilds the model.
		/// </summary>
		protected void OnChanged_Panel(TutorialCharaTable.TutorialCharaData data)
		{
			selecting_index_ = GetGameMain().MasterData.TutorialCharaTable.GetAllData.IndexOf(data);

			Reload();
		}
		protected void OnTapped_Arrow()
		{

		}




		/// <summary>
		/// モデル構築スクリプトをセットアップする
		/// </summary>
		public void SetupModelBuilder()
		{
			// Cleared first so LoadState keeps waiting until a callback for this new build
			// arrives.
			is_complete_model_setup_ = false;

			if (model_builder_ != null)
			{
				// Destroys the previous character so a reload does not leave two models in the
				// scene.
				model_builder_.DestroyModel();
			}



			TribeTable.TribeData tribe_info = TribeTableAccessor.GetTribeInfoAtTribeId(build_info_.AvatarInfo.Tribe);

			int tribe_key = CalcTribeKey(build_info_.AvatarInfo.Tribe, build_info_.AvatarInfo.Gender);

			// The key selects an entry in dict_animation_index_ and then a controller. Key 42 maps
			// to 6, so list_animator_controller_[6] is used; 41 and 42 share controller 6, and 51
			// and 52 share 7. A key not in the dictionary throws KeyNotFoundException.
			RuntimeAnimatorController runtime_animator_controller = list_animator_controller_[dict_animation_index_[tribe_key]];

			model_builder_ = CpCharacterModelFactory.CreateCharacterModelBuilder(
					CpCharacterModelFactory.BuilderType.Equipment,
					"CharaMakeModel",
					tribe_info.root_bone_,
					runtime_animator_controller,
					1.0f) as CpCharacterModelBuilder;

			// Places the new character 8 units along negative local Z.
			model_builder_.Character.transform.localPosition = new Vector3(0.0f, 0.0f, -8.0f);

			if (model_builder_ != null)
			{
				// Passes this object as the listener, so the build result arrives in
				// OnComplete_CharacterModelBuild or OnFaild_CharacterModelBuild.
				model_builder_.RequestReload(build_info_, null, this);
			}
		}

		/// <summary>
		/// モデル構築が完了した時のコールバック
		/// </summary>
		public void OnComplete_CharacterModelBuild(System.Object user_data)
		{
			// モデルを親に戻す
			model_builder_.Character.transform.parent = this.transform;

			// Setting this flag ends LoadState's wait loop on its next frame.
			is_complete_model_setup_ = true;





			idle_motion_player_ = model_builder_.Character.gameObject.GetComponent<CpCharacterIdeleMotionPlayer>();

			// Idle animation layers are set up only when the character carries a
			// CpCharacterIdeleMotionPlayer; otherwise the model appears without them.
			if (null != idle_motion_player_)
			{
				idle_motion_player_.Builder = model_builder_;

				// All four behaviour layers are given full weight before the motion player
				// attaches its layers to them.
				model_builder_.ChangeAnimatorLayerWeight("Behavior_Idle", 1.0f);
				model_builder_.ChangeAnimatorLayerWeight("Behavior_Head", 1.0f);
				model_builder_.ChangeAnimatorLayerWeight("Behavior_Tail", 1.0f);
				model_builder_.ChangeAnimatorLayerWeight("Behavior_Eye", 1.0f);

				idle_motion_player_.AttachIdleMotionLayer();
				idle_motion_player_.AttachHeadMotionLayer();
				idle_motion_player_.AttachTailMotionLayer();
				idle_motion_player_.AttachEyeMotionLayer();
			}
		}

		/// <summary>
		/// モデル構築が失敗した時のコールバック
		/// </summary>
		public void OnFaild_CharacterModelBuild(object user_data)
		{
			// A failed build also sets the flag so the loading wait ends instead of polling
			// forever.
			is_complete_model_setup_ = true;
		}


		/// <summary>
		/// キャラクターの後ろにある黒丸を表示するCanvasの深度を取得する
		/// </summary>
		/// <returns>Canvasの深度</returns>
		protected override float GetCanvasDepth()
		{
			return 5.0f;
		}

		/// <summary>
		/// 背景Canvasの深度を取得する
		/// </summary>
		/// <returns>背景Canvasの深度</returns>
		protected override float GetBGCanvasDepth()
		{
			// Puts the background canvas halfway to the main camera's far clip plane; a far plane
			// of 1000 gives 500.
			return Camera.main.farClipPlane * 0.5f;
		}


		/// <summary>
		/// 視野角を取得
		/// </summary>
		/// <returns>視野角</returns>
		protected override float GetFieldOfView()
		{
			return main_camera_.fieldOfView;
		}


		/// <summary>
		/// メインカメラをセットアップする
		/// </summary>
		protected override void SetupMainCamera()
		{
			// locator_camera_ is cleared before the base setup runs.
			locator_camera_ = null;

			base.SetupMainCamera();

			Canvas canvas = SearchTargetCanvas(kTribeSelectBGCanvasName);
			if (null != canvas)
			{
				// The background canvas is drawn by the character camera, not the main camera.
				// ReleaseMainCamera switches it back.
				canvas.worldCamera = character_camera_;
			}


			// The main camera gets depth 1 and clears only depth. It therefore draws after cameras
			// with a lower depth and keeps their picture behind its own.
			main_camera_.depth = kMainCameraDepth;
			main_camera_.clearFlags = CameraClearFlags.Depth;
		}

		/// <summary>
		/// メインカメラを解放する
		/// </summary>
		protected override void ReleaseMainCamera()
		{
			Canvas canvas = SearchTargetCanvas(kTribeSelectBGCanvasName);
			if (null != canvas)
			{
				// Undoes SetupMainCamera: the background canvas goes back to the main camera
				// before the base release runs.
				canvas.worldCamera = main_camera_;
			}


			base.ReleaseMainCamera();

			if (main_camera_ != null)
			{
				// Restores depth 0 and a solid colour clear, the opposite of the settings from
				// SetupMainCamera.
				main_camera_.depth = 0;
				main_camera_.clearFlags = CameraClearFlags.SolidColor;
			}
		}

		protected override void OnDestroy()
		{
			// The camera changes are undone when this object is destroyed, before the base
			// cleanup.
			ReleaseMainCamera();

			base.OnDestroy();
		}



		/// <summary>
		/// 初期職選択画面の発光エフェクトを設定する
		/// </summary>
		protected override void SetupGlowScene()
		{
			bool is_exposing = false;
			bool is_addition = false;
			var model_type = new PostGlow.ModelType[] { PostGlow.ModelType.Player };
			var scene_type = CpPostGlow.SceneType.PlayerSelect;
			var is_final_flg = true;

			ApplySceneGlowSettings(scene_type);

			// Glow models are reloaded for the object named TribeSelect in the scene.
			var now_person_uid = GameObject.Find("TribeSelect");

			ReloadGlowModels(now_person_uid, is_exposing, is_addition, model_type);

			//発光有効化
			ShowGlowModels(is_final_flg, model_type);
		}






		//=========================================================================
		//publicField
		//=========================================================================
		public CpCommonPopS2Btn CommonPopup2Btn { get; set; }
		/// <summary>
		/// InitState passes this camera to SetupGlowCamera.
		/// </summary>
		public Camera CharaCamera { get { return character_camera_; } }



		[SerializeField]
		protected Camera character_camera_;


		protected override void InitStateTableImpl_()
		{
			// Main path: Init, Load, Idle, SelectConfirm, Exit, ForceSync. Cancel loops back
			// through SelectConfirmClose to Idle.
			state_machine_.AddTransition<InitState, LoadState>((int)StateEvent.Finished);
			state_machine_.AddTransition<LoadState, IdleState>((int)StateEvent.Finished);
			state_machine_.AddTransition<IdleState, SelectConfirmState>((int)StateEvent.SelectConfirm);
			state_machine_.AddTransition<SelectConfirmState, ExitState>((int)StateEvent.Finished);
			state_machine_.AddTransition<SelectConfirmState, SelectConfirmCloseState>((int)StateEvent.SelectConfirmClose);
			state_machine_.AddTransition<SelectConfirmCloseState, IdleState>((int)StateEvent.Finished);
			state_machine_.AddTransition<ExitState, ForceSyncState>((int)StateEvent.Finished);
			// From any state, Reload goes to LoadState; OnChanged_Panel raises it through Reload.
			state_machine_.AddAnyTransition<LoadState>((int)StateEvent.Reload);

			// Event value -100 also moves SelectConfirmState to SelectConfirmCloseState; no
			// StateEvent member has that value.
			state_machine_.AddTransition<SelectConfirmState, SelectConfirmCloseState>(-100);

			state_machine_.SetStartState<InitState>();
		}


		/// <summary>
		/// ステートマシンのイベントを実装（クラスやインスタンスを共通で使えるようにしておく）
		/// </summary>
		private enum StateEvent
		{
			/// <summary>
			/// ステートが終了したら発行
			/// </summary>
			Finished,

			/// <summary>
			/// 再ロード
			/// </summary>
			Reload,

			/// <summary>
			/// 職選択の確認
			/// </summary>
			SelectConfirm,

			/// <summary>
			/// 職選択の確認を閉じる
			/// </summary>
			SelectConfirmClose,

			/// <summary>
			/// 保存成功
			/// </summary>
			SaveSucceeded,

			/// <summary>
			/// 保存失敗
			/// </summary>
			SaveFailed
		}
	}
}
