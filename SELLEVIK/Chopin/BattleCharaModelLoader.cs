//-----------------------------------------------------------------------------
//  BattleCharaModelLoaderクラス
//  バトルシーンのキャラのモデルを読み込むクラスです。
//-----------------------------------------------------------------------------
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using MiniJSON;
using SELLEVIK.Chopin.Graphic;
using Photon;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Pairs an integer key with an event name; both are set only by the constructor and exposed
    /// read-only, defaulting to -1 and an empty string.
    /// </summary>
    public class TutorialEventData
    {
        int key_ = -1;
        string event_name_ = string.Empty;

        public TutorialEventData(int key, string evname)
        {
            key_ = key;
            event_name_ = evname;
        }

        public int Key
        {
            get { return key_; }
        }

        public string Value
        {
            get { return event_name_; }
        }
    };

    /// <summary>
    /// ユーザーとフェイスのデータからキャラオブジェクトを作成します
    /// </summary>
    public class BattleCharaModelLoader : CpStateMachineBehaviour<BattleCharaModelLoader>
    {
        //ロードが完了した
        public event System.Action <BattleCharaModelResponnse> OnFinish;

        /// <summary>
        /// Outcome carried in the response; CompleteState picks Success or Error depending on
        /// whether a model was found.
        /// </summary>
        public enum Result
        {
            Success = 1,
            Error = 2,
            Cancel = 3
        }

        /// <summary>
        /// Integer events fed to the state machine; a value moves the machine only where
        /// InitStateTable registers a transition for it from the current state. Faith has two
        /// roles: from IdleState it leads to PhotonConnectState, and from PhotonConnectState it
        /// leads to FaithLoadState.
        /// </summary>
        public enum StateEvent
        {
            Start = 0,
            Next = 1,
            Error = 2,
            Cancel = 3,
            PhotonEvent = 4,
            Tutorial = 5,
            Faith = 6,
            GuestFaith = 7,
        };

        /// <summary>
        /// Every state reaches this through Owner; Load sets it from the request, and the load and
        /// complete states use it to rebuild and then find the model.
        /// </summary>
        CpCharacterModelContainer model_container_ = null;
        public CpCharacterModelContainer ModelContainer
        {
            get { return model_container_; }
        }

        /// <summary>
        /// Collects name, job, avatar, equipment, guild and status from the Venus reply, the
        /// tutorial data or the faith tables; it is handed to the model container and read back
        /// when the response is built.
        /// </summary>
        private CpCharaSaveFormatForPhoton tmp_save_data_ = new CpCharaSaveFormatForPhoton("Tmp");
        public CpCharaSaveFormatForPhoton SaveData
        {
            get { return tmp_save_data_; }
        }
        /// <summary>
        /// Ability ids from the latest Photon set-up data; SetPhotonCharaInfo clears it on each
        /// call, and the response gets a copy as an array.
        /// </summary>
        private List<int> ability_id_list_ = new List<int>();

        /// <summary>
        /// Also serves as the builder index: ModelLoadState and the faith states skip the rebuild
        /// when it is 0, and CompleteState looks the model up by it.
        /// </summary>
        int index_ = 0;
        /// <summary>
        /// キャラナンバー
        /// </summary>
        public int Index
        {
            get { return index_; }
        }

        long user_id_ = 0;
        /// <summary>
        /// ユーザーID
        /// </summary>
        public long UserId
        {
            get { return user_id_; }
        }

        /// <summary>
        /// Compared against USER_TYPE_FAITH and USER_TYPE_FAITH_GUEST to choose both the start
        /// event and the load event.
        /// </summary>
        int user_type_ = CpCharacterModelContainer.USER_TYPE_USER;
        /// <summary>
        /// ユーザータイプ 0:プレイヤー 1:フェイス 
        /// </summary>
        public int UserType
        {
            get { return user_type_; }
        }

        int faith_id_ = 0;
        /// <summary>
        /// フェイスID
        /// </summary>
        public int FaithId
        {
            get { return faith_id_; }
        }

        /// <summary>
        /// Sent together with the user id in each Photon set-up request.
        /// </summary>
        int spawn_id_ = 0;
        /// <summary>
        /// 出現値
        /// </summary>
        public int SpawnId
        {
            get { return spawn_id_; }
        }

        CpUserInfo user_info_ = null;
        /// <summary>
        /// ユーザー情報
        /// </summary>
        public CpUserInfo UserInfo
        {
            get { return user_info_; }
        }

        /// <summary>
        /// These three are filled from the Photon set-up data and copied into the response only
        /// when a model was found.
        /// </summary>
        long total_power_ = 0L;
        int main_weapon_kind_ = 0;
        int photon_id_ = 0;

        protected override void Update()
        {
            base.Update();
        }
       
        /// <summary>
        /// Payload of OnFinish; when no model is found only result_ is set, and every other field
        /// keeps its default.
        /// </summary>
        public class BattleCharaModelResponnse
        {
            public Result result_ = Result.Success;
            public string name_ = string.Empty;
            public CpCharacter model_ = null;
            public int main_job_id_ = 0;
            public int hp_ = 0;
            public int agi_ = 0;
            public long total_power_ = 0;
            public int main_weapon_kind_ = 0;
            public int photon_id_ = 0;
            public int[] ability_idlist_ = null;
            public CpGroupInfo clan = null;
        };

        /// <summary>
        /// Copies every request field onto the loader before sending the start event, because the
        /// states read them back through Owner as they run. A null request is ignored and no event
        /// is sent, so OnFinish does not fire for it.
        /// </summary>
        public void Load(BattleCharaModelRequest request, bool istutorial)
        {
            if (request == null)
            {
                return;
            }
            model_container_ = request.model_container_;
            index_ = request.index_;
            user_id_ = request.user_id_;
            user_type_ = request.user_type_;
            faith_id_ = request.faith_id_;
            spawn_id_ = request.spawn_id_;
            user_info_ = request.user_info_;

            StateEvent start_event = GetStartEvent(istutorial);

            state_machine_.SendEvent((int)start_event);
        }

        /// <summary>
        /// Tutorial takes precedence over user type. Otherwise any type at or above
        /// USER_TYPE_FAITH, faith and guest alike, goes straight to PhotonConnectState via Faith,
        /// and a normal user starts with the Venus lookup via Start.
        /// </summary>
        StateEvent GetStartEvent(bool istutorial)
        {
            if (istutorial)
            {
                //チュートリアルだった
                return StateEvent.Tutorial;
            }
            else
            {
                if (UserType >= CpCharacterModelContainer.USER_TYPE_FAITH)
                {
                    //フエイス or ゲスト
                    return StateEvent.Faith;
                }
            }

            return StateEvent.Start;
        }

        /// <summary>
        /// Chooses the event that leaves PhotonConnectState once the Photon data arrives: faith
        /// goes to FaithLoadState, faith guest goes to GuestFaithLoadState, and any other type goes
        /// to ModelLoadState through PhotonEvent.
        /// </summary>
        StateEvent GetLoadModelEvent()
        {
            if (UserType == CpCharacterModelContainer.USER_TYPE_FAITH)
            {
                //フエイス
                return StateEvent.Faith;
            }
            else if (UserType == CpCharacterModelContainer.USER_TYPE_FAITH_GUEST)
            {
                //フエイスゲスト
                return StateEvent.GuestFaith;
            }

            return StateEvent.PhotonEvent;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected override void InitStateTable()
        {
            // Normal user: Idle, VenusConnect, PhotonConnect, ModelLoad, Complete. Tutorial: Idle,
            // TutorialDummyConnect, Complete. Faith: Idle, PhotonConnect, then FaithLoad or
            // GuestFaithLoad, then Complete. Error and Cancel are registered from VenusConnect,
            // PhotonConnect and the three load states.
            state_machine_.AddTransition<IdleState, VenusConnectState>((int)StateEvent.Start);
            state_machine_.AddTransition<IdleState, TutorialDummyConnectState>((int)StateEvent.Tutorial);
            state_machine_.AddTransition<IdleState, PhotonConnectState>((int)StateEvent.Faith);
            state_machine_.AddTransition<VenusConnectState, PhotonConnectState>((int)StateEvent.Next);
            state_machine_.AddTransition<VenusConnectState, ErrorState>((int)StateEvent.Error);
            state_machine_.AddTransition<VenusConnectState, CancelState>((int)StateEvent.Cancel);
            state_machine_.AddTransition<PhotonConnectState, ModelLoadState>((int)StateEvent.PhotonEvent);
            state_machine_.AddTransition<PhotonConnectState, ErrorState>((int)StateEvent.Error);
            state_machine_.AddTransition<PhotonConnectState, CancelState>((int)StateEvent.Cancel);
            state_machine_.AddTransition<PhotonConnectState, FaithLoadState>((int)StateEvent.Faith);
            state_machine_.AddTransition<PhotonConnectState, GuestFaithLoadState>((int)StateEvent.GuestFaith);
            state_machine_.AddTransition<TutorialDummyConnectState, CompleteState>((int)StateEvent.Next);
            state_machine_.AddTransition<FaithLoadState, CompleteState>((int)StateEvent.Next);
            state_machine_.AddTransition<FaithLoadState, ErrorState>((int)StateEvent.Error);
            state_machine_.AddTransition<FaithLoadState, CancelState>((int)StateEvent.Cancel);
            state_machine_.AddTransition<GuestFaithLoadState, CompleteState>((int)StateEvent.Next);
            state_machine_.AddTransition<GuestFaithLoadState, ErrorState>((int)StateEvent.Error);
            state_machine_.AddTransition<GuestFaithLoadState, CancelState>((int)StateEvent.Cancel);
            state_machine_.AddTransition<ModelLoadState, CompleteState>((int)StateEvent.Next);
            state_machine_.AddTransition<ModelLoadState, ErrorState>((int)StateEvent.Error);
            state_machine_.AddTransition<ModelLoadState, CancelState>((int)StateEvent.Cancel);
            state_machine_.AddTransition<ErrorState, CancelState>((int)StateEvent.Next);

            // The machine rests in IdleState, which does nothing, until Load sends its start
            // event.
            state_machine_.SetStartState<IdleState>();
        }

        /// <summary>
        /// Input for Load; every field is copied onto the loader before the machine starts.
        /// </summary>
        public class BattleCharaModelRequest
        {
            public long user_id_ = 0;
            public int user_type_ = CpCharacterModelContainer.USER_TYPE_USER;
            public int faith_id_ = 0;
            public int index_ = 0;
            public int spawn_id_ = 0;
            public CpCharacterModelContainer model_container_ = null;
            public CpUserInfo user_info_ = null;
        };

        //初期処理
        class IdleState : StateBase
        {

        }

        /// <summary>
        /// Asks the server for the details of the single id in UserId; when the reply comes, it
        /// fills the save data and moves on with Next.
        /// </summary>
        class VenusConnectState : StateBase
        {
            public override void Enter()
            {
                // SetUp fills the outgoing request and Response receives the reply.
                GenericClient<UserDetailRequest, UserDetailResponse>.DoRequest(SetUp, Response, true);
            }
            void SetUp(UserDetailRequest request)
            {
                request.userIdList = new List<long> { Owner.UserId };
            }

            void Response(UserDetailResponse response)
            {
                // The save data must be filled before Next, because the later states read it.
                Owner.SetVenusCharaInfo(response);
                Owner.state_machine_.SendEvent((int)StateEvent.Next);
            }
        }

        /// <summary>
        /// Used by the faith states so that the response carries the table's name and job; the rest
        /// of the save data is left as it is.
        /// </summary>
        void SetFaithUserData(string name, int mainjob)
        {
            tmp_save_data_.Name = name;
            tmp_save_data_.MainJobId.Value = mainjob;
        }

        /// <summary>
        /// Each call replaces Status with a new CharacterStatus, so any Hp or Agi set earlier is
        /// discarded; status values must be written after this call.
        /// </summary>
        void SetVenusCharaInfo(UserDetailResponse response)
        {
            //キャラステータスの構造確保
            tmp_save_data_.Status = new CharacterStatus();

            // An empty user list still yields a full save data: every avatar and equipment field
            // becomes 1, the name is a fixed placeholder, and the user id comes from the loader's
            // own UserId. Guild data is left unchanged.
            if (response.userList.Count == 0)
            {
                //何も入ってなかった(ありえないけど)
                //ダミーデータを入れる
                tmp_save_data_.Name = "ダミーデータ";
                tmp_save_data_.UserId = this.user_id_;
                tmp_save_data_.MainJobId.Value = 1;
                tmp_save_data_.AvatarInfo.Tribe = 1;
                tmp_save_data_.AvatarInfo.Gender = 1;
                tmp_save_data_.AvatarInfo.HairType = 1;
                tmp_save_data_.AvatarInfo.EyeType = 1;
                tmp_save_data_.AvatarInfo.SurfacePalette = 1;
                tmp_save_data_.AvatarInfo.HairPalette = 1;
                tmp_save_data_.AvatarInfo.EyePalette = 1;
                tmp_save_data_.EquipmentIdInfo.HeadEquipmentId = 1;
                tmp_save_data_.EquipmentIdInfo.ArmorEquipmentId = 1;
                tmp_save_data_.EquipmentIdInfo.GauntletEquipmentId = 1;
                tmp_save_data_.EquipmentIdInfo.BootsEquipmentId = 1;
                tmp_save_data_.EquipmentInfo.MainWeaponId = 1;
                tmp_save_data_.EquipmentIdInfo.MainWeaponEquipmentId = 1;
                tmp_save_data_.EquipmentInfo.ShieldId = 1;
                tmp_save_data_.EquipmentIdInfo.ShieldEquipmentId = 1;
                return;
            }

            // Only the first user in the list is used.
            UserDetailUserList userdata = response.userList[0];
            tmp_save_data_.Name = userdata.user_name;
            tmp_save_data_.UserId = userdata.user_id;
            tmp_save_data_.MainJobId.Value = userdata.main_job_id;
            tmp_save_data_.AvatarInfo.Tribe = userdata.avatar.t;
            tmp_save_data_.AvatarInfo.Gender = userdata.avatar.g;
            tmp_save_data_.AvatarInfo.HairType = userdata.avatar.h;
            tmp_save_data_.AvatarInfo.EyeType = userdata.avatar.e;
            tmp_save_data_.AvatarInfo.SurfacePalette = userdata.avatar.sp;
            tmp_save_data_.AvatarInfo.HairPalette = userdata.avatar.hp;
            tmp_save_data_.AvatarInfo.EyePalette = userdata.avatar.ep;
            // Armor parts carry only the base equipment id (ei); the two weapon slots also carry
            // ueid, which is stored as MainWeaponId and ShieldId.
            tmp_save_data_.EquipmentIdInfo.HeadEquipmentId = userdata.battleEquipmentInfo.he.ei;
            tmp_save_data_.EquipmentIdInfo.ArmorEquipmentId = userdata.battleEquipmentInfo.ae.ei;
            tmp_save_data_.EquipmentIdInfo.GauntletEquipmentId = userdata.battleEquipmentInfo.ge.ei;
            tmp_save_data_.EquipmentIdInfo.BootsEquipmentId = userdata.battleEquipmentInfo.be.ei;
            tmp_save_data_.EquipmentInfo.MainWeaponId = userdata.battleEquipmentInfo.rw.ueid;
            tmp_save_data_.EquipmentIdInfo.MainWeaponEquipmentId = userdata.battleEquipmentInfo.rw.ei;
            tmp_save_data_.EquipmentInfo.ShieldId = userdata.battleEquipmentInfo.lw.ueid;
            tmp_save_data_.EquipmentIdInfo.ShieldEquipmentId = userdata.battleEquipmentInfo.lw.ei;
            // Guild data is copied only when the list has at least one entry, and then only from
            // the first entry.
            if (userdata.guild_list != null && userdata.guild_list.Count > 0){
                tmp_save_data_.Guild.user_group_id = userdata.guild_list[0].user_group_id;
                tmp_save_data_.Guild.name = userdata.guild_list[0].name;
                tmp_save_data_.Guild.authority_level = userdata.guild_list[0].authority_level;
                tmp_save_data_.Guild.rank = userdata.guild_list[0].rank;
                tmp_save_data_.Guild.ranking = userdata.guild_list[0].ranking;
            }
            

        }

        /// <summary>
        /// Public so that Photon set-up data can be delivered from outside; the tutorial state also
        /// calls it directly. It creates Status only when missing, so a Status built by
        /// SetVenusCharaInfo keeps its other values and only Hp is overwritten.
        /// </summary>
        public void SetPhotonCharaInfo(CpPhotonServerRequest.CpResponseUserSetUpData response)
        {
            if (tmp_save_data_.Status == null)
            {
                tmp_save_data_.Status = new CharacterStatus();
            }
            tmp_save_data_.Status.Hp = (int)response.Hp;
            // Clearing first means a later reply replaces the list instead of appending to it; a
            // null id array leaves it empty.
            ability_id_list_.Clear();
            if (response.ability_command_id_list_ != null) {
                for (int i = 0; i < response.ability_command_id_list_.Length; ++i) {
                    ability_id_list_.Add(response.ability_command_id_list_[i]);
                }
            }
            total_power_ = response.TotalPower;
            main_weapon_kind_ = response.MainWeaponKind;
            photon_id_ = response.PhotonID;

            // Sent last so that every field above is in place when the next state's Enter runs.
            state_machine_.SendEvent((int)GetLoadModelEvent());

        }
        

        /// <summary>
        /// Pushes the gathered save data into the model container, then polls each frame until the
        /// container reports that loading has finished.
        /// </summary>
        class ModelLoadState : StateBase
        {
            public override void Enter()
            {
                CpCharaSaveFormatForPhoton save_data = Owner.SaveData;
                CpCharacterModelContainer model_container = Owner.ModelContainer;
                int index = Owner.Index;
                // With index 0 no rebuild is requested, and Update only waits on whatever the
                // container is already doing.
                if (index != 0)
                {
                    // Build info goes in before the Photon flag and the reload request, so the
                    // reload builds from this save data.
                    model_container.ForceUpdateBuildInfo(index, save_data);
                    model_container.SetPhotonFlag(index, true);
                    model_container.RequestModelReload();
                }
            }

            public override void Update()
            {
                CpCharacterModelContainer model_container = Owner.ModelContainer;
                if (model_container.IsFinishedLoadModel() == false)
                {
                    return;
                }
                Owner.state_machine_.SendEvent((int)StateEvent.Next);
                return;
            }
        }
        class ErrorState : StateBase
        { }

        /// <summary>
        /// Builds the response and raises OnFinish if a handler is attached. With a model, Hp and
        /// Agi come from SaveData.Status, which the Photon or tutorial step has filled; with a null
        /// model only result_ is set.
        /// </summary>
        void CompleteModelLoad(CpCharacter model, Result result)
        {
            BattleCharaModelResponnse request = new BattleCharaModelResponnse();
            request.result_ = result;

            if(model != null)
            {  
                request.main_job_id_ = SaveData.MainJobId.Value;
                request.name_ = SaveData.Name;
                request.model_ = model;
                request.hp_ = SaveData.Status.Hp;
                request.agi_ = SaveData.Status.Agi;
                request.ability_idlist_ = ability_id_list_.ToArray();
                request.total_power_ = total_power_;
                request.main_weapon_kind_ = main_weapon_kind_;
                request.photon_id_ = photon_id_;
                request.clan = SaveData.Guild;
            }
            //完了イベントを送る
            if (OnFinish != null)
                OnFinish(request);
        }

        /// <summary>
        /// Looks up the built model and reports Success when it is found and Error otherwise; no
        /// transitions leave this state, so the loader stays here.
        /// </summary>
        class CompleteState : StateBase
        {
            public override void Enter()
            {
                CpCharacter model = GetModel();
                Result result = (model != null) ? Result.Success : Result.Error;
                Owner.CompleteModelLoad(model, result);
            }

            /// <summary>
            /// Returns null when the container is missing, its builder list is missing, or no
            /// builder has BuilderIndex equal to Index. For example, Index 2 with builders 1 and 3
            /// gives null and therefore Result.Error.
            /// </summary>
            CpCharacter GetModel()
            {
                CpCharacterModelContainer model_container = Owner.ModelContainer;
                if (model_container == null)
                {
                    return null;
                }
                List<CpModelBuilder> list = model_container.ListContainer;
                if (list == null)
                {
                    return null;
                }
                int index = Owner.Index;
                CpModelBuilder builder = list.Find(x => x.BuilderIndex == index);
                if (builder == null)
                {
                    return null;
                }
                CpCharacter model = builder.Character;
                return model;
            }
        }
        class CancelState : StateBase
        { }

        /// <summary>
        /// Registers the loader with the scene's CpBattlePunEvents, if one exists, and asks the
        /// Photon server for the set-up data of SpawnId and UserId. It leaves this state only when
        /// an event arrives, such as the one SetPhotonCharaInfo sends.
        /// </summary>
        class PhotonConnectState : StateBase
        {
            static readonly float REQUEST_TIME = 2.0f;
            float timer_ = 0.0f;
            

            public override void Enter()
            {
                // The timer is reset before the first request, so the first repeat waits a full
                // interval.
                timer_ = REQUEST_TIME;
                CpBattlePunEvents result_cnt = FindObjectOfType<CpBattlePunEvents>();
                if (result_cnt != null)
                {
                    result_cnt.AddModelLoader(Owner);
                }
                CpPhotonServerRequest.OpBattleUserSetUpData(Owner.SpawnId, Owner.UserId);
            }

            /// <summary>
            /// Resends the request every REQUEST_TIME seconds until a reply moves the machine on;
            /// at 60 fps, for example, about 120 frames pass between requests.
            /// </summary>
            public override void Update()
            {
                timer_ -= Time.deltaTime;

                if(timer_ <= 0.0f)
                {
                    timer_ = REQUEST_TIME;
                    CpPhotonServerRequest.OpBattleUserSetUpData(Owner.SpawnId, Owner.UserId);
                }
            }

        
            
        }

        /// <summary>
        /// Builds both server replies locally from the first character in UserInfo, runs them
        /// through the same setters as the online path, and then sends Next to complete.
        /// </summary>
        class TutorialDummyConnectState : StateBase
        {
            public override void Enter()
            {
                CpUserInfo userinfo = Owner.UserInfo;
                // Requires UserInfo to be set and its CharacterList to hold at least one entry.
                CpCharaSaveFormat chara_info_before = userinfo.CharacterList[0];
                UserDetailResponse detail_response = CreateTutorialUserDetail(userinfo, chara_info_before);
                // Order matters: SetVenusCharaInfo replaces Status, and the set-up builder on the
                // next line writes Agi into that new Status. Calling them in the other order would
                // lose Agi.
                Owner.SetVenusCharaInfo(detail_response);
                CpPhotonServerRequest.CpResponseUserSetUpData photon_response = CreateTutorialRequestUserSetUpData(chara_info_before);
                // SetPhotonCharaInfo keeps the existing Status and sets only Hp, so the Agi
                // written above survives.
                Owner.SetPhotonCharaInfo(photon_response);
                Owner.state_machine_.SendEvent((int)StateEvent.Next);
            }

            /// <summary>
            /// Mirrors the layout of the Venus reply so that SetVenusCharaInfo can read it
            /// unchanged.
            /// </summary>
            UserDetailResponse CreateTutorialUserDetail(CpUserInfo userinfo, CpCharaSaveFormat chara_info_before)
            {
                UserDetailResponse response = new UserDetailResponse();
                UserDetailUserList user = new UserDetailUserList();
                user.user_name = chara_info_before.Name;
                user.user_id = userinfo.UserId;
                user.main_job_id = chara_info_before.MainJobId.Value;
                user.avatar.t = chara_info_before.AvatarInfo.Tribe;
                user.avatar.g = chara_info_before.AvatarInfo.Gender;
                user.avatar.h = chara_info_before.AvatarInfo.HairType;
                user.avatar.e = chara_info_before.AvatarInfo.EyeType;
                user.avatar.sp = chara_info_before.AvatarInfo.SurfacePalette;
                user.avatar.hp = chara_info_before.AvatarInfo.HairPalette;
                user.avatar.ep = chara_info_before.AvatarInfo.EyePalette;
                // The setter reads the base equipment ids (ei), as the Photon data carries them.
                CpEquipmentIdInfo equipment_ids = new CpCharaSaveFormatForPhoton(chara_info_before, userinfo.EquipmentContainer).EquipmentIdInfo;
                user.battleEquipmentInfo.he.ei = equipment_ids.HeadEquipmentId;
                user.battleEquipmentInfo.ae.ei = equipment_ids.ArmorEquipmentId;
                user.battleEquipmentInfo.ge.ei = equipment_ids.GauntletEquipmentId;
                user.battleEquipmentInfo.be.ei = equipment_ids.BootsEquipmentId;
                user.battleEquipmentInfo.rw.ueid = chara_info_before.EquipmentInfo.MainWeaponId;
                user.battleEquipmentInfo.rw.ei = equipment_ids.MainWeaponEquipmentId;
                user.battleEquipmentInfo.lw.ueid = chara_info_before.EquipmentInfo.ShieldId;
                user.battleEquipmentInfo.lw.ei = equipment_ids.ShieldEquipmentId;
                // Holds a single entry, matching SetVenusCharaInfo's use of only the first user.
                response.userList.Add(user);
                return response;
            }

            /// <summary>
            /// Status values are fixed: Hp 195 and Agi 1000, or Hp 9999 and Agi 2000 when the main
            /// job id is 7. Abilities, total power and weapon kind come from the calculated battle
            /// parameters.
            /// </summary>
            CpPhotonServerRequest.CpResponseUserSetUpData CreateTutorialRequestUserSetUpData(CpCharaSaveFormat chara_info_before)
            {
                CpPhotonServerRequest.CpResponseUserSetUpData response = new CpPhotonServerRequest.CpResponseUserSetUpData();
                CpBattleCharaParameter parameter = CpStatusCalculator.Instance.CalculateBattleStatusParameter(ref chara_info_before);
                response.Hp = 195;
                // Agi goes straight into Owner's Status rather than into the response, because
                // SetPhotonCharaInfo copies only Hp from the response.
                Owner.SaveData.Status.Agi = 1000;
                if (chara_info_before.MainJobId.Value == 7)
                {
                    response.Hp = 9999;
                    Owner.SaveData.Status.Agi = 2000;
                }
                List<CpBattleCharaParameter.AbilityData> ability_list = parameter.AbilityIDList;
                List<int> ability_id_list = new List<int>();
                // Null ability entries are skipped, so the id array can be shorter than
                // AbilityIDList.
                for (int i = 0; i < ability_list.Count; ++i)
                {
                    if (ability_list[i] != null)
                    {
                        ability_id_list.Add(ability_list[i].AbilityID);
                    }
                }
                response.ability_command_id_list_ = ability_id_list.ToArray();
                response.TotalPower = parameter.PersonalData.total_power_;
                CpBattleCharaParameter.WEAPON_DATA weapon_data = parameter.Get_Weapon(1);
                // When no weapon data is returned, MainWeaponKind keeps the response's default.
                if (weapon_data != null)
                {
                    response.MainWeaponKind = weapon_data.kind_;
                }
                return response;
            }
        }


        /// <summary>
        /// Reads the faith row for FaithId, stores its name and job, rebuilds the model at Index
        /// from that row, and waits for the container the same way ModelLoadState does.
        /// </summary>
        class FaithLoadState : StateBase
        {

            public override void Enter()
            {
                FaithTable.FaithData data = FaithTablePeer.GetData(Owner.FaithId);
                Owner.SetFaithUserData(data.Name, data.JobId);
                CpCharacterModelContainer model_container = Owner.ModelContainer;
                int index = Owner.Index;
                if (index != 0)
                {
                    // Build info is taken from the table row, not from the save data.
                    model_container.ForceUpdateBuildInfo(index, data);
                    model_container.SetPhotonFlag(index, true);
                    model_container.RequestModelReload();
                }
            }

            public override void Update()
            {
                CpCharacterModelContainer model_container = Owner.ModelContainer;
                if (model_container.IsFinishedLoadModel() == false)
                {
                    return;
                }
                Owner.state_machine_.SendEvent((int)StateEvent.Next);
                return;
            }
        }

        /// <summary>
        /// Same flow as FaithLoadState, but reads the faith guest table.
        /// </summary>
        class GuestFaithLoadState : StateBase
        {

            public override void Enter()
            {
                FaithGuestTable.FaithGuestData data = FaithGuestTablePeer.GetData(Owner.FaithId);
                Owner.SetFaithUserData(data.Name, data.JobId);
                CpCharacterModelContainer model_container = Owner.ModelContainer;
                int index = Owner.Index;
                if (index != 0)
                {
                    model_container.ForceUpdateBuildInfo(index, data);
                    model_container.SetPhotonFlag(index, true);
                    model_container.RequestModelReload();
                }
            }

            public override void Update()
            {
                CpCharacterModelContainer model_container = Owner.ModelContainer;
                if (model_container.IsFinishedLoadModel() == false)
                {
                    return;
                }
                Owner.state_machine_.SendEvent((int)StateEvent.Next);
                return;
            }
        }
    }
}
