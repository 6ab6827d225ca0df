/*
 * A recruiting-lobby popup that shows one host slot and four guest slots for a dungeon party, plus
 * a stamina bar and start and close buttons. Awake looks up the UI parts by path and builds the
 * player summary objects from one prefab. SetUp must run after Awake, because it uses those
 * lookups without null checks; it fills the title and attribute icon, wires the callbacks and then
 * calls ResetUp. ResetUp can be called again with a fresh member list to redraw the slots and
 * decide whether the start button is enabled. Every slot's click opens the user detail view
 * through the stored state machine.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
    public class RecruitingJoinLobbyPopup : CpApplicationPopupUIBase
    {
        /// <summary>
        /// Ties one slot's summary component to its click button and, for guests only, to the
        /// placeholder cell shown while the slot is empty.
        /// </summary>
        private class PlayerSummaryData
        {
            /// <summary>
            /// Added at runtime to the instantiated prefab, so it is never null once Awake has run.
            /// </summary>
            public RecruitingPlayerSummary      data_object_ = null;
            /// <summary>
            /// Stays null for the host slot and for any guest whose locator was not found.
            /// </summary>
            public RecruitmentLobbyBaseCell     base_cell_ = null;
            public Button                       button_ = null;
        }        
        /// <summary>
        /// Path prefixes under this popup's transform; the child paths below are joined onto them.
        /// </summary>
        private const string    WINDOW                      = "cflp_content/cflp_win/";
        private const string    CONTENT                     = "cflp_content/";
        private Transform                                   contents_                     = null;
        private Transform                                   stamina_bar_root_             = null;
        private Transform                                   stamina_info_                 = null;
        private Text                                        title_                        = null;
        private Image                                       attribute_icon_               = null;
        /// <summary>
        /// Set once in Awake and reused by every ResetUp.
        /// </summary>
        private PlayerSummaryData                           host_data_object_             = null;
        /// <summary>
        /// Holds exactly four guests, for the locators cflp_user_2 to cflp_user_5. ResetUp uses a
        /// member's index in the list as the index here.
        /// </summary>
        private List<PlayerSummaryData>                     guest_data_object_            = null;
        private Button                                      button_ok_                    = null;
        private Button                                      button_cancel_                = null;
        private VerticalLayoutGroup                         vertical_layout_group_        = null;
        /// <summary>
        /// Replaced by a new bar on every SetUp call; the old reference is simply overwritten.
        /// </summary>
        private QuestStaminaBar                             stamina_bar_                  = null;
        /// <summary>
        /// Set by SetUp; ResetUp, the click handlers and GetJobIcon all read it, so they need SetUp
        /// to have run first.
        /// </summary>
        private ContentFinderSceneFsm                       fsm_                          = null;
        /// <summary>
        /// Each block only looks up or builds its part when the field is still null, so a field
        /// that was already set keeps its value.
        /// </summary>
        private void Awake()
        {
            // Shared by the host lookup and all four guest lookups. It is only assigned when
            // TryFind succeeds.
            Transform root           = null;
            // The one prefab that is instantiated for the host and for each guest.
            var players_resource     = Resources.Load<GameObject>("UI/Common/PlayerSummary");

            if (title_ == null)
            {
                transform.TryFind(
                      WINDOW + "cfrl2p_title/cfrl2p_title_tx_2_var"
                    , (t) => t.TryGetComponent<Text>((c) => title_ = c));

                transform.TryFind(
                    WINDOW + "cfrl2p_title/cfrl2p_title_icon_var"
                    , (t) => t.TryGetComponent<Image>((c) => attribute_icon_ = c));
            }

            //  ホスト.
            if (host_data_object_ == null)
            {
                // The host slot is built first, under PlayerSummary_locator.
                var obj = Instantiate(players_resource);

                transform.TryFind(WINDOW + "PlayerSummary_locator", (t) => t.TryGetComponent<Transform>((c) => root = c));
                if (root != null)
                {
                    obj.transform.SetParent(root);
                }
                // Called after SetParent so the local position, scale and rotation are reset
                // relative to the new parent.
                Fitter(ref obj);

                host_data_object_ = new PlayerSummaryData();
                host_data_object_.data_object_ = obj.AddComponent<RecruitingPlayerSummary>();
                if (host_data_object_.button_ == null)
                {
                    // The Button is looked up on the prefab root; if there is none, button_ stays
                    // null.
                    host_data_object_.data_object_.transform.TryGetComponent<Button>((c) => host_data_object_.button_ = c);
                }
            }
            //  ゲスト.
            if (guest_data_object_ == null)
            {
                guest_data_object_ = new List<PlayerSummaryData>(4);
                // The ids 2 to 5 give four guest slots, named cflp_user_2 to cflp_user_5.
                for (int id = 2
                    ; id < 6
                    ; ++id)
                {
                    var guest_data = new PlayerSummaryData();
                    var obj = Instantiate(players_resource);

                    transform.TryFind(WINDOW + "win_bg/cflp_user_" + id, (t) => t.TryGetComponent<Transform>((c) => root = c));
                    if (root != null)
                    {
                        // The placeholder cell is added to the locator's "bg" child; ResetUp shows
                        // it when a slot is empty.
                        guest_data.base_cell_ = root.Find("bg").gameObject.AddComponent<RecruitmentLobbyBaseCell>();
                        obj.transform.SetParent(root);
                    }
                    Fitter(ref obj);
                    // Guests start hidden; ResetUp shows only the slots that have a joined user.
                    obj.SetActive(false);
                    guest_data.data_object_ = obj.AddComponent<RecruitingPlayerSummary>();
                    if (guest_data.button_ == null)
                    {
                        guest_data.data_object_.transform.TryGetComponent<Button>((c) => guest_data.button_ = c);
                    }

                    guest_data_object_.Add(guest_data);
                }

                // Kept so that ResetUp can turn the layout off before it toggles child objects.
                transform.TryFind(WINDOW + "win_bg", (t) => t.TryGetComponent<VerticalLayoutGroup>((c) =>
                {
                    vertical_layout_group_ = c;
                }));
            }

            if (stamina_bar_root_ == null)
            {
                transform.TryFind(CONTENT + "Bar_locator", (t) => t.TryGetComponent<Transform>((c) => stamina_bar_root_ = c));
            }
            if (stamina_info_ == null)
            {
                transform.TryFind(CONTENT + "cflp_bp_tx_var", (t) => t.TryGetComponent<Transform>((c) => stamina_info_ = c));
            }
            if (button_ok_ == null)
            {
                transform.TryFind(CONTENT + "cflp_btn_start_var", (t) => t.TryGetComponent<Button>((c) => button_ok_ = c));
            }
            if (button_ok_ != null)
            {
                // Start stays disabled until ResetUp decides the slots allow it.
                button_ok_.interactable = false;
            }
            if (button_cancel_ == null)
            {
                transform.TryFind(CONTENT + "cflp_btn_close_var", (t) => t.TryGetComponent<Button>((c) => button_cancel_ = c));
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public override void OpenAnimation(Action complete_open)
        {
            // Moving the popup to the last sibling makes UGUI draw it over the other children of
            // the same parent.
            gameObject.GetComponent<Transform>().SetAsLastSibling();
            base.OpenAnimation(complete_open);
        }

        /// <summary>
        /// The callbacks are kept only inside the listeners; calling SetUp again replaces them.
        /// </summary>
        public void SetUp(ContentFinderSceneFsm fsm
                          , WorldAreaTable.WorldAreaData world_area_data
                          , WorldDungeonTable.WorldDungeonData world_dungeon_data
                          , ContentsFinderRecruitmentMemberListResponse res
                          , Action ok_callback, Action cancel_callback)
        {
            fsm_ = fsm;
            title_.text = world_dungeon_data.WorldDungeonName;
            // The area's Attribute is cast to an element, which selects the icon sprite name.
            attribute_icon_.sprite = fsm_.GetSpriteManager().GetSprite(CpItemIcon.GetElementIconSpriteName((EnumDefine.Element)world_area_data.Attribute));

            // Clears any selection state left from an earlier use of the popup before the slots
            // are filled again.
            if (host_data_object_ != null)
            {
                host_data_object_.data_object_.Deselect();
            }
            if (guest_data_object_ != null)
            {
                for (int id = 0; id < guest_data_object_.Count; ++id)
                {
                    guest_data_object_[id].data_object_.Deselect();
                }
            }

            if (stamina_bar_root_ != null)
            {
                // The bar is built from the user's current stamina and the dungeon's
                // StaminaNumber, the stamina this dungeon uses.
                stamina_bar_ = QuestStaminaBar.Create(stamina_bar_root_.gameObject, fsm_.GetGameMain().UserInfo.StaminaInfo, world_dungeon_data.StaminaNumber);
                stamina_bar_.gameObject.SetActive(true);
            }
            stamina_info_.gameObject.SetActive(true);

            // RemoveAllListeners comes first so that repeated setups do not stack handlers; a null
            // callback makes the click do nothing.
            button_ok_.onClick.RemoveAllListeners();
            button_ok_.onClick.AddListener(() => { if (ok_callback != null) ok_callback(); });
            button_cancel_.onClick.RemoveAllListeners();
            button_cancel_.onClick.AddListener(() => { if (cancel_callback != null) cancel_callback(); });

            ResetUp(res);
        }

        /// <summary>
        /// Swaps only the two button actions and leaves the slot contents as they are.
        /// </summary>
        public void SetCallBack(Action ok_callback, Action cancel_callback)
        {
            button_ok_.onClick.RemoveAllListeners();
            button_ok_.onClick.AddListener(() => { if (ok_callback != null) ok_callback(); });
            button_cancel_.onClick.RemoveAllListeners();
            button_cancel_.onClick.AddListener(() => { if (cancel_callback != null) cancel_callback(); });
        }

        /// <summary>
        /// Returns without changes on a null or empty list, so the slots and the start button keep
        /// their previous state.
        /// </summary>
        public void ResetUp(ContentsFinderRecruitmentMemberListResponse res)
        {
            if (res == null) return;
            if (res.recruitList == null) return;
            if (res.recruitList.Count <= 0) return;

            var recruiting_id   = 0;
            // Passed by ref to fsm_.Change and then read by GetJobIcon to choose between a job
            // icon and a category icon.
            var is_job          = false;
            var is_entry        = false;
            // Becomes true as soon as any slot has a recruit_job_id of 0 or more, meaning the slot
            // is recruiting.
            var is_jobless      = false;

            // Once disabled, the layout group stays off. Later calls find it already disabled and
            // skip this step.
            if (vertical_layout_group_ != null && vertical_layout_group_.enabled == true)
            {
                vertical_layout_group_.enabled = false;
            }

            // An empty host with UserId -1 is shown first. For each entry in recruitList it is
            // then replaced by that entry's owner, so with several entries the last one is shown.
            var host_data = new FollowerInfo();
            host_data.UserId = -1;
            host_data.UserName = string.Empty;
            host_data.MainJobId = 1;
            host_data.TotalPow = 0;
            host_data.SubJobId = 0;
            host_data.SetUserExp(0);
            host_data.SetupParamater();
            host_data.SetMainJobExp(1);
            host_data.SetSubJobExp(0);
            host_data_object_.data_object_.Show(host_data, 0, this, -1, true);
            for (int id = 0; id < res.recruitList.Count; ++id)
            {
                var data = new FollowerInfo();
                data.UserId = res.recruitList[id].user_id;
                data.UserName = res.recruitList[id].user_name;
                data.MainJobId = res.recruitList[id].main_job_id;
                data.TotalPow = res.recruitList[id].total_pow;
                data.SubJobId = res.recruitList[id].sub_job_id;
                data.SetupParamater();
                data.SetUserExp(res.recruitList[id].user_exp);
                data.SetMainJobExp(res.recruitList[id].main_job_exp);
                data.SetSubJobExp(res.recruitList[id].sub_job_exp);
                // Listeners are cleared before adding the new one, so the host click opens only
                // the current owner's details.
                host_data_object_.button_.onClick.RemoveAllListeners();
                AddButtonEvent(host_data_object_.button_, data.UserId);
                host_data_object_.data_object_.Show(data, 0, this, -1, true);
                // sub_id also indexes guest_data_object_. A member list longer than four would run
                // past the guest slots.
                for (int sub_id = 0; sub_id < res.recruitList[id].memmberList.Count; ++sub_id)
                {
                    var sub_data = new FollowerInfo();
                    // Renames the placeholder cell's GameObject to its slot index, for example "0"
                    // to "3".
                    guest_data_object_[sub_id].base_cell_.name = sub_id.ToString();
                    if (res.recruitList[id].memmberList[sub_id].recruit_job_id > -1)
                    {
                        is_jobless = true;
                    }
                    // A join_user_id above 0 means the slot is filled: the summary is shown and
                    // the placeholder hidden.
                    if (res.recruitList[id].memmberList[sub_id].join_user_id > 0)
                    {
                        guest_data_object_[sub_id].base_cell_.gameObject.SetActive(false);
                        guest_data_object_[sub_id].data_object_.gameObject.SetActive(true);
                        sub_data.UserId = res.recruitList[id].memmberList[sub_id].join_user_id;
                        sub_data.UserName = res.recruitList[id].memmberList[sub_id].user_name;
                        sub_data.MainJobId = res.recruitList[id].memmberList[sub_id].main_job_id;
                        sub_data.TotalPow = res.recruitList[id].memmberList[sub_id].total_pow;
                        sub_data.SubJobId = res.recruitList[id].memmberList[sub_id].sub_job_id;
                        sub_data.SetupParamater();
                        sub_data.SetUserExp(res.recruitList[id].memmberList[sub_id].user_exp);
                        sub_data.SetMainJobExp(res.recruitList[id].memmberList[sub_id].main_job_exp);
                        sub_data.SetSubJobExp(res.recruitList[id].memmberList[sub_id].sub_job_exp);
                        guest_data_object_[sub_id].button_.onClick.RemoveAllListeners();
                        AddButtonEvent(guest_data_object_[sub_id].button_, sub_data.UserId);
                        guest_data_object_[sub_id].data_object_.Show(sub_data, 0, this, -1, true);
                        is_entry = true;
                    }
                    else
                    {
                        // Empty slot: the click handler is removed and the placeholder cell is
                        // shown instead of the summary.
                        guest_data_object_[sub_id].button_.onClick.RemoveAllListeners();
                        guest_data_object_[sub_id].data_object_.gameObject.SetActive(false);
                        guest_data_object_[sub_id].base_cell_.gameObject.SetActive(true);
                        
                        // The state machine maps the recruit job id to the id used for the icon. A
                        // result of -1 gives the "no recruitment" text ("募集はありません") and no
                        // recruiting flag; any other result gives "waiting for participants"
                        // ("参加者を待っています").
                        recruiting_id = fsm_.Change(res.recruitList[id].memmberList[sub_id].recruit_job_id, ref is_job);
                        guest_data_object_[sub_id].base_cell_.SetupParamater(GetJobIcon(recruiting_id, is_job)
                                                                             , recruiting_id != -1
                                                                             ? "参加者を待っています"
                                                                             : "募集はありません"
                                                                             , recruiting_id != -1);
                    }
                }
            }
            // If no slot is recruiting, start is enabled. Otherwise at least one slot must hold a
            // joined user. For example, recruit ids [3, -1] with join ids [0, 0] give is_jobless
            // true and is_entry false, so start stays disabled.
            if (is_jobless == false)
            {
                SetActiveOkButton(true);
            }
            else
            {
                SetActiveOkButton(is_entry);
            }
        }

        /// <summary>
        /// Changes only whether the button can be clicked; DisableButton hides the button itself.
        /// </summary>
        public void SetActiveOkButton(bool flg)
        {
            button_ok_.interactable = flg;
        }

        /// <summary>
        /// The lambda captures user_id, so each button opens the details of the user it was wired
        /// for.
        /// </summary>
        private void AddButtonEvent(Button button, long user_id)
        {
            button.onClick.AddListener(() =>
            {
                fsm_.ShowUserDetail(user_id, null, false, true, true, null);
            });
        }

        /// <summary>
        /// Scans every slot of entry id and does not stop at the first match; returns true if any
        /// join_user_id equals user_id.
        /// </summary>
        private bool JoinedMember(long user_id, int id, ContentsFinderRecruitmentMemberListResponse member_data)
        {
            var is_joined = false;
            for (int sub_id = 0; sub_id < member_data.recruitList[id].memmberList.Count; ++sub_id)
            {
                if (member_data.recruitList[id].memmberList[sub_id].join_user_id == user_id)
                {   //  参加者.
                    is_joined = true;
                }
            }
            return is_joined;
        }

        /// <summary>
        /// Resets local position, scale and rotation so the instance sits at its parent's origin at
        /// its own size.
        /// </summary>
        private void Fitter(ref GameObject obj)
        {
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            obj.transform.localRotation = Quaternion.identity;

        }

        /// <summary>
        /// Looked up on first call and cached; returns null if the path is not found.
        /// </summary>
        public Transform Contents() 
        {
            if (contents_ == null)
            {
                transform.TryFind("cflp_content/cflp_win/cfjep_item", (t) => t.TryGetComponent<Transform>((c) => contents_ = c));
            }
            return contents_; 
        }

        /// <summary>
        /// Looks the button up itself in case Awake has not set it, then hides its GameObject.
        /// </summary>
        public void DisableButton()
        {
            if (button_ok_ == null)
            {
                transform.TryFind(CONTENT + "cflp_btn_start_var", (t) => t.TryGetComponent<Button>((c) => button_ok_ = c));
            }
            if (button_ok_ != null && button_ok_.gameObject.activeSelf)
            {
                button_ok_.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Chooses the job icon table or the job category icon table by is_job and returns the
        /// first sprite whose id matches; returns null if none does.
        /// </summary>
        private Sprite GetJobIcon(int job_id, bool is_job)
        {
            if (is_job)
            {   //  職種.
                for (int id = 0; id < fsm_.JobIconContainer.Count; ++id)
                {
                    if (fsm_.JobIconContainer[id].job_id_ == job_id)
                    {
                        return fsm_.JobIconContainer[id].sprite_;
                    }
                }
            }
            else
            {   //  系統.
                for (int id = 0; id < fsm_.JobCategoryIconContainer.Count; ++id)
                {
                    if (fsm_.JobCategoryIconContainer[id].job_category_id_ == job_id)
                    {
                        return fsm_.JobCategoryIconContainer[id].sprite_;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Writes the display name into name and then gets the sprite from the two-argument
        /// overload. If no id matches, name keeps its old text.
        /// </summary>
        private Sprite GetJobIcon(int job_id, bool is_job, ref Text name)
        {
            if (is_job)
            {   //  職種.
                // The loop does not stop at a match, so if several rows share the id, the last one
                // sets the name.
                foreach (JobTable.JobData data in fsm_.GetGameMain().MasterData.JobTable.GetAllData)
                {
                    if (data.JobId == job_id)
                    {
                        name.text = data.JobName;
                    }
                }
            }
            else
            {   //  系統.
                for (int id = 0; id < fsm_.JobCategoryIconContainer.Count; ++id)
                {
                    if (fsm_.JobCategoryIconContainer[id].job_category_id_ == job_id)
                    {
                        name.text = fsm_.JobCategoryIconContainer[id].text_;
                    }
                }
            }
            return GetJobIcon(job_id, is_job);
        }
    }
}
