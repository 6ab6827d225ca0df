/*
 * Fills one reusable row in a scrolling dungeon list. Show sets the button sprite, name, element
 * or ADV icon, lock cover, NEW/CLEAR badge, optional reward thumbnail and first condition from the
 * data passed in. SetUp must give an owner before Show, because Show uses the owner's sprite
 * manager. The click setters replace earlier listeners, so a reused cell calls only the latest
 * action and passes itself, letting the caller read DungeonData and RewardData.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin {
    public class CpQuestDungeonCell : CpScrollRectRecycleCellBase {
        class Components : ITransformToClassBinder {
            // ダンジョン名
            public Text dungeon_name_text = null;
            // エレメント属性
            public Image dungeon_element_icon = null;
            // ADV（採集・ドロップ）アイコン
            public Image dungeon_adv_icon = null;
            // NEWアイコン
            public Transform new_icon = null;
            // CLEARアイコン
            public Transform clear_icon = null;
            // ダンジョンリンクボタン
            public Button button = null;
            // ダンジョンボタン
            public Image button_image = null;
            // ボタンを覆う画像
            public Image button_cover = null;
            // 報酬ブロック
            public Transform reward = null;
            // 報酬のサムネイル
            public CpItemIcon reward_thumb = null;
            // 報酬リンクボタン
            public Button reward_button = null;
            // 条件とアイコン
            public Transform condition = null;
            // 条件
            public Text condition_text = null;
            public Transform condition_icon = null;
        }

        private readonly Components ui_ = new Components();
        
        /// <summary>
        /// Both properties hold the data from the latest Show, so click handlers can read them from
        /// the cell they receive.
        /// </summary>
        public WorldDungeonTable.WorldDungeonData DungeonData { get; private set; }
        public WorldDungeonRewardTable.WorldDungeonRewardData RewardData { get; private set; }

        private CpApplicationUIBase owner_ = null;
        /// <summary>
        /// Replaced on every Show; IsNotMeetEnterCondisions reads it.
        /// </summary>
        private List<DungeonCondition> dungeon_condition_data_list_ = new List<DungeonCondition>();

        void Awake() {
            ui_.Bind(transform);
            
            // Replaces the bound button_image with the Image on the button's own object.
            ui_.button_image = ui_.button.GetComponent<Image>();
        }

        public void SetActiveButton(bool is_active) {
            if (ui_.button == null) { return; }
            // Turns off only the Button component: clicks stop while the graphic stays visible.
            ui_.button.enabled = is_active;
        }

        public void SetOnClick(Action<CpScrollRectRecycleCellBase> action) {
            if (ui_.button == null) { return; }
            // The old listener is removed first, because a recycled cell would otherwise also call
            // the action set for its previous row.
            ui_.button.onClick.RemoveAllListeners();
            ui_.button.onClick.AddListener(() => {
                action(this);
            });
        }

        public void SetOnRewardClick(Action<CpScrollRectRecycleCellBase> action) {
            if (ui_.reward_button == null) { return; }
            ui_.reward_button.onClick.RemoveAllListeners();
            ui_.reward_button.onClick.AddListener(() => {
                action(this);
            });
        }

        public void SetUp(CpApplicationUIBase owner) {
            owner_ = owner;
        }

        /// <summary>
        /// SetUp must have run first, and dungeon_condition_data_list must be non-null, since Count
        /// and Any are used on it. The button sprite falls back to "que_btn3" when CellImageName is
        /// empty.
        /// </summary>
        public void Show(EnumDefine.QUEST_AREA_CATEGORY_TYPE area_category_type, WorldDungeonTable.WorldDungeonData dungeon_data, List<DungeonCondition> dungeon_condition_data_list, bool is_cleared, WorldDungeonRewardTable.WorldDungeonRewardData reward_data = null) {
            DungeonData = dungeon_data;
            dungeon_condition_data_list_ = dungeon_condition_data_list;
            RewardData = reward_data;

            // ボタン
            ui_.button_image.sprite = owner_.GetSpriteManager().GetSprite(!string.IsNullOrEmpty(dungeon_data.CellImageName) ? dungeon_data.CellImageName : "que_btn3");
            // ダンジョン名
            ui_.dungeon_name_text.text = DungeonData.WorldDungeonName;
            // エレメントアイコン
            if (DungeonData.Type == (int) EnumDefine.QUEST_DUNGEON_TYPE.ADV) {
                ui_.dungeon_element_icon.gameObject.SetActive(false);
                ui_.dungeon_adv_icon.gameObject.SetActive(true);
            } else {
                ui_.dungeon_element_icon.gameObject.SetActive(true);
                ui_.dungeon_adv_icon.gameObject.SetActive(false);
                ui_.dungeon_element_icon.sprite = owner_.GetSpriteManager().GetSprite(CpItemIcon.GetElementIconSpriteName((EnumDefine.Element) DungeonData.ElementId));
            }
            // クエストのNEW、CLEARのアイコン
            bool is_not_meet_enter_conditions = IsNotMeetEnterCondisions();
            // The cover appears when any entry condition is unmet.
            ui_.button_cover.gameObject.SetActive(is_not_meet_enter_conditions);
            // A locked or RAID dungeon shows neither badge; otherwise it shows NEW when not
            // cleared and CLEAR when cleared.
            if (is_not_meet_enter_conditions == false && DungeonData.Type != (int)EnumDefine.QUEST_DUNGEON_TYPE.RAID) {
                ui_.new_icon.gameObject.SetActive(!is_cleared);
                ui_.clear_icon.gameObject.SetActive(is_cleared);
            } else {
                ui_.new_icon.gameObject.SetActive(false);
                ui_.clear_icon.gameObject.SetActive(false);
            }
            // 報酬
            if (RewardData != null && area_category_type == EnumDefine.QUEST_AREA_CATEGORY_TYPE.JOB) {
                // The reward block needs reward data and the JOB area category; in any other case
                // it is hidden.
                ui_.reward.gameObject.SetActive(true);
                ui_.reward_button.gameObject.SetActive(true);
                EnumDefine.ASSET_CATEGORY asset_category = (EnumDefine.ASSET_CATEGORY) RewardData.AssetCategoryId;
                ui_.reward_thumb.SetItemImage(asset_category, RewardData.AssetId, null);
            } else {
                ui_.reward.gameObject.SetActive(false);
                ui_.reward_button.gameObject.SetActive(false);
            }
            // 達成条件
            if (dungeon_condition_data_list_.Count > 0) {
                // Only the first condition's text is shown, and the icon marks that more exist:
                // three conditions show the first description with the icon.
                ui_.condition.gameObject.SetActive(true);
                ui_.condition_text.text = dungeon_condition_data_list_.First().description;
                ui_.condition_icon.gameObject.SetActive(dungeon_condition_data_list_.Count > 1);
            } else {
                ui_.condition.gameObject.SetActive(false);
            }
        }

        /// 入場可能条件を満たしていないか
        private bool IsNotMeetEnterCondisions() {
            // A condition with is_challenge equal to 0 counts as unmet; an empty list returns
            // false, so no cover is shown.
            return dungeon_condition_data_list_.Any(data => data.is_challenge == 0);
        }
    }
}
