/*
 * Connects one networked field character to the scene FSM, the field manager and the model
 * creater. Awake sets the IDs to their ignore values. OnEnable reparents the character, reads the
 * spawn position and removes a duplicate with the same owner. Initialize registers it with the
 * field manager once. Setup picks the save data for the tutorial, local or remote case, queues a
 * build entry on the creater and binds the camera and AI for the local character. SetCreated
 * enables the colliders, places the character and notifies listeners. UpdateParameter stores
 * received data and reruns Setup for remote players, and OnDestroy reverses the registrations.
 */
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using UnityEngine;
using UniRx;

namespace SELLEVIK.Chopin
{
    public class CpCharacterController : MonoBehaviour
    {
        /// <summary>
        /// Holds the Photon save and battle parameters that UpdateParameter writes; IsMyne and
        /// Setup read save_data_photon_ from here.
        /// </summary>
        public class ShareData
        {
            public CpCharaSaveFormatForPhoton save_data_photon_;

            public CpBattleCharaParameter battle_param_;
        }
        /// <summary>
        /// Awake sets ID to IGNORE_ID and FaithID to IGNORE_FAITH_ID, so both keep these values
        /// until something assigns real ones.
        /// </summary>
        public const long IGNORE_ID = -1;

        public const long FIRST_ID = 0;

        public const long IGNORE_FAITH_ID = 0;

        public const string Field_Hello = "Field_Hello";

        [SerializeField]
        private GameObject child_;

        [SerializeField]
        private PhotonView photonview_;

        [SerializeField]
        private CapsuleCollider capsule_collider_;

        [SerializeField]
        private BoxCollider box_collider_;

        [SerializeField]
        private GameObject guideline_;

        private CpFieldSceneFsm fsm_;

        private CpFieldCharaModelCreater creater_;

        /// <summary>
        /// The build entry this controller hands to the creater's ModelBuildingInfoList. Setup
        /// removes the previous entry before adding a new one, and OnDestroy removes it, so
        /// repeated setups do not pile up entries for one controller.
        /// </summary>
        private CpFieldCharaModelCreater.CreateData backup_data_;

        public System.Action<CpCharacterController> OnCreated;

        public System.Action<CpCharacterController, bool> OnChangeActive;

        private CpBalloonChatItem balloon_chat_;

        bool is_setuped_ = false;

        private bool is_crerated_ = false;

        /// <summary>
        /// When true, neither SetCreated nor the remote branch of Setup moves the character back to
        /// the spawn point.
        /// </summary>
        private bool is_moved_ = false;

        public CapsuleCollider CapsuleCollider { get { return capsule_collider_; } }

        public BoxCollider BoxCollider { get { return box_collider_; } }

        public PhotonView GetPhotonView { get { return photonview_; } }

        public GameObject Guideline { get { return guideline_; } }

        private ShareData share_data_ = new ShareData();

        public ShareData SharedData { get { return share_data_; } set { share_data_ = value; } }

        public Vector3 dir_pos_ = Vector3.forward;

        public Vector3 target_pos_ = Vector3.forward;

        //パラメーター保管用のデータ//
        public CpCharaSaveFormat SaveData { get; set; }

        //AI//
        public CpFieldAIBase AI { get; set; }

        public GameObject Child { get { return child_; } set { child_ = value; } }

        public CpBalloonChatItem BalloonChatItem { get { return balloon_chat_; } set { balloon_chat_ = value; } }

        //作成済みフラグ
        public bool IsCreated
        {
            get
            {
                return is_crerated_;
            }
            set
            {
                is_crerated_ = value;
            }
        }

        //移動済みフラグ
        public bool IsMoved { set { is_moved_ = value; } }

        private Transform head_transform_;

        private Vector3 init_position_ = Vector3.zero;

        /// <summary>
        /// The bone is looked up on first access and cached; if the search yields null, it runs
        /// again on the next access.
        /// </summary>
        public Transform HeadTradnsform
        {
            get
            {
                if (head_transform_ == null)
                {
                    head_transform_ = CpUtility.FindTransform(GetComponent<Transform>(), "Hair_M");
                }
                return head_transform_;
            }
        }

        public Vector3 InitPosition
        {
            get
            {
                return init_position_;
            }
            set
            {
                init_position_ = value;
            }
        }

        public CpFieldLevelUp FieldLevelUp { get; set; }

        private bool is_tutorial_ = false;

