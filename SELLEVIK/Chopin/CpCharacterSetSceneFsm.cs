/*
 * Runs the character equipment and job screen as a state machine whose nested states all share one
 * owning scene. InitState waits for other scenes to close and loads motion and BGM, then hands
 * over to ResumeState. ResumeState rebuilds the cameras, the character placement and the canvases,
 * then either jumps to a sub-screen named by static flags or start parameters, or settles in
 * IdleState. IdleState and GoClosetState sweep the model rotation and route button clicks by
 * GameObject name, while the pause states fade out, tear down the cameras and push another scene.
 * The auxiliary-equipment state builds its menu in place and, on leaving, runs a forced server
 * save inherited from ForceSyncState. Flags, the unlock rank list and the UI objects live on the
 * owning scene, and any state can be sent to ResumeState by event -1 or to ForceSyncImplState by
 * event -2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin {

	/// <summary>
	/// キャラクター編成画面
	/// </summary>
	public class CpCharacterSetSceneFsm : CpSceneBaseWith3DModel {
		/// <summary>
		/// システムメッセージ表示のマージン値
		/// </summary>
		private static readonly float kEquipmentListBias = 48f;

        /// <summary>
        /// [解放演出フラグ(サブジョブ)]
        /// </summary>
        public static readonly string kSubJobUnlockEffectFlagKey = "UNLOCK_EFFECT_SUBJOB";
        /// <summary>
        /// [解放演出フラグ(補助装備)]
        /// </summary>
        public static readonly string kAuxEquipUnlockEffectFlagKey = "UNLOCK_EFFECT_AUXEQUIP";
        /// <summary>
        /// [解放フラグ(サブジョブ)]
        /// </summary>
        public static readonly string kSubJobUnlockFlagKey = "UNLOCKED_SUBJOB";

        /// <summary>
        /// [装備QA]
        /// </summary>
        public static readonly string kEquipmentSceneDirectCallKey = "SceneToEquip";
        /// <summary>
        /// [補助装備遷移]
        /// </summary>
        public static readonly string kAuxiliaryEquipmentSceneDirectCallKey = "SceneToAuxiliaryEquipment";
        /// <summary>
        /// [着せ替え遷移]
        /// </summary>
        public static readonly string kAvatarEquipmentSceneDirectCallKey = "SceneToAvatarEquipment";
        /// <summary>
        /// [メインジョブ遷移]
        /// </summary>
        public static readonly string kChangeMainJobSceneDirectCallKey = "SceneToMainJob";
        /// <summary>
        /// [サブジョブ遷移]
        /// </summary>
        public static readonly string kChangeSubJobSceneDirectCallKey = "SceneToSubJob";
        /// <summary>
        /// [クローゼット遷移]
        /// </summary>
        public static readonly string kClosetSceneDirectCallKey = "SceneToCloset";
        /// <summary>
        /// [装備効果遷移]
        /// </summary>
        public static readonly string kEquipmentAbilityDirectCallKey = "SceneToEquipmentAbility";

        /// <summary>
        /// Events are sent as their int value: Finished is 0, Back is 1 and so on up to
        /// EquipmentAbility at 9. These codes cannot collide with the negative codes -1, -2 and
        /// -100 that the state table and SendEvent handle separately.
        /// </summary>
        enum StateEvent {
			Finished,
			Back,
			Init,
            AuxiliaryEquipment,
            Equipment,
            EquipmentAvatar,
            MainJobChange,
            SubJobChange,
            Closet,
            EquipmentAbility,
        }

		/// <summary>
		/// This canvas name is used three times: CreateCharactersetPrefabs fills it with the
		/// background prefab, SetupMainCamera points it at character_camera_, and ReleaseMainCamera
		/// points it back at the main camera.
		/// </summary>
		protected static readonly string kCharaSetBGCanvasName = "CharaSetBGCanvas";

		/// <summary>
		/// Main Cameraの優先度
		/// </summary>
		protected static readonly float kMainCameraDepth = 1f;

		#region task state

		/// <summary>
		/// Shows the auxiliary-equipment menu inside this scene instead of pushing another one. It
		/// overrides ForceSyncState.Enter without calling it, so no save starts on entry; the
		/// inherited StartForceSave runs only when the user backs out.
		/// </summary>
		protected class AuxiliaryEquipmentState : ForceSyncState, ICpTransitionEventListener
		{
			private Dictionary<string, System.Action> dict_bind_function_;

			private object param_;

			/// <summary>
			/// An empty value means OnTransitionEffectEnd changes to Home. Any other value starts
			/// that scene with param_.
			/// </summary>
			private string target_scene_ = string.Empty;

			public AuxiliaryEquipmentState()
			{
				SetupButtonCallback();
			}

			public override void Enter ()
			{
				// characterset_fsm_ is the field inherited from ForceSyncState, so it must be set
				// here before DelayEnable or any button handler reads it.
				characterset_fsm_ = Owner as CpCharacterSetSceneFsm;
                characterset_fsm_.DumpNowState();

                // Exit removes the same method-group delegate. Delegates compare equal by target
                // and method, so the removal undoes this registration as long as both calls find
                // the footer.
                characterset_fsm_.GetGameMain().TryGetComponentInChildren<CpFooter>(
                (c) => { c.AddMenuClickChar(this.OnClickCharaMakeForAuxiliary_Exception); });

                // The menu setup runs as a coroutine because it must wait for frames and for the
                // menu's boot to finish.
                characterset_fsm_.StartCoroutineCall(DelayEnable());

			}

			public override void Exit ()
			{
                characterset_fsm_.GetGameMain().TryGetComponentInChildren<CpFooter>(

                    (c) => { c.RemoveMenuClickChar(this.OnClickCharaMakeForAuxiliary_Exception); });
                // Clears the back key so a press after leaving cannot reach this state's
                // OnClick_Back.
                characterset_fsm_.SetOnPressBackKeyCallback(null);
			}



            /// <summary>
            /// [characterset - auxiliary -Footer-キャラメイクを選択]
            /// </summary>
            public void OnClickCharaMakeForAuxiliary_Exception()
            {
                // Plays the OK sound and fades out. When the fade completes, it releases the
                // canvas and starts CharacterSet afresh, which discards every state held here.
                CpCharacterSetSceneFsm scene = Owner as CpCharacterSetSceneFsm;
                // see as usual
                scene.PlaySE(CpSoundEnum.kOkSoundId);

                // fadeout
                scene.FadeOut(() => {
                    scene.ReleaseCanvas();
                    scene.StartScene("CharacterSet", null);
                }, false);
            }

            /// <summary>
            /// The order below matters. The menu is created and must report IsBoot before it is
            /// activated and woken up, and the back key is bound only after the menu can answer
            /// IsSelecting.
            /// </summary>
            private IEnumerator DelayEnable()
			{
				// wait for image loading done
				yield return new WaitForEndOfFrame();

				//set title
				characterset_fsm_.ChangeTitlePanel("補助装備");

				//show detail menu
				characterset_fsm_.CreateAuxiliaryEquipment();

				//wait for end chale load
				while (!characterset_fsm_.AuxiliaryEquipmentFsm.IsBoot())
				{
					// Polls once per frame until the auxiliary menu finishes booting; there is no
					// timeout.
					yield return new WaitForEndOfFrame();
				}

				// The menu is activated before Wakeup so that whatever Wakeup starts runs on an
				// active GameObject.
				characterset_fsm_.AuxiliaryEquipmentFsm.gameObject.SetActive(true);
				characterset_fsm_.AuxiliaryEquipmentFsm.Wakeup();

				// hide characterset top
				characterset_fsm_.CharacterSetTop.SetActive(false);

				//set back key callback
				characterset_fsm_.SetOnPressBackKeyCallback(OnClick_Back);

				// move locator
				CpCharaLooksLocator looks_info = characterset_fsm_.GetLoooksLocator();

				// zoom
				Camera target_camera = characterset_fsm_.character_camera_;
				// The depth passed to ViewportToWorldPoint is the camera-to-character z gap.
				// Viewport point (0,0) at that depth is the screen's bottom-left corner in world
				// space.
				Transform trans_camera = target_camera.gameObject.GetComponent<Transform>();
				float z = trans_camera.position.z - looks_info.LocatorCharacter.position.z;
				Vector3 pos = target_camera.ViewportToWorldPoint(new Vector3(0, 0, z));
				// Only half the corner's x is kept, so the character shifts sideways and stays
				// vertically centred. For example, a corner at world x = -3 gives a locator
				// position of (-1.5, 0, 0).
				pos.x *= 0.5f;
				pos.y = 0;
				pos.z = 0;
				// IsSlideAnimation is non-virtual and returns false, so this class always takes
				// the else branch: it snaps the locator and calls EnterAuxiliaryEquipment after
				// the fade-in.
				if (characterset_fsm_.IsSlideAnimation())
				{
					looks_info.MoveTo(pos);
					EnterAuxiliaryEquipment();
				}
				else
				{
					looks_info.LocatorCharacter.localPosition = pos;
					characterset_fsm_.FadeIn(EnterAuxiliaryEquipment);
				}

				// The model is hidden while the auxiliary menu is shown. IdleState shows it again
				// in its own DelayEnable.
				characterset_fsm_.HideCharacterModel();
			}

			protected void EnterAuxiliaryEquipment()
			{
				// Turns the guard off once the menu has faded in. OnClick_Back turns it back on
				// before leaving, so the top screen cannot take taps during the exit.
				characterset_fsm_.CharacterSetScript.SetEnableGuardCollision(false);
			}

			protected void OnShutdownAuxiliaryEquipment()
			{
				// Finished maps from AuxiliaryEquipmentState to IdleState in the state table.
				Fsm.SendEvent((int)StateEvent.Finished);
			}

			/// <summary>
			/// ボタン設定処理
			/// </summary>
			private void SetupButtonCallback()
			{
				// The dictionary is created lazily. This state adds no bindings, unlike IdleState
				// and GoClosetState.
				if (dict_bind_function_ == null)
				{
					dict_bind_function_ = new Dictionary<string, System.Action>();
				}
			}

			/// <summary>
			/// Registered as the back-key callback.
			/// </summary>
			private void OnClick_Back()
			{
				// Unbinding first means repeated back presses during the fade or the save do
				// nothing. The handler is re-bound only when the user stays on this screen.
				characterset_fsm_.SetOnPressBackKeyCallback(null);
				characterset_fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				// If an item is being selected, back cancels only that selection and keeps the
				// menu open.
				if (characterset_fsm_.AuxiliaryEquipmentFsm.IsSelecting())
				{
					characterset_fsm_.AuxiliaryEquipmentFsm.SelectCancel();
					characterset_fsm_.SetOnPressBackKeyCallback(OnClick_Back);
				}
				else
				{
                    // set back
                    characterset_fsm_.CharacterSetScript.SetEnableGuardCollision(true);
                    if (characterset_fsm_.IsSlideAnimation())
                    {
						ExitAuxiliaryEquipment();
						return;
					}
                    // Fades out first, then runs the save through ExitAuxiliaryEquipment.
                    characterset_fsm_.FadeOut(ExitAuxiliaryEquipment);
				}
			}

			/// <summary>
			/// StartForceSave calls SavedAuxiliaryEquipment right away if the scene is already
			/// marked destroyable. Otherwise it calls it after a successful server response.
			/// </summary>
			private void ExitAuxiliaryEquipment()
			{
				// イベント処理の終了を待って処理開始
				StartForceSave(SavedAuxiliaryEquipment);
			}

			/// <summary>
			/// Runs after the save. It hides the loading overlay, marks the scene destroyable, and
			/// sends Finished to return to IdleState only once the auxiliary menu has shut down.
			/// </summary>
			private void SavedAuxiliaryEquipment()
			{
				characterset_fsm_.GetCommonLoading().Hide();
				characterset_fsm_.AbleDestroy();
				characterset_fsm_.AuxiliaryEquipmentFsm.Shutdown(
					() => {
                        Fsm.SendEvent((int)StateEvent.Finished);
					}
				);
			}

			/// <summary>
			/// Passes this state as the transition listener, so its OnTransitionEffectEnd picks the
			/// destination when the fade ends.
			/// </summary>
			public void OnClickFooterHome()
			{
				// キャラメイクは非選択なので、SEかけとく
				characterset_fsm_.PlaySE(CpSoundEnum.kTapSoundId);
				target_scene_ = string.Empty;
				characterset_fsm_.GetTransitionEffect().StartEffect(CpTransitionType.FadeOut, this);
			}

			public void OnTransitionEffectEnd()
			{
				// Reference comparison with string.Empty. This works because target_scene_ is only
				// ever assigned string.Empty or a literal.
				if (string.Empty == target_scene_)
				{
					characterset_fsm_.ChangeScene("Home", null);
				}
				else
				{
					characterset_fsm_.StartScene(target_scene_, param_);
				}
			}
		}

		/// <summary>
		/// [先にalsロードをかける]
		/// [読み込み完了を検出するハンドラを登録、読み込み開始を促す処理に継続]
		/// </summary>
		protected class AvatarState : PauseState
		{
			public AvatarState()
			{
			}

			/// <summary>
			/// Pushes EquipmentChange in avatar mode and hands over the two status panels owned by
			/// this scene, so the pushed scene can update them.
			/// </summary>
			protected override void EnterImpl_ ()
			{
				Dictionary<string, object> param = new Dictionary<string, object>();
				param.Add("mode", "avatar");
				param.Add("character_status_panel", characterset_fsm_.character_status_view_script_);
				param.Add("equipment_status_panel", characterset_fsm_.equipment_status_view_script_);
				characterset_fsm_.PushScene("EquipmentChange", param, true);
			}
		}

		/// <summary>
		/// [ホームへ戻る]
		/// </summary>
		protected class BackState : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			/// <summary>
			/// Leaves the character screen for Home. It is reached by the Back event from IdleState
			/// or GoClosetState.
			/// </summary>
			protected CpCharacterSetSceneFsm characterset_fsm_;

			public BackState()
			{
			}

			public override void Enter()
			{
				characterset_fsm_ = Owner as CpCharacterSetSceneFsm;
				characterset_fsm_.DumpNowState();

				// is_scene_back_ makes re-entry a no-op, so Home is requested only once per
				// environment setup; SetupEnvironment clears the flag.
				if (characterset_fsm_.is_scene_back_)
				{
					return;
				}
				characterset_fsm_.is_scene_back_ = true;

				characterset_fsm_.StartCoroutineCall(DelayEnable());
			}

			private IEnumerator DelayEnable()
			{
				// The guard is enabled before the frame wait so the top screen takes no taps
				// during the fade-out.
				characterset_fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				characterset_fsm_.CharacterSetScript.SetEnableGuardCollision(true);

				yield return new WaitForEndOfFrame();

				// The title closes immediately, while ChangeScene waits for the fade-out to
				// finish.
				characterset_fsm_.FadeOut(OnComplete_FadeOut);
				characterset_fsm_.SceneTitleBinderScript.Close();
			}

			public void OnComplete_FadeOut()
			{
				characterset_fsm_.ChangeScene("Home", null);
			}
		}

		/// <summary>
		/// Pushes the Closet scene with the pause teardown from PauseState. It is reached by the
		/// Closet event from IdleState.
		/// </summary>
		protected class ClosetState : PauseState
		{
			public ClosetState()
			{
			}

			protected override void EnterImpl_()
			{
				characterset_fsm_.PushScene("Closet", null, true);
			}
		}

		/// <summary>
		/// A copy of IdleState reached by the Closet direct-call from ResumeState. Its setup also
		/// pushes Closet at the end, and its closet button passes no completion callback.
		/// </summary>
		protected class GoClosetState : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase, ICpTransitionEventListener
		{
			protected CpCharacterSetSceneFsm characterset_fsm_;

			private Dictionary<string, System.Action> dict_bind_function_;

			/// <summary>
			/// The sweep angle in degrees, kept in [0, 360) by Update. It is separate from the
			/// model angle it drives.
			/// </summary>
			private float rotation_;
			private object param_;

			/// <summary>
			/// Stays false until OnCompleteSave succeeds. OnWaitConnectAny holds every transition
			/// until it turns true.
			/// </summary>
			private bool is_succeded_tutorial_save_;

			private static readonly string TUTORIAL_KEY = "TUTORIAL_CHARATOP_000";

			/// <summary>
			/// The same empty-means-Home rule as in AuxiliaryEquipmentState.
			/// </summary>
			private string target_scene_ = string.Empty;

			public GoClosetState()
			{
				SetupButtonCallback();
			}

			/// <summary>
			/// The title binder opens before the delayed setup, so the title is visible during the
			/// four-frame wait.
			/// </summary>
			public override void Enter ()
			{
				characterset_fsm_ = Owner as CpCharacterSetSceneFsm;
				characterset_fsm_.DumpNowState();

				characterset_fsm_.SceneTitleBinderScript.Open();

				characterset_fsm_.StartCoroutineCall(DelayEnable());
			}

			/// <summary>
			/// The guard stays on from the start of setup until UnlockCheck turns it off after the
			/// save.
			/// </summary>
			IEnumerator DelayEnable()
			{
				// preset
				characterset_fsm_.CharacterSetScript.SetEnableGuardCollision(true);
				characterset_fsm_.CharacterSetTop.SetActive(true);

				//set title
				characterset_fsm_.ChangeTitlePanel("装備/ジョブ");

				// wait some 
				for(int i=0;i<4; ++i)
				{
					// Four end-of-frame waits pass before the click handlers are attached. Exit
					// detaches them, so leaving during this wait would detach handlers that were
					// never added.
					yield return new WaitForEndOfFrame();
				}

				// set callback
				characterset_fsm_.ButtonEventBinderTitle.onclick_delegater_ += callback_func;
				characterset_fsm_.ButtonEventBinderTop.onclick_delegater_ += callback_func;

				// zoom & move locator
				CpCharaLooksLocator looks_info = characterset_fsm_.GetLoooksLocator();
				// IsSlideAnimation is always false, so the locator snaps to the origin and
				// EnterIdle runs after the fade-in.
				if (characterset_fsm_.IsSlideAnimation())
				{
					looks_info.MoveTo(Vector3.zero);
					EnterIdle();
				}
				else
				{
					looks_info.LocatorCharacter.localPosition = Vector3.zero;
					characterset_fsm_.FadeIn(EnterIdle);
				}

				// fade in & e-out
				characterset_fsm_.ShowCharacterModel();

				// Pushes Closet as soon as setup finishes, which is what sets this state apart
				// from IdleState.
				characterset_fsm_.PushScene("Closet", null, false);
			}

			/// <summary>
			/// 待機状態に更新を入れる
			/// </summary>
			private void EnterIdle()
			{
				// Only a user who has finished the tutorial is treated as already saved here,
				// which unlocks the buttons through OnCompleteSave.
				if (characterset_fsm_.GetGameMain().UserInfo.IsFinishedTutorial) {
					OnCompleteSave(true, string.Empty);
					return;
				}
			}

			/// <summary>
			/// Sets the tutorial flag locally, then sends it to the server; OnCompleteSave receives
			/// the result.
			/// </summary>
			private void OnCompletePopup()
			{
				// イベントフラグ登録
				CpGameEventFlagAccessor.SetFlag(TUTORIAL_KEY, true);

				// セーブ通信開始
				characterset_fsm_.RequestEventFlgSave(OnCompleteSave);
			}


			/// <summary>
			/// On failure the save is requested again right away, with no retry limit or delay.
			/// </summary>
			private void OnCompleteSave(bool success, string result_message)
			{
				if (success)
				{
					is_succeded_tutorial_save_ = true;
					characterset_fsm_.is_request_back_ = false;
					characterset_fsm_.StartCoroutineCall(UnlockCheck());
				}
				else
				{
					// 再チャレンジ
					characterset_fsm_.RequestEventFlgSave(OnCompleteSave);
				}
			}


			/// <summary>
			/// Ends by turning the guard off, which is the point where taps reach the top screen.
			/// </summary>
			private IEnumerator UnlockCheck()
			{
				bool is_wait = false;

				// 解放演出チェック
				if (is_wait)
				{
					yield return new WaitForSeconds(0.5f);
				}
				characterset_fsm_.CharacterSetScript.SetEnableGuardCollision(false);
			}

			/// <summary>
			/// Undoes Enter and DelayEnable: hides the model, closes the title, detaches both click
			/// handlers, and clears the save flag so a later entry must save again.
			/// </summary>
			public override void Exit ()
			{
				//モデルを非表示
				characterset_fsm_.HideCharacterModel();

				is_succeded_tutorial_save_ = false;
				//戻すアイコンの場所と、上に出ているタイトルを戻す
				characterset_fsm_.SceneTitleBinderScript.Close();
				//メニューボタンから渡されるかでイベントが違う
				characterset_fsm_.ButtonEventBinderTop.onclick_delegater_ -= callback_func;
				characterset_fsm_.ButtonEventBinderTitle.onclick_delegater_ -= callback_func;
			}

			/// <summary>
			/// Makes a ±45° back-and-forth sweep with pauses. rotation_ grows 2°/s. At 45 it jumps
			/// to 133, and the clamp holds the model at 45 until 135. The model then falls as 180 -
			/// rotation_ to -45 at 225, jumps to 313, and is held at -45 until 315. Finally it
			/// rises as rotation_ - 360 back to 0 at 360, where rotation_ wraps. Each pause lasts
			/// about one second (133 to 135 at 2°/s).
			/// </summary>
			public override void Update () 
			{
				//キャラクターのモデルのゆっくりした回転を作る
				rotation_ += 2.0f * Time.deltaTime;
				if (45f <= rotation_ && rotation_ <= 90f) {
					// rotation_ += 133 - rotation_ sets rotation_ to exactly 133, whatever value
					// inside 45..90 it held.
					rotation_ += 133 - rotation_;
				}
				if (225f <= rotation_ && rotation_ <= 270f) {
					rotation_ += 313 - rotation_;
				}
				if (rotation_ >= 360f){
					rotation_ -= 360f;
				}
				// The three-way mapping folds the sweep into one signed angle: values above 270
				// become negative, and 90..270 mirrors around 90.
				if (rotation_ > 270f) {
					characterset_fsm_.ModelRotation = rotation_ - 360f;
				} else if (rotation_ > 90f) {
					characterset_fsm_.ModelRotation = 180f - rotation_;
				} else {
					characterset_fsm_.ModelRotation = rotation_;
				}
				if (45f <= rotation_ && rotation_ <= 135f) {
					characterset_fsm_.ModelRotation = 45;
				}
				if (225f <= rotation_ && rotation_ <= 315f) {
					characterset_fsm_.ModelRotation = -45;
				}

				// While a back request (event -100) is pending and the save is done, this calls
				// OnClick_Back on every frame. Each call starts another OnWaitConnectAny coroutine
				// until the Back event moves the machine out and Exit clears the save flag.
				if (characterset_fsm_.is_request_back_ && is_succeded_tutorial_save_)
				{
					OnClick_Back();
				}
			}


			/// <summary>
			/// ボタン設定処理
			/// </summary>
			private void SetupButtonCallback()
			{
				// Dictionary.Add throws on a duplicate key, so this must run only once per
				// instance; the constructor is its only caller.
				if (dict_bind_function_ == null)
				{
					dict_bind_function_ = new Dictionary<string, System.Action>();
				}
				// Keys are GameObject names of buttons under the title and top binders, and
				// callback_func looks clicks up by these names.
				dict_bind_function_.Add("com_scene_title_btn_back", OnClick_Back);
				dict_bind_function_.Add("chara_set_5000_set_btn_closet_var", OnClick_Closet);	//クローゼット

				dict_bind_function_.Add("cs5000_btn_1", OnClick_ChangeJob);		//ジョブ選択ウィンドウ
				dict_bind_function_.Add("cs5000_btn_2", OnClick_ChangeEquip);		//装備着せｋ変えウィンドウ

			}
			/// <summary>
			/// Dispatches a click by the clicked object's name. Names with no entry are ignored, so
			/// other buttons on the same binders do nothing here.
			/// </summary>
			private void callback_func(GameObject target_object)
			{
				if (dict_bind_function_.ContainsKey(target_object.name))
				{
					dict_bind_function_[target_object.name].Invoke();
				}
			}

			/// <summary>
			/// Shows a transparent loading overlay if the save is still pending, polls each frame
			/// until it completes, then hides the overlay and sends the event. The event is never
			/// sent before the save succeeds.
			/// </summary>
			private IEnumerator OnWaitConnectAny(int event_code)
			{
				if (!is_succeded_tutorial_save_)
				{
					characterset_fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);
				}
				while (!is_succeded_tutorial_save_)
				{
					yield return new WaitForEndOfFrame();
				}
				characterset_fsm_.GetCommonLoading().Hide();
				Fsm.SendEvent(event_code);
			}


			//戻るボタンを押した時に
			private void OnClick_Back()
            {
				//戻れなくする
				characterset_fsm_.CharacterSetScript.SetEnableGuardCollision(true);

                //演出が終わってからシーンを進む
                characterset_fsm_.StartCoroutineCall(OnWaitConnectAny((int)StateEvent.Back));	//初期状態に戻る
            }

            //補助装備ボタンを押した時に
            private void ToAuxiliaryEquipment()
			{
                //演出が終わってからシーンを進む
                characterset_fsm_.StartCoroutineCall(OnWaitConnectAny((int)StateEvent.AuxiliaryEquipment));	//補助装備に進む
			}

			/// <summary>
			/// Unlike IdleState, no CompleteCallback is passed, so the status panel is not
			/// refreshed when the closet closes.
			/// </summary>
			private void OnClick_Closet()
			{
				characterset_fsm_.PlaySE(CpSoundEnum.kTapSoundId);
				//クローゼット開く
				characterset_fsm_.PushScene("Closet", null, false);
			}

            //ジョブ変更ボタンを押した時
            private void OnClick_ChangeJob()
            {
                characterset_fsm_.PlaySE(CpSoundEnum.kOkSoundId);

                // The menu scene receives its starting sub-menu through NextState; JobMenu opens
                // job selection.
                CharacterSetMenuSceneFsm.CharacterSetMenuSceneParam param = new CharacterSetMenuSceneFsm.CharacterSetMenuSceneParam();
				param.NextState = CharacterSetMenuSceneFsm.NEXT_STATE.JobMenu;

				// Pushed with false, where the pause states push with true; this state does no
				// pause teardown first.
				characterset_fsm_.PushScene("CharacterSetMenu", param, false);
            }

            //装備ボタンを押した時
            private void OnClick_ChangeEquip()
            {
                characterset_fsm_.PlaySE(CpSoundEnum.kOkSoundId);

                CharacterSetMenuSceneFsm.CharacterSetMenuSceneParam param = new CharacterSetMenuSceneFsm.CharacterSetMenuSceneParam();
				param.NextState = CharacterSetMenuSceneFsm.NEXT_STATE.EquipMenu;

				characterset_fsm_.PushScene("CharacterSetMenu", param, false);
            }

			/// <summary>
			/// Sets the destination before the fade so that OnTransitionEffectEnd starts
			/// CharacterTop instead of changing to Home.
			/// </summary>
			private void OnClick_CharaTop()
			{
				characterset_fsm_.PlaySE(CpSoundEnum.kTapSoundId);
				target_scene_ = "CharacterTop";
				characterset_fsm_.GetTransitionEffect().StartEffect(CpTransitionType.FadeOut, this);
			}

			/// <summary>
			/// A non-empty string in param_ selects the avatar variant; null, an empty string or a
			/// non-string value selects plain Equipment.
			/// </summary>
			private void OnFinishFadeOut_PushScene()
			{
				if (string.IsNullOrEmpty(param_ as string))
				{
					Fsm.SendEvent((int)StateEvent.Equipment);
				}
				else
				{
					Fsm.SendEvent((int)StateEvent.EquipmentAvatar);
				}
			}


			//Footerのホームボタンを押した時
			public void OnClickFooterHome()
			{
				// キャラメイクは非選択なので、SEかけとく
				characterset_fsm_.PlaySE(CpSoundEnum.kTapSoundId);
				target_scene_ = string.Empty;
				characterset_fsm_.GetTransitionEffect().StartEffect(CpTransitionType.FadeOut, this);
			}

			public void OnTransitionEffectEnd()
			{
				if (string.Empty == target_scene_)
				{
					characterset_fsm_.ChangeScene("Home", null);
				}
				else
				{
					characterset_fsm_.StartScene(target_scene_, param_);
				}
			}
        }

        /// <summary>
        /// The resting state of the screen. ResumeState sends Finished here, and the auxiliary menu
        /// returns here. It sweeps the model, routes button clicks, and waits for the tutorial save
        /// before any transition.
        /// </summary>
        protected class IdleState : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase, ICpTransitionEventListener
		{
			protected CpCharacterSetSceneFsm characterset_fsm_;

			private Dictionary<string, System.Action> dict_bind_function_;

            private float rotation_;
			private object param_;

			private bool is_succeded_tutorial_save_;

			private static readonly string TUTORIAL_KEY = "TUTORIAL_CHARATOP_000";

			private string target_scene_ = string.Empty;

			/// <summary>
			/// Button bindings are built once per state instance, in the constructor, because Add
			/// would throw if they were built on every Enter.
			/// </summary>
			public IdleState()
			{
				SetupButtonCallback();
			}

			/// <summary>
			/// Each entry re-reads the owner, so no reference from an earlier scene instance is
			/// kept.
			/// </summary>
			public override void Enter ()
			{
				characterset_fsm_ = Owner as CpCharacterSetSceneFsm;
				characterset_fsm_.DumpNowState();	//どの状態に遷移したかデバッグ

                characterset_fsm_.SceneTitleBinderScript.Open();	//戻すアイコンの場所と、上に出ているタイトルを戻す

				characterset_fsm_.StartCoroutineCall(DelayEnable());
			}

			/// <summary>
			/// The guard is enabled and the top panel shown before the wait, so the screen is
			/// visible but blocks taps until UnlockCheck.
			/// </summary>
			IEnumerator DelayEnable()
			{
				// preset
				characterset_fsm_.CharacterSetScript.SetEnableGuardCollision(true);
				characterset_fsm_.CharacterSetTop.SetActive(true);

				//戻るのタグ、画面上のタイトルを出す
				characterset_fsm_.ChangeTitlePanel("装備/ジョブ");

				// wait some 
				for(int i=0;i<4; ++i)
				{
					yield return new WaitForEndOfFrame();
				}

				//メニュー遷移、表示
				// set callback
				characterset_fsm_.ButtonEventBinderTitle.onclick_delegater_ += callback_func;
				characterset_fsm_.ButtonEventBinderTop.onclick_delegater_ += callback_func;

				// zoom & move locator
				CpCharaLooksLocator looks_info = characterset_fsm_.GetLoooksLocator();
				if (characterset_fsm_.IsSlideAnimation()){
					looks_info.MoveTo(Vector3.zero);
					EnterIdle();
				}else{
					looks_info.LocatorCharacter.localPosition = Vector3.zero;
					characterset_fsm_.FadeIn(EnterIdle);
				}

				// fade in & e-out
				characterset_fsm_.ShowCharacterModel();
			}

			/// <summary>
			/// 待機状態に更新を入れる
			/// </summary>
			private void EnterIdle()
			{
				// A user who has finished the tutorial counts as saved at once. Otherwise
				// is_succeded_tutorial_save_ stays false until OnCompletePopup's save completes.
				if (characterset_fsm_.GetGameMain().UserInfo.IsFinishedTutorial) {
					OnCompleteSave(true, string.Empty);
					return;
				}
			}

			private void OnCompletePopup()
			{
				// イベントフラグ登録
				CpGameEventFlagAccessor.SetFlag(TUTORIAL_KEY, true);

				// セーブ通信開始
				characterset_fsm_.RequestEventFlgSave(OnCompleteSave);
			}


			/// <summary>
			/// Success also clears is_request_back_, so a back request made while saving is dropped
			/// and not replayed by Update.
			/// </summary>
			private void OnCompleteSave(bool success, string result_message)
			{
				if (success)
				{
					is_succeded_tutorial_save_ = true;
					//戻るボタン停止
					characterset_fsm_.is_request_back_ = false;
					characterset_fsm_.StartCoroutineCall(UnlockCheck());
				}
				else
				{
					// 再チャレンジ
					characterset_fsm_.RequestEventFlgSave(OnCompleteSave);
				}
			}


			private IEnumerator UnlockCheck()
			{
				bool is_wait = false;

				// 解放演出チェック
				if (is_wait)
				{
					yield return new WaitForSeconds(0.5f);
				}
				characterset_fsm_.CharacterSetScript.SetEnableGuardCollision(false);
			}

			/// <summary>
			/// Detaches the same delegates DelayEnable attached and clears the save flag, so the
			/// next entry waits for a fresh save before leaving.
			/// </summary>
			public override void Exit ()
			{
                //モデルを非表示
                characterset_fsm_.HideCharacterModel();

				is_succeded_tutorial_save_ = false;
				//戻すアイコンの場所と、上に出ているタイトルを戻す
				characterset_fsm_.SceneTitleBinderScript.Close();
				//メニューボタンから渡されるかでイベントが違う
				characterset_fsm_.ButtonEventBinderTop.onclick_delegater_ -= callback_func;
				characterset_fsm_.ButtonEventBinderTitle.onclick_delegater_ -= callback_func;
			}

            /// <summary>
            /// The same ±45° sweep as GoClosetState.Update. It only writes ModelRotation;
            /// UpdateCharacterRotation is what applies that value to the camera pivot.
            /// </summary>
            public override void Update () 
			{
				//キャラクターのモデルのゆっくりした回転を作る
                rotation_ += 2.0f * Time.deltaTime;
                if (45f <= rotation_ && rotation_ <= 90f) {
                    rotation_ += 133 - rotation_;
                }
                if (225f <= rotation_ && rotation_ <= 270f) {
                    rotation_ += 313 - rotation_;
                }
				if (rotation_ >= 360f){
					rotation_ -= 360f;
				}
                if (rotation_ > 270f) {
                    characterset_fsm_.ModelRotation = rotation_ - 360f;
                } else if (rotation_ > 90f) {
                    characterset_fsm_.ModelRotation = 180f - rotation_;
                } else {
                    characterset_fsm_.ModelRotation = rotation_;
                }
                if (45f <= rotation_ && rotation_ <= 135f) {
                    characterset_fsm_.ModelRotation = 45;
                }
                if (225f <= rotation_ && rotation_ <= 315f) {
                    characterset_fsm_.ModelRotation = -45;
                }

                // is_request_back_ is raised by SendEvent(-100), and OnClick_Back repeats each
                // frame until the Back transition runs Exit.
                if (characterset_fsm_.is_request_back_ && is_succeded_tutorial_save_)
                {
                    OnClick_Back();
                }
            }


			/// <summary>
			/// ボタン設定処理
			/// </summary>
			private void SetupButtonCallback()
			{
				if (dict_bind_function_ == null)
				{
					dict_bind_function_ = new Dictionary<string, System.Action>();
				}
				// These names must match the button GameObjects exactly, because callback_func
				// looks them up by name.
				dict_bind_function_.Add("com_scene_title_btn_back", OnClick_Back);
				dict_bind_function_.Add("chara_set_5000_set_btn_closet_var", OnClick_Closet);	//クローゼット

				dict_bind_function_.Add("cs5000_btn_1", OnClick_ChangeJob);		//ジョブ選択ウィンドウ
				dict_bind_function_.Add("cs5000_btn_2", OnClick_ChangeEquip);		//装備着せｋ変えウィンドウ
			}
			/// <summary>
			/// Subscribed to both the title binder and the top binder, so a name found under either
			/// one triggers its action.
			/// </summary>
			private void callback_func(GameObject target_object)
			{
				if (dict_bind_function_.ContainsKey(target_object.name))
				{
					dict_bind_function_[target_object.name].Invoke();
				}
			}

			/// <summary>
			/// Any transition from this state goes through this wait. If the save never succeeds,
			/// the loading overlay stays shown and no event is sent.
			/// </summary>
			private IEnumerator OnWaitConnectAny(int event_code)
			{
				if (!is_succeded_tutorial_save_)
				{
					characterset_fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);
				}
				while (!is_succeded_tutorial_save_)
				{
					yield return new WaitForEndOfFrame();
				}
				characterset_fsm_.GetCommonLoading().Hide();
				Fsm.SendEvent(event_code);
			}


			//戻るボタンを押した時に
			private void OnClick_Back()
            {
				//戻れなくする
				characterset_fsm_.CharacterSetScript.SetEnableGuardCollision(true);
				//演出が終わってからシーンを進む
				characterset_fsm_.StartCoroutineCall(OnWaitConnectAny((int)StateEvent.Back));	//初期状態に戻る
            }

            //補助装備ボタンを押した時に
            private void ToAuxiliaryEquipment()
            {
                //演出が終わってからシーンを進む
                characterset_fsm_.StartCoroutineCall(OnWaitConnectAny((int)StateEvent.AuxiliaryEquipment));	//補助装備に進む
			}

			/// <summary>
			/// The closet's CompleteCallback recalculates and redraws the status panel, so stat
			/// changes from the closet appear on return.
			/// </summary>
			private void OnClick_Closet()
			{
				characterset_fsm_.PlaySE(CpSoundEnum.kTapSoundId);
				//クローゼット開く
				CpClosetSceneFsm.SceneStartParameter param = new CpClosetSceneFsm.SceneStartParameter()
												{
													CompleteCallback = ()=>{characterset_fsm_.UpdateStatusParameterPanel();},
												};
				characterset_fsm_.PushScene("Closet", param, false);
			}

			//ジョブ変更ボタンを押した時
			private void OnClick_ChangeJob()
			{
				characterset_fsm_.PlaySE(CpSoundEnum.kOkSoundId);

				CharacterSetMenuSceneFsm.CharacterSetMenuSceneParam param = new CharacterSetMenuSceneFsm.CharacterSetMenuSceneParam();
				param.NextState = CharacterSetMenuSceneFsm.NEXT_STATE.JobMenu;

				// Pushed with false, so this scene keeps its canvases and cameras while the menu
				// is on top.
				characterset_fsm_.PushScene("CharacterSetMenu", param, false);
			}

			//装備ボタンを押した時
			private void OnClick_ChangeEquip()
			{
				characterset_fsm_.PlaySE(CpSoundEnum.kOkSoundId);

				CharacterSetMenuSceneFsm.CharacterSetMenuSceneParam param = new CharacterSetMenuSceneFsm.CharacterSetMenuSceneParam();
				param.NextState = CharacterSetMenuSceneFsm.NEXT_STATE.EquipMenu;

				characterset_fsm_.PushScene("CharacterSetMenu", param, false);
			}

			private void OnClick_CharaTop()
			{
				characterset_fsm_.PlaySE(CpSoundEnum.kTapSoundId);
				target_scene_ = "CharacterTop";
				characterset_fsm_.GetTransitionEffect().StartEffect(CpTransitionType.FadeOut, this);
			}

			/// <summary>
			/// Picks Equipment when param_ is null, an empty string or a non-string value, and
			/// EquipmentAvatar for any non-empty string.
			/// </summary>
			private void OnFinishFadeOut_PushScene()
			{
				if(string.IsNullOrEmpty(param_ as string))
				{
					Fsm.SendEvent((int)StateEvent.Equipment);
				}
				else
				{
					Fsm.SendEvent((int)StateEvent.EquipmentAvatar);
				}
			}

			//Footerのホームボタンを押した時
			public void OnClickFooterHome()
			{
				// キャラメイクは非選択なので、SEかけとく
				characterset_fsm_.PlaySE(CpSoundEnum.kTapSoundId);
				target_scene_ = string.Empty;
				characterset_fsm_.GetTransitionEffect().StartEffect(CpTransitionType.FadeOut, this);
			}

			/// <summary>
			/// When the fade started by OnClickFooterHome or OnClick_CharaTop finishes, this
			/// changes to Home for an empty target or starts the named scene.
			/// </summary>
			public void OnTransitionEffectEnd()
			{
				if (string.Empty == target_scene_)
				{
					characterset_fsm_.ChangeScene("Home", null);
				}
				else
				{
					characterset_fsm_.StartScene(target_scene_, param_);
				}
			}
		}

		/// <summary>
		/// The start state. It prepares the environment once, waits for other scenes to go away and
		/// for motion and BGM to load, then sends Finished to move to ResumeState.
		/// </summary>
		protected class InitState : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			protected CpCharacterSetSceneFsm characterset_fsm_;
			private bool is_complete_thmbnail_load_; // サムネイルの読み込みが完了したか
			private string target_scene_ = string.Empty;

			public InitState()
			{
			}

			public override void Enter()
			{
				characterset_fsm_ = Owner as CpCharacterSetSceneFsm;
				characterset_fsm_.DumpNowState();
				// Starts the home BGM here; the equipment BGM is only loaded later, in
				// DelayEnable.
				characterset_fsm_.ChangeBGM(CpSoundEnum.kHomeBgmId, 0, 1);
				characterset_fsm_.StartCoroutineCall(DelayEnable());
			}

			/// <summary>
			/// Waits three frames so panels restored by the previous scene are in place before the
			/// environment is built.
			/// </summary>
			IEnumerator DelayEnable()
			{
				// wait for panel recovering
				for(int i=0;i<3;++i)
				{
					yield return new WaitForEndOfFrame();
				}
				// The equipable count must be recalculated before SetupEnvironment builds
				// list_unlock_rank_, because the loop below reads the count.
				characterset_fsm_.GetGameMain().UserInfo.RecalcAuxiliaryEquipmentEquipableCount();
				characterset_fsm_.SetupEnvironment();
				//Characterset topのpanelに対しSetActive(true) (お知らせ番号がセットされているパネル、super class」装備している装備一覧のParameter)
				characterset_fsm_.CharacterSetTop.SetActive(true);
                //補助装備を解放でします
                int able_equip_count = characterset_fsm_.GetGameMain().UserInfo.AuxiliaryEquipmentEquipableCount;
                // The first equipable slots get rank 0, which overrides the -1 or level set by
                // ListupAuxEquipmentRank. With a count of 2, entries 0 and 1 become 0 and the rest
                // keep their values.
                for (int i = 0; i < able_equip_count; ++i)
                {
                    characterset_fsm_.list_unlock_rank_[i] = 0;
                }
				// クエストTOP作成待ち
				while (characterset_fsm_.GetGameMain().IsSceneExists<CpQuestSceneFsm>())
				{
					// Each loop waits until that other scene no longer exists. The checks run one
					// after another, so a scene that reappears after its check has passed is not
					// waited for again.
					yield return new WaitForEndOfFrame();
				}
				//ホーム待ち
				while (characterset_fsm_.GetGameMain().IsSceneExists<CpHomeSceneFsm>())
				{
					yield return new WaitForEndOfFrame();
				}
				//鍛治屋待ち
				while (characterset_fsm_.GetGameMain().IsSceneExists<CpBlacksmithMenuSceneFsm>())
				{
					yield return new WaitForEndOfFrame();
				}
				//勇者の道具袋待ち
				while (characterset_fsm_.GetGameMain().IsSceneExists<CpGachaSceneFsm>())
				{
					yield return new WaitForEndOfFrame();
				}
				//ショップ待ち
				while (characterset_fsm_.GetGameMain().IsSceneExists<CpOtherSceneFsm>())
				{
					yield return new WaitForEndOfFrame();
				}

				// load motion
				characterset_fsm_.LoadCharacterMotion();
				// Polls each frame until the character motion finishes loading; there is no
				// timeout.
				while (!characterset_fsm_.IsFinishedLoadMotion())
				{
					yield return new WaitForEndOfFrame();
				}
				// IndexCharacter selects the model in the shared container, and the container
				// entry is cast to CpCharacterModelBuilder.
				characterset_fsm_.UpdateCharacterMotion(CpCharacterModelContainer.Instance.ListContainer[characterset_fsm_.IndexCharacter] as CpCharacterModelBuilder);


				// load BGM
				Queue<string> load_targets = new Queue<string>();
				// Only the equipment BGM is queued. OnFinished_LoadAudio continues the start-up
				// once it has loaded.
				load_targets.Enqueue(characterset_fsm_.GetGameMain().MasterData.GetBgmUriPath(CpSoundEnum.kEquipBgmId));

				characterset_fsm_.LoadAudio(load_targets, OnFinished_LoadAudio);

				// Tutorial masks are pushed while the audio is still loading, so they can appear
				// before ResumeState runs.
				TutorialEquip();

				CpHeader header = characterset_fsm_.GetHeader();
				// The header is optional, and Open is skipped when the scene has none.
				if (null != header)
				{
					header.Open();
				}
			}

			/// <summary>
			/// Loads every sprite under the Resources path and returns the first one whose name
			/// matches exactly, or null if none does.
			/// </summary>
			protected Sprite GetSpriteByName(string collection_name, string sprite_name)
			{
				Sprite[] collection = Resources.LoadAll<Sprite>(collection_name);
				return System.Array.Find(collection, (sprite) => { return sprite.name.Equals(sprite_name); });
			}

			private void OnFinished_LoadAudio()
			{
				// Delays the fade-in by 2/64 of a second (0.03125 s) after the audio finishes
				// loading.
				characterset_fsm_.InvokeCall(StartFadeIn, 2.0f / 64.0f);	//フェードイン始めます
			}

			/// <summary>
			/// The character camera is activated before Finished so that ResumeState's camera setup
			/// works with an active camera.
			/// </summary>
			private void StartFadeIn()
			{
				characterset_fsm_.character_camera_.gameObject.SetActive(true);
				Fsm.SendEvent((int)StateEvent.Finished);
			}

			private void OnDisable()
			{

			}

			/// <summary>
			/// An empty target pops this scene. Any other target sends Finished instead.
			/// </summary>
			public virtual void OnTransitionEffectEnd()
			{
				if (string.Empty == target_scene_)
				{
					characterset_fsm_.PopScene();
				}
				else
				{
					Fsm.SendEvent((int)StateEvent.Finished);
				}
			}
			/// <summary>
			/// Runs only while the tutorial is unfinished.
			/// </summary>
			private void TutorialEquip()
			{
				if (!characterset_fsm_.GetGameMain().UserInfo.IsFinishedTutorial)
				{
					// Requires StartParameter to be a Dictionary<int, object> whose entry 0 is a
					// Dictionary<string, object>. Any other shape throws at these casts or at the
					// key lookup.
					Dictionary<int, object> p = (Dictionary<int, object>)(Owner.StartParameter);
					Dictionary<string, object> q = (Dictionary<string, object>)(p[0]);
					if (q.ContainsKey("EquipmentChangeTop"))
					{
						// Each tutorial page's close callback advances the same mask to the next
						// page, through four pages in total. The last callback removes the mask's
						// callback, pops the mask if it is on top, and then fades out and pops
						// this scene as well.
						characterset_fsm_.PushScene("TutorialMask", new CpTutorialMaskFsm.ParamData(
																		(int)CpTutorialMaskFsm.TutorialNo.V2_PAGE_25_1, true, () => {
																			CpTutorialMaskFsm tutorial_mask_fsm = FindObjectOfType<CpTutorialMaskFsm>();
																			tutorial_mask_fsm.ChangeTutorialNo(new CpTutorialMaskFsm.ParamData((int)CpTutorialMaskFsm.TutorialNo.V2_PAGE_25_2,
														true, () => {
															tutorial_mask_fsm.ChangeTutorialNo(new CpTutorialMaskFsm.ParamData((int)CpTutorialMaskFsm.TutorialNo.V2_PAGE_21_2, true, () => {
																tutorial_mask_fsm.ChangeTutorialNo(new CpTutorialMaskFsm.ParamData((int)CpTutorialMaskFsm.TutorialNo.V2_PAGE_22_1, true, () => {
																	tutorial_mask_fsm.RemoveCallback();
																	// Pops only when the mask is the top scene, so the
																	// second PopScene after the fade removes this scene
																	// and not some other one.
																	if (characterset_fsm_.GetGameMain().TopScene is CpTutorialMaskFsm)
																	{
																		characterset_fsm_.PopScene();
																	}
																	characterset_fsm_.FadeOut(() => { characterset_fsm_.PopScene(); });
																}));
															}));
														}));
																		}), false);
					}
					else if (q.ContainsKey("EquipmentChangeTopSecond"))
					{
						// The second tutorial visit shows two pages. It then reports TotalPower
						// progress before closing the mask and this scene the same way.
						characterset_fsm_.PushScene("TutorialMask", new CpTutorialMaskFsm.ParamData(
																		(int)CpTutorialMaskFsm.TutorialNo.V2_PAGE_25_3, true, () => {
																			CpTutorialMaskFsm tutorial_mask_fsm = FindObjectOfType<CpTutorialMaskFsm>();
																			tutorial_mask_fsm.ChangeTutorialNo(new CpTutorialMaskFsm.ParamData((int)CpTutorialMaskFsm.TutorialNo.V2_PAGE_25_4,
														true, () => {
															characterset_fsm_.TutorialProgressFsm.Request(TutorialProgress.TotalPower, null);
															tutorial_mask_fsm.RemoveCallback();
															if (characterset_fsm_.GetGameMain().TopScene is CpTutorialMaskFsm)
															{
																characterset_fsm_.PopScene();
															}
															characterset_fsm_.FadeOut(() => { characterset_fsm_.PopScene(); });
														}));
																		}), false);
					}
				}
			}
			/// <summary>
			/// Accessor for is_complete_thmbnail_load_.
			/// </summary>
			protected bool IsCompleteThmbnailLoad
			{
				get
				{
					return is_complete_thmbnail_load_;
				}
				set
				{
					is_complete_thmbnail_load_ = value;
				}
			}
		}

		/// <summary>
		/// Pushes EquipmentChange in its default mode with both status panels, after PauseState's
		/// fade-out and teardown.
		/// </summary>
		protected class EquipmentState : PauseState
		{
			public EquipmentState()
			{
			}

			protected override void EnterImpl_ ()
			{
				Dictionary<string, object> param = new Dictionary<string, object>();
				param.Add("character_status_panel", characterset_fsm_.character_status_view_script_);
				param.Add("equipment_status_panel", characterset_fsm_.equipment_status_view_script_);
				characterset_fsm_.PushScene("EquipmentChange", param, true);
			}
		}

		protected class MainJobChangeState : PauseState
		{
			public MainJobChangeState()
			{
			}

			protected override void EnterImpl_ ()
			{
				// The JobChange scene gets the job slot as its start parameter: MAIN here, SUB in
				// SubJobChangeState.
				characterset_fsm_.PushScene("JobChange", CpJobChange.JOB_EQUIP_TYPE.MAIN, true);
			}
		}

		protected class SubJobChangeState : PauseState
		{
			public SubJobChangeState()
			{
			}

			protected override void EnterImpl_ ()
			{
				characterset_fsm_.PushScene("JobChange", CpJobChange.JOB_EQUIP_TYPE.SUB, true);
			}
		}

		protected class EquipmentAbilityState : PauseState
		{
			public EquipmentAbilityState()
			{
			}

			protected override void EnterImpl_()
			{
				// The character status view itself is the start parameter for EquipmentAbility.
				characterset_fsm_.PushScene("EquipmentAbility", characterset_fsm_.character_status_view_script_, true);
			}
		}

		/// <summary>
		/// Base for states that hand the screen to another scene. It fades out, hides the model,
		/// detaches the main camera, disables both canvases, releases the cameras, and only then
		/// calls EnterImpl_ to push the next scene.
		/// </summary>
		protected class PauseState : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			protected CpCharacterSetSceneFsm characterset_fsm_;

			public PauseState()
			{
			}

			public override void Enter()
			{
				characterset_fsm_ = Owner as CpCharacterSetSceneFsm;
				characterset_fsm_.DumpNowState();
				// All teardown waits for the fade-out to complete, so the screen is never seen
				// half dismantled.
				characterset_fsm_.FadeOut(OnFinishFadeOut);
			}

			private void OnFinishFadeOut()
			{
				//一時停止
				characterset_fsm_.StartCoroutineCall(DelayEnable());
			}

			private IEnumerator DelayEnable()
			{
				characterset_fsm_.HideCharacterModel();
				// undo reference canvas object
				yield return new WaitForEndOfFrame();
				// Detaches the main camera from any parent and keeps its local values. ResumeState
				// rebuilds it through SetupMainCamera.
				characterset_fsm_.main_camera_.GetComponent<Transform>().SetParent(null, false);

				characterset_fsm_.GetBGCanvas("BgCanvas").CanvasEnable = false;
				characterset_fsm_.GetCanvas("Canvas").CanvasEnable = false;
				// ReleaseMainCamera also points the background canvas back at the main camera and
				// resets its depth to 0.
				characterset_fsm_.ReleaseMainCamera();
				characterset_fsm_.ReleaseGlowCamera();


				// One more frame passes so the canvas and camera changes take effect before the
				// next scene is pushed.
				yield return new WaitForEndOfFrame();

				EnterImpl_();
			}

			/// <summary>
			/// The hook for subclasses. The base does nothing, so a PauseState used directly only
			/// tears the screen down.
			/// </summary>
			protected virtual void EnterImpl_()
			{
			}
		}

		/// <summary>
		/// Rebuilds the screen after start-up or after a pushed scene returns. It can be reached
		/// from any state by event -1. It then either forwards to a sub-screen or finishes to
		/// IdleState.
		/// </summary>
		protected class ResumeState : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			protected CpCharacterSetSceneFsm characterset_fsm_;

			public ResumeState()
			{
			}

			public override void Enter()
			{
				characterset_fsm_ = Owner as CpCharacterSetSceneFsm;

				characterset_fsm_.StartCoroutineCall(DelayEnable());
			}

			/// <summary>
			/// Requires StartParameter[1] to be a System.Action, which is invoked to close the
			/// tutorial; the cast throws for any other type.
			/// </summary>
			private void TutorialEnd()
			{
				Dictionary<int, object> p1 = (Dictionary<int, object>)(Owner.StartParameter);
				System.Action callback = (System.Action)p1[1];
				callback();
			}

			/// <summary>
			/// Undoes PauseState's teardown. It refreshes the stats, re-parents the character, and
			/// rebuilds the UI, 3D and glow cameras, then re-enables both canvases after a frame.
			/// </summary>
			protected IEnumerator DelayEnable()
			{
				characterset_fsm_.UpdateStatusParameterPanel();
				characterset_fsm_.SetupMainCamera();
				characterset_fsm_.SetupCharacterPosition();
				// The model stays hidden until OnFinishFadeIn, so a forwarded transition never
				// shows it.
				characterset_fsm_.HideCharacterModel();
				Camera cameraUI = Camera.main;
				Camera camera3D = characterset_fsm_.CharaCamera;
				characterset_fsm_.SetupUICamera(ref cameraUI);
				// Setup3DCamera receives the layer names passed here.
				characterset_fsm_.Setup3DCamera(0.01f, ref camera3D,
					new string[] {
						"TransparentFX",
						"Ignore Raycast",
						"Water",
						"Default",
						"UI",
					});
				characterset_fsm_.SetupGlowCamera(camera3D);
				characterset_fsm_.SetupGlowScene();
				// undo reference canvas object
				yield return new WaitForEndOfFrame();
				characterset_fsm_.GetBGCanvas("BgCanvas").CanvasEnable = true;
				characterset_fsm_.GetCanvas("Canvas").CanvasEnable = true;

				//すぐ装備の遷移かな先に処理
				if (CpJobChangeSceneFsm.NextSceneName == CpJobChangeSceneFsm.NEXT_SCENE.EQUIP){
					// The static flag is reset before the event is sent, so the next resume does
					// not forward to Equipment again.
					CpJobChangeSceneFsm.NextSceneName = CpJobChangeSceneFsm.NEXT_SCENE.NON;
					Fsm.SendEvent((int)StateEvent.Equipment);

                    yield break;
				}
				// Either scene's tutorial-end flag triggers the tutorial callback, and both flags
				// are reset before it runs.
				if (CpJobChangeSceneFsm.NextSceneName == CpJobChangeSceneFsm.NEXT_SCENE.TUTORIAL_END || CpEquipmentChangeSceneFsm.mNextScene == CpEquipmentChangeSceneFsm.NextScene.TutorialEnd) {
					CpJobChangeSceneFsm.NextSceneName = CpJobChangeSceneFsm.NEXT_SCENE.NON;
					CpEquipmentChangeSceneFsm.mNextScene = CpEquipmentChangeSceneFsm.NextScene.None;
					TutorialEnd();

                    yield break;
				}



                //QA用処理を分岐してQA遷移
                Dictionary<string, object> param;
                // During the tutorial the options come from entry 0 of an int-keyed start
                // parameter. Otherwise StartParameter itself must be the string-keyed dictionary,
                // and as yields null if it is not.
                if (!characterset_fsm_.GetGameMain().UserInfo.IsFinishedTutorial)
                {
                    Dictionary<int, object> p1 = (Dictionary<int, object>)(Owner.StartParameter);
                    param = (Dictionary<string, object>)(p1[0]);
                }
                else
                {
                    param = characterset_fsm_.StartParameter as Dictionary<string, object>;
                }
                // Only the first true key in this order acts, and each key is set to false before
                // its event is sent, so returning here later does not repeat it. Convert.ToBoolean
                // accepts bools and "True"/"False" strings and throws on other strings.
                if (param != null){
                    //装備QA
                    if (param.ContainsKey(kEquipmentSceneDirectCallKey) && System.Convert.ToBoolean(param[kEquipmentSceneDirectCallKey])){
                        param[kEquipmentSceneDirectCallKey] = false;
                        Fsm.SendEvent((int)StateEvent.Equipment);

                        yield break;
                    }
                    //補助装備遷移
                    if (param.ContainsKey(kAuxiliaryEquipmentSceneDirectCallKey) && System.Convert.ToBoolean(param[kAuxiliaryEquipmentSceneDirectCallKey])){
                        param[kAuxiliaryEquipmentSceneDirectCallKey] = false;
                        Fsm.SendEvent((int)StateEvent.AuxiliaryEquipment);

                        yield break;
                    }
	                //着せ替え遷移
                    if (param.ContainsKey(kAvatarEquipmentSceneDirectCallKey) && System.Convert.ToBoolean(param[kAvatarEquipmentSceneDirectCallKey])){
                        param[kAvatarEquipmentSceneDirectCallKey] = false;
                        Fsm.SendEvent((int)StateEvent.EquipmentAvatar);
                        
                        yield break;
                    }
				    //メインジョブ遷移
                    if (param.ContainsKey(kChangeMainJobSceneDirectCallKey) && System.Convert.ToBoolean(param[kChangeMainJobSceneDirectCallKey])){
                        param[kChangeMainJobSceneDirectCallKey] = false;
                        Fsm.SendEvent((int)StateEvent.MainJobChange);
                        
                        yield break;
                    }
	                //サブジョブ遷移
                    if (param.ContainsKey(kChangeSubJobSceneDirectCallKey) && System.Convert.ToBoolean(param[kChangeSubJobSceneDirectCallKey])){
                        param[kChangeSubJobSceneDirectCallKey] = false;
                        Fsm.SendEvent((int)StateEvent.SubJobChange);
                        
                        yield break;
                    }
	                //クローゼット遷移
                    if (param.ContainsKey(kClosetSceneDirectCallKey) && System.Convert.ToBoolean(param[kClosetSceneDirectCallKey])){
                        param[kClosetSceneDirectCallKey] = false;
                        Fsm.SendEvent((int)StateEvent.Closet);
                        
                        yield break;
                    }
	                //装備効果遷移
                    if (param.ContainsKey(kEquipmentAbilityDirectCallKey) && System.Convert.ToBoolean(param[kEquipmentAbilityDirectCallKey])){
                        param[kEquipmentAbilityDirectCallKey] = false;
                        Fsm.SendEvent((int)StateEvent.EquipmentAbility);
                        yield break;
                    }
                }
                //特に何も指定ないとき
				OnFinishFadeIn();

            }

            /// <summary>
            /// Shows the model, drops any back request raised while the screen was away, and moves
            /// to IdleState.
            /// </summary>
            protected void OnFinishFadeIn()
            {
                characterset_fsm_.ShowCharacterModel();
                characterset_fsm_.is_request_back_ = false;
                Fsm.SendEvent((int)StateEvent.Finished);
            }

        }

        /// <summary>
        /// [強制セーブ完了待ち]
        /// </summary>
        protected class ForceSyncState : Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase, ICpEquipmentChangeAuxEquipClientListener
		{
			/// <summary>
			/// Set on entry, and also read by subclasses that override Enter, such as
			/// AuxiliaryEquipmentState.
			/// </summary>
			protected CpCharacterSetSceneFsm characterset_fsm_;

			/// <summary>
			/// Created once on the first failure and reused for later retries.
			/// </summary>
			private CpCommonPopS1Btn common_dialog_;

			// 装備変更＆補助装備・優先装備ステータス変更用クライアント
			protected CpEquipmentChanageAuxEquipClient auxequip_client_;

			// 成功時コールバック
			protected System.Action callback_succeeded_;

			public ForceSyncState()
			{
			}

			/// <summary>
			/// Can be reached from any state by event -2. is_already_sync_ lets this automatic save
			/// start only once per scene instance.
			/// </summary>
			public override void Enter()
			{
				characterset_fsm_ = Owner as CpCharacterSetSceneFsm;
                characterset_fsm_.DumpNowState();

				if (characterset_fsm_.is_already_sync_)
				{
					return;
				}
				characterset_fsm_.is_already_sync_ = true;

				StartForceSave();
			}

			/// <summary>
			/// If the scene is already marked destroyable, no request is sent and the callback runs
			/// at once. Otherwise the callback is stored for OnSucceeded_EquipmentChangeAuxEquip,
			/// which calls it once.
			/// </summary>
			protected virtual void StartForceSave(System.Action callback = null)
			{
				if (characterset_fsm_.EnableDestroy)
				{
					// すでに破棄されていて、通信不能（セーブされている状況なので、正常な端末移動、アンインストールを行えば
					// 進行分が正常に反映される）
					if (null != callback)
					{
						callback();
					}
					return;
				}
				callback_succeeded_ = callback;
				characterset_fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);
				characterset_fsm_.StartCoroutineCall(SaveSyncRequestRoutine());
			}

			/// <summary>
			/// register is true for the first attempt and false for retries, so OnError is
			/// subscribed to the error handler only once per save.
			/// </summary>
			private IEnumerator SaveSyncRequestRoutine(bool register = true)
			{
				if (register)
				{
					// status request handler
					characterset_fsm_.GetWebApiErrorHandler().OnErrorCallback += OnError;
				}

				yield return new WaitForEndOfFrame();

				// send initial data
				if (null == auxequip_client_)
				{
					// The client is created once and reused for retries.
					auxequip_client_ = new CpEquipmentChanageAuxEquipClient();
				}

                // Sends the current character's equipment and passes this state as the listener
                // that receives the response.
                auxequip_client_.DoRequest(
                    characterset_fsm_.GetGameMain().UserInfo.CurrentCharacter.EquipmentInfo,
                    this);
            }

			/// <summary>
			/// The dialog is instantiated and set up once. After that, each failure only adds the
			/// OK handler and opens it again.
			/// </summary>
			protected void ShowErrorMessage()
			{
				if (null == common_dialog_)
				{
					common_dialog_ = Instantiate(characterset_fsm_.GetCommonPopS1Btn());
					characterset_fsm_.AddForeGroundCanvas(common_dialog_);		//キャンバスをここに置いて
					common_dialog_.SetUp
						(characterset_fsm_.GetNetworkErrMsg(), "ＯＫ");		//エラーメッセージ
				}
				// HandleOnClickOkEvent unsubscribes itself, so each failure adds exactly one
				// handler.
				common_dialog_.OnClickOkEvent += HandleOnClickOkEvent;
				common_dialog_.Open();
			}

			protected void HandleOnClickOkEvent()
			{
				// The retry begins only after the dialog has closed, and it skips re-registering
				// OnError.
				common_dialog_.OnClickOkEvent -= HandleOnClickOkEvent;

				//ダイアログを消してから、通信作動が始まる
				common_dialog_.Close(() => {characterset_fsm_.StartCoroutineCall(SaveSyncRequestRoutine(false));});
			}

			/// <summary>
			/// Only errors that cause a reboot end the save: the handler is unsubscribed, the
			/// overlay hidden and the scene marked destroyable. Other errors leave the save
			/// pending.
			/// </summary>
			protected void OnError(bool is_reboot)
			{
				if (is_reboot)
				{
					characterset_fsm_.GetWebApiErrorHandler().OnErrorCallback -= OnError;
					characterset_fsm_.GetCommonLoading().Hide();
					characterset_fsm_.AbleDestroy();
				}
			}

			#region cp data request client handler

			public void OnSucceeded_EquipmentChangeAuxEquip(EquipmentChangeAuxEquipResponse response)
			{
				// A null response or any non-zero result shows the error dialog, and the save
				// retries from there.
				if (null == response || response.result != 0)
				{
					ShowErrorMessage();
				}
				else
				{
					characterset_fsm_.GetWebApiErrorHandler().OnErrorCallback -= OnError;
					characterset_fsm_.GetCommonLoading().Hide();
					characterset_fsm_.AbleDestroy();
					// The callback is cleared after it runs, so a later success cannot call it a
					// second time.
					if (callback_succeeded_ != null)
					{
						callback_succeeded_();
						callback_succeeded_ = null;
					}
				}
			}

			#endregion
		}

		protected class ForceSyncImplState : ForceSyncState
		{
			public ForceSyncImplState()
			{
			}
		}

		#endregion

		#region public

		public CpCharacterSetSceneFsm()
		{
		}

		/// <summary>
		/// Stops at once if the base setup fails. Otherwise it builds the unlock rank list and the
		/// prefabs, and resets both back flags so that a new environment accepts back input again.
		/// </summary>
		public override bool SetupEnvironment()
		{
			if (!base.SetupEnvironment())
			{
				return false;
			}

			// The maximum level in the enhance table bounds which unlock rows are read.
			int user_level_max = GetGameMain().MasterData.GetMaxLevelInUserEnhanceTable();
			// 補助装備解放データをリストアップ
			ListupAuxEquipmentRank(user_level_max);

			// キャラクターセットシーンのプレハブ設定
			CreateCharactersetPrefabs();

			//2つBoolの戻るボタンが押されたか、シーン移行したかのフラグを
			is_request_back_ = false;
			is_scene_back_ = false;

			return true;
		}

		/// <summary>
		/// Tribe 2 maps to index 1 and tribe 4 to index 2; every other tribe uses index 0.
		/// </summary>
		protected int GetLocatorIndex()
		{
			CpGameMain game_inst = GetGameMain();
			switch(game_inst.UserInfo.CurrentCharacter.AvatarInfo.Tribe)
			{
				case 2: return 1;	// WALKER
				case 4: return 2;	// GREENSLIME
				default: break;
			}
			return 0;				// GUARDER
		}

		/// <summary>
		/// Uses the same tribe-to-index mapping as GetLocatorIndex. The serialized locator list
		/// therefore needs three entries whenever a tribe-4 character can appear.
		/// </summary>
		protected CpCharaLooksLocator GetLoooksLocator()
		{
			int idx = 0;
			CpGameMain game_inst = GetGameMain();
			switch(game_inst.UserInfo.CurrentCharacter.AvatarInfo.Tribe)
			{
				case 2: idx = 1;break;	// WALKER
				case 4: idx = 2;break;	// GREENSLIME
			}
			return chara_looks_locator_list_[idx];
		}

		protected override void SetupMainCamera()
		{
			if (null == camera_parameter_)
			{
				camera_parameter_ = new CpSceneBaseWith3DModel.CameraParam();
			}
			//zoom
			main_camera_ = Camera.main;
			// Stores the main camera's current parameters in camera_parameter_, which is created
			// on first use.
			camera_parameter_.Import(main_camera_);
			CpCharaLooksLocator looks_info = GetLoooksLocator();
			locator_camera_ = looks_info.LocatorCamera;
			locator_camera_rotation_ = looks_info.LocatorCameraRotation;
			// kMainCameraDepth is 1. ReleaseMainCamera sets the depth back to 0.
			main_camera_.depth = kMainCameraDepth;

			Canvas targetCanvas = SearchTargetCanvas(kCharaSetBGCanvasName);
			if (null != targetCanvas)
			{
				// While this scene is active, the background canvas renders through the character
				// camera. ReleaseMainCamera reverses this.
				targetCanvas.worldCamera = character_camera_;
			}
		}

		protected override void ReleaseMainCamera()
		{
			Canvas targetCanvas = SearchTargetCanvas(kCharaSetBGCanvasName);
			if (null != targetCanvas)
			{
				targetCanvas.worldCamera = main_camera_;
			}
			base.ReleaseMainCamera();
			if (null != main_camera_)
			{
				main_camera_.depth = 0;
			}
		}

        //ジョブ変更途中からのテスト
        public void SetCharacterActive(bool b)
        {
            // Indexes the shared model container with index_character_, as the show, hide and
            // position methods do.
            CpCharacterModelContainer.Instance.ListContainer[index_character_].Character.gameObject.SetActive(b);
        }

        protected void SetupCharacterPosition()
		{
			CpCharaLooksLocator looks_info = GetLoooksLocator();
			Transform char_trans = CpCharacterModelContainer.Instance.ListContainer[index_character_].Character.gameObject.GetComponent<Transform>();
			// Passing false keeps the model's local transform, so it sits at the locator's origin.
			// Its scale is then reset to one.
			char_trans.SetParent(looks_info.LocatorCharacter, false);
			char_trans.localScale = Vector3.one;
			// The eye-motion layer is attached only if the model has an idle motion player, and
			// ReleaseCharacterPosition detaches it.
			idle_motion_player_ = CpCharacterModelContainer.Instance.ListContainer[index_character_].Character.gameObject.GetComponent<CpCharacterIdeleMotionPlayer>();
			if (null != idle_motion_player_)
			{
				idle_motion_player_.AttachEyeMotionLayer();
			}
		}

		/// <summary>
		/// Reverses SetupCharacterPosition: detaches the eye layer, unparents the model to the
		/// scene root and resets its scale.
		/// </summary>
		protected void ReleaseCharacterPosition()
		{
			if (null != idle_motion_player_)
			{
				idle_motion_player_.DetachEyeMotionLayer();
			}
			Transform char_trans = CpCharacterModelContainer.Instance.ListContainer[index_character_].Character.gameObject.GetComponent<Transform>();
			char_trans.SetParent(null, false);
			char_trans.localScale = Vector3.one;
		}

		/// <summary>
		/// [user_level_max以下まで解放した際の補助装備解放ランクリスト作成]
		/// </summary>
		private void ListupAuxEquipmentRank(int user_level_max)
		{
			CpGameMain game_inst = GetGameMain();

			// The list has exactly AuxiliaryEquipmentLimitCount entries, and each entry starts at
			// -1.
			int count = CpEquipmentInfo.AuxiliaryEquipmentLimitCount;

			// デフォルト値 各要素値=-1
			list_unlock_rank_ = new List<int>(count);
			for(int i=0;i<count; ++i){
				list_unlock_rank_.Add(-1);
			}

			// Rows are read in the order returned, and each row fills AssetNum consecutive slots
			// with its Level. With a count of 4 and rows (Level 10, AssetNum 1) then (Level 20,
			// AssetNum 2), the list becomes [10, 20, 20, -1].
			IEnumerable<UserEnhanceTable.UserEnhanceData> aux_unlock_arr = game_inst.MasterData.GetUserEnhanceInfoAtUserRankOrLess(2, user_level_max);
			int cnt = 0;
			foreach(UserEnhanceTable.UserEnhanceData data in aux_unlock_arr){
				for(int i=0;i<data.AssetNum;++i){
					list_unlock_rank_[cnt + i] = data.Level;
				}
				cnt += data.AssetNum;
				// Reading stops once the filled count reaches the list size.
				if(cnt >= count){
					break;
				}
			}
		}

		/// <summary>
		/// キャラクターセットシーンのプレハブ作成
		/// 画面下部の勇者クリックした場所の表示にある
		/// </summary>
		private void CreateCharactersetPrefabs()
		{
			//prethab_bgからGameObjectを作って　BGCanvasに詰める
			if (null != characterset_bg_prefab_)
			{
				// Each prefab is instantiated only if it is assigned. The top panel also provides
				// the button binder and the character-set script that other states use.
				GameObject bgCharacterSet = Instantiate(characterset_bg_prefab_);
				GetBGCanvas(kCharaSetBGCanvasName).AddUI(bgCharacterSet);
			}

			if (null != characterset_top_prefab_)
			{
				characterset_top_ = Instantiate(characterset_top_prefab_);
				GetCanvas("Canvas").AddUI(characterset_top_);

				button_event_binder_top_ = characterset_top_.GetComponent<CpUIButtonEventBinder>();
				characterset_script_ = characterset_top_.GetComponent<CpCharacterSetBinder>();
			}

			//ステータスパネルの準備
			equipment_status_view_script_ = EquipmentStatusView.Create(gameObject, -1);
			// Both status panels sit 200 units below their anchor. The equipment panel is opened
			// and then deactivated, so only the character panel shows at first.
			equipment_status_view_script_.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -200);
			equipment_status_view_script_.Open();
			equipment_status_view_script_.gameObject.SetActive(false);
			GetCanvas("Canvas").AddUI(equipment_status_view_script_.gameObject);

			character_status_view_script_ = CpCharacterStatusView.Create(gameObject, -1);
			GetCanvas("Canvas").AddUI(character_status_view_script_.gameObject);
			character_status_view_script_.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -200);
			character_status_view_script_.Open();

			//タイトルパネルを作る
			InstantiateTitlePanel();
        }

        /// <summary>
        /// 補助装備をオブジェクトにしてGetCanvas("Canvas").AddUIでUIにつめる
        /// </summary>
        public void CreateAuxiliaryEquipment()
		{
			// Every call instantiates a new menu, equipment list top and list.
			// AuxiliaryEquipmentState calls it on each entry and shuts the menu down on exit.
			if (null != auxiliary_equipment_prefab_)
			{
				//補助装備メニューを作って
				auxiliary_equipment_ = Instantiate(auxiliary_equipment_prefab_);
				auxiliary_equipment_fsm_ = auxiliary_equipment_.GetComponent<CpAuxiliaryEquipmentFsm>();
				auxiliary_equipment_fsm_.OwnerScene = this;
				auxiliary_equipment_fsm_.ForegroundCanvas = GetForeGroundCanvas();
				auxiliary_equipment_fsm_.ListUnlockRank = list_unlock_rank_;
				auxiliary_equipment_fsm_.Ready();
				// Animations are skipped when IsSlideAnimation is false, which it always is here.
				auxiliary_equipment_fsm_.AnimationSkipMode(!IsSlideAnimation());
				GetCanvas("Canvas").AddUI(auxiliary_equipment_);
			}

            if (null != equipment_list_top_prefab_)
            {
                equipment_list_top_ = Instantiate(equipment_list_top_prefab_);
                equipment_list_button_event_binder_script_ = equipment_list_top_.GetComponent<CpUIButtonEventBinder>();
                GetCanvas("Canvas").AddUI(equipment_list_top_);
            }

            if (null != equipment_list_prefab_)
			{
				equipment_list_ = Instantiate(equipment_list_prefab_);
				equipment_list_fsm_ = equipment_list_.GetComponent<CpBaseEquipmentListFsm>();
				// The list scrolls inside the list-top's area with kEquipmentListBias as its
				// margin, so equipment_list_top_ must be created before this point.
				equipment_list_fsm_.Setup
					(
						equipment_list_top_.GetComponent<CpBaseListArea>().ListAreaTransform,
						kEquipmentListBias
					);
				// パス名指定での親子設定はせず、自前でしない
				equipment_list_.GetComponent<RectTransform>().SetParent(this.gameObject.GetComponent<Transform>(), false);
            }

            // The list top starts hidden; the auxiliary menu receives it below as
            // EquipmentListTop.
            equipment_list_top_.SetActive(false);

			// Moving the status panels to the end of their siblings draws them over the newly
			// added menu.
			character_status_view_script_.transform.SetAsLastSibling();
			equipment_status_view_script_.transform.SetAsLastSibling();

            // The status views are handed to the auxiliary menu before the null check, so the menu
            // prefab must be assigned.
            auxiliary_equipment_fsm_.CharacterStatusViewScript = character_status_view_script_;
            auxiliary_equipment_fsm_.EquipmentStatusViewScript = equipment_status_view_script_;
            //初期化処理の際に生成したもの(補助装備メニューを作る動作)
            if (null != auxiliary_equipment_fsm_)
            {
                auxiliary_equipment_fsm_.SceneTitleBinderScript = SceneTitleBinderScript;
                auxiliary_equipment_fsm_.EquipmentListTop = equipment_list_top_;
                auxiliary_equipment_fsm_.EquipmentListFsm = equipment_list_fsm_;
                auxiliary_equipment_fsm_.EquipmentListButtonEventBinderScript = equipment_list_button_event_binder_script_;
            }
         }

		/// <summary>
		/// Recalculates the character at IndexCharacter and stores the result on CurrentCharacter,
		/// then redraws the panel and reloads the glow.
		/// </summary>
		public void UpdateStatusParameterPanel()
		{
			CpGameMain game_inst = GetGameMain();
			// Job parameters are recalculated before the status, because the status calculation
			// reads the character as it stands.
			CpCharaSaveFormat character_inst = game_inst.UserInfo.CharacterList[IndexCharacter];
			character_inst.CalculationJobParameter();
			// ステータス計算
            StatusParameter = CpStatusCalculator.Instance.CalculateStatusParameter(character_inst);

			game_inst.UserInfo.CurrentCharacter.Status = StatusParameter;

			// パラメータを告知するパネルを構成値変更めいたところ（装備変更とか、補助装備設定変更とか、最大まで育ったとき）で更新を入れる
			UpdateStatusParameterPanel(game_inst.UserInfo);
			SetupGlowScene();
		}

		public void UpdateStatusParameterPanel(CpUserInfo user_info)
		{
			character_status_view_script_.Setup(user_info);
			// A new help callback replaces the previous one on each refresh.
			character_status_view_script_.OnSelectedMeripoHelp = () => { ShowHelpDetail(HelpTablePeer.KEY.WHIAT_IS_MERIPO_74, () => { }); };

		}

		public void ShowCharacterModel()
		{
			// キャラクター表示　
			CpCharacterModelContainer.Instance.ListContainer[index_character_].Visible = true;
		}

		public void HideCharacterModel()
		{
			// キャラクター非表示　
			CpCharacterModelContainer.Instance.ListContainer[index_character_].Visible = false;
		}

		/// <summary>
		/// Applies ModelRotation as a Y-axis Euler rotation to the camera locator's pivot. The
		/// sweep in Update only takes effect through this call.
		/// </summary>
		public void UpdateCharacterRotation()
		{
			LocatorCameraRotation.localRotation = Quaternion.Euler(0, model_rotation_, 0);
		}

		/// <summary>
		/// 装備品詳細ポップアップの表示
		/// </summary>
		/// <param name="equipment_status_info">武器とか・・・いろいろの装備品の情報</param>
		/// <param name="closed_callback">詳細ポップアップでokbuttonとかあるので</param>
		public void ShowEquipmentDetailCall(CpEquipmentStatusInfo equipment_status_info, System.Action closed_callback, bool is_sleep = false, bool can_strengthiening = true, string back_scene_name = null)
		{
			// Passes every argument straight to the base's ShowEquipmentDetail.
			ShowEquipmentDetail(equipment_status_info, closed_callback, is_sleep, can_strengthiening, back_scene_name);
        }

        /// <summary>
        /// Non-virtual and constant, so every branch that checks it takes the fade path.
        /// </summary>
        protected bool IsSlideAnimation()
		{
			return false;
		}

		/// <summary>
		/// チュートリアルポップアップの表示
		/// </summary>
		public void ShowTutorialPopupCall(string image_key, System.Action closed_callback, bool is_sleep = false)
		{
			// Passes a null final argument to the base ShowTutorialPopup.
			ShowTutorialPopup(image_key, closed_callback, is_sleep, null);
		}

		public void RequestEventFlgSaveCall(System.Action<bool, string> callback)
		{
			// Exposes the protected event-flag save to other objects; the callback receives
			// success and a message.
			RequestEventFlgSave(callback);
		}

		/// <summary>
		/// メッセージを送信する
		/// 相手のシーンにメッセージを送信する
		/// </summary>
		public override void SendEvent(int event_code, object param)
		{
		   // Event -100 raises the back request before the event is forwarded. IdleState and
		   // GoClosetState act on it in Update once their save is done.
		   if (event_code == -100)
		   {
			   is_request_back_ = true;
		   }
		   base.SendEvent(event_code, param);
		}

		/// <summary>
		/// Releases the camera first, so the background canvas points back at the main camera, then
		/// unparents the character, and only then runs the base destroy.
		/// </summary>
		protected override void OnDestroy()
		{
			ReleaseMainCamera();
			ReleaseCharacterPosition();

			base.OnDestroy();
		}

		protected override float GetCanvasDepth()
		{
			return 5;
		}

		protected override float GetBGCanvasDepth()
		{
			// The background canvas sits at half the main camera's far plane: 500 for a far plane
			// of 1000.
			return (0.5f * Camera.main.farClipPlane);
		}

		/// <summary>
		/// Always uses the equipment glow settings and reloads only the player model, with no
		/// animation skip and no camera zoom.
		/// </summary>
		protected override void SetupGlowScene()
		{
			// コクーンからの通常遷移の場合はアニメーションスキップする、Glow演出の制御を行う
			bool is_anim_skip = false;
			bool is_camera_zoom_anim = false;
			bool is_same_scene = true;

			ApplySceneGlowSettings(CpPostGlow.SceneType.Equipment);

			// 表示シーンモデル設定
			GameObject char_model = CpCharacterModelContainer.Instance.ListContainer[index_character_].Character.gameObject;

			ReloadGlowModels(char_model, is_anim_skip, is_camera_zoom_anim,
				new PostGlow.ModelType[] {
					PostGlow.ModelType.Player
				});
			ShowGlowModels(is_same_scene,
				new PostGlow.ModelType[] {
					PostGlow.ModelType.Player
				});
		}

		#endregion


		#region property

		public GameObject CharacterSetTop
		{
			get { return characterset_top_; }
		}

		public GameObject AuxiliaryEquipment
		{
			get { return auxiliary_equipment_; }
		}

		public GameObject EquipmentListTop
		{
			get { return equipment_list_top_; }
		}

		public GameObject EquipmentList
		{
			get { return equipment_list_; }
		}

		public CpUIButtonEventBinder ButtonEventBinderTop
		{
			get { return button_event_binder_top_; }
		}

		public CpCharacterSetBinder CharacterSetScript
		{
			get { return characterset_script_; }
		}

		public CpAuxiliaryEquipmentFsm AuxiliaryEquipmentFsm
		{
			get { return auxiliary_equipment_fsm_; }
		}

		public CpBaseEquipmentListFsm EquipmentListFsm
		{
			get { return equipment_list_fsm_; }
		}

		public CpUIButtonEventBinder EquipmentListButtonEventBinderScript
		{
			get { return equipment_list_button_event_binder_script_; }
		}

		/// <summary>
		/// The same index selects both the model in the shared container and the entry in
		/// UserInfo.CharacterList.
		/// </summary>
		public int IndexCharacter
		{
			get { return index_character_; }
			set { index_character_ = value; }
		}

		public CharacterStatus StatusParameter
		{
			get { return status_; }
			set { status_ = value; }
		}

		/// <summary>
		/// Written each frame by the idle sweep, within -45..45, and read by
		/// UpdateCharacterRotation.
		/// </summary>
		public float ModelRotation
		{
			get { return model_rotation_; }
			set { model_rotation_ = value; }
		}

		public List<Sprite> ListAttributeIcon
		{
			get { return list_attribute_icon_; }
		}

		public Sprite AttributeNoneIcon
		{
			get { return attribute_none_icon_; }
		}

		protected GameObject SortDialog
		{
			get { return sort_dialog_; }
		}

		public Camera CharaCamera
		{
			get { return character_camera_; }
		}

		#endregion


		#region state table

		/// <summary>
		/// From InitState, Finished leads to ResumeState. ResumeState forwards to Idle or to a
		/// sub-screen. Idle and the auxiliary state switch between each other, and Idle or GoCloset
		/// lead to Back. There is no entry for returning from the pause states, so they come back
		/// through the -1 any-state transition.
		/// </summary>
		protected override void InitStateTableImpl_()
		{
			state_machine_.AddTransition<InitState, ResumeState>((int)StateEvent.Finished);
			state_machine_.AddTransition<ResumeState, IdleState>((int)StateEvent.Finished);
			state_machine_.AddTransition<ResumeState, EquipmentState>((int)StateEvent.Equipment);
			state_machine_.AddTransition<ResumeState, AuxiliaryEquipmentState>((int)StateEvent.AuxiliaryEquipment);
			state_machine_.AddTransition<ResumeState, AvatarState>((int)StateEvent.EquipmentAvatar);
			state_machine_.AddTransition<ResumeState, MainJobChangeState>((int)StateEvent.MainJobChange);
			state_machine_.AddTransition<ResumeState, SubJobChangeState>((int)StateEvent.SubJobChange);
			state_machine_.AddTransition<ResumeState, GoClosetState>((int)StateEvent.Closet);
			state_machine_.AddTransition<ResumeState, EquipmentAbilityState>((int)StateEvent.EquipmentAbility);
			state_machine_.AddTransition<IdleState, AuxiliaryEquipmentState>((int)StateEvent.AuxiliaryEquipment);
			state_machine_.AddTransition<AuxiliaryEquipmentState, IdleState>((int)StateEvent.Finished);
			state_machine_.AddTransition<IdleState, MainJobChangeState>((int)StateEvent.MainJobChange);
			state_machine_.AddTransition<IdleState, SubJobChangeState>((int)StateEvent.SubJobChange);
			state_machine_.AddTransition<IdleState, EquipmentState>((int)StateEvent.Equipment);
			state_machine_.AddTransition<IdleState, AvatarState>((int)StateEvent.EquipmentAvatar);
			state_machine_.AddTransition<IdleState, ClosetState>((int)StateEvent.Closet);
			state_machine_.AddTransition<IdleState, EquipmentAbilityState>((int)StateEvent.EquipmentAbility);
			state_machine_.AddTransition<IdleState, BackState>((int)StateEvent.Back);
			state_machine_.AddTransition<GoClosetState, BackState>((int)StateEvent.Back);
			// From any state, event -2 enters the forced-save state and event -1 enters
			// ResumeState.
			state_machine_.AddAnyTransition<ForceSyncImplState>(-2);
			state_machine_.AddAnyTransition<ResumeState>(-1);
			state_machine_.SetStartState<InitState>();
		}

		#endregion


		#region Field

		[SerializeField] private GameObject characterset_top_prefab_;						// キャラクタートップパネルプレハブ
		[SerializeField] private GameObject characterset_bg_prefab_;						// キャラクターセットシーンＢＧキャンバスパネルプレハブ
		[SerializeField] private GameObject auxiliary_equipment_prefab_;					// 補助装備画面プレハブ
        [SerializeField] private GameObject equipment_list_top_prefab_;
        [SerializeField] private GameObject equipment_list_prefab_;							// 装備一覧プレハブ

		// キャラクター編成に関わるパネル
		private GameObject characterset_top_;												// キャラクタートップパネル
        private GameObject auxiliary_equipment_;            				// 補助装備パネル
        private GameObject equipment_list_top_;
        private GameObject equipment_list_;													// 装備一覧パネル

		// キャラクター編成のボタンイベント
		private CpUIButtonEventBinder button_event_binder_top_;

		protected CpCharacterSetBinder characterset_script_;								// キャラクタートップ
        protected CpAuxiliaryEquipmentFsm auxiliary_equipment_fsm_;    // 補助装備
        protected CpBaseEquipmentListFsm equipment_list_fsm_;								// 装備一覧
        protected CpUIButtonEventBinder equipment_list_button_event_binder_script_;

		protected CpCharacterStatusView character_status_view_script_;
		protected EquipmentStatusView equipment_status_view_script_;

		protected int index_character_;                                     // キャラクター配列を参照するインデックス

		private CharacterStatus status_;													// キャラクターステータス計算値
		private float model_rotation_;														// キャラクターモデルY回転角度

		[SerializeField] private List<Sprite> list_attribute_icon_;							// 属性アイコン配列
		[SerializeField] private Sprite attribute_none_icon_;								// 属性アイコン配列(無効な属性)

		/// <summary>
		/// Set by ForceSyncState.Enter. SetupEnvironment does not reset it.
		/// </summary>
		protected bool is_already_sync_;                                                // 既に実行されているか

		// 並び替え情報
		private GameObject sort_dialog_;													// ダイアログパネル

		protected int unlock_subjob_rank_;
		/// <summary>
		/// Built in SetupEnvironment, partly zeroed in InitState, and shared by reference with the
		/// auxiliary menu as ListUnlockRank.
		/// </summary>
		protected List<int> list_unlock_rank_;

		/// <summary>
		/// Raised by SendEvent(-100), and cleared by SetupEnvironment, by OnFinishFadeIn and by a
		/// successful tutorial save.
		/// </summary>
		protected bool is_request_back_;													// 戻るキー制御
		protected bool is_scene_back_;														// シーン遷移済みです

		protected Animator animator_subjob_;
		protected Animator animator_auxequip_;

		/// <summary>
		/// Indexed 0 to 2 by the character's tribe; see GetLoooksLocator.
		/// </summary>
		[SerializeField] private List<CpCharaLooksLocator> chara_looks_locator_list_;

		// 現在装備LevelTextで使用
		[SerializeField]
		protected List<Sprite> sprite_list_numeric_large_;

		// 読み込み対象キャラクターカメラ
		[SerializeField]
		protected Camera character_camera_;
		#endregion
	}
}
