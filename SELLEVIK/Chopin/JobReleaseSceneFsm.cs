/*
 * Runs the scene that announces a released job quest and lists its clear rewards. A state machine
 * moves from InitializeState, which preloads a sound effect, to ApiRequestState, which fetches the
 * dungeon's reward list into RewardData, and then to ReleaseJobQuestState. That state opens a
 * popup, plays its background animation and builds a character model wearing any equipment reward.
 * Closing runs a close animation, and Update waits for it to return to standby before calling
 * PreExit. Close type 1 fades out into the Quest scene, and any other type pops this scene; both
 * pass the type to the caller's Callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Audio;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Expects StartParameter to be a JobReleaseSceneFsmSceneParam. Each state reads its dungeon
	/// id, next state and callback from it.
	/// </summary>
	public class JobReleaseSceneFsm : CpSceneBaseWithTitlePanelFsm
	{
		/// <summary>
		/// InitializeState.Next switches on this value, and every value sends Finished.
		/// </summary>
		public enum NEXT_STATE
		{
			Default,
		}

		private enum StateEvent
		{
			Finished,
			Back,
		}

        [SerializeField]
        private RuntimeAnimatorController itemget_animation_controller_prefab_;
        public RuntimeAnimatorController AnimationControllerBase { get { return itemget_animation_controller_prefab_; } }
        [SerializeField]
        private RuntimeAnimatorController battle_animator_controller_;
        public RuntimeAnimatorController BattleAnimationController { get { return battle_animator_controller_; } set { battle_animator_controller_ = value; } }
        /// <summary>
        /// Set by ApiRequestState and read by ReleaseJobQuestState. OnTap indexes into it with the
        /// popup's tapped index, so the popup's order must match this list.
        /// </summary>
        public List<CpRewardData> RewardData { get; set; }

		/// <summary>
		/// Callback receives the close type: 1 after the quest scene has been started, and any
		/// other value after this scene has been popped.
		/// </summary>
		public class JobReleaseSceneFsmSceneParam
		{
			public NEXT_STATE NextState { get; set; }
			public int WorldDungeonID { get; set; }
            public Camera UICamera  { get; set; }
            public Action<int> Callback;
        }

        /// <summary>
        /// The flow runs Initialize, then ApiRequest, then ReleaseJobQuest, with each step moving
        /// on when its state sends Finished. Event -100 from the release state leads to
        /// BackKeyState, which closes with type 0.
        /// </summary>
        protected override void InitStateTableImpl_()
        {
            state_machine_.AddTransition<InitializeState, ApiRequestState>((int)StateEvent.Finished);
            state_machine_.AddTransition<ApiRequestState, ReleaseJobQuestState>((int)StateEvent.Finished);
            state_machine_.AddTransition<ReleaseJobQuestState, BackKeyState>(-100);
            state_machine_.SetStartState<InitializeState>();
        }

        /// <summary>
        /// With close_type 1, the canvas release, quest scene start and callback all wait until the
        /// fade-out ends. With any other type, the scene is popped, the canvas released and the
        /// callback run immediately.
        /// </summary>
        private void PreExit(int close_type)
        {
            if (close_type == 1)
            {
                FadeOut(() =>
                {
                    GotoQuest(close_type);
                    JobReleaseSceneFsmSceneParam param = StartParameter as JobReleaseSceneFsmSceneParam;
                    if (param.Callback != null)
                    {
                        param.Callback(close_type);
                    }
                }, false);
            }
            else
            {
                PopScene();
                ReleaseCanvas();
                JobReleaseSceneFsmSceneParam param = StartParameter as JobReleaseSceneFsmSceneParam;
                if (param.Callback != null)
                {
                    param.Callback(close_type);
                }
            }
        }

        /// <summary>
        /// The dungeon lookup only supplies the world and area ids, so the Quest scene opens on the
        /// area that holds this dungeon.
        /// </summary>
        private void GotoQuest(int close_type)
        {
            JobReleaseSceneFsmSceneParam param = StartParameter as JobReleaseSceneFsmSceneParam;
            ReleaseCanvas();

            var worldData = new WorldTable.WorldData();
            var worldAreaData = new WorldAreaTable.WorldAreaData();
            var worldDungeonData = new WorldDungeonTable.WorldDungeonData();
            GetGameMain().MasterData.FindDungeonId(param.WorldDungeonID, true, out worldData, out worldAreaData, out worldDungeonData);

            var quest_param = new CpQuestSceneFsm.CpQuestStartParameter();
            quest_param.ToWorldId = worldAreaData.WorldId;
            quest_param.ToWorldAreaId = worldAreaData.WorldAreaId;
            StartScene("Quest", quest_param);
        }

        /// <summary>
        /// Loads audio one file at a time. Each load completion, whether it succeeds or fails,
        /// starts the next one, and once the queue is empty Next sends Finished. This makes the
        /// stamp sound played later in ReleaseJobQuestState already loaded, or at least attempted.
        /// </summary>
        protected class InitializeState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase, SELLEVIK.Chopin.Audio.ICpAudioManagerListener
        {
            private JobReleaseSceneFsm fsm_;
            private Queue<string>   load_audio_queue_;

            public override void Enter()
            {
                fsm_ = Owner as JobReleaseSceneFsm;
                load_audio_queue_ = new Queue<string>();

				AddAudio(CpSoundEnum.kSeCompStamp, false);

                if (!LoadNextQueue())
                {
                    Next();
                }
            }

            /// <summary>
            /// A key with no path in master data is skipped rather than queued.
            /// </summary>
            void AddAudio(string key, bool is_bgm)
            {
                string  path = string.Empty;
                if (is_bgm)
                {
                    path    = fsm_.GetMasterData().GetBgmUriPath(key);
                }
                else
                {
                    path    = fsm_.GetMasterData().GetSeUriPath(key);
                }

                if (!string.IsNullOrEmpty(path))
                {
                    load_audio_queue_.Enqueue(path);
                }
            }

            public void OnAudioLoadSuccess(string audio_name, object user_data)
            {
                if (!LoadNextQueue())
                {
                    Next();
                    return;
                }
            }

            /// <summary>
            /// A failed load is handled like a success, so one missing file never blocks the scene
            /// from moving on.
            /// </summary>
            public void OnAudioLoadFailed(string uri, object user_data)
            {
                if (!LoadNextQueue())
                {
                    Next();
                    return;
                }
            }

            bool LoadNextQueue()
            {
                // If nothing was queued, Enter gets false here and calls Next itself.
                if(load_audio_queue_.Count == 0)
                {
                    return  false;
                }
                // Passes this state as the listener, so the loader's success or failure callback
                // continues the chain.
                fsm_.GetAudioManager().Load(load_audio_queue_.Dequeue(), null, this);
                return  true;
            }

            void Next()
            {
                JobReleaseSceneFsmSceneParam param  = fsm_.StartParameter as JobReleaseSceneFsmSceneParam;
                switch(param.NextState)
                {
                    default:
                    {
                        Fsm.SendEvent((int)StateEvent.Finished);
                    }
                    break;
                }
            }
        }

        protected class ApiRequestState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            JobReleaseSceneFsm fsm_;
            public override void Enter()
            {
                fsm_ = Owner as JobReleaseSceneFsm;

                JobReleaseSceneFsmSceneParam param  = fsm_.StartParameter as JobReleaseSceneFsmSceneParam;

                // The transparent communicating overlay stays up until
                // OnResponse_GetQuestClearRewardList hides it.
                fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating); 

                // Only the world dungeon id is sent. The response handler fills RewardData for the
                // next state.
                GenericClient<GetQuestClearRewardListRequest,GetQuestClearRewardListResponse>.DoRequest (
                    (requestReady) => {
                        requestReady.world_dungeon_id = param.WorldDungeonID;
                    },
                    this.OnResponse_GetQuestClearRewardList,
					true
                );
            }

			void OnResponse_GetQuestClearRewardList(GetQuestClearRewardListResponse response)
			{
                fsm_.GetCommonLoading().Hide();

                // On a non-zero result RewardData stays empty, and Finished is still sent.
                fsm_.RewardData = new List<CpRewardData>();
                if(response.result == 0)
                {
                    // Sorts by asset category id, highest first, so the rewards are grouped by
                    // category in the list.
                    response.questClearRewardList.Sort(CompareByAssetCategoryID);
					foreach (QuestClearRewardData rew in response.questClearRewardList)
					{
                        // User EXP entries are not shown as rewards.
                        if(rew.acid == (int)EnumDefine.ASSET_CATEGORY.USER_EXP)
                        {
                            continue;
                        }
                        // Every reward is built with the RANDOM element.
                        fsm_.RewardData.Add( new CpRewardData(rew.acid, rew.aid, rew.num, EnumDefine.Element.RANDOM)); 
                    }
                }
                Fsm.SendEvent((int)StateEvent.Finished);
			}
            
            /// <summary>
            /// Returns b minus a, which gives descending order. For example, a.acid 3 and b.acid 5
            /// give 2, so a sorts after b.
            /// </summary>
            private int CompareByAssetCategoryID(QuestClearRewardData a, QuestClearRewardData b)
            {
                return b.acid - a.acid;
            }
        }

        protected class BackKeyState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            public override void Enter()
            {
                JobReleaseSceneFsm fsm = Owner as JobReleaseSceneFsm;
                // Close type 0 takes the pop-scene path in PreExit.
                fsm.PreExit(0);
            }
        }

        /// <summary>
        /// Shows the release popup over a background animator and a character model dressed in an
        /// equipment reward. Closing is split in two: OnClose records the type and starts the close
        /// animation, and Update calls PreExit only after the animator has been seen in open and
        /// then in standby.
        /// </summary>
        protected class ReleaseJobQuestState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase, ICpCharacterModelBuilderListener
		{
            JobReleaseSceneFsm fsm_;
            JobQuestReleasePopup popup_;
            Camera job_camera_;
            Animator background_animation_;
            Transform model_root_;
            CpModelBuilder model_builder_;
            bool is_opened_ = false;
            int close_type_;

            /// <summary>
            /// Keys are equipment positions and values are animator state names. Awake replaces
            /// both maps with filled ones; the field initializers only create empty dictionaries
            /// with a capacity.
            /// </summary>
            Dictionary<EnumDefine.EQUIPMENT_POS, string> state_list_ = new Dictionary<EnumDefine.EQUIPMENT_POS, string>(5);
            Dictionary<EnumDefine.WEAPON_KIND_FLAG, string> state_wepon_list_ = new Dictionary<EnumDefine.WEAPON_KIND_FLAG, string>(10);

            void Awake()
            {
                state_list_ = new Dictionary<EnumDefine.EQUIPMENT_POS, string>()
                {
                    { EnumDefine.EQUIPMENT_POS.HEAD, "Head" },
                    { EnumDefine.EQUIPMENT_POS.BODY, "Armor" },
                    { EnumDefine.EQUIPMENT_POS.LEG,  "Foot" },
                    { EnumDefine.EQUIPMENT_POS.HAND,  "Arm" },
                };
                // Maps a weapon model type to a pose state. Several sword-and-shield kinds share
                // "Sword01".
                state_wepon_list_ = new Dictionary<EnumDefine.WEAPON_KIND_FLAG, string>()
                {
                    { EnumDefine.WEAPON_KIND_FLAG.ONE_HANDED_SHIELD, "Sword01" },
                    { EnumDefine.WEAPON_KIND_FLAG.DAGGER, "Sword01" },
                    { EnumDefine.WEAPON_KIND_FLAG.SWORD_SHIELD, "Sword01" },
                    { EnumDefine.WEAPON_KIND_FLAG.SHIELD, "Sword01" },
                    { EnumDefine.WEAPON_KIND_FLAG.VERSATILITY, "Sword02" },
                    { EnumDefine.WEAPON_KIND_FLAG.CLUB, "Rod" },
                    { EnumDefine.WEAPON_KIND_FLAG.BIG, "Axe" },
                };
            }

			public override void Enter()
			{
                fsm_ = Owner as JobReleaseSceneFsm;

                var worldData  = new WorldTable.WorldData();
				var worldAreaData = new WorldAreaTable.WorldAreaData();
				var worldDungeonData = new WorldDungeonTable.WorldDungeonData();

                JobReleaseSceneFsmSceneParam param  = fsm_.StartParameter as JobReleaseSceneFsmSceneParam;
                fsm_.GetGameMain().MasterData.FindDungeonId(param.WorldDungeonID, true, out worldData, out worldAreaData, out worldDungeonData);

                // An existing popup in the scene is reused; otherwise one is loaded from Resources
                // and added to the foreground canvas.
                popup_ = GameObject.FindObjectOfType<JobQuestReleasePopup>();
                if (popup_ == null)
                {
                    GameObject  prefab = Resources.Load("UI/QuestSelect/JobQuestReleasePop") as GameObject;
                    GameObject  goTmp  = GameObject.Instantiate(prefab);
                    popup_ = goTmp.GetComponent<JobQuestReleasePopup>();
                    fsm_.GetSceneRenderer().ForegroundCanvas.AddUI(goTmp);
                }
                if (background_animation_ == null)
                {
                    GameObject  prefab = Resources.Load("UI/QuestSelect/JobQuestReleasePopBlack") as GameObject;
                    GameObject  goTmp  = GameObject.Instantiate(prefab);
                    background_animation_ = goTmp.GetComponent<Animator>();
                    fsm_.GetSceneRenderer().ForegroundCanvas.AddUI(goTmp);
                }
                // The shining effects in the background are hidden when no reward carries
                // equipment.
                if (!CheckEquipment())
                {
                    HideShining();
                }
                popup_.StartAnimation();
                background_animation_.SetTrigger("open");

                // The camera and the model anchor are looked up under the scene object by name.
                // The model code below uses them without null checks.
                fsm_.transform.TryFind("Camera", (t) =>
                {
                    t.TryGetComponent<Camera>((c) =>
                    {
                        this.job_camera_ = c;
                    });
                });
                
                fsm_.transform.TryFind("model_locator", (t) =>
                {
                    t.TryGetComponent<Transform>((c) =>
                    {
                        this.model_root_ = c;
                    });
                });

                // Reordering runs after both UI objects have been added to the foreground canvas.
                fsm_.GetSceneRenderer().ForegroundCanvas.ReorderUI();
                FindEquipmentData();

                // Cleared before SetUp so that a state left over from an earlier run cannot
                // trigger PreExit early.
                is_opened_ = false;
                popup_.SetUp(fsm_, OnClose, worldDungeonData.WorldDungeonName);
                popup_.OnTap = OnTap;
                // This is the sound effect that InitializeState queued for loading.
                fsm_.PlaySE(CpSoundEnum.kSeCompStamp);
			}

			/// <summary>
			/// Destroys the model and both UI objects. A later Enter therefore has to find or
			/// create them again.
			/// </summary>
			public override void Exit()
			{
				DestroyModel();
                GameObject.Destroy(popup_.gameObject);
                popup_ = null;
                GameObject.Destroy(background_animation_.gameObject);
                background_animation_ = null;
            }

            /// <summary>
            /// close_id 1 plays the confirm sound and any other value plays the cancel sound. The
            /// stored type is read by Update once the close animation has returned to standby.
            /// </summary>
            private void OnClose(int close_id)
            {
                //決定キー
                fsm_.PlaySE(close_id == 1 ? CpSoundEnum.kTapSoundId : CpSoundEnum.kCancelSoundId);
                close_type_ = close_id;
                background_animation_.SetTrigger("close");
                // モデルを消す
                DestroyModel();
            }

            /// <summary>
            /// The job camera is turned off while the detail view is shown, and the callback passed
            /// to ShowAssetDetail turns it back on.
            /// </summary>
            void OnTap(int index)
            {
                CpRewardData    data = fsm_.RewardData[index];
                fsm_.ShowAssetDetail(data.AssetCategory, data.AssetId, data.AssetNum, () => { job_camera_.enabled = true; }, EnumDefine.Element.INVALID);
                job_camera_.enabled = false;
            }

			/// <summary>
			/// Watches layer 0. Seeing the "open" state arms is_opened_. When the layer is then
			/// back in "standby", is_opened_ is disarmed and PreExit is called once with the type
			/// stored by OnClose.
			/// </summary>
			public override void Update()
            {
                if (background_animation_ == null)
                {
                    return;
                }
                AnimatorStateInfo   a = background_animation_.GetCurrentAnimatorStateInfo(0);
                if (a.fullPathHash == Animator.StringToHash("Base Layer.open"))
                {
                    is_opened_ = true;
                }
                if ( is_opened_ && a.fullPathHash == Animator.StringToHash("Base Layer.standby"))
                {
                    this.is_opened_ = false;
                    fsm_.PreExit(close_type_);
                }
            }
            /// <summary>
            /// Parents the finished model under model_locator at the origin with unit scale. It
            /// then turns the model to face the camera and keeps only the yaw, so the model stays
            /// upright.
            /// </summary>
            public void OnComplete_CharacterModelBuild(object user_data)
            {
                //キャラクターモデル動かす
                model_builder_.Character.gameObject.SetActive(true);
                Transform t = model_builder_.Character.transform;
                t.SetParent(model_root_);
                t.localScale = Vector3.one;
                t.localPosition = Vector3.zero;
                t.LookAt(job_camera_.transform);
                t.rotation = Quaternion.Euler(0f, t.localRotation.eulerAngles.y, 0f);
            }

            public void OnFaild_CharacterModelBuild(object user_data)
            {
            }

            /// <summary>
            /// Clears model_builder_, so a second call does nothing. Both OnClose and Exit call it.
            /// </summary>
            void DestroyModel()
            {
                if (model_builder_ != null)
                {
                    model_builder_.Character.gameObject.SetActive(false);
                    CpCharacterModelContainer.Instance.ListContainer.Remove(model_builder_);
                    model_builder_.DestroyModel();
                    model_builder_ = null;
                }
            }

            /// <summary>
            /// Copies the appearance fields from the first builder in the shared model container.
            /// It then builds equipment ids with only the reward's own slot set, so the model shows
            /// the player's look wearing just this one item. Positions not listed set no slot.
            /// </summary>
            void CharacterChangeEquip(EquipmentTable.EquipmentData edata)
            {
                CpCharacterModelContainer container_instance = CpCharacterModelContainer.Instance;
                List<CpModelBuilder> container = container_instance.ListContainer;
                CpModelBuilder   tmp = container[0];

                var building_information = new CpModelBuildingInfomationAvatar();
                building_information.EquipmentIdInfo.MainWeaponEquipmentId = 0;
                building_information.AvatarInfo.Tribe = tmp.BuildingInformation.AvatarInfo.Tribe;
                building_information.AvatarInfo.HairType = tmp.BuildingInformation.AvatarInfo.HairType;
                building_information.AvatarInfo.EyeType = tmp.BuildingInformation.AvatarInfo.EyeType;
                building_information.AvatarInfo.SurfacePalette = tmp.BuildingInformation.AvatarInfo.SurfacePalette;
                building_information.AvatarInfo.HairPalette = tmp.BuildingInformation.AvatarInfo.HairPalette;
                building_information.AvatarInfo.EyePalette = tmp.BuildingInformation.AvatarInfo.EyePalette;
                building_information.AvatarInfo.Gender = tmp.BuildingInformation.AvatarInfo.Gender;

                CpEquipmentIdInfo eid_info = new CpEquipmentIdInfo();
                switch (edata.EquipmentPosition)
                {
                    case (int)EnumDefine.EQUIPMENT_POS.HEAD:	//頭
                        eid_info.HeadEquipmentId = edata.EquipmentId;
                        break;
                    case (int)EnumDefine.EQUIPMENT_POS.BODY:	//胴
                        eid_info.ArmorEquipmentId = edata.EquipmentId;
                        break;
                    case (int)EnumDefine.EQUIPMENT_POS.LEG:	//足
                        eid_info.BootsEquipmentId = edata.EquipmentId;
                        break;
                    case (int)EnumDefine.EQUIPMENT_POS.HAND:	//手
                        eid_info.GauntletEquipmentId = edata.EquipmentId;
                        break;
                    case (int)EnumDefine.EQUIPMENT_POS.ONE_HANDED_SWORD:
                    case (int)EnumDefine.EQUIPMENT_POS.TWO_HANDED_SWORD:
                    case (int)EnumDefine.EQUIPMENT_POS.TWO_HANDED:
                    case (int)EnumDefine.EQUIPMENT_POS.DUAL_SWORD_FLOW:
                        eid_info.MainWeaponEquipmentId = edata.EquipmentId;
                        break;
                    case (int)EnumDefine.EQUIPMENT_POS.SHIELD:
                        eid_info.ShieldEquipmentId = edata.EquipmentId;
                        break;
                    default:
                        break;
                }
                building_information.EquipmentIdInfo.Import(eid_info);

                // アバター種族情報テーブルから骨並みのデータを取り出します.
                TribeTable.TribeData tmp_tribe = TribeTableAccessor.GetTribeInfoAtTribeId(building_information.AvatarInfo.Tribe);

                // Any earlier model is destroyed before the new builder is created. This state is
                // passed as listener, so OnComplete_CharacterModelBuild places the result.
                DestroyModel();
                model_builder_ = CpCharacterModelFactory.CreateCharacterModelBuilder(
                    CpCharacterModelFactory.BuilderType.Equipment,
                    "User_1",
                    tmp_tribe.root_bone_,
                    fsm_.AnimationControllerBase, 1.0f);
                model_builder_.RequestReload(building_information, model_builder_, this);

            }

            /// <summary>
            /// Armour positions are resolved from state_list_; anything else falls through to the
            /// weapon lookup. For example, HEAD gives "Head".
            /// </summary>
            public string GetStateName(EquipmentTable.EquipmentData equipment_data)
            {
                string   result = string.Empty;
                if(state_list_.TryGetValue((EnumDefine.EQUIPMENT_POS)equipment_data.EquipmentPosition, out result))
                {
                    return result;
                }
                return GetStateNameWepon(equipment_data);   
            }
            /// <summary>
            /// Sword positions pick a state from the model type, so ONE_HANDED_SWORD with CLUB
            /// gives "Rod". An unmapped model type or position ends with "Sword01", and TWO_HANDED
            /// gives "Fig".
            /// </summary>
            public string GetStateNameWepon(EquipmentTable.EquipmentData equipment_data)
            {
                string   result = string.Empty;
                switch (equipment_data.EquipmentPosition)
                {
                    case (int)EnumDefine.EQUIPMENT_POS.ONE_HANDED_SWORD:
                    case (int)EnumDefine.EQUIPMENT_POS.LEFT_HANDED_SWORD:
                    case (int)EnumDefine.EQUIPMENT_POS.TWO_HANDED_SWORD:
                        if (state_wepon_list_.TryGetValue((EnumDefine.WEAPON_KIND_FLAG)equipment_data.ModelType, out result))
                        {
                            return result;
                        }
                        break;
                    case (int)EnumDefine.EQUIPMENT_POS.TWO_HANDED:
                        return "Fig";
                    case (int)EnumDefine.EQUIPMENT_POS.DUAL_SWORD_FLOW:
                        return "Sword01";
                    default:
                        break;
                }

                return "Sword01";
            }

            /// <summary>
            /// Each equipment reward rebuilds model_builder_, so only the last one stays on screen,
            /// while the animation state comes from the first; an earlier builder is destroyed
            /// before being replaced.
            /// </summary>
            void FindEquipmentData()
            {
                EquipmentTable.EquipmentData edata = null;
                for (int i = 0; i < fsm_.RewardData.Count; i++)
                {
                    if (fsm_.RewardData[i].EquipmentStatusInfo.EquipmentId != 0)
                    {
                        CharacterChangeEquip(fsm_.RewardData[i].EquipmentStatusInfo.EquipmentData);
                        if (edata == null)
                        {
                            edata = fsm_.RewardData[i].EquipmentStatusInfo.EquipmentData;
                        }
                    }
                }
                if (edata != null)
                {
                    string state = GetStateName(edata);
                    // Play runs on the animator of the builder created last.
                    model_builder_.Character.ActiveAnimator.Play(state);
                }
            }

            /// <summary>
            /// Returns true as soon as any reward has a non-zero equipment id. Enter uses this to
            /// decide whether to keep the shining effects.
            /// </summary>
            bool CheckEquipment()
            {
                for (int i = 0; i < fsm_.RewardData.Count; i++)
                {
                    if (fsm_.RewardData[i].EquipmentStatusInfo.EquipmentId != 0)
                    {
                        return true;
                    }
                }
                return false;
            }
            /// <summary>
            /// Each effect is looked up by name and turned off only if it is found. Nothing happens
            /// before the background has been created.
            /// </summary>
            void HideShining()
            {
                if (background_animation_ != null)
                {
                    background_animation_.transform.TryFind("shining_ball2", (t) =>
                    {
                        t.TryGetComponent<Transform>((c) =>
                        {
                            c.gameObject.SetActive(false);
                        });
                    });
                    background_animation_.transform.TryFind("ef_line1", (t) =>
                    {
                        t.TryGetComponent<Transform>((c) =>
                        {
                            c.gameObject.SetActive(false);
                        });
                    });
                    background_animation_.transform.TryFind("ef_line2", (t) =>
                    {
                        t.TryGetComponent<Transform>((c) =>
                        {
                            c.gameObject.SetActive(false);
                        });
                    });
                    background_animation_.transform.TryFind("ef_line3", (t) =>
                    {
                        t.TryGetComponent<Transform>((c) =>
                        {
                            c.gameObject.SetActive(false);
                        });
                    });
                    background_animation_.transform.TryFind("shining_ball", (t) =>
                    {
                        t.TryGetComponent<Transform>((c) =>
                        {
                            c.gameObject.SetActive(false);
                        });
                    });

                }
            }
        }
	}
}
