/*
 * Runs the field scene's lifecycle around Photon multiplayer, Lua configuration, UI cameras and
 * quest popups. OnEnable registers Photon event handlers and keeps the room's "locked" property in
 * step with its player count. OnDestroy and DataDestroy undo that setup, restore the main camera
 * and canvases, unload models, audio and resources, and disconnect. InitlizeLua must build the Lua
 * sandbox before Reset, UpdateLua, ExitLua or the fixed-delta-time calls, because each of them
 * calls into it. The nested ChallengeAgainState retires or resumes the current quest and
 * reconnects through a pushed ConnectPhoton scene. Once loading and field initialization both
 * finish, it fetches the clear-reward list and moves on.
 */
namespace SELLEVIK.Chopin
{
    using SELLEVIK.Chopin.Audio;
    using SELLEVIK.Chopin.Core;
    using SELLEVIK.Chopin.Graphic;
    using SELLEVIK.Chopin.Script;
    using PhotonRx;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UniRx;
    using UnityEngine;

    public partial class CpFieldSceneFsm : CpSceneBaseWithTitlePanelFsm
    {
        public bool PhotonDisconnected
        {
            get
            {
                return this.photon_disconnected_;
            }
            set
            {
                this.photon_disconnected_ = value;
            }
        }

        public CpCommonPopS1Btn CommonPopS1Btn
        {
            get
            {
                return this.common_pop_1btn_;
            }
            set
            {
                this.common_pop_1btn_ = value;
            }
        }

        public CpCommonPopS2Btn CommonPopS2Btn
        {
            get
            {
                return this.common_pop_2btn_;
            }
            set
            {
                this.common_pop_2btn_ = value;
            }
        }

        public bool IsDestroyed
        {
            get
            {
                return this.is_destroyed_;
            }
            set
            {
                this.is_destroyed_ = value;
            }
        }

        public float PhotonInitTimeLimit
        {
            get
            {
                return this.photon_init_time_limit_;
            }
            set
            {
                this.photon_init_time_limit_ = value;
            }
        }

        public SELLEVIK.Chopin.StampCard StampCardData { get; set; }

        /// <summary>
        /// Names of resources loaded for this scene; OnDestroy passes each one to
        /// resource_manager_.Unload, so anything added here is released when the scene object is
        /// destroyed.
        /// </summary>
        public List<string> LoadedResourceList
        {
            get
            {
                return this.loaded_resource_list_;
            }
        }

        /// <summary>
        /// Cleared to false by OnEnable on every activation.
        /// </summary>
        private bool NowChangeScene { get; set; }

        public SceneStartParameter SceneStartParameters { get; set; }

        public GameObject SkyModel { get; set; }

        public int UserFinderID { get; set; }

        public ContentFinderParameter ContentFinderParameters { get; set; }

        /// <summary>
        /// ReconnectionNext sets this to false before it re-sends the field-init request.
        /// </summary>
        public bool UseExecState { get; set; }

        public int UserRaidBossConditionId { get; set; }