        public bool IsTutorial
        {
            set
            {
                is_tutorial_ = value;
            }
        }

        public long ID { get; set; }

        public bool IsFaith { get; set; }

        public ulong FaithID { get; set; }

        /// <summary>
        /// This throws if fsm_ is unset or the Photon save data is null; SharedData is created
        /// non-null at construction.
        /// </summary>
        public bool IsMyne()
        {
            if (SharedData != null)
            {
                return fsm_.GetGameMain().UserInfo.UserId == SharedData.save_data_photon_.UserId;
            }
            return false;
        }
        
        private void Awake()
        {
            ID = IGNORE_ID;
            FaithID = IGNORE_FAITH_ID;
        }

        /// <summary>
        /// Reparents under the scene FSM and removes an existing controller with the same Photon
        /// owner, so a player who rejoins does not appear twice.
        /// </summary>
        private void OnEnable()
        {
            //Hierarchy上からの移動対策
            var mgr = FindObjectsOfType<CpFieldSceneFsm>();
            // FindObjectsOfType returns an empty array rather than null, so the length check alone
            // guards mgr[0].
            if (mgr.Length == 0)
            {
                return;
            }
            // The parent is taken from the first FSM found; if there is none, the spawn position
            // and the duplicate check are both skipped.
            transform.parent = mgr[0].transform;

            fsm_ = GameObject.FindObjectOfType<CpFieldSceneFsm>();
            if (fsm_ == null)
            {
                return;
            }

            if (fsm_.SpawnLocator == null)
            {
                return;
            }
            init_position_ = fsm_.SpawnLocator.position;
            //介入者がきたときのみ行う処理&二重生成防止//
            var player = fsm_.FieldManager.CharaControllerList.Find((data) => data != this && data.photonview_.ownerId == photonview_.ownerId);
            if (player != null)
            {
                // Destroying it runs that object's OnDestroy, which makes it leave the FSM and be
                // removed from the field manager.
                Destroy(player.gameObject);
                player = null;
            }
        }

        private void OnDestroy()
        {
            // creater_ is assigned only in Setup, so a controller that was never set up skips the
            // leave call and the builder cleanup.
            if (creater_ != null)
            {
                // A player has no faith ID and leaves by its user ID, which keys its glow model;
                // otherwise the ID is used.
                fsm_.LeavCharacter(FaithID == IGNORE_FAITH_ID ? backup_data_.GetCharaSaveFormatForPhoton().UserId : this.ID);
                creater_.DestroyBuilder(backup_data_.transform_);
                if (creater_.ModelBuildingInfoList != null)
                {
                    creater_.ModelBuildingInfoList.Remove(backup_data_);
                }
            }
            // RemovePlayer runs whether or not Initialize ever added this controller.
            var field_manager = FindObjectOfType<CpFieldManager>();
            if (field_manager != null)
            {
                field_manager.RemovePlayer(this);
            }
        }

        public void Initialize()
        {
            //プレイヤー入室時に一回だけ行う処理//
            if (!is_setuped_)
            {
                // fsm_ is normally already set by OnEnable; it is looked up here only if OnEnable
                // returned before finding it. The is_setuped_ flag keeps AddPlayer to a single
                // call even if Initialize runs again.
                if (fsm_ == null)
                {
                    fsm_ = FindObjectOfType<CpFieldSceneFsm>();
                }
                fsm_.FieldManager.AddPlayer(this);
                is_setuped_ = true;
            }
        }

        /// <summary>
        /// The colliders are enabled whatever value flg has.
        /// </summary>
        public void SetCreated(bool flg)
        {
            IsCreated = flg;
            if (CapsuleCollider != null)
            {
                CapsuleCollider.enabled = true;
            }

            if (BoxCollider != null)
            {
                BoxCollider.enabled = true;
            }
            //初期化//
            if (!is_tutorial_ && !is_moved_)
            {
                // Tutorial and already-moved characters keep their current position; the others
                // start at the position OnEnable took from the spawn locator.
                transform.position = init_position_;
                target_pos_ = init_position_;
            }

            // The position is set before the field manager and OnCreated listeners are told, so
            // they see the final placement.
            fsm_.FieldManager.OnCreateActive(this);
            if (OnCreated != null)
            {
                OnCreated(this);
            }
        }

        public void SetActiveModel(bool flg)
        {
            child_.SetActive(flg);
        }

