/*
 * Runs the Faith setup screen as a state machine built on CpSceneBaseWith3DModel, where each
 * nested StateBase class is one screen mode and named events move between them. Initialize sets up
 * the cameras and background, then hands control to Top, the hub that shows the selected Faith set
 * with its 3D models and routes the user's taps to slot selection, role selection, set renaming,
 * limit break or sort settings. Those branches return to Top, often through ReqFaithSet or Back.
 * The states share their data through fields on the scene: select_info_param_ carries the chosen
 * set, slot, Faith and role from Top into FaithSelect or RoleSelect and then into ReqFaithSet.
 * Server changes are mirrored into the local UserInfo containers once a request succeeds. When the
 * scene is destroyed, SyncSetId reports the last viewed set to the server before destruction is
 * allowed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Scene controller: the owner that every nested state reaches through Owner, holding the UI
    /// instances, the model loader and the selection data that the states share.
    /// </summary>
    public class FaithSceneFsm : CpSceneBaseWith3DModel
    {
        /// <summary>
        /// Event ids passed to SendEvent. Each is cast to int and paired with source and target
        /// states in InitStateTableImpl_, so an event only has an effect from a state that has a
        /// transition registered for it.
        /// </summary>
        private enum StateEvent
        {
            Finished,
            Back,
            Top,
            SubTutorial,
            EditSetName,
            FaithSelect,
            ReqFaithSet,
            RoleSelect,
            LimitBreak,
            SortAndFilter,
            ChangeOrder,
            Exit
        }

        /// <summary>
        /// Optional start data taken from Owner.StartParameter in Initialize. When
        /// direct_open_limit_break is true, Top jumps straight to LimitBreak and focuses
        /// direct_limit_break_faith in the list.
        /// </summary>
        public class SceneStartParameter
        {
            public bool direct_open_limit_break;
            public FaithInfo direct_limit_break_faith;
        }

        public Camera ModelCamera { get { return model_camera_; } }
        [SerializeField]
        private Camera model_camera_;

        [SerializeField]
        private GameObject faith_bg_prefab_;

        [SerializeField]
        private FaithTop faith_top_base_;

        [SerializeField]
        private GameObject faith_list_ui_base_;

        [SerializeField]
        private FaithRoleSelectPopup faith_role_select_base_;

        [SerializeField]
        private FaithModelLoader faith_model_loader_;

        [SerializeField]
        private FaithMaxLvUpResultPopup faith_max_lv_up_result_base_;

        /// <summary>
        /// Name used both to find the background canvas and to place the background prefab on it.
        /// </summary>
        protected static readonly string kFaithBGCanvasName = "FaithBGCanvas";
        /// <summary>
        /// Returned by GetCanvasDepth for this scene's UI canvas.
        /// </summary>
        protected static readonly float kCanvasDepth = 5.0f;
        protected static readonly float kMainCameraDepth = 1.0f;
        /// <summary>
        /// Factor applied to the main camera's far clip plane to get the background canvas depth
        /// (see GetBGCanvasDepth).
        /// </summary>
        protected static readonly float kBgCanvasDepthCorrectionValue = 0.5f;
        /// <summary>
        /// Number of limit-break items used per request. It is sent to the server and also
        /// subtracted locally after a success, so the two counts stay in step.
        /// </summary>
        protected static readonly int kUseItemCount = 1;
        /// <summary>
        /// A second event id, besides StateEvent.Exit, that is registered to move from Top to Exit.
        /// </summary>
        private const int kSceneEndEvent = -100;

        protected SelectInfoParameter select_info_param_; //!< 選択したアイテムのパラメータ
        /// <summary>
        /// Set number that Top held when it last exited. SyncSetId sends it to the server on
        /// destroy. It stays 0 until Top has exited at least once.
        /// </summary>
        protected int last_selected_set_id_ = 0;

        public FaithSceneFsm()
            : base() { }

        /// <summary>
        /// Created lazily the first time a state needs them, then reused on later entries. A null
        /// value therefore also means the UI has not been built yet.
        /// </summary>
        private FaithTop FaithTop { set; get; }
        private FaithRoleSelectPopup FaithRoleSelectPopup { set; get; }
        private FaithModelLoader ModelLoader { get { return faith_model_loader_; } }
        private FaithMaxLvUpResultPopup FaithMaxLvUpResultPopup { get; set; }
        private FaithListForSelect FaithListForSelect { get; set; }
        private FaithListForLimitBreak FaithListForLimitBreak { get; set; }
        /// <summary>
        /// Never null after Initialize.Enter, which substitutes an empty instance when no start
        /// parameter is given.
        /// </summary>
        public SceneStartParameter SceneStartParam_ { get; set; }

        /// <summary>
        /// Selection in progress. Top fills set_id and slot_id, FaithSelect or RoleSelect fill
        /// user_faith_id and role_id, and ReqFaithSet sends all four and then clears them. A
        /// user_faith_id of 0 means "empty the slot".
        /// </summary>
        public class SelectInfoParameter
        {
            public int set_id;
            public int slot_id;
            public ulong user_faith_id;
            public int role_id;

            public void Clear()
            {
                set_id = 0;
                slot_id = 0;
                user_faith_id = 0;
                role_id = 0;
            }
        }

        /// <summary>
        /// Builds the transition table. Top is the hub. FaithSelect and LimitBreak can each open
        /// SortAndFilter or ChangeOrder, and those two states send the origin's event to return.
        /// FaithSelect and RoleSelect both end in ReqFaithSet, which returns to Top.
        /// </summary>
        protected override void InitStateTableImpl_()
        {
            // Initialize only leaves through the Top event, which DelayEnable sends once the
            // cameras are ready.
            state_machine_.AddTransition<Initialize, Top>((int)StateEvent.Top);               
            state_machine_.AddTransition<Top, SubTutorial>((int)StateEvent.SubTutorial);                
            state_machine_.AddTransition<SubTutorial, Top>((int)StateEvent.Finished);

            state_machine_.AddTransition<Top, EditSetName>((int)StateEvent.EditSetName);                
            state_machine_.AddTransition<EditSetName, Top>((int)StateEvent.Top);   

            state_machine_.AddTransition<Top, FaithSelect>((int)StateEvent.FaithSelect);                
            state_machine_.AddTransition<FaithSelect, ReqFaithSet>((int)StateEvent.ReqFaithSet);                    
            state_machine_.AddTransition<FaithSelect, SortAndFilter>((int)StateEvent.SortAndFilter);
            state_machine_.AddTransition<FaithSelect, ChangeOrder>((int)StateEvent.ChangeOrder);
        
            state_machine_.AddTransition<Top, RoleSelect>((int)StateEvent.RoleSelect);                
            state_machine_.AddTransition<RoleSelect, ReqFaithSet>((int)StateEvent.ReqFaithSet);            
            state_machine_.AddTransition<ReqFaithSet, Top>((int)StateEvent.Top);      

            state_machine_.AddTransition<Top, LimitBreak>((int)StateEvent.LimitBreak);                   
            state_machine_.AddTransition<LimitBreak, SortAndFilter>((int)StateEvent.SortAndFilter);
            state_machine_.AddTransition<LimitBreak, ChangeOrder>((int)StateEvent.ChangeOrder);
            state_machine_.AddTransition<LimitBreak, Top>((int)StateEvent.Top);
        
            state_machine_.AddTransition<SortAndFilter, FaithSelect>((int)StateEvent.FaithSelect);                
            state_machine_.AddTransition<SortAndFilter, LimitBreak>((int)StateEvent.LimitBreak);
        
            state_machine_.AddTransition<ChangeOrder, FaithSelect>((int)StateEvent.FaithSelect);                
            state_machine_.AddTransition<ChangeOrder, LimitBreak>((int)StateEvent.LimitBreak);

            // Back is a shared exit from FaithSelect, LimitBreak and RoleSelect. It closes
            // whatever list or popup is open and then goes to Top.
            state_machine_.AddTransition<Back, Top>((int)StateEvent.Top);                

            state_machine_.AddTransition<FaithSelect, Back>((int)StateEvent.Back);                    
            state_machine_.AddTransition<LimitBreak, Back>((int)StateEvent.Back);                
            state_machine_.AddTransition<RoleSelect, Back>((int)StateEvent.Back);                

            // Leaving the scene is only registered from Top, so the other states must return to
            // Top first.
            state_machine_.AddTransition<Top, Exit>(kSceneEndEvent);               
            state_machine_.AddTransition<Top, Exit>((int)StateEvent.Exit);                

            // The scene ending (Destroy) from any state enters SyncSetId, which reports the
            // selected set to the server only once.
            state_machine_.AddAnyTransition<SyncSetId>((int)CpSceneBaseFsm.StateEvent.Destroy);                

            // Initialize runs first and performs the one-time setup.
            state_machine_.SetStartState<Initialize>();
        }

        /// <summary>
        /// Returns false without building the background if the base setup fails. Otherwise it
        /// creates the background prefab when one is assigned, puts it on the background canvas and
        /// positions its character slot from the model camera and the model loader's model
        /// position.
        /// </summary>
        public override bool SetupEnvironment()
        {
            if (!base.SetupEnvironment())
            {
                return false;
            }

            if (null != faith_bg_prefab_)//API KIOKU背景
            {
                GameObject obj = Instantiate<GameObject>(faith_bg_prefab_);
                // API KIOKUのUIを錬金UIのCanvasの子に入れないと描画されず。
                GetBGCanvas(kFaithBGCanvasName).AddUI(obj);
                // The FaithBg component is added at runtime, so the prefab does not need to carry
                // it.
                var hall_bg = obj.AddComponent<FaithBg>();
                hall_bg.SetCharaSlotPosition(this.model_camera_, faith_model_loader_.GetModelPosition());
            }
            return true;
        }

        /// <summary>
        /// Captures the main camera's settings into camera_parameter_ (created on first use) before
        /// changing its depth. The background canvas is then pointed at the model camera, so the
        /// background renders through the same camera as the 3D models. ReleaseMainCamera undoes
        /// both changes.
        /// </summary>
        protected override void SetupMainCamera()
        {
            if (this.camera_parameter_ == null)
            {
                this.camera_parameter_ = new CameraParam();
            }

            main_camera_ = Camera.main;
            camera_parameter_.Import(main_camera_);
            main_camera_.depth = kMainCameraDepth;

            Canvas api_kioku_canvas = SearchTargetCanvas(kFaithBGCanvasName);
            if (null != api_kioku_canvas)
            {
                api_kioku_canvas.worldCamera = this.model_camera_;
            }
        }

        protected override float GetCanvasDepth()
        {
            return kCanvasDepth;
        }

        /// <summary>
        /// Depends on the current main camera. Example: a far clip plane of 1000 gives a depth of
        /// 500, half way to the far plane.
        /// </summary>
        protected override float GetBGCanvasDepth()
        {
            return Camera.main.farClipPlane * kBgCanvasDepthCorrectionValue;
        }

        /// <summary>
        /// Mirror of SetupMainCamera: the background canvas goes back to the main camera before the
        /// base release runs, and the depth set to kMainCameraDepth is reset to 0 afterwards.
        /// </summary>
        protected override void ReleaseMainCamera()
        {
            Canvas bg_canvas = SearchTargetCanvas(kFaithBGCanvasName);
            if (null != bg_canvas)
            {
                bg_canvas.worldCamera = main_camera_;
            }

            base.ReleaseMainCamera();

            main_camera_.depth = 0;
        }

        /// <summary>
        /// Models are released and the camera restored before base.OnDestroy runs.
        /// </summary>
        protected override void OnDestroy()
        {
            faith_model_loader_.ReleaseAllModel();
            this.ReleaseMainCamera();

            base.OnDestroy();
        }

        /// <summary>
        /// A null Faith is ignored. Otherwise the detail popup is shown through the full overload,
        /// with a no-op callback and fixed flags.
        /// </summary>
        protected void ShowFaithDetail(FaithInfo info)
        {
            if (info == null)
            {
                return;
            }
        
            ShowFaithDetail(info, CpChopinGameUtility.DummyFunction, null, true, false, false);
        }

        /// <summary>
        /// First state. It prepares the title, fading and selection data at once, then defers the
        /// camera work to a coroutine that sends Top when it finishes.
        /// </summary>
        protected class Initialize : StateBase
        {
            private FaithSceneFsm scene_;

            public override void Enter()
            {
                scene_ = Owner as FaithSceneFsm;
                scene_.GetCommonLoading().Hide();
                scene_.InstantiateTitlePanel();
                scene_.SceneTitleBinderScript.Opened();
                scene_.FadeIn(null, false);

                // The selection object is created here, so the later states can assume it exists.
                scene_.select_info_param_ = new SelectInfoParameter();
                // A StartParameter of another type, or none at all, yields null from the cast. It
                // is then replaced with default values, so the direct limit-break flag is false.
                scene_.SceneStartParam_ = Owner.StartParameter as FaithSceneFsm.SceneStartParameter;
                if (scene_.SceneStartParam_ == null)
                {
                    scene_.SceneStartParam_ = new SceneStartParameter();
                }

                // DontDestroy holds the scene back from destruction. SyncSetId calls AbleDestroy
                // after its server request on both the success and the error path.
                scene_.StartCoroutineCall(DelayEnable());
                scene_.DontDestroy();
            }

            /// <summary>
            /// Camera setup happens in this order: environment, main camera, UI camera, then the 3D
            /// camera with its near value and listed layers, then the glow camera that uses the 3D
            /// camera.
            /// </summary>
            protected IEnumerator DelayEnable()
            {
                scene_.SetupEnvironment();

                // カメラのセットアップ
                scene_.SetupMainCamera();

                var camera_ui_2d = Camera.main;

                var camera_3d = scene_.ModelCamera;
                scene_.SetupUICamera(ref camera_ui_2d);
                scene_.Setup3DCamera(0.01f, ref camera_3d, 
                    new string[] { "TransparentFX", "Ignore Raycast", "Water", "Default", "UI" });
                scene_.SetupGlowCamera(camera_3d);
                
                // The 3D camera is activated only after one end-of-frame wait, and Top is entered
                // only after that, so Top's model loading runs with the cameras configured.
                yield return new WaitForEndOfFrame();
                camera_3d.gameObject.SetActive(true);

                scene_.SendEvent((int)StateEvent.Top);
            }
        }

        /// <summary>
        /// Hub state. It creates the top UI on first entry, shows the selected set and its models,
        /// and turns the top UI's events into transitions.
        /// </summary>
        protected class Top : StateBase
        {
            private FaithSceneFsm scene_ = null;
            /// <summary>
            /// Current set number. It is read from CurrentFaithSetNo on first entry, changed by the
            /// set switcher and used as the key for GetFaithSetInfo. Exit copies it to
            /// last_selected_set_id_.
            /// </summary>
            private int now_selected_set_index_;

            public override void Enter()
            {
                scene_ = Owner as FaithSceneFsm;

                // True only on the entry that creates the top UI. It tells FaithTop.Setup whether
                // this is the initial build, and it picks a full model load over a diff reload.
                bool f_for_init = false;

                // FaithTop is null only until this block creates it, so this branch marks the
                // first entry into Top in the scene. The SubTutorial event is sent from here and
                // no other place.
                if (null == scene_.FaithTop)
                {
                    scene_.SendEvent((int)StateEvent.SubTutorial);
                    scene_.FaithTop = Instantiate<FaithTop>(scene_.faith_top_base_);
                    scene_.Canvas.AddUI(scene_.FaithTop.gameObject);
                    now_selected_set_index_ = scene_.GetGameMain().UserInfo.CurrentCharacter.CurrentFaithSetNo.Value;
                    ReloadModelAll();
                    f_for_init = true;
                }
            
                scene_.SceneTitleBinderScript.ChangeSceneTitle(TextTablePeer.GetText(TextTablePeer.KEY.FAITH_TITLE_SETUP));
                // Runs on every entry, so slot contents changed by ReqFaithSet, renames or limit
                // breaks appear once the user is back on Top. The last argument decides whether
                // the limit-break entry is enabled.
                scene_.FaithTop.Setup(scene_.GetGameMain().UserInfo.FaithSetContainer, scene_.GetGameMain().UserInfo.FaithContainer, this.OnEventFromTopUI, f_for_init, CheckEnableLimitBreak());
                // The set switcher is given the value one below the set number. Example: set
                // number 2 gives index 1.
                scene_.FaithTop.SetIndex(now_selected_set_index_-1 , 0.25f);

                // On re-entry the models already loaded are kept, and only slots whose Faith
                // changed are reloaded.
                if (!f_for_init)
                {
                    ReloadChangedModel();
                }

                // API KIOKU詳細シーンから離脱の場合
                if (scene_.SceneStartParam_.direct_open_limit_break)
                {
                    scene_.SendEvent((int)StateEvent.LimitBreak);
                }

                // The title back button is bound on each entry and cleared in Exit, because the
                // other states bind their own handlers to the same button.
                scene_.ButtonEventBinderTitle.SetOnClickDelegater(OnClickBackButton);
            }

            /// <summary>
            /// Saving the set here means SyncSetId reports the set that was on screen when Top was
            /// last left.
            /// </summary>
            public override void Exit()
            {
                scene_.last_selected_set_id_ = now_selected_set_index_;
                scene_.ButtonEventBinderTitle.ClearOnClickDelegater();
            }

            /// <summary>
            /// True when at least one limit-break item with a non-zero count can be used on at
            /// least one Faith that is not at its maximum limit-break level.
            /// </summary>
            private bool CheckEnableLimitBreak()
            {
                List<ItemStatusInfo> lb_item = scene_.GetGameMain().UserInfo.ItemContainer.GetItems(EnumDefine.ASSET_CATEGORY.FAITH_LIMITBREAK);
                List<FaithInfo> user_faith_list = scene_.GetGameMain().UserInfo.FaithContainer.List;

                // Example: an item of use type FAITH_TYPE whose TargetId matches the type of some
                // Faith below max returns true. An item whose count is 0 is skipped, whatever its
                // type.
                foreach (ItemStatusInfo item_info in lb_item)
                {
                    if (item_info.Count == 0)
                    {
                        continue;
                    }

                    var item_data = FaithLimitbreakTablePeer.GetData(item_info.ItemId);
                    // The item's row in the limit-break table decides how wide its target is:
                    // every Faith, Faiths of one type, or one specific Faith. A use type outside
                    // these three cases never makes the result true.
                    switch ((EnumDefine.FAITH_LIMIT_BREAK_ITEM_USE_TYPE)item_data.UseType)
                    {
                        case EnumDefine.FAITH_LIMIT_BREAK_ITEM_USE_TYPE.ALL:
                            if (user_faith_list.Find((faith) => !faith.IsLimitBreakLevelMax) != null)
                            {
                                return true;
                            }
                            break;
                        case EnumDefine.FAITH_LIMIT_BREAK_ITEM_USE_TYPE.FAITH_TYPE:
                            if (user_faith_list.Find((faith) => !faith.IsLimitBreakLevelMax && faith.FaithTypeData.FaithTypeId == item_data.TargetId) != null)
                            {
                                return true;
                            }
                            break;
                        case EnumDefine.FAITH_LIMIT_BREAK_ITEM_USE_TYPE.TARGET_FAITH:
                            if (user_faith_list.Find((faith) => !faith.IsLimitBreakLevelMax && faith.FaithId == item_data.TargetId) != null)
                            {
                                return true;
                            }
                            break;
                    }
                }

                return false;
            }

            private void OnClickBackButton(GameObject item)
            {
                scene_.PlaySE(CpSoundEnum.kCancelSoundId);
                scene_.SendEvent((int)StateEvent.Exit);
            }

            /// <summary>
            /// Routes each top UI event by id to its handler. The meaning of param_ differs by
            /// event: a set number for Change_Set, a slot id for the slot and role events.
            /// </summary>
            private void OnEventFromTopUI(FaithTop.Event evt)
            {
                switch (evt.id_)
                {
                    case FaithTop.EventId.Change_Set:
                        OnChangeSetIndex(evt.param_);
                        break;
                    case FaithTop.EventId.Click_Slot:
                        OnClickSlot(evt.param_);
                        break;
                    case FaithTop.EventId.LongTab_Slot:
                        OnLongTabFaith(evt.param_);
                        break;
                    case FaithTop.EventId.Click_Role:
                        OnClickRole(evt.param_);
                        break;
                    case FaithTop.EventId.Click_Edit_Set_Name:
                        OnClickEditSetName();
                        break;
                    case FaithTop.EventId.Click_Limit_Break:
                        OnClickLimitBreak();
                        break;
                    case FaithTop.EventId.Click_Help:
                        OnClickHelp();
                        break;
                    case FaithTop.EventId.Click_Collection:
                        OnClickCollection();
                        break;
                }
            }

            /// <summary>
            /// Selecting the set that is already shown does nothing, with no sound and no reload.
            /// Any other set plays the OK sound and reloads every model.
            /// </summary>
            private void OnChangeSetIndex(int index)
            {
                if (now_selected_set_index_ == index)
                {
                    return;
                }

                scene_.PlaySE(CpSoundEnum.kOkSoundId);

                now_selected_set_index_ = index;
                ReloadModelAll();
            }

            /// <summary>
            /// Updates only the slots whose loaded model differs from the current set data. The
            /// loader's slot index is zero-based while SlotId starts at 1, so loop index i looks up
            /// SlotId i+1.
            /// </summary>
            private void ReloadChangedModel()
            {
                FaithSetInfo faith_set_info = scene_.GetGameMain().UserInfo.FaithSetContainer.GetFaithSetInfo(now_selected_set_index_);

                // 解放対象
                Dictionary<int, FaithInfo> release_faith_info_dt = new Dictionary<int, FaithInfo>();

                // 新たにロードしなければならないモデル
                for (int i = 0; i < faith_set_info.CharacterFaithInfoList.Count; i++)
                {
                    // Example: i = 2 finds the entry with SlotId 3, and the loader is addressed
                    // with slot 2. When the set lists no entry for that slot id, the slot is left
                    // as it is.
                    CharacterFaithInfo chara_faith_info = faith_set_info.CharacterFaithInfoList.Find((info) => info.SlotId == i + 1);
                    if (chara_faith_info == null)
                    {
                        continue;
                    }
                
                    FaithInfo faith_info = scene_.GetGameMain().UserInfo.FaithContainer.GetFaith(chara_faith_info.UserFaithId);


                    // A slot is marked when its Faith can't be found, or when its Faith id differs
                    // from the one loaded there.
                    if (faith_info == null || faith_info.FaithId != scene_.ModelLoader.GetLoadFaithIds(i))
                    {
                        release_faith_info_dt.Add(i, faith_info);
                    }
                }

                // 解放対象の解放
                foreach (int slot_id in release_faith_info_dt.Keys)
                {
                    // Every marked slot is released before any load starts. In the next loop a
                    // slot is reloaded only when a Faith was found, so a slot that was emptied
                    // stays released.
                    scene_.ModelLoader.ReleaseModel(slot_id);
                }

                foreach (int slot_id in release_faith_info_dt.Keys)
                {
                    FaithInfo faith_info = release_faith_info_dt[slot_id];
                    if (faith_info != null)
                    {
                        scene_.ModelLoader.LoadSingle(slot_id, faith_info);
                    }
                }
            }

            /// <summary>
            /// Collects the Faiths of the current set in slot order and passes them to the loader
            /// in one LoadAll call. Used on first entry, on a set change and on return from the
            /// collection scene.
            /// </summary>
            private void ReloadModelAll()
            {
                FaithSetInfo faith_set_info = scene_.GetGameMain().UserInfo.FaithSetContainer.GetFaithSetInfo(now_selected_set_index_);
                List<FaithInfo> load_target = new List<FaithInfo>();
            
                for (int i = 0; i < faith_set_info.CharacterFaithInfoList.Count; i++)
                {
                    CharacterFaithInfo chara_faith_info = faith_set_info.CharacterFaithInfoList.Find((info) => info.SlotId == i + 1);
                    if (chara_faith_info == null)
                    {
                        continue;
                    }
                
                    FaithInfo faith_info = scene_.GetGameMain().UserInfo.FaithContainer.GetFaith(chara_faith_info.UserFaithId);

                    // A lookup that returns null is still added, so the list keeps one entry for
                    // each slot id found.
                    load_target.Add(faith_info);
                }

                scene_.ModelLoader.LoadAll(load_target);
            }

            /// <summary>
            /// Starts slot selection. user_faith_id is reset to 0 here, and FaithSelect later fills
            /// it with the chosen Faith or leaves it at 0.
            /// </summary>
            private void OnClickSlot(int slot_id)
            {
                scene_.PlaySE(CpSoundEnum.kOkSoundId);

                scene_.select_info_param_.set_id = now_selected_set_index_;
                scene_.select_info_param_.slot_id = slot_id;
                scene_.select_info_param_.user_faith_id = 0;

                scene_.SendEvent((int)StateEvent.FaithSelect);
            }

            /// <summary>
            /// A slot with UserFaithId 0 is empty and has no role to change, so the tap returns
            /// with no sound. Otherwise the current Faith and role are stored so RoleSelect can
            /// preselect them.
            /// </summary>
            private void OnClickRole(int slot_id)
            {
                FaithSetInfo faith_set_info = scene_.GetGameMain().UserInfo.FaithSetContainer.GetFaithSetInfo(now_selected_set_index_);
                CharacterFaithInfo chara_faith_info = faith_set_info.CharacterFaithInfoList.Find((info) => info.SlotId == slot_id);

                if (chara_faith_info.UserFaithId == 0)
                {
                    return;
                }

                scene_.PlaySE(CpSoundEnum.kOkSoundId);

                scene_.select_info_param_.set_id = now_selected_set_index_;
                scene_.select_info_param_.slot_id = slot_id;
                scene_.select_info_param_.user_faith_id = chara_faith_info.UserFaithId;
                scene_.select_info_param_.role_id = chara_faith_info.RoleId;

                scene_.SendEvent((int)StateEvent.RoleSelect);
            }

            /// <summary>
            /// The FaithSetInfo object is passed as the transition parameter. EditSetName reads it
            /// back and sets its Name directly once the server accepts the new name.
            /// </summary>
            private void OnClickEditSetName()
            {
                scene_.PlaySE(CpSoundEnum.kOkSoundId);

                FaithSetInfo faith_set_info = scene_.GetGameMain().UserInfo.FaithSetContainer.GetFaithSetInfo(now_selected_set_index_);
                scene_.SendEvent((int)StateEvent.EditSetName, faith_set_info);
            }

            private void OnClickLimitBreak()
            {
                scene_.PlaySE(CpSoundEnum.kOkSoundId);

                scene_.SendEvent((int)StateEvent.LimitBreak);
            }

            private void OnClickHelp()
            {
                scene_.ShowHelpDetail(HelpTablePeer.KEY.HELP_89, () => {}, false);
            }

            /// <summary>
            /// All models are released before the collection scene is pushed, and the top UI is
            /// hidden. OnCollectionClose, passed as the close callback, reverses this.
            /// </summary>
            private void OnClickCollection()
            {
                // Cancel comes before ReleaseAllModel, so loads still in flight are stopped along
                // with the ones already finished.
                scene_.faith_model_loader_.Cancel();
                scene_.faith_model_loader_.ReleaseAllModel();
                scene_.FaithTop.SetActive(false);

                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                scene_.FadeOut(() =>
                               {
                                   var args = new FaithCollectionScene.SceneStartParameter();
                                   args.close_callback = OnCollectionClose;
                                   scene_.PushScene("FaithCollection", args);
                               });
            }

            /// <summary>
            /// A long press on an empty slot (UserFaithId 0) does nothing. Otherwise the Faith's
            /// detail popup opens without leaving Top.
            /// </summary>
            private void OnLongTabFaith(int slot_id)
            {
                FaithSetInfo faith_set_info = scene_.GetGameMain().UserInfo.FaithSetContainer.GetFaithSetInfo(now_selected_set_index_);
                CharacterFaithInfo chara_faith_info = faith_set_info.CharacterFaithInfoList.Find((info) => info.SlotId == slot_id);
                if (chara_faith_info.UserFaithId == 0)
                {
                    return;
                }

                FaithInfo faith_info = scene_.GetGameMain().UserInfo.FaithContainer.GetFaith(chara_faith_info.UserFaithId);
                scene_.ShowFaithDetail(faith_info);
            }

            /// <summary>
            /// Fades back in, shows the top UI again and reloads all models for the current set,
            /// since they were released when the collection opened.
            /// </summary>
            private void OnCollectionClose()
            {
                scene_.FadeIn(null, false);
                scene_.FaithTop.gameObject.SetActive(true);
                ReloadModelAll();
            }
        }

        /// <summary>
        /// Shows a how-to popup once per account, tracked by an event flag. Whether the popup is
        /// shown or not, it ends by sending Finished, which returns to Top.
        /// </summary>
        protected class SubTutorial : StateBase
        {
            private FaithSceneFsm scene_;
            private readonly string kVisitedEventFlagSearchKey = "TUTORIAL_FAITH";
            private readonly string kSubTutorialPopupSearchKey = "FAITH_HOWTO_002";

            public override void Enter()
            {
                this.scene_ = Owner as FaithSceneFsm;
                // Flag already set: Finished is sent at once and no popup appears.
                if (CpGameEventFlagAccessor.GetFlag(kVisitedEventFlagSearchKey) == false)
                {
                    // The flag is set locally and then saved to the server. The popup appears only
                    // after the save succeeds.
                    CpGameEventFlagAccessor.SetFlag(kVisitedEventFlagSearchKey, true);
                    SaveEventFlg(() =>
                        {
                            this.ShowTutorialPopup();
                        });
                }
                else
                {
                    // Top is already the target of Finished, so this path returns there without
                    // any visible change.
                    scene_.SendEvent((int)StateEvent.Finished);
                }
            }
        
            /// <summary>
            /// Finished is sent from the popup's close callback, so Top resumes only after the user
            /// dismisses it.
            /// </summary>
            private void ShowTutorialPopup()
            {
                scene_.ShowTutorialPopup(kSubTutorialPopupSearchKey, () => {
                    scene_.SendEvent((int)StateEvent.Finished);
                }, false);
            }

            /// <summary>
            /// イベントフラグ保存
            /// </summary>
            private void SaveEventFlg(Action complete_callback = null)
            {
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
                // A communication overlay covers the request and is hidden when the response
                // arrives. On failure the message popup retries the save with the same callback,
                // so the tutorial popup shows only after a save succeeds.
                scene_.RequestEventFlgSave((result, result_message) =>
                {
                    scene_.GetCommonLoading().Hide();
                    if (result)
                    {
                        if (complete_callback != null)
                            complete_callback();
                    }
                    else
                    {
                        scene_.ShowCommonPopS1Btn(result_message, () =>
                        {
                            SaveEventFlg(complete_callback);
                        });
                    }
                });
            }
        }

        /// <summary>
        /// Renames a Faith set with the device keyboard. An empty or all-space name leaves the name
        /// as it was. A name over the length limit asks whether to cut it. An accepted name is sent
        /// to the server and, on success, written into the FaithSetInfo passed in.
        /// </summary>
        protected class EditSetName : StateBase
        {
            private FaithSceneFsm scene_;
            private CpCommonPopS2Btn msgbox_;
            /// <summary>
            /// Holds the keyboard text while typing, and later the name to send.
            /// </summary>
            private string set_name_ = string.Empty;
            private FaithSetInfo faith_set_info_;
            private TouchScreenKeyboard keyboard_;

            public override void Enter()
            {
                scene_ = Owner as FaithSceneFsm;

                // Set by Top.OnClickEditSetName, the only registered way into this state.
                faith_set_info_ = (FaithSetInfo)scene_.state_machine_.TransitionParameter;

                // The keyboard opens with the current name already filled in.
                set_name_ = faith_set_info_.Name;
                msgbox_ = scene_.GetCommonPopS2Btn();

                StartUserInput();
            }

            public override void Exit()
            {
            }

            /// <summary>
            /// Also called again from OnClick_Cancel, which reopens the keyboard after the user
            /// declines truncation.
            /// </summary>
            private void StartUserInput()
            {
                bool alert_flag = false;
                bool multi_line = false;
                bool secure = false;
                bool alert_dialog = false;

                TouchScreenKeyboardType type = TouchScreenKeyboardType.Default;
                keyboard_ = TouchScreenKeyboard.Open(set_name_, type, alert_flag, multi_line, secure, alert_dialog);
                // The keyboard is polled by a coroutine, so the state waits each frame without
                // blocking.
                scene_.StartCoroutineCall(DleayEnterDevice());
            }

            /// <summary>
            /// Loop order: first check for completion, then for the keyboard being dismissed, then
            /// wait a frame and copy the text. When done is seen, set_name_ holds the text copied
            /// at the end of the previous frame, or the starting name if done was already true on
            /// the first check.
            /// </summary>
            private IEnumerator DleayEnterDevice()
            {
                while (true)
                {
                    if (keyboard_.done)
                    {
                        break;
                    }

                    // Keyboard closed without done counts as cancel. The name is cleared, so the
                    // state returns to Top without a request.
                    if (TouchScreenKeyboard.visible == false)
                    {
                        set_name_ = string.Empty;
                        break;
                    }

                    yield return new WaitForEndOfFrame();
                
                    set_name_ = keyboard_.text;
                }

                // An empty name ends the state with no server call and no change.
                if (string.IsNullOrEmpty(set_name_))
                {
                    CompleteState();
                }
                else
                {
                    CheckSetNameLength(set_name_);
                }
            }

            /// <summary>
            /// Reads the length limit from the constant table. Spaces are counted only within the
            /// first limit characters. Over-long names are kept whole until the user confirms the
            /// cut.
            /// </summary>
            protected void CheckSetNameLength(string set_name)
            {
                int name_lenght_limit = (int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.EQUIPMENT_SET_NAME_LIMIT);
                int set_name_length = set_name.Length;
                string cutoff_name = set_name;

                // Example: limit 5 and "abcdefgh" give cutoff_name "abcde" for the space check
                // below.
                if (set_name_length > name_lenght_limit)
                {
                    cutoff_name = set_name.Substring(0, name_lenght_limit);
                }

                // スペースチェック
                int space_lenght = cutoff_name.Length - cutoff_name.Replace(" ", "").Length;
                // Half-width and full-width spaces are counted separately, each as the length lost
                // when it is removed.
                int space_lenght2 = cutoff_name.Length - cutoff_name.Replace("　", "").Length;

                // 空文字のチェック
                if (cutoff_name.Length <= (space_lenght + space_lenght2)) {
                    set_name_ = string.Empty;
                    CompleteState();
                    return;
                }

                // The full name is kept here. Truncation happens only in OnClick_Ok, after the
                // user agrees.
                set_name_ = set_name;

                // Names within the limit are sent at once. Longer ones show a two-button popup
                // whose message includes the limit.
                if (set_name_length > name_lenght_limit)
                {
                    msgbox_.SetUp(
                        TextTablePeer.GetText(TextTablePeer.KEY.EQUIPMENT_SET_NAME_ERORR_TITLE_40070),
                        string.Format(TextTablePeer.GetText(TextTablePeer.KEY.EQUIPMENT_SET_NAME_ERORR_DETAIL_40071), name_lenght_limit),
                        "ＯＫ", "キャンセル", false);
                    msgbox_.OnClickOkEvent += this.OnClick_Ok;
                    msgbox_.OnClickCancelEvent += this.OnClick_Cancel;
                    msgbox_.Open();
                }
                else
                {
                    RequestChangeSetName();
                }
            }

            /// <summary>
            /// Accept truncation: both handlers are removed first, so a later CheckSetNameLength
            /// that subscribes again does not leave duplicates. The name is cut after the popup has
            /// closed.
            /// </summary>
            private void OnClick_Ok()
            {
                msgbox_.OnClickOkEvent -= this.OnClick_Ok;
                msgbox_.OnClickCancelEvent -= this.OnClick_Cancel;
            
                msgbox_.Close(() => 
                              {
                                  // The limit is read from the constant table again here. Example:
                                  // limit 5 turns "abcdefgh" into "abcde".
                                  set_name_ = set_name_.Substring(0, (int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.EQUIPMENT_SET_NAME_LIMIT));
                                  RequestChangeSetName();
                              });
            }

            /// <summary>
            /// Declining the cut reopens the keyboard, so the user can edit the name again.
            /// </summary>
            private void OnClick_Cancel()
            {
                msgbox_.OnClickOkEvent -= this.OnClick_Ok;
                msgbox_.OnClickCancelEvent -= this.OnClick_Cancel;
            
                msgbox_.Close(() => 
                              {
                                  StartUserInput();
                              });
            }

            private void CompleteState()
            {
                scene_.SendEvent((int)StateEvent.Top);
            }

            /// <summary>
            /// Sends the set number and new name. On result 0 the local FaithSetInfo name is
            /// updated and the state goes to Top. Any other result shows the server's detail text,
            /// and OK fades out and goes to Top with the old name kept.
            /// </summary>
            private void RequestChangeSetName()
            {
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
                GenericClient<FaithSetInfoRequest, FaithSetInfoResponse>.DoRequest(
                    (request) => { 
                        request.act = 4;
                        request.setno = faith_set_info_.SetNo;
                        request.cn = set_name_; 
                    },
                    (response) => {
                        scene_.GetCommonLoading().Hide();
                        if (response.result == 0)
                        {
                            // Written locally only after the server accepts the name, so a failed
                            // request leaves the name unchanged.
                            faith_set_info_.Name = set_name_;
                            CompleteState();
                        }
                        else
                        {
                            CpCommonPopS1Btn err_msgbox = scene_.GetCommonPopS1Btn();
                            err_msgbox.SetUp(response.detail, "ＯＫ");
                            // The OK handler plays a sound, closes the popup and only then fades
                            // out to Top.
                            err_msgbox.OnClickOkEvent += () =>
                            {
                                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                                err_msgbox.Close();

                                scene_.FadeOut(() => { scene_.SendEvent((int)StateEvent.Top); }, false);
                            };
                            err_msgbox.Open();
                        }
                    }, true);
            }
        }

        /// <summary>
        /// Shows the Faith list for picking a Faith for the slot held in select_info_param_. The
        /// list is ordered by the saved set-selection sort settings, and the pick is handed on to
        /// ReqFaithSet.
        /// </summary>
        protected class FaithSelect : StateBase
        {
            private FaithSceneFsm scene_;

            public override void Enter()
            {
                scene_ = Owner as FaithSceneFsm;

                // The list object is built from faith_list_ui_base_ with the FaithListForSelect
                // component added at runtime, once per scene. LimitBreak builds its own instance
                // from the same prefab.
                if (scene_.FaithListForSelect == null)
                {
                    GameObject obj = Instantiate(scene_.faith_list_ui_base_);
                    scene_.FaithListForSelect = obj.AddComponent<FaithListForSelect>();
                    scene_.Canvas.AddUI(scene_.FaithListForSelect.gameObject);
                }
            
                scene_.SceneTitleBinderScript.ChangeSceneTitle(TextTablePeer.GetText(TextTablePeer.KEY.FAITH_TITLE_SELECT));
                scene_.FaithListForSelect.SetActive(true);
            
                // データ取得
                FaithSetInfo faith_set_info = scene_.GetGameMain().UserInfo.FaithSetContainer.GetFaithSetInfo(scene_.select_info_param_.set_id);
                // Ids of the Faiths already assigned in this set. They are passed to the list
                // together with the Faith currently in the chosen slot.
                List<ulong> setted_faith_ids = faith_set_info.GetSettedUserFaithIds();
            
                FaithInfo current_setted_faith = null;
                // setted_faith_ids is indexed by slot_id - 1. Example: slot 3 reads entry 2. A
                // slot_id of 0 skips the lookup, and current_setted_faith stays null.
                if (setted_faith_ids != null && scene_.select_info_param_.slot_id > 0)
                {
                    current_setted_faith = scene_.GetGameMain().UserInfo.FaithContainer.GetFaith(
                        setted_faith_ids[scene_.select_info_param_.slot_id-1]);
                }

                // API KIOKUの並び順を「整理ボタン」で変更した時に整理順で粛々と表示させる。
                SortAndFilterInfo sort_and_filter_info = scene_.GetGameMain().LocalData.FaithSetSelectSort;
                var list = scene_.GetGameMain().UserInfo.FaithContainer.List;
                // The sort and filter run over key infos built from the Faiths. Each key is mapped
                // back to its FaithInfo through UserFaithId, so Faiths removed by the filter are
                // not in the list that is shown.
                list = SortAndFilterUtil.ExecSortAndFilter(sort_and_filter_info, SortAndFilterUtil.ConvertToSortAndFilterKeyInfoList(
                    list, scene_.GetGameMain().UserInfo)).Select((key_info) => 
                    {
                        return list.Find((faith_info) => faith_info.UserFaithId == key_info.UniqueId);
                    }).ToList();
                // The order and sort type are passed too, so the list can show the active
                // settings.
                scene_.FaithListForSelect.Setup(list, setted_faith_ids, current_setted_faith, sort_and_filter_info.OrderType, sort_and_filter_info.SortType);
                scene_.FaithListForSelect.SetSelectFaithCallback(this.OnSelect);
                scene_.FaithListForSelect.SetShowFaithDetailCallback(this.OnFaithDetail);
                scene_.FaithListForSelect.SetShowSortAndFilterCallback(this.OnShowSortAndFilter);
                scene_.FaithListForSelect.SetChangeOrderCallback(this.OnChangeOrder);
                scene_.FaithListForSelect.SetSoundPlayFunc(scene_.PlaySE);
                scene_.ButtonEventBinderTitle.SetOnClickDelegater(this.OnClickBackButton);
                // The hardware back key goes through the same handler as the title back button.
                scene_.SetOnPressBackKeyCallback(() => OnClickBackButton(null));
            }

            public override void Exit()
            {
                scene_.ButtonEventBinderTitle.ClearOnClickDelegater();
            }

            /// <summary>
            /// Closes the list and stores the pick. A null pick means the slot is to be emptied, so
            /// both ids go to 0. Either way ReqFaithSet runs next.
            /// </summary>
            public void OnSelect(FaithInfo select_faith_info)
            {
                scene_.FaithListForSelect.Close();

                if (select_faith_info != null)
                {
                    scene_.select_info_param_.user_faith_id = select_faith_info.UserFaithId;

                    // A new pick takes the first role in its RoleList as its role. Changing it
                    // later is done through RoleSelect.
                    scene_.select_info_param_.role_id = select_faith_info.RoleList[0].FaithRoleId;
                }
                else
                {
                    scene_.select_info_param_.user_faith_id = 0;
                    scene_.select_info_param_.role_id = 0;
                }

                scene_.SendEvent((int)StateEvent.ReqFaithSet);
            }

            /// <summary>
            /// The origin is passed as the transition parameter, so ChangeOrder flips the
            /// set-selection order and returns here.
            /// </summary>
            private void OnChangeOrder()
            {
                this.Fsm.SendEvent((int)StateEvent.ChangeOrder, ChangeOrder.FROM_TYPE.FAITH_SET);
            }

            /// <summary>
            /// The same parameter pattern tells SortAndFilter which saved settings to edit and
            /// which state to return to.
            /// </summary>
            private void OnShowSortAndFilter()
            {
                this.Fsm.SendEvent((int)StateEvent.SortAndFilter, SortAndFilter.FROM_TYPE.FAITH_SET);
            }

            public void OnFaithDetail(FaithInfo select_faith_info)
            {
                scene_.ShowFaithDetail(select_faith_info);
            }

            /// <summary>
            /// Leaves through Back, which closes the open list and returns to Top.
            /// </summary>
            private void OnClickBackButton(GameObject item)
            {
                scene_.SendEvent((int)StateEvent.Back);
            }
        }

        /// <summary>
        /// Popup for changing the role of the Faith in the selected slot. On confirm, ReqFaithSet
        /// runs with the same slot and Faith but the new role.
        /// </summary>
        protected class RoleSelect : StateBase
        {
            private FaithSceneFsm scene_;

            public override void Enter()
            {
                scene_ = Owner as FaithSceneFsm;
            
                // The popup is created once and placed on the foreground canvas, above the scene
                // UI.
                if (scene_.FaithRoleSelectPopup == null)
                {
                    scene_.FaithRoleSelectPopup = Instantiate<FaithRoleSelectPopup>(scene_.faith_role_select_base_).GetComponent<FaithRoleSelectPopup>();
                    scene_.AddForeGroundCanvas(scene_.FaithRoleSelectPopup.gameObject);
                }

                // データ取得

                FaithInfo select_faith = scene_.GetGameMain().UserInfo.FaithContainer.GetFaith(scene_.select_info_param_.user_faith_id);
                // When the stored Faith can't be found, the state goes straight back to Top
                // without opening the popup.
                if (select_faith == null)
                {
                    scene_.SendEvent((int)StateEvent.Top);
                    return;
                }

                scene_.FaithRoleSelectPopup.Setup(select_faith, scene_.select_info_param_.role_id);
                // Each callback is reset to null before the handler is added, so repeated entries
                // leave exactly one handler from this state.
                scene_.FaithRoleSelectPopup.OnClickConfirmCallback = null;
                scene_.FaithRoleSelectPopup.OnClickConfirmCallback += this.OnClickConfirm;
                scene_.FaithRoleSelectPopup.OnClickCloseCallback = null;
                scene_.FaithRoleSelectPopup.OnClickCloseCallback += this.OnClickClose;
                scene_.FaithRoleSelectPopup.OnClickHelpCallback = null;
                scene_.FaithRoleSelectPopup.OnClickHelpCallback += this.OnClickHelp;

                // The back key closes the popup through Back, the same path as the close button.
                scene_.SetOnPressBackKeyCallback(this.OnClickClose);

                scene_.FaithRoleSelectPopup.Open();
            }

            public void OnClickConfirm(int role_id)
            {
                scene_.PlaySE(CpSoundEnum.kOkSoundId);

                scene_.select_info_param_.role_id = role_id;
                scene_.FaithRoleSelectPopup.Close();

                scene_.SendEvent((int)StateEvent.ReqFaithSet);
            }
        
            public void OnClickClose()
            {
                scene_.SendEvent((int)StateEvent.Back);
            }

            public void OnClickHelp()
            {
                scene_.ShowHelpDetail(HelpTablePeer.KEY.HELP_90, () => {}, false);
            }
        }

        /// <summary>
        /// Sends the slot assignment held in select_info_param_ to the server and, on success,
        /// applies the same change to the local set data before returning to Top. Top's entry then
        /// reloads only the changed models.
        /// </summary>
        protected class ReqFaithSet : StateBase
        {
            private FaithSceneFsm scene_;

            public override void Enter()
            {
                scene_ = Owner as FaithSceneFsm;
                this.RequestSetFaith();
            }

            private void RequestSetFaith()
            {
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
                // The set number, slot, role and user Faith id are all taken from
                // select_info_param_. A user Faith id of 0 asks for the slot to be emptied.
                GenericClient<FaithSetRequest, FaithSetResponse>.DoRequest(
                    (request) =>
                    { 
                        request.setno = scene_.select_info_param_.set_id;
                        request.slot = scene_.select_info_param_.slot_id;
                        request.roleId = scene_.select_info_param_.role_id;
                        request.ufid = scene_.select_info_param_.user_faith_id;
                    },
                    (response) =>
                    {
                        scene_.GetCommonLoading().Hide();
                        if (response.result == 0)
                        {
                            // The set is located by SetNo matching the stored set_id.
                            FaithSetInfo faith_set_info = scene_.GetGameMain().UserInfo.FaithSetContainer.List.Find((set_info) => set_info.SetNo == scene_.select_info_param_.set_id);

                            if (scene_.select_info_param_.user_faith_id != 0)
                            {
                                // API KIOKUは既存の枠を持っていたら外して、選択した枠に登録する
                                int unset_slot = faith_set_info.CharacterFaithInfoList.FindIndex((chara_info) => 
                                                                                                 {
                                                                                                     return chara_info.UserFaithId == scene_.select_info_param_.user_faith_id;
                                                                                                 });
                                // A Faith can be in only one slot of a set, so any slot already
                                // holding it is cleared first. Example: Faith X in slot 1 assigned
                                // to slot 3 clears slot 1, then writes X and the role into slot 3.
                                // Assigning X to the slot it already holds clears that slot and
                                // then fills it again.
                                if (unset_slot != -1)
                                {
                                    faith_set_info.CharacterFaithInfoList[unset_slot].UserFaithId = 0;
                                    faith_set_info.CharacterFaithInfoList[unset_slot].RoleId = 0;
                                }

                                // The target slot is found by SlotId, not by list position.
                                int set_slot = faith_set_info.CharacterFaithInfoList.FindIndex((chara_info) => 
                                                                                               {
                                                                                                   return chara_info.SlotId == scene_.select_info_param_.slot_id;
                                                                                               });
                                faith_set_info.CharacterFaithInfoList[set_slot].UserFaithId = scene_.select_info_param_.user_faith_id;
                                faith_set_info.CharacterFaithInfoList[set_slot].RoleId = scene_.select_info_param_.role_id;
                            }
                            else
                            {
                                // 枠に何も選択されていない時は解除する
                                int unset_slot = faith_set_info.CharacterFaithInfoList.FindIndex((chara_info) => 
                                                                                                 {
                                                                                                     return chara_info.SlotId == scene_.select_info_param_.slot_id;
                                                                                                 });
                                faith_set_info.CharacterFaithInfoList[unset_slot].UserFaithId = 0;
                                faith_set_info.CharacterFaithInfoList[unset_slot].RoleId = 0;
                            }

                            // The selection is cleared only on success. Top then starts the next
                            // selection from zero values.
                            scene_.select_info_param_.Clear();
                            scene_.SendEvent((int)StateEvent.Top);
                        }
                        else
                        {
                            // On failure the local data is left untouched. OK fades out and
                            // returns to Top.
                            CpCommonPopS1Btn msgbox = scene_.GetCommonPopS1Btn();
                            msgbox.SetUp(response.detail, "ＯＫ");
                            msgbox.OnClickOkEvent += () =>
                            {
                                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                                msgbox.Close();

                                scene_.FadeOut(() => { scene_.SendEvent((int)StateEvent.Top); }, false);
                            };
                            msgbox.Open();
                        }
                    }, true);
            }
        }

        /// <summary>
        /// Lists Faiths for limit break, ordered by the saved limit-break sort settings. A
        /// confirmed limit break uses one item, updates the local data, shows the max-level result
        /// popup and refreshes the list in place.
        /// </summary>
        protected class LimitBreak : StateBase
        {
            private FaithSceneFsm scene_;

            public override void Enter()
            {
                scene_ = Owner as FaithSceneFsm;
            
                // Separate list instance from FaithSelect's, built from the same prefab with a
                // different component.
                if (scene_.FaithListForLimitBreak == null)
                {
                    GameObject obj = Instantiate(scene_.faith_list_ui_base_);
                    scene_.FaithListForLimitBreak = obj.AddComponent<FaithListForLimitBreak>();
                    scene_.Canvas.AddUI(scene_.FaithListForLimitBreak.gameObject);
                }

                scene_.SceneTitleBinderScript.ChangeSceneTitle(TextTablePeer.GetText(TextTablePeer.KEY.FAITH_TITLE_LIMIT_BREAK));
                scene_.FaithListForLimitBreak.SetActive(true);

                // The held limit-break items are passed to the list so it can offer the items a
                // Faith can use.
                List<ItemStatusInfo> lb_item = scene_.GetGameMain().UserInfo.ItemContainer.GetItems(EnumDefine.ASSET_CATEGORY.FAITH_LIMITBREAK);

                // API KIOKUの並び順を「整理ボタン」で変更した時に整理順で粛々と表示させる。
                SortAndFilterInfo sort_and_filter_info = scene_.GetGameMain().LocalData.FaithLbSelectSort;
                var list = scene_.GetGameMain().UserInfo.FaithContainer.List;
                list = SortAndFilterUtil.ExecSortAndFilter(sort_and_filter_info, SortAndFilterUtil.ConvertToSortAndFilterKeyInfoList(
                    list, scene_.GetGameMain().UserInfo)).Select((key_info) => 
                    {
                        return list.Find((faith_info) => faith_info.UserFaithId == key_info.UniqueId);
                    }).ToList();

                FaithInfo focus_faith = null;
                // The start parameter's focus is used once. Clearing the flag keeps re-entries
                // from SortAndFilter or ChangeOrder from focusing it again, and stops Top from
                // sending LimitBreak again after Back.
                if (scene_.SceneStartParam_.direct_open_limit_break)
                {
                    focus_faith = scene_.SceneStartParam_.direct_limit_break_faith;
                    scene_.SceneStartParam_.direct_open_limit_break = false;
                }

                scene_.FaithListForLimitBreak.Setup(list, lb_item, focus_faith, sort_and_filter_info.OrderType, sort_and_filter_info.SortType);
                scene_.FaithListForLimitBreak.SetShowFaithDetailCallback(this.OnFaithDetail);
                scene_.FaithListForLimitBreak.SetLimitBreakCallback(this.OnClickLimitBreak, this.OnClickItemList);
                scene_.FaithListForLimitBreak.SetShowSortAndFilterCallback(this.OnShowSortAndFilter);
                scene_.FaithListForLimitBreak.SetChangeOrderCallback(this.OnChangeOrder);
                scene_.FaithListForLimitBreak.SetSoundPlayFunc(scene_.PlaySE);

                scene_.ButtonEventBinderTitle.SetOnClickDelegater(this.OnClickBackButton);
                // The overload without parameters lets the back key reach the same Back transition
                // as the title button.
                scene_.SetOnPressBackKeyCallback(OnClickBackButton);
            }
            
            public void OnFaithDetail(FaithInfo select_faith_info)
            {
                scene_.ShowFaithDetail(select_faith_info);
            }

            /// <summary>
            /// The back key is disabled while the confirm popup is open. Cancel restores it, and
            /// confirm sends the request.
            /// </summary>
            private void OnClickLimitBreak(ulong user_faith_id, int item_id)
            {
                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                
                scene_.SetOnPressBackKeyCallback(null);
                scene_.ShowCommonPopS2Btn(TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10008), TextTablePeer.GetText(TextTablePeer.KEY.FAITH_LIMIT_BREAK_CONFIRM), () =>
                    {
                        RequestLimitBreak(user_faith_id, item_id);
                    }, () =>
                    {
                        scene_.SetOnPressBackKeyCallback(OnClickBackButton);
                    });
            }

            /// <summary>
            /// Shows the held limit-break items as a material list.
            /// </summary>
            private void OnClickItemList()
            {
                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                scene_.ShowMaterialList(null, EnumDefine.ASSET_CATEGORY.FAITH_LIMITBREAK, false);
            }

            /// <summary>
            /// Adapter so the back-key callback, which takes no argument, can share the title
            /// button handler.
            /// </summary>
            private void OnClickBackButton()
            {
                this.OnClickBackButton(null);
            }

            private void OnClickBackButton(GameObject item)
            {
                scene_.SendEvent((int)StateEvent.Back);
            }

            public override void Exit()
            {
                scene_.ButtonEventBinderTitle.ClearOnClickDelegater();
            }

            private void OnChangeOrder()
            {
                this.Fsm.SendEvent((int)StateEvent.ChangeOrder, ChangeOrder.FROM_TYPE.FAITH_LIMITBREAK);
            }

            private void OnShowSortAndFilter()
            {
                this.Fsm.SendEvent((int)StateEvent.SortAndFilter, SortAndFilter.FROM_TYPE.FAITH_LIMITBREAK);
            }

            /// <summary>
            /// apiKIOKUリスト更新
            /// </summary>
            /// <param name="select_faith_info">The select faith info.</param>
            private void UpdateFaithList(FaithInfo select_faith_info)
            {
                // API KIOKUの並び順を「整理ボタン」で変更した時に整理順で粛々と表示させる。
                SortAndFilterInfo sort_and_filter_info = scene_.GetGameMain().LocalData.FaithLbSelectSort;
                var list = scene_.GetGameMain().UserInfo.FaithContainer.List;
                // Same sort and filter mapping as in Enter, rerun so the list reflects the new
                // limit-break level and experience. select_faith_info tells the list which Faith
                // to keep selected.
                list = SortAndFilterUtil.ExecSortAndFilter(sort_and_filter_info, SortAndFilterUtil.ConvertToSortAndFilterKeyInfoList(
                    list, scene_.GetGameMain().UserInfo)).Select((key_info) => 
                    {
                        return list.Find((faith_info) => faith_info.UserFaithId == key_info.UniqueId);
                    }).ToList();

                scene_.FaithListForLimitBreak.SetFaithInfoList(list, select_faith_info);
            }
        
            /// <summary>
            /// Sends the item id, user Faith id and kUseItemCount. On result 0 it mirrors the
            /// result locally, shows the level-cap change and refreshes the list. On failure, OK
            /// fades out, closes the list and goes to Top.
            /// </summary>
            private void RequestLimitBreak(ulong user_faith_id, int item_id)
            {
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
                GenericClient<FaithLimitBreakRequest, FaithLimitBreakResponse>.DoRequest(
                    (request) =>
                    { 
                        request.acid = 20;
                        request.aid = item_id;
                        request.ufid = user_faith_id;
                        request.num = FaithSceneFsm.kUseItemCount;
                    },
                    (response) =>
                    {
                        scene_.GetCommonLoading().Hide();
                        if (response.result == 0)
                        {                        
                            CpUserInfo user_info = scene_.GetGameMain().UserInfo;
                            FaithInfo faith_info = user_info.FaithContainer.GetFaith(user_faith_id);

                            // USER_INFO更新
                            int max_level_before = faith_info.MaxLevel; //マスタレベル上げ結果演出用

                            // The item count is lowered locally by the same amount that was sent
                            // in the request.
                            user_info.ItemContainer.SubtractItemCount(item_id, EnumDefine.ASSET_CATEGORY.FAITH_LIMITBREAK, FaithSceneFsm.kUseItemCount);

                            // The level and experience come from the response. Exp is assigned
                            // with a forced notify, so listeners run even when the value did not
                            // change.
                            faith_info.LimitBreakLevel.Value = response.lb;
                            faith_info.Exp.SetValueAndForceNotify(response.exp);
                            int max_level_after = faith_info.MaxLevel; //マスタレベル上げ結果演出用

                            // マスタレベル上げ結果演出
                            if (scene_.FaithMaxLvUpResultPopup == null)
                            {
                                scene_.FaithMaxLvUpResultPopup = Instantiate<FaithMaxLvUpResultPopup>(scene_.faith_max_lv_up_result_base_);
                                scene_.AddForeGroundCanvas(scene_.FaithMaxLvUpResultPopup.gameObject);
                                scene_.FaithMaxLvUpResultPopup.SetSoundPlayFunc(scene_.PlaySE);
                            }
                        
                            // The popup is created once and given the sound function, then set up
                            // with the two caps each time.
                            scene_.FaithMaxLvUpResultPopup.Setup(max_level_before, max_level_after);
                            scene_.FaithMaxLvUpResultPopup.Open();
                        
                            // リスト更新
                            UpdateFaithList(faith_info);
                        }
                        else
                        {
                            CpCommonPopS1Btn err_msgbox = scene_.GetCommonPopS1Btn();
                            err_msgbox.SetUp(response.detail, "ＯＫ");
                            err_msgbox.OnClickOkEvent += () =>
                            {
                                scene_.PlaySE(CpSoundEnum.kOkSoundId);
                                err_msgbox.Close();

                                // The list is closed inside the fade-out callback, once the screen
                                // is covered, and Top is entered after it.
                                scene_.FadeOut(() => 
                                               {
                                                   scene_.FaithListForLimitBreak.Close();
                                                   scene_.SendEvent((int)StateEvent.Top);
                                               }, false);
                            };
                            err_msgbox.Open();
                        }
                    },
                    true);
            }
        }

        /// <summary>
        /// Opens the shared sort and filter scene for the origin given as the transition parameter,
        /// saves the result to local data on success, and then returns to the origin, which
        /// rebuilds its list with the settings.
        /// </summary>
        protected class SortAndFilter : StateBase
        {
            public enum FROM_TYPE
            {
                FAITH_SET,
                FAITH_LIMITBREAK
            }

            public override void Enter()
            {
                var scene = Owner as FaithSceneFsm;
                var local_data = scene.GetGameMain().LocalData;

                // A missing parameter falls back to FAITH_SET, so the set-selection settings are
                // edited and FaithSelect is the return target.
                FROM_TYPE from_type = (FROM_TYPE)(Fsm.TransitionParameter ?? FROM_TYPE.FAITH_SET);
                SortAndFilterInfo current_info = from_type == FROM_TYPE.FAITH_SET ? local_data.FaithSetSelectSort : local_data.FaithLbSelectSort;

                // Input to this scene is disabled from the push until the pushed scene reports
                // through InitializedCallback that it is ready.
                scene.EventSystem.enabled = false;
                // The pushed scene gets the current settings plus the allowed sort types (get
                // date, setted Faith, level, max level) and filter types (job, Faith type).
                scene.PushScene("SortAndFilter", new SortAndFilterScene.SceneStartParameter()
                    {
                        SortAndFilterInfo = current_info,
                        EnableSortList = new List<SortAndFilterInfo.SORT_TYPE>() {
                            SortAndFilterInfo.SORT_TYPE.GET_DATE,
                            SortAndFilterInfo.SORT_TYPE.SETTED_FAITH,
                            SortAndFilterInfo.SORT_TYPE.LEVEL,
                            SortAndFilterInfo.SORT_TYPE.MAX_LEVEL,
                        },
                        EnableFilterList = new List<SortAndFilterInfo.FILTER_TYPE>() {
                            SortAndFilterInfo.FILTER_TYPE.JOB,
                            SortAndFilterInfo.FILTER_TYPE.FAITH_TYPE,
                        },
                        InitializedCallback = () =>
                        {
                            scene.EventSystem.enabled = true;
                        },
                        CompleteCallback = (is_success, info) =>
                        {
                            // A result that is not a success returns without saving, so the
                            // previous settings stay in place.
                            if (is_success)
                            {
                                if (from_type == FROM_TYPE.FAITH_SET)
                                {
                                    local_data.FaithSetSelectSort = info;
                                }
                                else
                                {
                                    local_data.FaithLbSelectSort = info;
                                }

                                scene.GetGameMain().SaveLocalData();
                            }
                            // The origin's event is sent after success and after cancel alike.
                            Fsm.SendEvent(from_type == FROM_TYPE.FAITH_SET ? (int)StateEvent.FaithSelect : (int)StateEvent.LimitBreak);
                        }
                    }, false);
            }
        }

        /// <summary>
        /// Flips the sort order for the origin's list, saves local data and returns to the origin
        /// right away, without showing a screen.
        /// </summary>
        protected class ChangeOrder : StateBase
        {
            public enum FROM_TYPE
            {
                FAITH_SET,
                FAITH_LIMITBREAK
            }

            public override void Enter()
            {
                var scene = Owner as FaithSceneFsm;
                FROM_TYPE from_type = (FROM_TYPE)(Fsm.TransitionParameter ?? FROM_TYPE.FAITH_SET);
                SortAndFilterInfo info = from_type == FROM_TYPE.FAITH_SET ? scene.GetGameMain().LocalData.FaithSetSelectSort : scene.GetGameMain().LocalData.FaithLbSelectSort;
                // DESC becomes ASC, and any other value becomes DESC.
                info.OrderType = info.OrderType == SortAndFilterInfo.ORDER_TYPE.DESC ? SortAndFilterInfo.ORDER_TYPE.ASC : SortAndFilterInfo.ORDER_TYPE.DESC;
                scene.GetGameMain().SaveLocalData();

                Fsm.SendEvent(from_type == FROM_TYPE.FAITH_SET ? (int)StateEvent.FaithSelect : (int)StateEvent.LimitBreak);
            }
        }

        /// <summary>
        /// Shared exit to Top. It closes each list or popup that exists and is open, plays the
        /// cancel sound and sends Top.
        /// </summary>
        protected class Back : StateBase
        {
            private FaithSceneFsm scene_;

            public override void Enter()
            {
                scene_ = Owner as FaithSceneFsm;
            
                // Each check is separate, since any mix of these UIs may exist depending on where
                // the user has been.
                if (scene_.FaithListForSelect != null && scene_.FaithListForSelect.IsOpened)
                    scene_.FaithListForSelect.Close();
                if (scene_.FaithRoleSelectPopup != null && scene_.FaithRoleSelectPopup.IsOpened)
                    scene_.FaithRoleSelectPopup.Close();
                if (scene_.FaithListForLimitBreak != null && scene_.FaithListForLimitBreak.IsOpened)
                    scene_.FaithListForLimitBreak.Close();
                if (scene_.FaithMaxLvUpResultPopup != null && scene_.FaithMaxLvUpResultPopup.IsOpened)
                    scene_.FaithMaxLvUpResultPopup.Close();
            
                scene_.PlaySE(CpSoundEnum.kCancelSoundId);
                scene_.SendEvent((int)StateEvent.Top);
            }
        }

        /// <summary>
        /// Leaves the scene: fades out, releases the canvas and starts the Home scene.
        /// </summary>
        protected class Exit : StateBase
        {
            public override void Enter()
            {
                FaithSceneFsm scene = Owner as FaithSceneFsm;
            
                scene.FadeOut(() =>
                              {
                                  scene.ReleaseCanvas();
                                  scene.StartScene("Home");
                              });
            }
        }

        /// <summary>
        /// Entered from any state on the base Destroy event. It reports the last selected set
        /// number to the server and then allows destruction.
        /// </summary>
        protected class SyncSetId : StateBase
        {
            private FaithSceneFsm scene_;
            /// <summary>
            /// Makes sure the request is sent only once, even if Destroy is sent again while the
            /// scene stays in this state.
            /// </summary>
            private bool is_first_ = true;

            public override void Enter()
            {
                scene_ = Owner as FaithSceneFsm;

                if (is_first_)
                {
                    RequestSelectCurrentSet();
                    is_first_ = false;
                }
            }

            private void RequestSelectCurrentSet()
            {
                scene_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
                GenericClient<FaithSetInfoRequest, FaithSetInfoResponse>.DoRequest(
                    (request) =>
                    { 
                        // The request uses the SELECTED action and the set number that Top saved
                        // on its last exit.
                        request.act = (int)EnumDefine.EQUIPMENT_SET_NO_CHECK_AND_SEND.SELECTED;
                        request.setno = scene_.last_selected_set_id_;
                    },
                    (response) =>
                    {
                        scene_.GetCommonLoading().Hide();
                        // On success destruction is allowed, and the local current set is updated
                        // to match what the server stored.
                        if (response.result == 0)
                        {
                            scene_.AbleDestroy();
                            scene_.GetGameMain().UserInfo.CurrentCharacter.CurrentFaithSetNo.Value = scene_.last_selected_set_id_;
                        }
                        else
                        {
                            // On failure the current set number is left as it was, and destruction
                            // is allowed once the user closes the error popup.
                            scene_.ShowCommonPopS1Btn(response.detail, () => {
                                scene_.AbleDestroy();
                            });
                        }
                    }, true);
            }
        }

    }
}