        private void OnEnable()
        {
            // Multi-touch is on while the field is active and is switched back off in OnDestroy.
            Input.multiTouchEnabled = true;
            this.NowChangeScene = false;
            // Photon event handlers are initialized and registered here and unregistered in
            // DataDestroy.
            this.field_punEvents.Initialize();
            this.field_punEvents.RegisterEvent();
            // The main camera's layer is saved before its object is moved to layer 0, so OnDestroy
            // can put the original layer back.
            this.backup_layer_ = Camera.main.gameObject.layer;
            Camera.main.gameObject.SetLayer(0, true);
            // Both subscriptions recompute the room's "locked" custom property when a player joins
            // or leaves: it is true once PlayerCount reaches the ROOM_PLAYER_THRESHOLD table
            // value. For example, with a threshold of 4 a fourth join sets it to true, and a later
            // leave back to 3 players sets it to false.
            ReactiveCollection<PhotonPlayer> list = this.ReactivePhotonPlayers();
            // AddTo ties each subscription to this GameObject, so UniRx disposes it when the
            // object is destroyed and no handler outlives the scene.
            list.ObserveAdd().Subscribe<CollectionAddEvent<PhotonPlayer>>(delegate (CollectionAddEvent<PhotonPlayer> x) {
                PhotonPlayer player = x.Value;
                ExitGames.Client.Photon.Hashtable hashtable = PhotonNetwork.room.CustomProperties;
                // The table value is cast to byte before the comparison, and the whole modified
                // hashtable is passed back to SetCustomProperties to update the room.
                hashtable["locked"] = PhotonNetwork.room.PlayerCount >= (byte)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.ROOM_PLAYER_THRESHOLD);
                PhotonNetwork.room.SetCustomProperties(hashtable, null, false);
            }).AddTo(base.gameObject);
            list.ObserveRemove().Subscribe<CollectionRemoveEvent<PhotonPlayer>>(delegate (CollectionRemoveEvent<PhotonPlayer> x) {
                PhotonPlayer player = x.Value;
                ExitGames.Client.Photon.Hashtable hashtable = PhotonNetwork.room.CustomProperties;
                hashtable["locked"] = PhotonNetwork.room.PlayerCount >= (byte)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.ROOM_PLAYER_THRESHOLD);
                PhotonNetwork.room.SetCustomProperties(hashtable, null, false);
            }).AddTo(base.gameObject);
            // A sleep timeout of -1 is Unity's SleepTimeout.NeverSleep, which keeps the screen on
            // during the field; OnDestroy sets -2, SleepTimeout.SystemSetting.
            Screen.sleepTimeout = -1;
        }

        /// <summary>
        /// Field mode is the absence of battle mode; SetupFooterSetting registers this method with
        /// RegisterTelepoCheckFunction.
        /// </summary>
        public bool IsField()
        {
            return !this.is_battle_;
        }

        private void OnApplicationQuit()
        {
        }

        protected override void OnDestroy()
        {
            // The drop-list client is destructed first. Every character model is then detached
            // from its parent, so destroying this scene's hierarchy does not destroy the models
            // held by CpCharacterModelContainer.
            Input.multiTouchEnabled = false;
            this.ClientDestruct();
            CpCharacterModelContainer.Instance.SwitchToEquipmentAnimationController();
            List<CpModelBuilder> listContainer = CpCharacterModelContainer.Instance.ListContainer;
            int index = 0;
            while (index < listContainer.Count)
            {
                listContainer[index].Character.transform.parent = null;
                index++;
            }
            CpCharacterModelContainer.Instance.ReleaseAllGuestModel();
            // Tutorial scenes leave the header type unchanged; other scenes return it to Normal,
            // and the footer goes back to the MENU type in all cases.
            if (!IsTutorial)
            {
                base.GetHeader().SetHeaderType(CpHeader.HeaderType.Normal);
            }
            base.GetFooter().ChangeType(CpFooter.FOOTER_TYPE.MENU, 0f);
            CpHappyPowerScene.CloseScene();
            // DataDestroy does most of the cleanup; its large release block is guarded by
            // IsDestroyed, so it runs at most once.
            this.DataDestroy();
            // The handler removed here is a new delegate over the same header method that was
            // added; delegates with the same target and method compare equal, which lets -= find
            // it.
            CpUserTp user_tp = base.gameObject.GetComponent<CpUserTp>();
            if (user_tp != null)
            {
                user_tp.OnUpdateTp -= new Action<double, double, float>(base.GetHeader().HeaderField.SetTp);
            }
            for (int i = 0; i < this.LoadedResourceList.Count; i++)
            {
                this.resource_manager_.Unload(this.LoadedResourceList[i]);
            }
            FieldManager.FieldEnemyManager.SymbolModelContainer.OnDestroy();
            this.DisableAreaChat();
            // Restores the layer saved in OnEnable.
            Camera.main.gameObject.SetLayer(this.backup_layer_, true);
            this.EndManagedScene();
            Screen.sleepTimeout = -2;
            // A peer still in PeerCreated has not begun connecting, so Disconnect is only called
            // after a connection attempt has been made.
            if (PhotonNetwork.networkingPeer.State != ClientState.PeerCreated)
            {
                PhotonNetwork.Disconnect();
            }
            base.OnDestroy();
        }

        /// <summary>
        /// The coroutine is started by name, so it must be an IEnumerator method named ChangeModel
        /// on this component that takes the object array; a coroutine started by string can also be
        /// stopped by the same name.
        /// </summary>
        public void ExecChangeModel(object[] data)
        {
            base.StartCoroutine("ChangeModel", data);
        }

        /// <summary>
        /// Returns the scene to field mode by setting the battle enemy id to -1 and asking Lua to
        /// apply its fixed delta time. lua_sandbox_ must already exist. Unity also calls a
        /// MonoBehaviour method named Reset in the editor when the component is reset.
        /// </summary>
        public void Reset()
        {
            FieldManager.BattleEnemyID = -1;
            this.is_battle_ = false;
            this.SetFixedDeltaTime();
        }

        /// <summary>
        /// Outside a tutorial this sets the PhotonDisconnected flag to false; in a tutorial the
        /// flag keeps its current value.
        /// </summary>
        public void Disconnected()
        {
            if (!this.IsTutorial)
            {
                this.PhotonDisconnected = false;
            }
        }

        /// <summary>
        /// Making the equipment status popup the last sibling draws it above its siblings in the
        /// UI. FindObjectOfType returns null when no active instance exists, so the popup must be
        /// present.
        /// </summary>
        private void SetAsLastSibling()
        {
            Transform transform = UnityEngine.Object.FindObjectOfType<CpEquipmentStatusDetailPopup>().transform;
            transform.SetAsLastSibling();
        }

        /// <summary>
        /// The drop-list request is sent only when input is not in use, outside a tutorial, and
        /// while the quest detail popup exists but is closed, so taps made while it is open send
        /// nothing.
        /// </summary>
        public void OnClickOptionButton()
        {
            if (!this.DoUseInput && !this.IsTutorial)
            {
                if ((this.QuestDetailUi != null) && !this.QuestDetailUi.IsOpened)
                {
                    this.DoRequest(this.InitResponse.QuestStatusID);
                    base.PlaySE(CpSoundEnum.kTapSoundId);
                }
            }
        }

        /// <summary>
        /// The client is created on first use and kept in client_; its response is handed to
        /// OpenPopup.
        /// </summary>
        private void DoRequest(int status_id)
        {
            if (this.client_ == null)
            {
                this.client_ = new CpQuestDropListClient();
            }
            this.client_.DoRequest(status_id, 2, new Action<QuestDropListResponse>(this.OpenPopup));
        }

        public void OpenPopup(QuestDropListResponse response)
        {
            // The shared list is cleared, then filled by reference with regular drops and gimmick
            // drops in that order, so the popup shows only this response's rewards.
            this.drop_reword_.Clear();
            // The request has finished, so the client is torn down before the popup opens.
            this.ClientDestruct();
            CpFieldDropDataListConverter converter = new CpFieldDropDataListConverter();
            converter.AddDrop(response, ref this.drop_reword_);
            converter.AddGimmickDrop(response, ref this.drop_reword_, true, null);
            this.QuestDetailUi.SetUpDropReward(this.drop_reword_);
            this.QuestDetailUi.Open(null);
        }

        public void ClientDestruct()
        {
            if (this.client_ != null)
            {
                this.client_.Destruct();
            }
        }

        private void CloseOption()
        {
            // Nothing happens when the popup is already closed, so the cancel sound only plays for
            // a real close.
            if (this.QuestDetailUi.IsOpened)
            {
                base.PlaySE(CpSoundEnum.kCancelSoundId);
                this.QuestDetailUi.Close(null);
            }
        }

        /// <summary>
        /// SetupFooterSetting and ResetFooterSetting each build their own delegate over IsField;
        /// the two compare equal because they share target and method.
        /// </summary>
        public void SetupFooterSetting()
        {
            base.GetFooter().RegisterTelepoCheckFunction(new Func<bool>(this.IsField));
        }

        public void ResetFooterSetting()
        {
            base.GetFooter().RemoveTelepoCheckFunction(new Func<bool>(this.IsField));
        }

        private void DataDestroy()
        {
            // Photon events are unregistered on every call, even when the guarded block below is
            // skipped.
            this.field_punEvents.UnregisterEvent();
            if (!this.IsTutorial)
            {
                // Outside a tutorial the UI layer bit is ORed back into the main camera's culling
                // mask, and repeated calls leave the mask unchanged. For example, with UI as
                // Unity's built-in layer 5 the mask gains bit 32.
                int ui_layer = LayerMask.NameToLayer("UI");
                Camera.main.cullingMask |= 1 << ui_layer;
            }
            // IsDestroyed is set at the end of this block, so a second call skips the whole
            // release sequence.
            if (!this.IsDestroyed)
            {
                this.ResetFooterSetting();
                this.ui_camera_.gameObject.SetActive(false);
                this.ReSetCameraToCanvas();
                // The main camera is put back at the origin with no rotation, and its field of
                // view is restored from BackupCameraFov.
                Camera main = Camera.main;
                if (main != null)
                {
                    main.transform.position = Vector3.zero;
                    main.transform.localPosition = Vector3.zero;
                    main.transform.rotation = Quaternion.identity;
                    main.fieldOfView = BackupCameraFov;
                }
                this.EndManagedScene();
                // BGM is stopped before UnLoadBgm releases the clips, and ExitLua runs the
                // script's Exit function while the sandbox still exists.
                base.StopCurrentBGM(null, 0f, true);
                this.UnLoadBgm();
                this.ExitLua();
                this.SkyModel = null;
                if (this.CameraTarget != null)
                {
                    UnityEngine.Object.Destroy(this.CameraTarget);
                    this.CameraTarget = null;
                }
                if (this.ThirdpersonCamera != null)
                {
                    UnityEngine.Object.Destroy(this.ThirdpersonCamera);
                    this.ThirdpersonCamera = null;
                }
                if (this.QuestDetailUi != null)
                {
                    UnityEngine.Object.Destroy(this.QuestDetailUi.gameObject);
                    this.QuestDetailUi = null;
                }
                // The background transforms are destroyed through their GameObjects without
                // clearing the references; once destruction completes, Unity's equality check
                // reports those objects as null.
                if (this.BattleBackGround != null)
                {
                    UnityEngine.Object.Destroy(this.BattleBackGround.gameObject);
                }
                if (this.FieldBackGround != null)
                {
                    UnityEngine.Object.Destroy(this.FieldBackGround.gameObject);
                }
                if (this.SkydomeBattle != null)
                {
                    UnityEngine.Object.Destroy(this.SkydomeBattle);
                    this.SkydomeBattle = null;
                }
                if (this.SkydomeField != null)
                {
                    UnityEngine.Object.Destroy(this.SkydomeField);
                    this.SkydomeField = null;
                }
                // Releases the canvas, the model container's Photon flag and combatants, and the
                // enemy and symbol models as part of the one-time teardown.
                this.ReleaseCanvas();
                CpCharacterModelContainer.Instance.ResetPhotonFlag();
                CpCharacterModelContainer.Instance.ReductionCombatants();
                FieldManager.FieldEnemyManager.EnemyModelContainer.UnLoadModels();
                FieldManager.FieldEnemyManager.SymbolModelContainer.UnLoadModels();
                this.IsDestroyed = true;
            }
        }

        public void InitlizeLua()
        {
            // The script engine is looked up once and cached, but each call still creates a fresh
            // sandbox with its own thread and replaces lua_sandbox_.
            if (this.script_engine_ == null)
            {
                this.script_engine_ = FindObjectOfType<CpScriptEngine>();
            }
            this.lua_sandbox_ = this.script_engine_.GetNewSandbox();
            this.lua_sandbox_.OwnerThread = this.script_engine_.GetNewThread();
            // Load and call failures are only logged, so execution continues on to read args[0].
            if (!this.lua_sandbox_.DoFile("Field/ini.lua", null))
            {
                this.script_engine_.LogError(this.lua_sandbox_.LastErrorMessage);
            }
            // Initialize receives a one-element array, and its result is read from args[0]
            // afterwards. If that element is not a CpFieldIni, the cast yields null and the
            // following reads throw.
            object[] args = new object[] { 0 };
            if (!this.lua_sandbox_.CallLuaFunction("Initialize", args, null))
            {
                this.script_engine_.LogError(this.lua_sandbox_.LastErrorMessage);
            }
            this.field_ini_data_ = args[0] as CpFieldIni;
            // Camera zoom limits, enemy symbol tuning and the two connection-status thresholds are
            // copied out of the Lua settings object.
            this.camera_zoom_start_ = this.field_ini_data_.CameraZoomStart;
            this.camera_zoom_limit_min_ = this.field_ini_data_.CameraZoomLimitMin;
            this.camera_zoom_limit_max_ = this.field_ini_data_.CameraZoomLimitMax;
            FieldManager.FieldEnemyManager.EnemySymbolSizeCoefficient = this.field_ini_data_.EnemySymbolSizeCoefficient;
            FieldManager.FieldEnemyManager.RepopWait = this.field_ini_data_.RepopWait;
            FieldManager.FieldEnemyManager.IdleTime = this.field_ini_data_.IdleTime;
            this.connectionstatus_threshold_notgood_ = this.field_ini_data_.ConnectionStatusThresholdNotGood;
            this.connectionstatus_threshold_bad_ = this.field_ini_data_.ConnectionStatusThresholdBad;
        }

        /// <summary>
        /// Loads a separate event script into lua_event_sandbox_, appending ".lua" to path, and
        /// returns what its Initialize left in args[0], or null when that is not a CpLuaTable. It
        /// uses script_engine_ without looking it up, so the parameterless overload must run first.
        /// Each call replaces the previous event sandbox.
        /// </summary>
        public CpLuaTable InitlizeLua(string path)
        {
            this.lua_event_sandbox_ = this.script_engine_.GetNewSandbox();
            this.lua_event_sandbox_.OwnerThread = this.script_engine_.GetNewThread();
            if (!this.lua_event_sandbox_.DoFile(path + ".lua", null))
            {
                this.script_engine_.LogError(this.lua_event_sandbox_.LastErrorMessage);
            }
            object[] args = new object[] { 0 };
            if (!this.lua_event_sandbox_.CallLuaFunction("Initialize", args, null))
            {
                this.script_engine_.LogError(this.lua_event_sandbox_.LastErrorMessage);
            }
            return (args[0] as CpLuaTable);
        }

        /// <summary>
        /// UpdateLua, ExitLua, SetFixedDeltaTime and ResetFixedDeltaTime each call one named
        /// function in the main sandbox with no arguments and only log a failure.
        /// </summary>
        public void UpdateLua()
        {
            if (!this.lua_sandbox_.CallLuaFunction("Update", null, null))
            {
                this.script_engine_.LogError(this.lua_sandbox_.LastErrorMessage);
            }
        }

        public void ExitLua()
        {
            if (!this.lua_sandbox_.CallLuaFunction("Exit", null, null))
            {
                this.script_engine_.LogError(this.lua_sandbox_.LastErrorMessage);
            }
        }

        public void SetFixedDeltaTime()
        {
            if (!this.lua_sandbox_.CallLuaFunction("SetFixedDeltaTime", null, null))
            {
                this.script_engine_.LogError(this.lua_sandbox_.LastErrorMessage);
            }
        }

        public void ResetFixedDeltaTime()
        {
            if (!this.lua_sandbox_.CallLuaFunction("ResetFixedDeltaTime", null, null))
            {
                this.script_engine_.LogError(this.lua_sandbox_.LastErrorMessage);
            }
        }

        /// <summary>
        /// Points the foreground canvas and any active canvases named FieldCanvas or BattleCanvas
        /// at the UI camera, which is found once and also handed to the emotion controller.
        /// ReSetCameraToCanvas does the reverse with Camera.main. FindObjectsOfType skips inactive
        /// objects, so a canvas that is inactive at this moment keeps its old camera.
        /// </summary>
        public void SetCameraToCanvas()
        {
            if (this.ui_camera_ == null)
            {
                this.ui_camera_ = FindObjectOfType<CpUICamera>();
            }
            this.EmotionController.UICamera = this.ui_camera_;
            // The foreground canvas is the child named Canvas-Foreground under the first
            // CpSceneRenderer found.
            Transform transform = FindObjectOfType<CpSceneRenderer>().GetComponent<Transform>().Find("Canvas-Foreground");
            Canvas foreground_canvas = transform.GetComponent<Canvas>();
            foreground_canvas.worldCamera = this.ui_camera_.UICamera;
            foreach (Canvas canvas in FindObjectsOfType<Canvas>())
            {
                if (canvas.name == "FieldCanvas")
                {
                    canvas.worldCamera = this.ui_camera_.UICamera;
                }
                if (canvas.name == "BattleCanvas")
                {
                    canvas.worldCamera = this.ui_camera_.UICamera;
                }
            }
        }

        public void ReSetCameraToCanvas()
        {
            Transform transform = FindObjectOfType<CpSceneRenderer>().GetComponent<Transform>().Find("Canvas-Foreground");
            Canvas foreground_canvas = transform.GetComponent<Canvas>();
            foreground_canvas.worldCamera = Camera.main;
            foreach (Canvas canvas in FindObjectsOfType<Canvas>())
            {
                if (canvas.name == "FieldCanvas")
                {
                    canvas.worldCamera = Camera.main;
                }
                if (canvas.name == "BattleCanvas")
                {
                    canvas.worldCamera = Camera.main;
                }
            }
        }

        /// <summary>
        /// Emotions are shown only in field mode and only for characters whose head transform is
        /// known, because the head's GameObject is what Show receives.
        /// </summary>
        public void ShowEmotion(int id, CpCharacterController controller, int player_id)
        {
            if (!this.is_battle_ && (controller.HeadTradnsform != null))
            {
                this.EmotionController.Show(id, controller.HeadTradnsform.gameObject, 0f, 35f);
            }
        }

        public void ShowChatMsg(long user_id, CpCharacterController controller, string message)
        {
            FieldManager.OpenBallonChat(controller, user_id, message);
        }

        /// <summary>
        /// Returns the first networked character controller whose saved Photon data carries
        /// user_id, that has a parent and that sits under a CpFieldSceneFsm, so detached characters
        /// and characters in other scenes are ignored. With check_create true, controllers not yet
        /// created are skipped too. Returns null when nothing matches or there is no view list.
        /// </summary>
        private CpCharacterController FindUserCharacterControllerForUserId(long user_id, bool check_create = true)
        {
            if (PhotonNetwork.networkingPeer.photonViewList != null)
            {
                foreach (KeyValuePair<int, PhotonView> pair in PhotonNetwork.networkingPeer.photonViewList)
                {
                    PhotonView view = pair.Value;
                    CpCharacterController controller = view.GetComponent<CpCharacterController>();
                    if (!(check_create && !controller.IsCreated) && (((controller.SharedData != null) && (controller.SharedData.save_data_photon_ != null)) && ((controller.SharedData.save_data_photon_.UserId == user_id) && (controller.transform.parent != null) && (controller.GetComponentInParent<CpFieldSceneFsm>() != null))))
                    {
                        return controller;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Matches on the Photon owner actor number instead of the user id and accepts only
        /// controllers that are created and carry saved Photon data; there is no parent or scene
        /// check here.
        /// </summary>
        private CpCharacterController FindUserCharacterControllerForActerNr(long acternr)
        {
            if (PhotonNetwork.networkingPeer.photonViewList != null)
            {
                foreach (KeyValuePair<int, PhotonView> pair in PhotonNetwork.networkingPeer.photonViewList)
                {
                    PhotonView view = pair.Value;
                    if (view.OwnerActorNr == acternr)
                    {
                        CpCharacterController controller = view.GetComponent<CpCharacterController>();
                        if (controller.IsCreated && ((controller.SharedData != null) && (controller.SharedData.save_data_photon_ != null)))
                        {
                            return controller;
                        }
                    }
                }
            }
            return null;
        }

        public void LeavCharacter(long user_id)
        {
            // Clears the glow model kept for this user id.
            base.ClearGlowModelForPlayer(user_id);
        }

        private bool CheckRegulation()
        {
            // Passes only when no dungeon condition has is_challenge equal to 0, and an empty list
            // passes. For example, is_challenge values 1 and 1 pass, while 1 and 0 fail.
            return !this.DungeonConditionDataList.FindAll(data => data.is_challenge == 0).Any();
        }

        /// <summary>
        /// The touch keyboard is closed first. If the area chat room is the active room, the footer
        /// is switched to global chat. The emotion button is then disabled and chat input enabled.
        /// </summary>
        private void DisableAreaChat()
        {
            base.GetFooter().CloseTouchScreenKeyboard();
            CpChatClientFsm chatClientFsm = base.GetChatClientFsm();
            if (chatClientFsm != null)
            {
                CpChatRoom areaChatRoom = chatClientFsm.GetAreaChatRoom();
                if ((areaChatRoom != null) && (areaChatRoom == chatClientFsm.GetActiveRoom()))
                {
                    base.GetFooter().RequestChangeGlobalChat();
                }
            }
            base.GetFooter().SetEmotionButtonState(false);
            base.GetFooter().EnableChatInput();
        }

        /// <summary>
        /// On a nonzero result the server's detail text is shown with callback attached to the OK
        /// button, and the reward list keeps its old contents. On success the list is rebuilt from
        /// scratch, entries with acid 8 are dropped, each kept entry gets a RANDOM element, and
        /// callback runs once the list is ready.
        /// </summary>
        public void RequestGetQuestClearRewardListApi(Action callback)
        {
            GenericClient<GetQuestClearRewardListRequest, GetQuestClearRewardListResponse>.DoRequest(delegate (GetQuestClearRewardListRequest request)
            {
                request.world_dungeon_id = base.GetGameMain().BattleSceneInfo.WorldDungeonData.WorldDungeonId;
            }, delegate (GetQuestClearRewardListResponse response)
            {
                if (response.result != 0)
                {
                    this.ShowCommonPopS1Btn(response.detail, callback, "ＯＫ");
                }
                else
                {
                    this.QuestClearRewardDataList = new List<CpRewardData>();
                    foreach (QuestClearRewardData data in response.questClearRewardList)
                    {
                        if (data.acid != 8)
                        {
                            this.QuestClearRewardDataList.Add(new CpRewardData(data.acid, data.aid, data.num, EnumDefine.Element.RANDOM));
                        }
                    }
                    callback.Invoke();
                }
            }, true);
        }

        /// <summary>
        /// The popup is instantiated from quest_detail_ui_base_ and set to its closed state first.
        /// The stamp button shows only when StampCardData is set. Room and server labels are filled
        /// only outside solo mode, with an empty room name when not in a room. The full quest data
        /// setup is skipped in a tutorial.
        /// </summary>
        public void CreateQuestDetailPopup()
        {
            CpGameMain gameMain = base.GetGameMain();
            this.QuestDetailUi = UnityEngine.Object.Instantiate<CpQuestDetailPopup>(this.quest_detail_ui_base_);
            this.QuestDetailUi.Closed();
            this.QuestDetailUi.SetUpStampButton(this.StampCardData != null);
            if (!gameMain.BattleSceneInfo.IsSoloMode)
            {
                this.QuestDetailUi.SetUpRoomAndServerName(gameMain.UserInfo.PhotonServerNo.ToString(), (PhotonNetwork.room != null) ? PhotonNetwork.room.Name : string.Empty);
            }
            if (!this.IsTutorial)
            {
                this.QuestDetailUi.SetUp(gameMain.BattleSceneInfo.WorldAreaData, gameMain.BattleSceneInfo.WorldDungeonData, this.EnemyPickupData, this.QuestClearRewardDataList, this.DungeonConditionDataList, gameMain.MasterData.GetDungeonWinningData(gameMain.BattleSceneInfo.WorldDungeonData.WorldDungeonId), gameMain.BattleSceneInfo.RaidInfo, gameMain.UserInfo, CpQuestDetailPopup.BUTTON_VIEW_TYPE.DEFAULT, false);
            }
            base.AddForeGroundCanvas(this.QuestDetailUi);
        }

        public string GetBgmName
        {
            get
            {
                return this.field_bgm_name_;
            }
        }

        public CpAudioController BGM
        {
            get
            {
                return this.bgm_;
            }
            set
            {
                this.bgm_ = value;
            }
        }

        public string FindUseBgm()
        {
            // The chosen name is cached in field_bgm_name_, which UnLoadBgm later uses to unload
            // the same clip.
            this.field_bgm_name_ = this.FindUseBgmData().FieldBgm;
            return this.field_bgm_name_;
        }

        /// <summary>
        /// Looks up the BGM entry that matches the current dungeon's BgmId; when none matches, a
        /// default BgmData is returned, so callers never get null.
        /// </summary>
        public BgmTable.BgmData FindUseBgmData()
        {
            int bgmId = base.GetGameMain().BattleSceneInfo.WorldDungeonData.BgmId;
            return (base.GetGameMain().MasterData.BgmTable.GetAllData.Find(data => data.BgmId == bgmId) ?? new BgmTable.BgmData());
        }

        /// <summary>
        /// Acts only when a controller is held: it stops playback if needed, drops the reference,
        /// and unloads both the field BGM named by FindUseBgm and the quest-clear BGM.
        /// </summary>
        public void UnLoadBgm()
        {
            if (this.bgm_ != null)
            {
                if (this.bgm_.IsPlaying)
                {
                    this.bgm_.Stop();
                }
                this.bgm_ = null;
                base.GetAudioManager().Unload(this.field_bgm_name_);
                base.GetAudioManager().Unload(CpSoundEnum.kQuestClearBgmId);
            }
        }

        /// <summary>
        /// On pause the start time is recorded, background running is turned off, and a room
        /// carrying a user_finder_id property is left by disconnecting. On resume the paused
        /// duration is added to the field time-limit counter; pausing at 100.0 seconds and resuming
        /// at 130.5 adds 30.5. A negative duration is ignored, and the input layer is reset in both
        /// cases.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                this.pause_start_time_ = Time.realtimeSinceStartup;
                Application.runInBackground = false;
                if ((PhotonNetwork.room != null) && PhotonNetwork.room.CustomProperties.ContainsKey("user_finder_id"))
                {
                    PhotonNetwork.Disconnect();
                }
            }
            else
            {
                float paused_seconds = Time.realtimeSinceStartup - this.pause_start_time_;
                if (paused_seconds >= 0f)
                {
                    if (this.FieldInfoItem != null)
                    {
                        this.FieldInfoItem.TimelimitCount += paused_seconds;
                    }
                }
            }
            if (this.FieldInputLayerScript != null)
            {
                this.FieldInputLayerScript.Reset();
            }
        }

        #region Nested type: ChallengeAgainState

        protected partial class ChallengeAgainState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            /// <summary>
            /// The owner cast to the field scene, set in Enter and set again in ReconnectionNext.
            /// </summary>
            private CpFieldSceneFsm fsm_;
            /// <summary>
            /// complete_load_ and complete_init_ must both be true before Update moves on, and
            /// do_next_ makes that step happen only once.
            /// </summary>
            private bool complete_load_ = false;
            private bool complete_init_ = false;
            private bool do_next_ = true;

            public ChallengeAgainState()
            {
            }

            /// <summary>
            /// Every entry resets the progress flags and clears the battle session id before it
            /// picks a path: a resumed quest first asks the server for its quest info, and any
            /// other entry reconnects directly.
            /// </summary>
            public override void Enter()
            {
                this.fsm_ = Owner as CpFieldSceneFsm;
                this.complete_load_ = false;
                this.complete_init_ = false;
                this.do_next_ = true;
                this.fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);
                this.DestroyObject();
                this.fsm_.GetGameMain().BattleSceneInfo.BattleSessionId = string.Empty;
                if (this.fsm_.GetGameMain().BattleSceneInfo.IsResume)
                {
                    GenericClient<GetQuestInfoRequest, GetQuestInfoResponse>.DoRequest(delegate (GetQuestInfoRequest request)
                        {
                        }, new Action<GetQuestInfoResponse>(this.OnGetQuestInfoResponse), true);
                }
                else
                {
                    this.Reconnection();
                }
            }

            /// <summary>
            /// Creates the battle background from BattleBgBase on first use and stores it on the
            /// scene, so later calls return the same transform.
            /// </summary>
            private Transform GetBattleBg()
            {
                if (this.fsm_.BattleBackGround == null)
                {
                    UnityEngine.GameObject battle_bg = UnityEngine.Object.Instantiate(this.fsm_.BattleBgBase) as UnityEngine.GameObject;
                    this.fsm_.BattleBackGround = battle_bg.transform;
                }
                return this.fsm_.BattleBackGround;
            }

            public void OnGetQuestInfoResponse(GetQuestInfoResponse response)
            {
                // The loading overlay shown in Enter is hidden before any popup can appear.
                this.fsm_.GetCommonLoading().Hide();
                if (response.result == 0)
                {
                    WorldDungeonTable.WorldDungeonData worldDungeonData = this.fsm_.GetGameMain().MasterData.GetWorldDungeonData(response.world_dungeon_id);
                    // An ADV dungeon, or a server missing from the login server list, cannot
                    // be rejoined, so the quest is retired instead.
                    if (worldDungeonData.Type == (int)EnumDefine.QUEST_DUNGEON_TYPE.ADV)
                    {
                        this.SendQuestRetireRequest(response.quest_status_id);
                    }
                    else
                    {
                        PhotonServerData photonServerData = this.GetPhotonServerData(response.server);
                        if (photonServerData == null)
                        {
                            this.SendQuestRetireRequest(response.quest_status_id);
                        }
                        else
                        {
                            // With a server found, the response is stored in the battle scene
                            // info. When it carries a session id, the battle background is
                            // detached and the current scene popped before reconnecting.
                            this.fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);
                            this.fsm_.GetGameMain().BattleSceneInfo.SetQuestInfoResponse(response, this.fsm_.GetGameMain().UserInfo);
                            this.fsm_.GetGameMain().BattleSceneInfo.BattleSessionId = response.session;
                            if (!string.IsNullOrEmpty(this.fsm_.GetGameMain().BattleSceneInfo.BattleSessionId))
                            {
                                this.GetBattleBg().SetParent(null);
                                this.fsm_.PopScene();
                            }
                            this.Reconnection();
                        }
                    }
                }
                else
                {
                    // NOT_FOUND_QUEST sends RETRY at once with nothing to retire. The expired
                    // event code and the three raid codes show the server's message and retire
                    // after OK. Any other error retires without a message.
                    int result = response.result;
                    if (result == (int)EnumDefine.WEB_API_RESULT_CODE.NOT_FOUND_QUEST)
                    {
                        this.Fsm.SendEvent(eStateEvent.RETRY);
                    }
                    else if (result == (int)EnumDefine.WEB_API_RESULT_CODE.EXPIRED_EVENT_QUEST)
                    {
                        this.fsm_.ShowCommonPopS1Btn(response.detail, delegate
                        {
                            this.SendQuestRetireRequest(response.quest_status_id);
                        }, "ＯＫ");
                    }
                    else if ((result == (int)EnumDefine.WEB_API_RESULT_CODE.NOT_ENTRY_RAID_QUEST) || (result == (int)EnumDefine.WEB_API_RESULT_CODE.DEAD_RAID_QUEST) || (result == (int)EnumDefine.WEB_API_RESULT_CODE.TIMEUP_RAID_QUEST))
                    {
                        this.fsm_.ShowCommonPopS1Btn(response.detail, delegate
                        {
                            this.SendQuestRetireRequest(response.quest_status_id);
                        }, "ＯＫ");
                    }
                    else
                    {
                        this.SendQuestRetireRequest(response.quest_status_id);
                    }
                }
            }

            /// <summary>
            /// Returns the login server list entry with this server id, or null when none matches.
            /// </summary>
            private PhotonServerData GetPhotonServerData(string server_id)
            {
                return this.fsm_.GetGameMain().GameLoginInfo.PhotonServerList.Find(data => data.server_id == server_id);
            }

            private void SendQuestRetireRequest(int quest_status_id)
            {
                // A quest status id of 0 has no quest to retire, so this skips the server call and
                // sends the RETRY event directly.
                if (quest_status_id == 0)
                {
                    this.Fsm.SendEvent(eStateEvent.RETRY);
                }
                else
                {
                    // The RETRY event is sent once the retire call returns, whatever its result.
                    this.fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);
                    GenericClient<QuestRetireRequest, QuestRetireResponse>.DoRequest(delegate (QuestRetireRequest request)
                    {
                        request.quest_status_id = quest_status_id;
                    }, delegate (QuestRetireResponse response)
                    {
                        this.fsm_.GetCommonLoading().Hide();
                        this.Fsm.SendEvent(eStateEvent.RETRY);
                    }, true);
                }
            }

            /// <summary>
            /// Reconnects to the same map and room: MapAssetID and BeforeMapAssetId both come from
            /// the current dungeon, and SelectRoomName and BeforeRoomName are both the current
            /// room. ReconnectionNext runs when the pushed ConnectPhoton scene finishes.
            /// </summary>
            private void Reconnection()
            {
                CpConnectPhotonSceneFsm.CpConnectPhotonParamater paramater = new CpConnectPhotonSceneFsm.CpConnectPhotonParamater {
                    MapAssetID = this.fsm_.GetGameMain().BattleSceneInfo.WorldDungeonData.FieldMapAssetId.ToString(),
                    UserName = this.fsm_.GetGameMain().UserInfo.UserName.Value,
                    EndCallback = new Action<int>(this.ReconnectionNext),
                    NextState = CpConnectPhotonSceneFsm.NEXT_STATE.Select,
                    SelectRoomName = this.fsm_.RoomName,
                    BeforeRoomName = this.fsm_.RoomName,
                    MaxPlayers = this.fsm_.MaxPlayers,
                    Restriction = this.fsm_.Restriction
                };
                paramater.BeforeMapAssetId = paramater.MapAssetID;
                this.fsm_.PushScene("ConnectPhoton", paramater, false);
            }

            /// <summary>
            /// fsm_ is refreshed from Owner and the ConnectPhoton scene is popped. OnInitField is
            /// hooked to the Photon events before OpInitField is sent, so the response has a
            /// handler. The spawn locator's x and z become the 2D spawn position, dropping its
            /// height.
            /// </summary>
            private void ReconnectionNext(int v)
            {
                this.fsm_ = Owner as CpFieldSceneFsm;
                CpGameMain gameMain = this.fsm_.GetGameMain();
                this.fsm_.PopScene();
                this.fsm_.field_punEvents.OnInitField = new Action<CpPhotonServerRequest.CpInitFieldResponse>(this.OnInitField);
                this.fsm_.UseExecState = false;
                this.complete_init_ = false;
                CpPhotonServerRequest.OpInitField(gameMain.BattleSceneInfo.WorldDungeonData.FieldMapAssetId, new Vector2(this.fsm_.SpawnLocator.position.x, this.fsm_.SpawnLocator.position.z), gameMain, this.fsm_.GetGameMain().BattleSceneInfo.IsSoloMode, this.fsm_.GetGameMain().BattleSceneInfo.IsResume, this.fsm_.UserFinderID);
                // Only a non-resume connection fades out here.
                if (!this.fsm_.GetGameMain().BattleSceneInfo.IsResume)
                {
                    this.fsm_.FadeOut(delegate
                    {
                    }, false);
                }
            }

            /// <summary>
            /// Once loading and field initialization are both complete, the clear-reward list is
            /// requested with Next as its callback; do_next_ is cleared at once so later frames do
            /// not send the request again.
            /// </summary>
            public override void Update()
            {
                if ((this.complete_load_ && this.complete_init_) && this.do_next_)
                {
                    this.fsm_.RequestGetQuestClearRewardListApi(new Action(this.Next));
                    this.do_next_ = false;
                }
            }
        }

        #endregion

        #region Nested type: ContentFinderParameter

        /// <summary>
        /// Holds the server, lobby and room names passed to the constructor.
        /// </summary>
        public class ContentFinderParameter
        {
            public string server_name_;
            public string lobby_name_;
            public string room_name_;

            public ContentFinderParameter(string server, string lobby, string room)
            {
                this.server_name_ = server;
                this.lobby_name_ = lobby;
                this.room_name_ = room;
            }
        }

        #endregion

        #region Nested type: DropItemInfo

        /// <summary>
        /// The constructor allocates the three status objects so they are never null on a new
        /// instance; the other fields keep their C# defaults.
        /// </summary>
        public class DropItemInfo
        {
            public CpEquipmentStatusInfo EquipmentStatusInfo;
            public ItemStatusInfo item_status_info_;
            public AbilityInfo AbilityInfo;
            public long num_;
            public int ItemType;
            public int ItemId;
            public bool is_new_;
            public int ItemTypeOld;
            public int ItemIdOld;
            public int el;
            public int open_timing;
            public int rarity;

            public DropItemInfo()
            {
                this.EquipmentStatusInfo = new CpEquipmentStatusInfo();
                this.item_status_info_ = new ItemStatusInfo();
                this.AbilityInfo = new AbilityInfo();
            }
        }

        #endregion

        #region Nested type: SceneStartParameter

        /// <summary>
        /// A new instance is not a tutorial, uses -1 as its tutorial id and leaves do_pass_code_
        /// false.
        /// </summary>
        public class SceneStartParameter
        {
            public bool is_tutorial_;
            public int tutorial_id_;
            public bool do_pass_code_;

            public SceneStartParameter()
            {
                this.is_tutorial_ = false;
                this.tutorial_id_ = -1;
            }
        }

        #endregion
    }
}