        //情報受け渡し//
        public void Setup(bool is_tutorial = false)
        {
            is_tutorial_ = is_tutorial;
            if (creater_ == null)
            {
                creater_ = FindObjectOfType<CpFieldCharaModelCreater>();
            }
            if (fsm_ == null)
            {
                fsm_ = FindObjectOfType<CpFieldSceneFsm>();
            }
            CpGameMain gameMain = FindObjectOfType<CpGameMain>();
            // Setup can run many times through UpdateParameter. Removing the old entry first keeps
            // the creater from holding two entries for this character.
            if (backup_data_ != null)
            {
                creater_.ModelBuildingInfoList.Remove(backup_data_);
            }
            backup_data_ = new CpFieldCharaModelCreater.CreateData();
            // The build entry is anchored to the child named "PlaceData"; OnDestroy passes the
            // same transform to DestroyBuilder.
            backup_data_.transform_ = transform.Find("PlaceData");

            if (is_tutorial_)
            {
                // In the tutorial the local first character is always used, regardless of Photon
                // ownership.
                CpCharaSaveFormatForPhoton photon_data = new CpCharaSaveFormatForPhoton(gameMain.UserInfo.CharacterList[0], gameMain.UserInfo.EquipmentContainer);
                backup_data_.data_ = photon_data;
                share_data_.save_data_photon_ = photon_data;
            }
            else if (photonview_.isMine)
            {
                // Only the local player gets SaveData filled, from the first character in the
                // user's list.
                SaveData = gameMain.UserInfo.CharacterList[0];
                CpCharaSaveFormatForPhoton photon_data = new CpCharaSaveFormatForPhoton(gameMain.UserInfo.CharacterList[0], gameMain.UserInfo.EquipmentContainer);
                photon_data.Name = gameMain.UserInfo.UserName.Value;
                // Setting UserId here is what lets IsMyne match the local player.
                backup_data_.data_ = share_data_.save_data_photon_ = photon_data;
                share_data_.save_data_photon_.UserId = gameMain.UserInfo.UserId;
            }
            else
            {
                // A remote player uses data already received through UpdateParameter; if nothing
                // has arrived yet, this is null.
                backup_data_.data_ = share_data_.save_data_photon_;
            }

            // The entry goes into the list before CreateEvent is raised, so the list already holds
            // it when the flag is set.
            creater_.ModelBuildingInfoList.Add(backup_data_);
            creater_.CreateEvent = true;
            //ローカルの移動コントローラードをわたす//set up

            var cam = Camera.main.gameObject;
            CpThirdpersonCamera spring_arm = cam.GetComponent<CpThirdpersonCamera>();
            AI = transform.GetComponent<CpFieldAIBase>();
            // This replaces the FSM parent set in OnEnable whenever an object root exists.
            if (fsm_.ObjectRoot != null)
            {
                var root = fsm_.ObjectRoot.transform;
                transform.parent = root;
            }
            FieldLevelUp = GetComponent<CpFieldLevelUp>();
            // The level-up component is always given the local player's character transform from
            // the network manager, even on remote characters.
            FieldLevelUp.Initialize(fsm_.GetPhotonNetworkManager().my_chara_.transform);
            //自分自身なら//
            if (is_tutorial_)
            {
                spring_arm.TargetObject = transform;
                spring_arm.RotateTarget = cam.transform;
                AI.IsMine = true;
            }
            else if (photonview_.isMine && photonview_.viewID > 0)
            {
                // A local view with a viewID of 0 or less falls through to the else branch and is
                // treated like a remote character.
                spring_arm.TargetObject = transform;
                spring_arm.RotateTarget = cam.transform;
                AI.IsMine = true;
            }
            else
            {
                // Remote characters are snapped to the spawn locator on each Setup unless they are
                // marked as moved.
                if (!is_moved_)
                {
                    transform.position = fsm_.SpawnLocator.position;
                    target_pos_ = fsm_.SpawnLocator.position;
                }
            }
        }

        public void UpdateParameter(CpCharaSaveFormatForPhoton save_photon, CpBattleCharaParameter battle_parameter)
        {
            // Both values are stored before the check, so a local player's data is kept even
            // though Setup is not rerun for it.
            SharedData.save_data_photon_ = save_photon;
            SharedData.battle_param_ = battle_parameter;
            // A remote player rebuilds once parameters arrive, and does so again on each update.
            if (!photonview_.isMine && share_data_.save_data_photon_ != null)
            {
                Setup();
            }
        }
    }
}
