/*
 * Shows the details of one dungeon quest in a popup and reports the player's choices back to its
 * caller through the public Action fields. Awake binds the child UI and wires each button so its
 * callback fires only while the popup is open and a handler is assigned. SetUp fills in the title,
 * description, banner, header icons, stamina, footer buttons and a contents panel, which is
 * created on the first call and reused afterwards. Open turns scrolling off; CompleteOpenAnimation
 * resizes the contents, turns scrolling back on and subscribes to reward selection; Close and
 * OnDestroy remove that subscription. The Escape key and a background tap both go to
 * OnClickCloseButton.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin {
    public class CpQuestDetailPopup : CpApplicationPopupUIBase
    {
        /// <summary>
        /// Handlers are assigned by the owning code; each is null-checked before it is called, so
        /// an unassigned handler simply drops that click.
        /// </summary>
        public Action OnClickHelpButton;
        public Action OnClickCloseButton;
        public Action OnClickEnterButton;
        public Action OnClickMembersEnterButton;
        public Action OnClickSoloButton;
        public Action OnClickStampCardButton;
        public Action OnClickClosetButton;
        /// <summary>
        /// Receives reward selections forwarded from the contents panel, but only between
        /// CompleteOpenAnimation and Close, while the subscription is in place.
        /// </summary>
        public Action<CpRewardData> OnSelectedReward;
        public Action<FaithSetInfo> OnSelectedFaithSet;
        /// <summary>
        /// Holds the child UI references that Bind fills from the hierarchy in Awake; every field
        /// starts null.
        /// </summary>
        class Components : ITransformToClassBinder
        {
            // エレメント属性
            public Image attribute_icon_img = null;
            // ADV（採集・ドロップ）アイコン
            public Image adv_icon_img = null;
            // タイトル（クエスト名）
            public Text quest_title_txt = null;
            // サムネイル（OPTIONAL）
            public Image quest_thumb_img = null;
            // 概要（OPTIONAL）
            public Text quest_description_txt = null;
            /// <summary>
            /// Parent of the instantiated contents panel; ResizeContents rewrites its anchors,
            /// pivot and height.
            /// </summary>
            public RectTransform contents_attach_point = null;
            /// <summary>
            /// Turned off while the popup animates open or closed, and on again once opening
            /// completes.
            /// </summary>
            public ScrollRect contents_scroll_rect = null;
            public Text stamina_consumption_txt = null;
            public Transform stamina_bar_attach_point = null;
            /// <summary>
            /// Hidden in Awake and shown again by SetUpRoomAndServerName through the parent of the
            /// room name text.
            /// </summary>
            public Transform photon_room_name_box = null;
            public Text photon_room_name_txt = null;

            public QuestDetailFaithSetSelector faithset_select = null;
            // 詳細ヘルプボタン
            public Button help_btn = null;
            // 閉じるボタン
            public Button close_btn = null;
            // 挑戦ボタン
            public Button enter_btn = null;
            // 挑戦ボタンラベル
            public Text enter_btn_label = null;
            // ともに挑むボタン
            public Button members_btn = null;
            /// <summary>
            /// Overwritten in Awake with the first Text found under members_btn, as are the other
            /// two button labels.
            /// </summary>
            public Text members_btn_label = null;
            // ソロボタン
            public Button solo_btn = null;
            public Text solo_btn_label = null;
            // スタンプ帳ボタン
            public Button stamp_card_btn = null;
            // おきにいりボタン
            public Button closet_btn = null;
        }
        /// <summary>
        /// Null until the first SetUp, so SetUpBattleLoseCount and SetUpDropReward do nothing
        /// before that call.
        /// </summary>
        private CpQuestDetailContents quest_detail_contents_ = null;
        /// <summary>
        /// Kept so that EnableElementIcon can read ElementId after SetUp has assigned it.
        /// </summary>
        private WorldDungeonTable.WorldDungeonData dungeon_data_ = null;
        private readonly Components ui_ = new Components();

        /// <summary>
        /// When false, Update ignores Escape; the background tap and the close button are not
        /// affected by it.
        /// </summary>
        public bool IsEnableBackKeyClose { get; set; }

        private void Awake()
        {
            // Must run first, because every line below reads ui_ fields.
            ui_.Bind(transform);

            this.IsEnableBackKeyClose = true;

            ui_.photon_room_name_box.gameObject.SetActive(false);
            // GetComponentsInChildren with true also searches inactive children; indexing [0]
            // throws if the button has no Text under it.
            ui_.enter_btn_label = ui_.enter_btn.GetComponentsInChildren<Text>(true)[0];
            ui_.members_btn_label = ui_.members_btn.GetComponentsInChildren<Text>(true)[0];
            ui_.solo_btn_label = ui_.solo_btn.GetComponentsInChildren<Text>(true)[0];

            // Every button below follows the same pattern: the Where filter drops a click when the
            // popup is not open or no handler is assigned.
            ui_.help_btn.OnClickAsObservable()
                .Where(_ => IsOpened && OnClickHelpButton != null)
                .Subscribe(_ =>
                {
                    OnClickHelpButton();
                });

            ui_.close_btn.OnClickAsObservable()
                .Where(_ => IsOpened && OnClickCloseButton != null)
                .Subscribe(_ =>
                {
					OnClickCloseButton();
                });

            ui_.enter_btn.OnClickAsObservable()
                .Where(_ => IsOpened && OnClickEnterButton != null)
                .Subscribe(_ =>
                {
                    OnClickEnterButton();
                });

            ui_.members_btn.OnClickAsObservable()
               .Where(_ => IsOpened && OnClickMembersEnterButton != null)
               .Subscribe(_ =>
               {
                   OnClickMembersEnterButton();
               });

            ui_.solo_btn.OnClickAsObservable()
               .Where(_ => IsOpened && OnClickSoloButton != null)
               .Subscribe(_ =>
               {
                   OnClickSoloButton();
               });

            ui_.stamp_card_btn.OnClickAsObservable()
                .Where(_ => IsOpened && OnClickStampCardButton != null)
                .Subscribe(_ =>
                {
                    OnClickStampCardButton();
                });

            ui_.closet_btn.OnClickAsObservable()
                .Where(_ => IsOpened && OnClickClosetButton != null)
                .Subscribe(_ =>
                {
                    OnClickClosetButton();
                });
            
            // The selector's event carries the chosen FaithSetInfo and passes the same
            // open-and-assigned filter before it is forwarded.
            ui_.faithset_select.OnSelectEvent
                .Where(_ => IsOpened && OnSelectedFaithSet != null)
                .Subscribe(faith_info =>
                {
                    OnSelectedFaithSet(faith_info);
                });

            // Unlike the buttons, the background tap does not check IsOpened, only whether a close
            // handler is assigned.
            SetBackgroundButtonEvent(() =>
            {
                if(OnClickCloseButton != null)
                {
                    OnClickCloseButton();
                }
            });
        }

        /// <summary>
        /// Removing the handler here covers a popup destroyed while still subscribed; removing a
        /// handler that was never added has no effect.
        /// </summary>
        protected override void OnDestroy()
        {
            if (quest_detail_contents_ != null)
            {
                quest_detail_contents_.OnSelectedReward -= OnSelected_QuestClearReward;
            }
            base.OnDestroy();
        }

        /// <summary>
        /// Scrolling stays off during the open animation and is turned on again in
        /// CompleteOpenAnimation.
        /// </summary>
        public override void Open() {
            if (ui_.contents_scroll_rect != null) {
                ui_.contents_scroll_rect.enabled = false;
            }
            base.Open();
        }

        public override void CompleteOpenAnimation() {
            base.CompleteOpenAnimation();
            // The height is computed after the animation and before scrolling is enabled, so the
            // scroll rect starts from the final content size.
            ResizeContents();
            if (ui_.contents_scroll_rect != null) {
                ui_.contents_scroll_rect.enabled = true;
            }
            if (quest_detail_contents_ != null)
            {
                // Each call here adds one subscription and each Close removes one, so the two must
                // alternate for a reward click to be forwarded only once.
                quest_detail_contents_.OnSelectedReward += OnSelected_QuestClearReward;
            }
        }
        public override void Close() {
            if (ui_.contents_scroll_rect != null) {
                ui_.contents_scroll_rect.enabled = false;
            }
            if (quest_detail_contents_ != null)
            {
                quest_detail_contents_.OnSelectedReward -= OnSelected_QuestClearReward;
            }
            base.Close();
        }

        /// <summary>
        /// Polls Escape once per frame, and only while the popup is open.
        /// </summary>
        void Update()
        {
            if (IsOpened == false) { return; }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (IsEnableBackKeyClose == false)
                {
                    return;
                }

                if (OnClickCloseButton != null)
                {
                    OnClickCloseButton();
                }
            }
        }

        /// <summary>
        /// The room name is cut after its last underscore: "abc_12" gives LastIndexOf 3 and
        /// Substring(4) = "12". With no underscore, LastIndexOf is -1 and the whole name is kept.
        /// Both values are passed as the two format arguments of the table text.
        /// </summary>
        public void SetUpRoomAndServerName(string server_name, string room_name)
        {
            ui_.photon_room_name_txt.transform.parent.gameObject.SetActive(true);
            ui_.photon_room_name_txt.text = string.Format(
                TextTablePeer.GetText(TextTablePeer.KEY.QUEST_DETAIL_ROOM_NAME),
                server_name,
                room_name.Substring(room_name.LastIndexOf("_") + 1));
        }

        /// <summary>
        /// Chooses which footer buttons SetUpButtonView shows; INVALID and DEFAULT both fall to the
        /// default branch.
        /// </summary>
        public enum BUTTON_VIEW_TYPE
        {
            INVALID = 0,
            DEFAULT,
            TUTORIAL,
            ADV,
            BATTLE,
            FIELD,
            FIELD_EXIT,
            SOLO,
            RAID
        }

        public void SetUpButtonView(BUTTON_VIEW_TYPE view_type)
        {
            // Four buttons are hidden first so each case only turns on what it needs; solo_btn and
            // the stamp card button are left as they are.
            ui_.close_btn.gameObject.SetActive(false);
            ui_.enter_btn.gameObject.SetActive(false);
            ui_.members_btn.gameObject.SetActive(false);
            ui_.closet_btn.gameObject.SetActive(false);

            switch (view_type)
            {
            // The tutorial shows only the enter button and no close button.
            case BUTTON_VIEW_TYPE.TUTORIAL:
                ui_.enter_btn.gameObject.SetActive(true);
                ui_.enter_btn_label.text = TextTablePeer.GetText(TextTablePeer.KEY.QUEST_DETAIL_ENTER_BTN);
                break;

            case BUTTON_VIEW_TYPE.ADV:
                ui_.close_btn.gameObject.SetActive(true);
                ui_.enter_btn.gameObject.SetActive(true);
                ui_.enter_btn_label.text = TextTablePeer.GetText(TextTablePeer.KEY.QUEST_DETAIL_ENTER_BTN);
                break;

            // The enter button becomes a retire button here with a different label, but it still
            // raises OnClickEnterButton.
            case BUTTON_VIEW_TYPE.BATTLE:
            case BUTTON_VIEW_TYPE.FIELD:
                ui_.close_btn.gameObject.SetActive(true);
                ui_.enter_btn.gameObject.SetActive(true);
                ui_.enter_btn_label.text = TextTablePeer.GetText(TextTablePeer.KEY.QUEST_DETAIL_RETIRE_BTN);
                break;

            // FIELD_EXIT uses the same enter button with the exit label.
            case BUTTON_VIEW_TYPE.FIELD_EXIT:
                ui_.close_btn.gameObject.SetActive(true);
                ui_.enter_btn.gameObject.SetActive(true);
                ui_.enter_btn_label.text = TextTablePeer.GetText(TextTablePeer.KEY.QUEST_DETAIL_EXIT_BTN);
                break;

            // No enter button appears in this view; solo_btn keeps whatever visibility it already
            // had.
            case BUTTON_VIEW_TYPE.SOLO:
                ui_.close_btn.gameObject.SetActive(true);
                ui_.closet_btn.gameObject.SetActive(true);
                break;

            case BUTTON_VIEW_TYPE.RAID:
                ui_.close_btn.gameObject.SetActive(true);
                ui_.enter_btn.gameObject.SetActive(true);
                ui_.closet_btn.gameObject.SetActive(true);
                ui_.enter_btn_label.text = TextTablePeer.GetText(TextTablePeer.KEY.QUEST_DETAIL_ENTER_BTN);
                break;

            // Reached by DEFAULT and INVALID; this is the only view that shows members_btn.
            default:
                ui_.close_btn.gameObject.SetActive(true);
                ui_.enter_btn.gameObject.SetActive(true);
                ui_.members_btn.gameObject.SetActive(true);
                ui_.closet_btn.gameObject.SetActive(true);
                ui_.enter_btn_label.text = TextTablePeer.GetText(TextTablePeer.KEY.QUEST_DETAIL_ENTER_BTN);
                ui_.members_btn_label.text = TextTablePeer.GetText(TextTablePeer.KEY.QUEST_DETAIL_MEMBERS_ENTER_BTN);
                break;
            }
        }

        public void SetUpStampButton(bool is_show)
        {
            // Toggles the parent of the stamp card button, so the container holding it appears or
            // disappears together with it.
            ui_.stamp_card_btn.transform.parent.gameObject.SetActive(is_show);
        }

        public void SetUpBattleLoseCount(int battle_lose_count)
        {
            if (quest_detail_contents_ == null)
            {
                return;
            }
            quest_detail_contents_.UpdateBattleLoseCount(battle_lose_count);
        }

        public void SetUpDropReward(List<CpFieldSceneFsm.DropItemInfo> drop_reword_list)
        {
            if (quest_detail_contents_ == null)
            {
                return;
            }
            quest_detail_contents_.UpdateDropReward(drop_reword_list);
        }

        /// <summary>
        /// dungeon_data must be non-null, because it is dereferenced at once. user_info must be
        /// non-null when is_enable_faithset_select is true, because it is dereferenced without a
        /// check. The solo label is set before SetUpButtonView, and the contents panel is filled
        /// last. server_time_updater is not read in this body.
        /// </summary>
        public void SetUp(WorldAreaTable.WorldAreaData area_data, WorldDungeonTable.WorldDungeonData dungeon_data, EnemyPickupData enemy_pickup_data, List<CpRewardData> quest_clear_reward_data_list, List<DungeonCondition> condition_data_list, List<CpFieldSceneFsm.DropItemInfo> drop_reword_list, int battle_lose_count, List<WorldDungeonWinningTable.WorldDungeonWinningData> winning_data_list, RaidInfo raid_info, CpUserInfo user_info = null, BUTTON_VIEW_TYPE button_view_type= BUTTON_VIEW_TYPE.DEFAULT, bool is_enable_faithset_select = false, CpServerTimeUpdater server_time_updater = null) {
            dungeon_data_ = dungeon_data;

            // Type is stored as an int and cast to the enum for the header and help checks below.
            EnumDefine.QUEST_DUNGEON_TYPE dungeon_type_enum = (EnumDefine.QUEST_DUNGEON_TYPE)dungeon_data_.Type;

            // クエスト名
            ui_.quest_title_txt.text = dungeon_data_.WorldDungeonName;

            // 概要
            if (string.IsNullOrEmpty(dungeon_data_.Description) == false) {
                ui_.quest_description_txt.transform.parent.gameObject.SetActive(true);
                // Turns the literal two-character sequence backslash-n from the table into real
                // line breaks.
                ui_.quest_description_txt.text = dungeon_data_.Description.Replace("\\n", "\n");
            } else {
                ui_.quest_description_txt.transform.parent.gameObject.SetActive(false);
            }

            // サムネイル
            if (string.IsNullOrEmpty(dungeon_data_.BannerName) == false) {
                // Only the first sprite of the returned array is used, and the thumbnail is shown
                // only if at least one sprite arrived and the image is bound.
                LoadSprite(dungeon_data_.BannerName, sprite => {
                    if(sprite.Length > 0 && ui_.quest_thumb_img != null) {
                        ui_.quest_thumb_img.gameObject.SetActive(true);
                        ui_.quest_thumb_img.sprite = sprite[0];
                     }
                 });
            } else {
                ui_.quest_thumb_img.gameObject.SetActive(false);
            }

            // ヘッダーアイコン
            if (dungeon_type_enum == EnumDefine.QUEST_DUNGEON_TYPE.ADV) {
                EnableElementIcon(false);
                ui_.adv_icon_img.gameObject.SetActive(true);
            } else {
                EnableElementIcon(dungeon_type_enum != EnumDefine.QUEST_DUNGEON_TYPE.LOBBY);
                ui_.adv_icon_img.gameObject.SetActive(false);
            }

            // The help button is shown only for STATUS_SYNC quests.
            ui_.help_btn.gameObject.SetActive(dungeon_type_enum == EnumDefine.QUEST_DUNGEON_TYPE.STATUS_SYNC);

            //AcamicRaid装備セット
            if (is_enable_faithset_select)
            {
                ui_.faithset_select.gameObject.SetActive(true);
                // The selector starts from the current character's faith set number.
                ui_.faithset_select.Setup(this, user_info.FaithSetContainer, user_info.CurrentCharacter.CurrentFaithSetNo.Value, user_info.FaithContainer);
                ui_.solo_btn_label.text = TextTablePeer.GetText(TextTablePeer.KEY.QUEST_DETAIL_FAITH_ENTER_BTN);
            } else {
                ui_.faithset_select.gameObject.SetActive(false);
            }
            // ボタンの表示切替
            SetUpButtonView(button_view_type);
            
            // スタミナ表示
            if (user_info != null && dungeon_data_.StaminaNumber > 0) {
                ui_.stamina_bar_attach_point.transform.parent.gameObject.SetActive(true);

                QuestStaminaBar.Create(ui_.stamina_bar_attach_point.gameObject,user_info.StaminaInfo,dungeon_data_.StaminaNumber);
                ui_.stamina_consumption_txt.text = dungeon_data_.StaminaNumber.ToString();
            } else {
                ui_.stamina_bar_attach_point.transform.parent.gameObject.SetActive(false);
            }

            // クエスト詳細内容
            if(quest_detail_contents_ == null) {
                // The prefab is loaded from Resources and parented with worldPositionStays false,
                // so it takes its local layout under the attach point.
                quest_detail_contents_ = Instantiate(Resources.Load<CpQuestDetailContents>("UI/Common/QuestDetailContents"));
                quest_detail_contents_.transform.SetParent(ui_.contents_attach_point, false);
            } else {
                // Later SetUp calls reuse the same panel and only reactivate it.
                quest_detail_contents_.gameObject.SetActive(true);
            }
            // The popup passes itself as the last argument.
            quest_detail_contents_.SetUp(enemy_pickup_data, area_data, dungeon_data_, quest_clear_reward_data_list, condition_data_list, drop_reword_list, battle_lose_count, winning_data_list, raid_info, this);
        }

        // ============================================================================
        // レイドボス専用
        // ============================================================================
        // 引数drop_reword_listなしと、引数battle_lose_countなし
        public void SetUp(WorldAreaTable.WorldAreaData area_data, WorldDungeonTable.WorldDungeonData dungeon_data, EnemyPickupData enemy_pickup_data, List<CpRewardData> quest_clear_reward_data_list, List<DungeonCondition> condition_data_list, List<WorldDungeonWinningTable.WorldDungeonWinningData> winning_data_list, RaidInfo raid_info, CpUserInfo user_info = null, BUTTON_VIEW_TYPE button_view_type = BUTTON_VIEW_TYPE.DEFAULT, bool is_enable_faithset_select = false)
        {
            // Raid variant: passes an empty drop list, a lose count of 0 and no server time
            // updater.
            SetUp(area_data, dungeon_data, enemy_pickup_data, quest_clear_reward_data_list, condition_data_list, new List<CpFieldSceneFsm.DropItemInfo>(), 0, winning_data_list, raid_info, user_info, button_view_type, is_enable_faithset_select, null);
        }

        /// <summary>
        /// Adds up the heights of active direct children only. Children of 200 and 150 plus an
        /// inactive one of 100 give 350. Reads quest_detail_contents_ without a null check, so
        /// SetUp must have run before the open animation completes.
        /// </summary>
        private void ResizeContents() {
            float height = 0f;
            foreach(Transform child in quest_detail_contents_.transform) {
                if(child.gameObject.activeSelf) {
                    height += child.GetComponent<RectTransform>().sizeDelta.y;
                }
            }

            // Pinning pivot and anchors to the top centre makes the new height grow downward while
            // the width is kept.
            ui_.contents_attach_point.pivot = new Vector2(0.5f, 1f);
            ui_.contents_attach_point.anchorMin = new Vector2(0.5f, 1f);
            ui_.contents_attach_point.anchorMax = new Vector2(0.5f, 1f);
            ui_.contents_attach_point.sizeDelta = new Vector2(ui_.contents_attach_point.sizeDelta.x, height);
        }

        /// <summary>
        /// Relies on dungeon_data_ already being assigned, which SetUp does as its first step.
        /// </summary>
        private void EnableElementIcon(bool is_enable) {
            ui_.attribute_icon_img.gameObject.SetActive(is_enable);
            if(is_enable) {
                ui_.attribute_icon_img.sprite = GetSpriteManager().GetSprite(CpItemIcon.GetElementIconSpriteName((EnumDefine.Element) dungeon_data_.ElementId));
            }
        }

        /// <summary>
        /// Forwards the reward chosen in the contents panel to OnSelectedReward, if a handler is
        /// assigned.
        /// </summary>
        private void OnSelected_QuestClearReward(CpRewardData reward_data)
        {
            if(OnSelectedReward != null)
            {
                OnSelectedReward(reward_data);
            }
        }
    }
}
