/*
 * Fills a quest detail panel with sections for raid info, advent boss, event, quest clear rewards,
 * and entry, win and lose conditions, plus drop rewards. SetUp stores its inputs and runs one
 * setter per section. UpdateBattleLoseCount and UpdateDropReward later rerun only their own
 * section. Each setter first hides its section header, shows it again only when there is data, and
 * puts generated rows directly below the header by sibling index. Rows are created by name, so a
 * later pass reuses rows from an earlier one, and clicks from every reward row end up in the
 * OnSelectedReward event.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin {
    public class CpQuestDetailContents : MonoBehaviour {

        /// <summary>
        /// Holds the panel's fixed parts. Awake fills it by calling Bind on this object's
        /// transform, so the fields are usable only after Awake has run.
        /// </summary>
        private class Components : ITransformToClassBinder {
            // raid_loacator
            public Transform raid_loacator = null;

            // advent
            public Transform advent_root = null;
            public Image advent_img = null;
            public Image advent_attribute_icon = null;
            public Text advent_type_text = null;
            public Text advent_discription_text = null;

            // event
            public Text event_title_text = null;
            public Image event_img = null;
            public Text event_discription_text = null;
            public Text event_reword_title_text = null;
            public Text quest_reward_title_text = null;

            // enter_condition
            public Text enter_condition_title_text = null;

            // win_condition
            public Text win_condition_title_text = null;

            // lose_condition
            public Text lose_condition_title_text = null;

            // drop_reward
            public Text drop_reward_title_text = null;
        }

        private CpApplicationUIBase owner_ = null;
        private EnemyPickupData enemy_pickup_data_ = null;
        private WorldAreaTable.WorldAreaData area_data_ = null;
        private WorldDungeonTable.WorldDungeonData dungeon_data_ = null;
        private List<CpRewardData> quest_clear_reward_data_list_ = null;
        /// <summary>
        /// Used only in the JOB reward path, where rewards are split into these two lists; they are
        /// kept between calls and cleared each time.
        /// </summary>
        private List<CpRewardData> quest_clear_equipment_reward_data_list_ = null;
        private List<CpRewardData> quest_clear_other_reward_data_list_ = null;
        private List<DungeonCondition> condition_data_list_ = null;
        private List<CpFieldSceneFsm.DropItemInfo> drop_reword_list_ = null;
        private RaidInfo raid_info_ = null;
        /// <summary>
        /// Shown as the current count in the second lose condition row while in a network room.
        /// </summary>
        private int battle_lose_count_ = 0;

        private readonly Components ui_ = new Components();

        public event Action<CpRewardData> OnSelectedReward;

        /// <summary>
        /// Width of one reward row; a list is cut into rows of this many items, e.g. 12 items give
        /// rows of 5, 5 and 2.
        /// </summary>
        private readonly int kRewardColumnMax = 5;

        private readonly string kJobQuestRewardCellPrefabPath = "UI/QuestSelect/JobQuestRewardCell";

        private void Awake() {
            ui_.Bind(transform);
        }

        public void SetUp(EnemyPickupData enemy_pickup_data, WorldAreaTable.WorldAreaData area_data, WorldDungeonTable.WorldDungeonData dungeon_data, List<CpRewardData> quest_clear_reward_data_list, List<DungeonCondition> condition_data_list, List<CpFieldSceneFsm.DropItemInfo> drop_reword_list, int battle_lose_count, List<WorldDungeonWinningTable.WorldDungeonWinningData> winning_data_list, RaidInfo raid_info, CpApplicationUIBase owner)
        {
            this.enemy_pickup_data_ = enemy_pickup_data;
            this.area_data_ = area_data;
            this.dungeon_data_ = dungeon_data;
            this.quest_clear_reward_data_list_ = quest_clear_reward_data_list;
            this.condition_data_list_ = condition_data_list;
            this.drop_reword_list_ = drop_reword_list;
            this.battle_lose_count_ = battle_lose_count;
            this.raid_info_ = raid_info;
            this.owner_ = owner;

            // The fields must be assigned before these calls: SetAdventInfo reads
            // this.dungeon_data_, and several setters load sprites through this.owner_.
            SetRaidInfo(this.raid_info_);
            SetAdventInfo(this.enemy_pickup_data_, this.area_data_);
            SetEventInfo(this.enemy_pickup_data_);
            SetQuestRewardInfo(this.quest_clear_reward_data_list_, this.area_data_);
            SetEnterConditionInfo(this.condition_data_list_);
            SetWinConditionInfo(this.dungeon_data_, winning_data_list);
            SetLoseConditionInfo(this.dungeon_data_, this.battle_lose_count_, this.raid_info_);
            SetDropRewardInfo(this.drop_reword_list_);
        }

        /// <summary>
        /// Reruns only the lose condition section. Rows LoseCondition_0 and LoseCondition_1 are
        /// found by name and rewritten, not added again.
        /// </summary>
        public void UpdateBattleLoseCount(int battle_lose_count) {
            this.battle_lose_count_ = battle_lose_count;

            SetLoseConditionInfo(this.dungeon_data_, this.battle_lose_count_, this.raid_info_);
        }

        /// <summary>
        /// Reruns only the drop reward section, reusing rows named DropRewardCell_n.
        /// </summary>
        public void UpdateDropReward(List<CpFieldSceneFsm.DropItemInfo> drop_reword_list) {
            this.drop_reword_list_ = drop_reword_list;

            SetDropRewardInfo(this.drop_reword_list_);
        }

        /// <summary>
        /// The raid slot stays hidden unless raid_info is non-null and IsValid returns true.
        /// </summary>
        private void SetRaidInfo(RaidInfo raid_info)
        {
            ui_.raid_loacator.gameObject.SetActive(false);

            if (raid_info == null || !raid_info.IsValid())
            {
                return;
            }

            ui_.raid_loacator.gameObject.SetActive(true);
            RaidListCell.Create(ui_.raid_loacator.gameObject, -1).Setup(this.owner_, raid_info, false, false);
        }

        /// <summary>
        /// The advent block needs an area, a pickup with a positive id, and an area that is in the
        /// RAID category or has the ADVENT event type; otherwise it and the event reward header
        /// stay hidden.
        /// </summary>
        private void SetAdventInfo(EnemyPickupData enemy_pickup_data, WorldAreaTable.WorldAreaData area_data) {
            ui_.event_reword_title_text.transform.parent.gameObject.SetActive(false);
            ui_.advent_root.gameObject.SetActive(false);
            ui_.advent_discription_text.gameObject.SetActive(false);

            if (area_data == null) {
                return;
            }
            if (enemy_pickup_data == null) {
                return;
            }
            if (enemy_pickup_data.enemy_pickup_id <= 0) {
                return;
            }

            if (area_data.CategoryType != EnumDefine.QUEST_AREA_CATEGORY_TYPE.RAID && area_data.EventType != EnumDefine.QUEST_EVENT_TYPE.ADVENT) {
                return;
            }

            ui_.advent_root.gameObject.SetActive(true);

            string path = enemy_pickup_data.thumbnail_img_path;
            if (!string.IsNullOrEmpty(path)) {
                this.owner_.LoadSprite(path, (sprite) => {
                    if (sprite.Length > 0 && ui_.advent_img != null) {
                        ui_.advent_img.sprite = sprite[0];
                    }
                });
            }

            // Reads the element from the stored dungeon data, so dungeon_data_ must be non-null
            // whenever an advent pickup is shown.
            ui_.advent_attribute_icon.sprite = this.owner_.GetSpriteManager().GetSprite(CpItemIcon.GetElementIconSpriteName((EnumDefine.Element)this.dungeon_data_.ElementId));

            EnemyCharacterTable.EnemyCharacterData enemy_data = null;
            CpEnemyDataAccessor.GetEnemy(enemy_pickup_data.enemy_character_id, out enemy_data);

            // A failed enemy or kind lookup writes an empty type text, so no text from an earlier
            // pass is left behind.
            EnemyKindTable.EnemyKindData enemy_kind_data = enemy_data != null ? CpEnemyDataAccessor.GetEnemyKindData(enemy_data.EnemyKind) : null;
            ui_.advent_type_text.text = enemy_kind_data != null ?  enemy_kind_data.EnemyKindName : string.Empty;

            if (!string.IsNullOrEmpty(enemy_pickup_data.description)) {
                ui_.advent_discription_text.gameObject.SetActive(true);
                ui_.advent_discription_text.text = enemy_pickup_data.description;
            }


            if (enemy_pickup_data.reward_list.Count > 0) {

                ui_.event_reword_title_text.transform.parent.gameObject.SetActive(true);
                int reward_rest_count = enemy_pickup_data.reward_list.Count;
                // Only indices 0, 5, 10 and so on make a row, and div is the row number. With 7
                // rewards, i=0 builds EventRewardListCell_0 from items 0 to 4, and i=5 builds
                // EventRewardListCell_1 from 7-5=2 items.
                for (int i = 0; i < reward_rest_count; ++i) {
                    // 1行の限度数をオーバーしているか
                    int mod = i % this.kRewardColumnMax;
                    int div = i / this.kRewardColumnMax;
                    if (mod > 0) {
                        continue;
                    }

                    CpQuestDetailRewardListCell cell = CpQuestDetailRewardListCell.Create(this.gameObject, $"EventRewardListCell_{div}", ui_.event_reword_title_text.transform.parent.GetSiblingIndex() + div + 1);

                    List<CpRewardData> reward_list = new List<CpRewardData>();
                    // Items left from this row's start, capped at one row's width.
                    int row_reward_count = reward_rest_count - this.kRewardColumnMax * div;
                    if (row_reward_count > this.kRewardColumnMax) {
                        row_reward_count = this.kRewardColumnMax;
                    }
                    List<Map133_reward_list> reward_row = enemy_pickup_data.reward_list.GetRange(this.kRewardColumnMax * div, row_reward_count);
                    foreach (Map133_reward_list reward in reward_row) {
                        // Equipment rewards carry their own element; all others are tagged RANDOM.
                        if (reward.equipment != null) {
                            reward_list.Add(new CpRewardData(reward.acid, reward.aid, reward.num, (EnumDefine.Element)reward.equipment.el));
                        }
                        else {
                            reward_list.Add(new CpRewardData(reward.acid, reward.aid, reward.num, EnumDefine.Element.RANDOM));
                        }
                    }

                    cell.OnSelectedReward = this.OnSelected_Reward;
                    cell.SetUp(reward_list);

                }

            }
        }

        /// <summary>
        /// The event block is shown only for a pickup with a positive id and a non-empty
        /// reward_img_description; its title comes from quest_title.
        /// </summary>
        private void SetEventInfo(EnemyPickupData enemy_pickup_data) {
            ui_.event_title_text.transform.parent.gameObject.SetActive(false);
            ui_.event_discription_text.gameObject.SetActive(false);
            ui_.event_img.gameObject.SetActive(false);

            if (enemy_pickup_data == null) {
                return;
            }
            if (enemy_pickup_data.enemy_pickup_id <= 0) {
                return;
            }
            if (string.IsNullOrEmpty(enemy_pickup_data.reward_img_description)) {
                return;
            }

            ui_.event_title_text.transform.parent.gameObject.SetActive(true);
            ui_.event_title_text.text = enemy_pickup_data.quest_title;

            ui_.event_discription_text.gameObject.SetActive(true);
            ui_.event_discription_text.text = enemy_pickup_data.reward_img_description;

            // The image object is shown even when no path is given, and then keeps whatever sprite
            // it already had.
            ui_.event_img.gameObject.SetActive(true);
            if (!string.IsNullOrEmpty(enemy_pickup_data.reward_img_path)) {
                this.owner_.LoadSprite(enemy_pickup_data.reward_img_path, (sprite) => {
                    if (sprite.Length > 0 && ui_.event_img != null) {
                        ui_.event_img.sprite = sprite[0];
                    }
                });
            }
        }

        private void SetEnterConditionInfo(List<DungeonCondition> condition_data_list) {
            Transform parent_transform = ui_.enter_condition_title_text.transform.parent;
            parent_transform.gameObject.SetActive(false);
            if (condition_data_list == null || condition_data_list.Count <= 0) {
                return;
            }

            parent_transform.gameObject.SetActive(true);

            int condition_data_count = condition_data_list.Count;
            for (int i = 0; i < condition_data_count; ++i) {
                DungeonCondition condition_data = condition_data_list[i];
                // Rows are named EnterCondition_i and placed at header index + i + 1, so they keep
                // list order below the header.
                CpQuestDetailConditionListCell cell = CpQuestDetailConditionListCell.Create(this.gameObject, this.owner_, $"EnterCondition_{i}", parent_transform.GetSiblingIndex() + i + 1);
                // Conditions with is_challenge equal to 1 are drawn white; any other value is
                // drawn red.
                cell.SetUp(condition_data.description, null, null, condition_data.is_challenge == 1 ? Color.white : Color.red);
            }
        }

        /// <summary>
        /// winning_data_list is read only when dungeon_data is non-null, and must then be non-null
        /// itself.
        /// </summary>
        private void SetWinConditionInfo(WorldDungeonTable.WorldDungeonData dungeon_data, List<WorldDungeonWinningTable.WorldDungeonWinningData> winning_data_list) {

            Transform parent_transform = ui_.win_condition_title_text.transform.parent;
            parent_transform.gameObject.SetActive(false);
            if (dungeon_data == null) {
                return;
            }

            parent_transform.gameObject.SetActive(true);
            // Dungeon types 4 and 6 use the first label; every other type uses the second.
            ui_.win_condition_title_text.text = dungeon_data.Type == 4 || dungeon_data.Type == 6 ? "退出条件" : "クリア条件";


            int winning_data_count = winning_data_list.Count;
            for(int i = 0; i < winning_data_count; ++i) {

                WorldDungeonWinningTable.WorldDungeonWinningData winning_data = winning_data_list[i];

                string enemy_thumb_path = string.Empty;
                ModelEnemyTable.ModelEnemyData model_enemy_data;
                // Only winning type 1 refers to a model enemy. If that lookup fails or the type
                // differs, the path stays empty and the row shows the generic icon.
                if (winning_data.WorldDungeonWinningType == 1 && CpEnemyDataAccessor.GetModelInfoByIndex(winning_data.WorldDungeonWinningTypeTarget, out model_enemy_data)) {
                    enemy_thumb_path = model_enemy_data.ModelEnemyThumbPath;
                }

                CpQuestDetailConditionListCell cell = CpQuestDetailConditionListCell.Create(this.gameObject, this.owner_, $"WinCondition_{i}", parent_transform.GetSiblingIndex() + i + 1);
                cell.SetUp(winning_data.WorldDungeonWinningDescription, null, enemy_thumb_path);
            }
        }

        private void SetLoseConditionInfo(WorldDungeonTable.WorldDungeonData dungeon_data, int battle_lose_count, RaidInfo raid_info)
        {
            Transform parent_transform = ui_.lose_condition_title_text.transform.parent;
            parent_transform.gameObject.SetActive(false);
            // No lose conditions are listed for a missing dungeon, for ADV dungeons, or for type
            // 4.
            if (dungeon_data == null || dungeon_data.Type == (int)EnumDefine.QUEST_DUNGEON_TYPE.ADV || dungeon_data.Type == 4) {
                return;
            }

            parent_transform.gameObject.SetActive(true);

            // Row 0 is the time limit and row 1 the lose limit.
            const int kLoseConditionCount = 2;
            for (int i = 0; i < kLoseConditionCount; ++i)
            {
                string text = string.Empty;
                string sub_text = string.Empty;

                // 制限時間
                if (i == 0) {

                    // A valid raid uses a fixed raid time text instead of formatting the dungeon's
                    // TimeLimit.
                    if (raid_info != null && raid_info.IsValid())
                    {
                        text = TextTablePeer.GetText(TextTablePeer.KEY.QUEST_DETAIL_LOSE_RAID_TIME_LIMIT);
                    }
                    else
                    {
                        text = string.Format(TextTablePeer.GetText(TextTablePeer.KEY.QUEST_DETAIL_LOSE_TIME_LIMIT), dungeon_data.TimeLimit);
                    }
                }

                // プレイ回数
                else if (i == 1) {
                    text = string.Format(TextTablePeer.GetText(TextTablePeer.KEY.QUEST_DETAIL_LOSE_COUNT), dungeon_data.LoseLimit);
                    // battle_lose_count is shown against LoseLimit only while PhotonNetwork.room
                    // exists. Otherwise sub_text stays empty and the cell hides its sub line.
                    if (PhotonNetwork.room != null) {
                        sub_text = string.Format(TextTablePeer.GetText(TextTablePeer.KEY.QUEST_DETAIL_LOSE_FIELD_COUNT), battle_lose_count, dungeon_data.LoseLimit);
                    }
                }
                CpQuestDetailConditionListCell cell = CpQuestDetailConditionListCell.Create(this.gameObject, this.owner_, $"LoseCondition_{i}", parent_transform.GetSiblingIndex() + i + 1);
                cell.SetUp(text, sub_text);
            }
        }

        /// <summary>
        /// Non-JOB areas, or a null area_data, put rewards straight into rows of kRewardColumnMax.
        /// JOB areas split them into equipment and everything else.
        /// </summary>
        private void SetQuestRewardInfo(List<CpRewardData> reward_data_list, WorldAreaTable.WorldAreaData area_data) {
            Transform parent_transform = ui_.quest_reward_title_text.transform.parent;
            parent_transform.gameObject.SetActive(false);
            if (reward_data_list == null || reward_data_list.Count <= 0) {
                return;
            }

            parent_transform.gameObject.SetActive(true);

            if (area_data == null || area_data.CategoryType != EnumDefine.QUEST_AREA_CATEGORY_TYPE.JOB) {

                int reward_rest_count = reward_data_list.Count;
                for (int i = 0; i < reward_rest_count; ++i) {
                    // 1行の限度数をオーバーしているか
                    int mod = i % this.kRewardColumnMax;
                    int div = i / this.kRewardColumnMax;
                    if (mod > 0) {
                        continue;
                    }

                    CpQuestDetailRewardListCell cell = CpQuestDetailRewardListCell.Create(this.gameObject, $"QuestClearRewardCell_{div}", parent_transform.GetSiblingIndex() + div + 1);
                    int row_reward_count = reward_rest_count - this.kRewardColumnMax * div;
                    if (row_reward_count > this.kRewardColumnMax) {
                        row_reward_count = this.kRewardColumnMax;
                    }

                    cell.OnSelectedReward = this.OnSelected_Reward;
                    cell.SetUp(reward_data_list.GetRange(this.kRewardColumnMax * div, row_reward_count));
                }

            }
            else {
                // The split lists are fields reused across calls, so they are emptied first to
                // keep a second pass from adding to the first.
                if (this.quest_clear_equipment_reward_data_list_ != null) {
                    this.quest_clear_equipment_reward_data_list_.Clear();
                }
                if (this.quest_clear_other_reward_data_list_ != null) {
                    this.quest_clear_other_reward_data_list_.Clear();
                }

                foreach (CpRewardData reward_data in reward_data_list) {
                    if (reward_data.AssetCategory == EnumDefine.ASSET_CATEGORY.EQUIP) {
                        if (this.quest_clear_equipment_reward_data_list_ == null) {
                            this.quest_clear_equipment_reward_data_list_ = new List<CpRewardData>();
                        }

                        this.quest_clear_equipment_reward_data_list_.Add(reward_data);
                    }
                    else {
                        if (this.quest_clear_other_reward_data_list_ == null) {
                            this.quest_clear_other_reward_data_list_ = new List<CpRewardData>();
                        }

                        this.quest_clear_other_reward_data_list_.Add(reward_data);
                    }
                }

                // Non-equipment rewards use the same QuestClearRewardCell_n row names and layout
                // as the non-JOB path.
                if (this.quest_clear_other_reward_data_list_ != null) {
                    int rest_count = this.quest_clear_other_reward_data_list_.Count;
                    for (int i = 0; i < rest_count; ++i) {
                        // 1行の限度数をオーバーしているか
                        int mod = i % this.kRewardColumnMax;
                        int div = i / this.kRewardColumnMax;
                        if (mod > 0) {
                            continue;
                        }

                        CpQuestDetailRewardListCell cell = CpQuestDetailRewardListCell.Create(this.gameObject, $"QuestClearRewardCell_{div}", parent_transform.GetSiblingIndex() + div + 1);
                        int row_count = rest_count - this.kRewardColumnMax * div;
                        if (row_count > this.kRewardColumnMax) {
                            row_count = this.kRewardColumnMax;
                        }

                        cell.OnSelectedReward = this.OnSelected_Reward;
                        cell.SetUp(this.quest_clear_other_reward_data_list_.GetRange(this.kRewardColumnMax * div, row_count));
                    }
                }

                // Each equipment reward gets its own CpJobQuestRewardCell named
                // QuestClearRewardEquipmentCell_i. The click handler is wired only when the cell
                // is first created; a reused cell keeps the handler it already has.
                if (this.quest_clear_equipment_reward_data_list_ != null) {
                    int reward_data_count = this.quest_clear_equipment_reward_data_list_.Count;
                    for (int i = 0; i < reward_data_count; ++i) {
                        CpRewardData reward_data = this.quest_clear_equipment_reward_data_list_[i];

                        string row_name = $"QuestClearRewardEquipmentCell_{i}";

                        CpJobQuestRewardCell cell;
                        Transform cell_transform = this.gameObject.transform.Find(row_name);
                        if (cell_transform == null) {
                            cell = CpJobQuestRewardCell.Instantiate(Resources.Load<CpJobQuestRewardCell>(kJobQuestRewardCellPrefabPath));
                            cell.gameObject.name = row_name;
                            cell.transform.SetParent(this.gameObject.transform, false);
                            cell.DataIndex = i;
                            // The handler reads RewardData from the clicked cell, so it reports
                            // what that cell last showed.
                            cell.SetOnClick(delegate (CpScrollRectRecycleCellBase cell_base) {
                                OnSelected_Reward((cell_base as CpJobQuestRewardCell).RewardData);
                            });
                        }
                        else {
                            cell = cell_transform.GetComponent<CpJobQuestRewardCell>();
                        }
                        // Each equipment cell is moved to just below the header, pushing earlier
                        // ones down. With two equipment rewards and one other row, the order
                        // becomes cell 1, cell 0, then the other row.
                        cell.transform.SetSiblingIndex(parent_transform.GetSiblingIndex() + 1);
                        cell.Show(reward_data);
                    }
                }
            }
        }

        private void SetDropRewardInfo(List<CpFieldSceneFsm.DropItemInfo> drop_reward_list) {
            Transform parent_transform = ui_.drop_reward_title_text.transform.parent;
            parent_transform.gameObject.SetActive(false);
            if (drop_reward_list == null || drop_reward_list.Count <= 0) {
                return;
            }

            parent_transform.gameObject.SetActive(true);

            int drop_reward_count = drop_reward_list.Count;
            for (int i = 0; i < drop_reward_count; ++i) {
                // 1行の限度数をオーバーしているか
                int mod = i % this.kRewardColumnMax;
                int div = i / this.kRewardColumnMax;
                if (mod > 0) {
                    continue;
                }

                CpQuestDetailRewardListCell cell = CpQuestDetailRewardListCell.Create(this.gameObject, $"DropRewardCell_{div}", parent_transform.GetSiblingIndex() + div + 1);

                List<CpRewardData> reward_list = new List<CpRewardData>();
                int row_reward_count = drop_reward_count - this.kRewardColumnMax * div;
                if (row_reward_count > this.kRewardColumnMax) {
                    row_reward_count = this.kRewardColumnMax;
                }
                List<CpFieldSceneFsm.DropItemInfo> reward_row = drop_reward_list.GetRange(this.kRewardColumnMax * div, row_reward_count);
                foreach (CpFieldSceneFsm.DropItemInfo reward in reward_row) {
                    // Each drop becomes a CpRewardData that keeps its equipment and ability info
                    // and carries the is_new_ flag over as IsNew.
                    var reward_data = new CpRewardData(reward.ItemType, reward.ItemId, reward.num_, reward.EquipmentStatusInfo, reward.AbilityInfo);
                    reward_data.IsNew = reward.is_new_;
                    reward_list.Add(reward_data);
                }

                cell.OnSelectedReward = this.OnSelected_Reward;
                cell.SetUp(reward_list);

            }
        }

        /// <summary>
        /// Passes row clicks on to OnSelectedReward; without a subscriber nothing happens.
        /// </summary>
        private void OnSelected_Reward(CpRewardData reward_data) {
            if (this.OnSelectedReward != null) {
                this.OnSelectedReward(reward_data);
            }
        }
    }
}
