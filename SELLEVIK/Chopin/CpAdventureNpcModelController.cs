/*
 * Builds adventure-scene NPC character models keyed by NPC ID and puts animation clip overrides on
 * each one. Load records a CpNpcInfo and starts the CreateModel coroutine. That coroutine makes a
 * builder, attaches motion, tween and voice components, works out the weapon kind and requests the
 * model build. The build callback starts async emote clip loads through the resource manager, and
 * the success and failure callbacks count finished entries; when all are accounted for,
 * RunCompleteLoadEvent clears the loading flag, sets the model inactive and raises LoadComplete.
 * Separate calls load weapon idle, weapon attack and base idle clips, and per-NPC flags decide
 * which override slot an arriving clip fills.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Implements both listener interfaces so that one object receives the builder's completion
    /// callback and every resource load callback. All per-NPC state lives in two dictionaries keyed
    /// by NPC ID.
    /// </summary>
    public class CpAdventureNpcModelController : MonoBehaviour,
    ICpCharacterModelBuilderListener,
    ICpResourceEventListener
    {
        //-------------------------------------------
        // UnityMonoBehaviors
        //

        [Tooltip("NPCモデルの配置場所")]
        [SerializeField]
        private Transform model_location_;

        /// <summary>
        /// CreateModel instantiates a fresh clone of this controller for each NPC and hands that
        /// clone to the builder, rather than passing the asset itself.
        /// </summary>
        [Tooltip("ADV用キャラAnimationControllerのprefab")]
        [SerializeField]
        private RuntimeAnimatorController adv_animator_controller_prefab_;

        //-------------------------------------------
        // メンバ変数
        //
        private List<string> override_anim_clip_name_list_;

        /// <summary>
        /// These three clip names are the fixed override slots filled by weapon idle, weapon attack
        /// and base idle loads in OnResourceLoadSuccess. They are separate from the seven emote
        /// slots.
        /// </summary>
        private const string DEFAULT_ANIM_WEAPON_IDLE_CLIP_NAME = "ID_9_SwordShield";

        private const string DEFAULT_ANIM_WEAPON_ATTACK_CLIP_NAME = "AT_9_SwordShield";

        private const string DEFAULT_BASE_IDLE_CLIP_NAME = "EM_base_Idle";

        /// <summary>
        /// Stored as WeaponKind when the NPC row has a right weapon ID of zero or less. Otherwise
        /// WeaponKind takes the equipment row's ModelType.
        /// </summary>
        private const int NO_WEAPON_KIND = 16;

        /// <summary>
        /// Per-NPC record shared by Load, CreateModel, the builder callback and the resource
        /// callbacks. The same instance travels as user data, so callbacks reach it without a
        /// dictionary lookup.
        /// </summary>
        public class CpNpcInfo
        {
            public CpNpcInfo(NpcTable.NpcData npc_data, List<int> animation_id_list)
            {
                npc_data_ = npc_data;
                animation_id_list_ = animation_id_list;
            }
            private NpcTable.NpcData npc_data_;

            public NpcTable.NpcData NpcData
            {
                get { return npc_data_; }
            }

            private List<int> animation_id_list_;

            public List<int> AnimationIdList
            {
                get { return animation_id_list_; }
            }

            /// <summary>
            /// Counts emote entries that have finished by success, failure or a missing motion row,
            /// and is compared with AnimationIdList.Count. It starts at 0 and is only ever
            /// incremented, so failed weapon or idle loads also add to it.
            /// </summary>
            private int animation_load_count_;

            public int AnimationLoadCount
            {
                set { animation_load_count_ = value; }
                get { return animation_load_count_; }
            }

            /// <summary>
            /// Null until CreateModel stores the builder, one frame before the build is requested.
            /// Lookups such as GetCharacterModelBuilder return null in that window.
            /// </summary>
            private CpCharacterModelBuilder character_model_builder_;

            public CpCharacterModelBuilder CharacterModelBuilder
            {
                set { character_model_builder_ = value; }
                get { return character_model_builder_; }
            }

            private CpAdventureCharacterSeController se_controller_;

            public CpAdventureCharacterSeController SeController
            {
                get { return se_controller_; }
                set { se_controller_ = value; }
            }

            /// <summary>
            /// Holds either NO_WEAPON_KIND or the equipment row's ModelType. It stays at the int
            /// default 0 until CreateModel reaches the weapon check.
            /// </summary>
            private int weapon_kind_;

            public int WeaponKind
            {
                get { return weapon_kind_; }
                set { weapon_kind_ = value; }
            }

            // 武器のIdleアクションアニメーションを読み込み中か
            private bool is_weapon_idle_anim_loading_;
            /// <summary>
            /// OnResourceLoadSuccess checks these three flags in the order weapon idle, weapon
            /// attack, base idle. Whichever is set first claims the next clip that arrives for this
            /// NPC, whatever its URI.
            /// </summary>
            public bool IsWeaponIdleAnimLoading
            {
                get { return is_weapon_idle_anim_loading_; }
                set { is_weapon_idle_anim_loading_ = value; }
            }

            // 武器の攻撃アクションアニメーションを読み込み中か
            private bool is_weapon_attack_anim_loading_;
            public bool IsWeaponAttackAnimLoading
            {
                get { return is_weapon_attack_anim_loading_; }
                set { is_weapon_attack_anim_loading_ = value; }
            }

            //　通常待機モーション読み込み中か
            private bool is_base_idle_anim_loading_;
            public bool IsBaseIdleAnimLoading
            {
                get { return is_base_idle_anim_loading_; }
                set { is_base_idle_anim_loading_ = value; }
            }
        }

        /// <summary>
        /// User data for one LoadAsync call. LoadIndex picks the emote slot for list loads; weapon
        /// and idle loads pass 0 and null motion data, because the flags route those clips instead.
        /// </summary>
        public class CpAnimationLoadInfo
        {
            public CpAnimationLoadInfo(int load_index, CpNpcInfo npc_info, AdvMotionTable.AdvMotionData motion_data, string asset_uri)
            {
                load_index_ = load_index;
                npc_info_ = npc_info;
                motion_data_ = motion_data;
                asset_uri_ = asset_uri;
            }

            /// <summary>
            /// The -1 default is overwritten by the only constructor.
            /// </summary>
            private int load_index_ = -1;

            public int LoadIndex
            {
                get { return load_index_; }
            }

            private CpNpcInfo npc_info_;

            public CpNpcInfo NpcInfo
            {
                get { return npc_info_; }
            }

            private AdvMotionTable.AdvMotionData motion_data_;

            public AdvMotionTable.AdvMotionData MotionData
            {
                get { return motion_data_; }
            }

            private string asset_uri_ = string.Empty;

            public string AssetUri
            {
                get { return asset_uri_; }
            }
        }

        /// <summary>
        /// Payload for OnNpcModelControllerEvent. LoadComplete is the only type raised in this
        /// code, and it carries the builder so subscribers can reach the model.
        /// </summary>
        public class CpEvent
        {
            public enum CpEventType
            {
                None = 0,
                LoadComplete,
            }

            public CpEvent(CpEventType event_type, int npc_id, CpCharacterModelBuilder character_model_builder)
            {
                event_type_ = event_type;

                npc_id_ = npc_id;

                character_model_builder_ = character_model_builder;
            }

            private CpEventType event_type_;

            public CpEventType EventType
            {
                get { return event_type_; }
            }

            private int npc_id_;

            public int NpcId
            {
                get { return npc_id_; }
            }

            private CpCharacterModelBuilder character_model_builder_;

            public CpCharacterModelBuilder CharacterModelBuilder
            {
                get { return character_model_builder_; }
            }
        }

        public delegate void NpcModelContainerEvent(object sender, CpEvent event_object);
        /// <summary>
        /// Raised from RunCompleteLoadEvent, sometimes synchronously inside LoadAnimation or a
        /// resource callback. Handlers receive this controller as sender.
        /// </summary>
        public event NpcModelContainerEvent OnNpcModelControllerEvent;

        //-------------------------------------------
        // メンバ変数
        //
        private CpResourceManager resource_manager_;

        /// <summary>
        /// Presence of a key means the NPC is loading. Every value stored is true, so IsLoading is
        /// true exactly when the key exists.
        /// </summary>
        private Dictionary<int, bool> npc_loading_state_dic_;
        /// <summary>
        /// Entries are added in Load and removed only by UnLoadAll. The other public methods all
        /// look NPCs up here.
        /// </summary>
        private Dictionary<int, CpNpcInfo> npc_info_dic_;

        /// <summary>
        /// These seven emote names are the override slots, in the order that AnimationIdList
        /// entries map onto.
        /// </summary>
        public CpAdventureNpcModelController()
        {
            // Index i of this list is the override slot for AnimationIdList[i]. For example, an ID
            // list {5, 9} puts motion 5's clip on EM_1_Affirmation and motion 9's clip on
            // EM_2_Negation.
            List<string> anim_clip_list = new List<string>();
            anim_clip_list.Add("EM_1_Affirmation");
            anim_clip_list.Add("EM_2_Negation");
            anim_clip_list.Add("EM_3_Surprise");
            anim_clip_list.Add("EM_4_HandClap");
            anim_clip_list.Add("EM_5_Anger");
            anim_clip_list.Add("EM_6_Pleasure");
            anim_clip_list.Add("EM_7_Smile");
            override_anim_clip_name_list_ = anim_clip_list;
            // The dictionaries are created in the constructor, so Load and IsLoading work even
            // before Awake has run.
            npc_loading_state_dic_ = new Dictionary<int, bool>();
            npc_info_dic_ = new Dictionary<int, CpNpcInfo>();
        }

        private void Awake()
        {
            // Caches the first CpResourceManager found in the scene. Every LoadAsync call in this
            // class goes through it.
            resource_manager_ = FindObjectOfType<CpResourceManager>();

            // With no location assigned, models are parented under this object's own transform.
            if(model_location_ == null)
            {
                model_location_ = transform;
            }
        }

        public void Load(int npc_id, bool low_flag_, List<int> animation_id_list = null)
        {
            // A repeated Load for an NPC already known is ignored: the animation list is not
            // reloaded, and no second LoadComplete is raised.
            if (npc_info_dic_.ContainsKey(npc_id) == true)
            {
                return;
            }
            // CreateModel later reads this row's TribeId, Name and RightWeapon, and the build info
            // is filled from its remaining fields.
            NpcTable.NpcData npc_data = NpcTablePeer.GetByPk(npc_id);

            // The loading flag goes in before the coroutine starts, so IsLoading reports true at
            // once. It is removed by RunCompleteLoadEvent or UnLoadAll, and a second Add for the same
            // ID throws.
            npc_loading_state_dic_.Add(npc_id, true);

            // The caller's list object is kept as is, not copied. Completion compares the count
            // against its Count at that moment, so changing the list while loading moves the
            // target.
            CpNpcInfo npc_info = new CpNpcInfo(npc_data, animation_id_list);
            npc_info_dic_.Add(npc_id, npc_info);
            // The coroutine runs on this MonoBehaviour, so Unity stops it if this object is
            // destroyed or deactivated.
            StartCoroutine(CreateModel(npc_info, low_flag_));
        }

        public void UnLoadAll()
        {
            // Models and voice players are destroyed, and npc_loading_state_dic_ is cleared,
            // so an NPC still loading can be loaded again.
            foreach (KeyValuePair<int, CpNpcInfo> data in npc_info_dic_)
            {
                // Each entry's builder is taken off the shared container list before its model is
                // destroyed.
                int key = data.Key;
                CpCharacterModelBuilder builder = npc_info_dic_[key].CharacterModelBuilder;
                CpCharacterModelContainer.Instance.ListContainer.Remove(builder);
                builder.DestroyModel();

                // Unity's Destroy is deferred to the end of the frame. The reference is nulled at
                // once so this record no longer points at the component.
                Destroy(npc_info_dic_[key].SeController);
                npc_info_dic_[key].SeController = null;
            }

            // Both dictionaries are cleared after the loop, because removing entries during the
            // foreach would invalidate the enumerator.
            npc_info_dic_.Clear();
            npc_loading_state_dic_.Clear();
        }

        public bool IsLoading(int npc_id)
        {
            // Returns false both for an NPC never loaded and for one whose load has completed.
            if (npc_loading_state_dic_.ContainsKey(npc_id) == false)
            {
                return false;
            }

            return npc_loading_state_dic_[npc_id];
        }

        public CpCharacterModelBuilder GetCharacterModelBuilder(int npc_id)
        {
            // Returns null for an unknown NPC, and also for a known one whose CreateModel has not
            // yet stored its builder.
            if (npc_info_dic_.ContainsKey(npc_id) == false)
            {
                return null;
            }
            return npc_info_dic_[npc_id].CharacterModelBuilder;
        }

        /// <summary>
        /// Forwards to the motion controller that CreateModel attached to the model. An unknown NPC
        /// is silently ignored.
        /// </summary>
        public void Action(int npc_id, int action_id, bool isCompleteIdle = true)
        {
            if (npc_info_dic_.ContainsKey(npc_id) == false)
            {
                return;
            }

            CpNpcInfo npcInfo = npc_info_dic_[npc_id];

            // The component is fetched on every call rather than cached in CpNpcInfo.
            var action = npcInfo.CharacterModelBuilder.Character.gameObject.GetComponent<CpAdventureCharacterMotionController>();
            action.Action(action_id, isCompleteIdle);
        }

        /// <summary>
        /// Like Action, but hands the whole ID list to the motion controller. An unknown NPC is
        /// ignored.
        /// </summary>
        public void ListAction(int npc_id, List<int> action_id_list)
        {
            if (npc_info_dic_.ContainsKey(npc_id) == false)
            {
                return;
            }

            CpNpcInfo npcInfo = npc_info_dic_[npc_id];

            var action = npcInfo.CharacterModelBuilder.Character.gameObject.GetComponent<CpAdventureCharacterMotionController>();
            action.ListAction(action_id_list);
        }

        public void WeponIdleAction(int npc_id)
        {
            // Unlike Action, this indexes directly and throws KeyNotFoundException for an unknown
            // NPC.
            CpNpcInfo npcInfo = npc_info_dic_[npc_id];
            var action = npcInfo.CharacterModelBuilder.Character.gameObject.GetComponent<CpAdventureCharacterMotionController>();
            action.WeaponIdle();
        }

        /// <summary>
        /// Forwards to the motion controller's WeaponAttack and indexes the dictionary directly,
        /// the same way as WeponIdleAction.
        /// </summary>
        public void WeponAttackAction(int npc_id)
        {
            CpNpcInfo npcInfo = npc_info_dic_[npc_id];
            var action = npcInfo.CharacterModelBuilder.Character.gameObject.GetComponent<CpAdventureCharacterMotionController>();
            action.WeaponAttack();
        }

        /// <summary>
        /// Forwards to the motion controller's CancelAction after a direct dictionary lookup.
        /// </summary>
        public void CancelAction(int npc_id)
        {
            CpNpcInfo npcInfo = npc_info_dic_[npc_id];
            var action = npcInfo.CharacterModelBuilder.Character.gameObject.GetComponent<CpAdventureCharacterMotionController>();
            action.CancelAction();
        }

        /// <summary>
        /// Reports the motion controller's IsPlayingAction flag for the NPC.
        /// </summary>
        public bool IsPlayingAction(int npc_id)
        {
            CpNpcInfo npcInfo = npc_info_dic_[npc_id];

            var action = npcInfo.CharacterModelBuilder.Character.gameObject.GetComponent<CpAdventureCharacterMotionController>();
            return action.IsPlayingAction;
        }

        /// <summary>
        /// Creates the model for one NPC across two frames. It builds the animator and builder,
        /// attaches components, works out the weapon kind, stores the builder on npc_info, then
        /// requests the build at the end of the frame.
        /// </summary>
        private IEnumerator CreateModel(CpNpcInfo npc_info, bool bLow)
        {
            // アニメーションのコントローラー作成
            RuntimeAnimatorController animator_controller = Instantiate(adv_animator_controller_prefab_) as RuntimeAnimatorController;

            // The tribe row supplies the root bone that the factory needs for this NPC's skeleton.
            TribeTable.TribeData tribe = TribeTableAccessor.GetTribeInfoAtTribeId(npc_info.NpcData.TribeId);
            CpCharacterModelFactory.BuilderType builder_type_ = CpCharacterModelFactory.BuilderType.Adventure;

            // The low flag only switches the builder type to AdventureLow; the rest of the path is
            // the same.
            if (bLow == true)
            {
                builder_type_ = CpCharacterModelFactory.BuilderType.AdventureLow;
            }

            // The "as" cast turns a factory result of another type into null, which the check
            // below catches.
            CpCharacterModelBuilder builder = CpCharacterModelFactory.CreateCharacterModelBuilder
                (builder_type_, npc_info.NpcData.Name, tribe.root_bone_, animator_controller, 1f) as CpCharacterModelBuilder;
            if (builder == null)
            {
                // If no builder is made, no model build is requested, so LoadComplete never fires
                // and IsLoading stays true for this NPC.
                yield break;
            }

            // After parenting, world position is set to zero first and then local position. Local
            // zero wins, so the model sits at model_location_'s origin, while rotation is set in
            // world space.
            builder.Character.transform.parent = this.model_location_;
            builder.Character.transform.position = Vector3.zero;
            builder.Character.transform.localPosition = Vector3.zero;
            builder.Character.transform.rotation = Quaternion.identity;
            builder.Character.gameObject.AddComponent<CpGalsalorTween>();

            //------------------------------
            // Controller
            builder.Character.gameObject.AddComponent<CpAdventureCharacterMotionController>();     // モーション
            // The SE controller is kept on npc_info for CharacterSePlay, CharacterSeStop and
            // UnLoadAll.
            npc_info.SeController = builder.Character.gameObject.AddComponent<CpAdventureCharacterSeController>();       // セリフ

            int main_weapon_id = npc_info.NpcData.RightWeapon;
            // An ID of zero or less means no right-hand weapon, and the NO_WEAPON_KIND value
            // stands in for a model type.
            if (main_weapon_id <= 0)
            {
                npc_info.WeaponKind = NO_WEAPON_KIND;
            }
            else
            {
                // The equipment row's ModelType becomes the WeaponKind that WeaponKind(npc_id)
                // reports.
                EquipmentTable.EquipmentData weapon_data = EquipmentTablePeer.GetByPk(main_weapon_id);
                npc_info.WeaponKind = weapon_data.ModelType;
            }

            npc_info.CharacterModelBuilder = builder;

            // The model build is requested one frame end later, after the components above are
            // attached and the builder is stored on npc_info. The listener callbacks read
            // npc_info.CharacterModelBuilder.
            yield return new WaitForEndOfFrame();

            // npc_info goes along as user data and comes back in OnComplete_CharacterModelBuild,
            // which goes on to the emote loads.
            builder.RequestReload(CreateModelBuildInfo(npc_info.NpcData), npc_info, this);
        }

        /// <summary>
        /// Starts one async load per animation ID and counts missing motion rows as finished at
        /// once. For example, with three IDs where the middle row is missing, the count reaches 1
        /// in the loop, and the two async results bring it to 3 and fire LoadComplete. If all three
        /// rows are missing, completion fires inside this loop.
        /// </summary>
        private void LoadAnimation(CpNpcInfo npc_info)
        {
            List<int> animation_id_list = npc_info.AnimationIdList;

            if (animation_id_list != null)
            {
                int len = animation_id_list.Count;
                for (int i = 0; i < len; i++)
                {
                    int animation_id = animation_id_list[i];
                    AdvMotionTable.AdvMotionData motion = AdvMotionTablePeer.GetByPk(animation_id);
                    if (motion == null)
                    {
                        ++npc_info.AnimationLoadCount;
                        if (npc_info.AnimationLoadCount >= len)
                        {
                            RunCompleteLoadEvent(npc_info);
                        }
                        continue;
                    }

                    string uri = motion.AssetbundlePath;
                    // The loop index i travels in CpAnimationLoadInfo, so the success callback
                    // knows which emote slot the clip replaces, whatever order the loads finish
                    // in.
                    resource_manager_.LoadAsync<UnityEngine.Object>(
                        uri,
                        new CpAnimationLoadInfo(i, npc_info, motion, uri),
                        this);
                }
            }
            else
            {
                // With no animation list, loading is complete as soon as the model is built.
                RunCompleteLoadEvent(npc_info);
            }
        }

        /// <summary>
        /// 武器のIdleアクションアニメーションを読み込み
        /// </summary>
        public void LoadAnimationWeaponIdle(int npc_id, string path)
        {
            // The flag is set before the load starts so that OnResourceLoadSuccess routes the clip
            // to the weapon idle slot.
            CpNpcInfo npcInfo = npc_info_dic_[npc_id];
            npcInfo.IsWeaponIdleAnimLoading = true;

            // Dictionary.Add throws if this NPC is still marked as loading, so do not start this
            // before the earlier load's LoadComplete has fired.
            npc_loading_state_dic_.Add(npc_id, true);

            //アニメーションファイルパス作成
            string uri = path;
            // The path is used as given, with no motion table lookup. LoadIndex 0 and null motion
            // data are placeholders that the flag routing ignores.
            resource_manager_.LoadAsync<UnityEngine.Object>(
                uri,
                new CpAnimationLoadInfo(0, npcInfo, null, uri),
                this);
        }

        /// <summary>
        /// 武器の攻撃アクションアニメーションを読み込み 
        /// </summary>
        public void LoadAnimationWeaponAttack(int npc_id, string path)
        {
            // The flag is set before the load so the arriving clip goes to the weapon attack slot.
            CpNpcInfo npcInfo = npc_info_dic_[npc_id];
            npcInfo.IsWeaponAttackAnimLoading = true;

            // Same rule as the weapon idle load: Add throws while an earlier load for this NPC is
            // still pending.
            npc_loading_state_dic_.Add(npc_id, true);

            string uri = path;
            resource_manager_.LoadAsync<UnityEngine.Object>(
                uri,
                new CpAnimationLoadInfo(0, npcInfo, null, uri),
                this);
        }

        /// <summary>
        /// Unlike the weapon loads, the asset path comes from the motion table row for
        /// animation_id. The clip is routed to the base idle slot.
        /// </summary>
        public void LoadIdleAnimation(int npc_id, int animation_id)
        {
            CpNpcInfo npcInfo = npc_info_dic_[npc_id];
            npcInfo.IsBaseIdleAnimLoading = true;

            // Add throws while another load for this NPC is pending. The motion row is looked up
            // with no null check.
            npc_loading_state_dic_.Add(npc_id, true);

            AdvMotionTable.AdvMotionData motion = AdvMotionTablePeer.GetByPk(animation_id);

            string uri = motion.AssetbundlePath;
            resource_manager_.LoadAsync<UnityEngine.Object>(
                uri,
                new CpAnimationLoadInfo(0, npcInfo, null, uri),
                this);
        }

        /// <summary>
        /// Ends any pending load for the NPC, whether the emote list, a weapon clip or an idle
        /// clip. Removing the key is what lets a later weapon or idle load Add it again.
        /// </summary>
        private void RunCompleteLoadEvent(CpNpcInfo npc_info)
        {
            npc_loading_state_dic_.Remove(npc_info.NpcData.NpcId);

            //モデルロードし終わってからActive
            npc_info.CharacterModelBuilder.Character.gameObject.SetActive(false);

            // With no subscribers the completion is silent, though the loading flag is still
            // cleared and the model is still set inactive.
            if (OnNpcModelControllerEvent != null)
            {
                OnNpcModelControllerEvent(this, new CpEvent(CpEvent.CpEventType.LoadComplete, npc_info.NpcData.NpcId, npc_info.CharacterModelBuilder));
            }
        }

        /// <summary>
        /// Copies NpcTable appearance and equipment fields into a new avatar build description. The
        /// right weapon fills the main weapon slot and the left weapon fills the shield slot.
        /// </summary>
        private CpModelBuildingInfomation CreateModelBuildInfo(NpcTable.NpcData npc_data)
        {
            CpModelBuildingInfomation physnaCharacterModelInfomationAvatar = new CpModelBuildingInfomationAvatar();

            physnaCharacterModelInfomationAvatar.AvatarInfo.Tribe = npc_data.TribeId;
            physnaCharacterModelInfomationAvatar.AvatarInfo.Gender = npc_data.SexType;
            physnaCharacterModelInfomationAvatar.AvatarInfo.HairType = npc_data.HairType;
            physnaCharacterModelInfomationAvatar.AvatarInfo.HairPalette = npc_data.HairPalette;
            physnaCharacterModelInfomationAvatar.AvatarInfo.EyeType = npc_data.EyeType;
            physnaCharacterModelInfomationAvatar.AvatarInfo.EyePalette = npc_data.EyePalette;
            physnaCharacterModelInfomationAvatar.AvatarInfo.SurfacePalette = npc_data.SurfPalette;
            physnaCharacterModelInfomationAvatar.AvatarInfo.HairPalette = npc_data.HairPalette;
            physnaCharacterModelInfomationAvatar.AvatarInfo.EyePalette = npc_data.EyePalette;
            physnaCharacterModelInfomationAvatar.EquipmentIdInfo.ArmorEquipmentId = npc_data.ArmorEquipment;
            physnaCharacterModelInfomationAvatar.EquipmentIdInfo.HeadEquipmentId = npc_data.HeadEquipment;
            physnaCharacterModelInfomationAvatar.EquipmentIdInfo.GauntletEquipmentId = npc_data.GauntletEquipment;
            physnaCharacterModelInfomationAvatar.EquipmentIdInfo.BootsEquipmentId = npc_data.BootsEquipment;
            physnaCharacterModelInfomationAvatar.EquipmentIdInfo.MainWeaponEquipmentId = npc_data.RightWeapon;
            physnaCharacterModelInfomationAvatar.EquipmentIdInfo.ShieldEquipmentId = npc_data.LeftWeapon;

            return physnaCharacterModelInfomationAvatar;
        }

        //---------------------------------------------------------
        // 武器のアクティブ切り替え
        public void SetWeaponActive(int npc_id, bool flg)
        {
            // 武器モデルを取得
            var info = this.npc_info_dic_[npc_id];
            {
                // Toggles every weapon model object on both hands together, using the lists the
                // builder filled during the build.
                foreach (var model in info.CharacterModelBuilder.LeftWeaponModelList)
                    model.gameObject.SetActive(flg);

                foreach (var model in info.CharacterModelBuilder.RightWeaponModelList)
                    model.gameObject.SetActive(flg);
            }
        }

        /// <summary>
        /// The type and name list pass straight to the SE controller attached in CreateModel. An
        /// unknown NPC is ignored.
        /// </summary>
        public void CharacterSePlay(int npc_id, int type, List<string> name)
        {
            if (npc_info_dic_.ContainsKey(npc_id) == false)
            {
                return;
            }

            CpNpcInfo npcInfo = npc_info_dic_[npc_id];
            npcInfo.SeController.PlaySe(type, name);
        }

        /// <summary>
        /// Stops SE of the given type on the NPC's SE controller. An unknown NPC is ignored.
        /// </summary>
        public void CharacterSeStop(int npc_id, int type)
        {
            if (npc_info_dic_.ContainsKey(npc_id) == false)
            {
                return;
            }

            CpNpcInfo npcInfo = npc_info_dic_[npc_id];
            npcInfo.SeController.StopSe(type);
        }

        /// <summary>
        /// Returns -1 when the NPC was never loaded.
        /// </summary>
        public int WeaponKind(int npc_id)
        {
            // Apart from -1, the result is NO_WEAPON_KIND, an equipment ModelType, or 0 if
            // CreateModel has not reached the weapon check yet.
            if (npc_info_dic_.ContainsKey(npc_id) == false)
            {
                return -1;
            }

            CpNpcInfo npcInfo = npc_info_dic_[npc_id];
            return npcInfo.WeaponKind;
        }

        #region ICpCharacterModelBuilderListener Interface

        /// <summary>
        /// user_data is the CpNpcInfo that CreateModel passed to RequestReload, so the emote loads
        /// start only after the model is built.
        /// </summary>
        public void OnComplete_CharacterModelBuild(object user_data)
        {
            CpNpcInfo npc_info = (CpNpcInfo)user_data;

            LoadAnimation(npc_info);
        }

        /// <summary>
        /// A failed build is ignored: no LoadComplete is raised, and the NPC stays marked as
        /// loading.
        /// </summary>
        public void OnFaild_CharacterModelBuild(object user_data)
        {
        }

        #endregion ICpCharacterModelBuilderListener Interface

        #region ICpResourceEventListener

        /// <summary>
        /// Routes an arriving clip by checking the pending flags in order. Weapon and idle clips
        /// fill their fixed slots and complete at once; otherwise the clip fills the emote slot
        /// given by LoadIndex, and the count is checked against the list size.
        /// </summary>
        public void OnResourceLoadSuccess(object resource, object user_data)
        {
            // Each LoadAsync call in this class passes a CpAnimationLoadInfo, so the cast holds
            // for loads started here.
            CpAnimationLoadInfo load_info = (CpAnimationLoadInfo)user_data;

            CpNpcInfo npc_info = load_info.NpcInfo;

            // 武器の待機モーション読み込み
            if (npc_info.IsWeaponIdleAnimLoading == true)
            {
                npc_info.IsWeaponIdleAnimLoading = false;

                // 武器の待機モーションにアニメーションをセットする
                npc_info.CharacterModelBuilder.Character.Overrider.OverrideAnimation(DEFAULT_ANIM_WEAPON_IDLE_CLIP_NAME, (AnimationClip)resource);

                RunCompleteLoadEvent(npc_info);

                return;
            }
            //　武器の攻撃モーション読み込み
            else if (npc_info.IsWeaponAttackAnimLoading == true)
            {
                npc_info.IsWeaponAttackAnimLoading = false;

                // 武器の攻撃モーションにアニメーションをセットする
                npc_info.CharacterModelBuilder.Character.Overrider.OverrideAnimation(DEFAULT_ANIM_WEAPON_ATTACK_CLIP_NAME, (AnimationClip)resource);

                RunCompleteLoadEvent(npc_info);

                return;
            }
            //　通常待機モーション読み込み
            else if (npc_info.IsBaseIdleAnimLoading == true)
            {
                npc_info.IsBaseIdleAnimLoading = false;

                // 通常待機モーションにアニメーションをセットする
                npc_info.CharacterModelBuilder.Character.Overrider.OverrideAnimation(DEFAULT_BASE_IDLE_CLIP_NAME, (AnimationClip)resource);

                RunCompleteLoadEvent(npc_info);

                return;
            }

            // Emote clips are keyed by their position in AnimationIdList: entry i replaces the
            // i-th name of override_anim_clip_name_list_, so that list holds at most seven entries
            // and a longer list would index past its end.
            npc_info.CharacterModelBuilder.Character.Overrider.OverrideAnimation(override_anim_clip_name_list_[load_info.LoadIndex], (AnimationClip)resource);

            ++npc_info.AnimationLoadCount;

            // Completion counts both successes and failures (see OnResourceLoadFailed), so one bad
            // asset still lets LoadComplete fire. IDs skipped for a missing motion row are also
            // counted when they are skipped.
            if (npc_info.AnimationLoadCount >= npc_info.AnimationIdList.Count)
            {
                RunCompleteLoadEvent(npc_info);
            }
        }

        /// <summary>
        /// Counts the failed load as finished, and fires completion once the count covers the list.
        /// For example, if a weapon load fails for an NPC loaded with no animation list, the null
        /// check makes LoadComplete fire at once and clears the loading flag.
        /// </summary>
        public void OnResourceLoadFailed(string uri, object user_data)
        {
            CpAnimationLoadInfo load_info = (CpAnimationLoadInfo)user_data;

            CpNpcInfo npc_info = load_info.NpcInfo;
            // A failed load is counted as done so that the completion check can still be reached.
            // For a weapon or idle load its flag stays set, and the next successful load for this
            // NPC goes down that branch.
            ++npc_info.AnimationLoadCount;

            if (npc_info.AnimationIdList == null || npc_info.AnimationLoadCount >= npc_info.AnimationIdList.Count)
            {
                RunCompleteLoadEvent(npc_info);
            }
        }

        #endregion ICpResourceEventListener
    }
}
