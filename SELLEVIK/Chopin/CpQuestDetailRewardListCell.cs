/*
 * Turns a short list of rewards into one row of result thumbnails, reusing a row that already has
 * the given name. Create finds or instantiates the result cell prefab, adds this component to it
 * if missing, and hides every thumbnail slot. SetUp then fills and shows one slot per reward, in
 * order. OnSelectedReward must be set before SetUp, because click actions are wired only while it
 * is non-null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin {
    public class CpQuestDetailRewardListCell : MonoBehaviour {
        private static string kPrefabPath = "UI/Common/QuestResultUiCellItem";

        private CpResultUiCellItem result_cell_ = null;

        private List<CpRewardData> reward_data_list_ = new List<CpRewardData>();

        public Action<CpRewardData> OnSelectedReward {
            private get; set;
        } = null;

        public static CpQuestDetailRewardListCell Create(GameObject parent, string name, int sibling_index = 0) {
            Transform transform = parent.transform.Find(name);
            CpResultUiCellItem result_cell = null;
            if (transform == null) {
                result_cell = GameObject.Instantiate(Resources.Load<CpResultUiCellItem>(kPrefabPath));
            }
            else {
                result_cell = transform.gameObject.GetComponent<CpResultUiCellItem>();
            }
            result_cell.transform.SetParent(parent.transform, false);
            result_cell.transform.SetSiblingIndex(sibling_index);

            // This component lives on the result cell's own object and is added on first use.
            // Setting name renames that object, so a later Find with the same name reuses it.
            CpQuestDetailRewardListCell ret = result_cell.gameObject.GetComponent<CpQuestDetailRewardListCell>();
            if (ret == null) {
                ret = result_cell.gameObject.AddComponent<CpQuestDetailRewardListCell>();
            }
            ret.name = name;
            ret.result_cell_ = result_cell;

            // All slots are hidden so a reused row shows only the slots SetUp turns back on.
            foreach(CpResultThumbnailItem item in ret.result_cell_.ThumbnailItem) {
                item.gameObject.SetActive(false);
            }

            return ret;
        }

        /// <summary>
        /// Slot i shows reward i, so the list must not be longer than ThumbnailItem;
        /// CpQuestDetailContents passes at most five.
        /// </summary>
        public void SetUp(List<CpRewardData> reward_data_list) {
            this.reward_data_list_ = reward_data_list;

            int cell_max = this.reward_data_list_.Count;

            for (int i = 0; i < cell_max; ++i) {
                CpRewardData reward_data = this.reward_data_list_[i];
                CpResultThumbnailItem cell = this.result_cell_.ThumbnailItem[i];
                
                cell.gameObject.SetActive(true);
                
                // JOB and both treasure categories show no count.
                if(!(reward_data.AssetCategory == EnumDefine.ASSET_CATEGORY.JOB || reward_data.AssetCategory == EnumDefine.ASSET_CATEGORY.TREASURE_DEF || reward_data.AssetCategory == EnumDefine.ASSET_CATEGORY.TREASURE_LOTTERY)) {
                    cell.SetItemCount(reward_data.AssetCategory, reward_data.AssetNum);
                }

                cell.SetItemImage(reward_data.AssetCategory, reward_data.AssetId, null);
                
                // Only equipment shows an element, read from EquipmentStatusInfo, which must then
                // be set.
                if (reward_data.AssetCategory == EnumDefine.ASSET_CATEGORY.EQUIP)
                {
                    cell.SetElement(reward_data.EquipmentStatusInfo.Element);
                }
                
                // Treasure rewards never get a click action.
                if (this.OnSelectedReward != null && !(reward_data.AssetCategory == EnumDefine.ASSET_CATEGORY.TREASURE_DEF || reward_data.AssetCategory == EnumDefine.ASSET_CATEGORY.TREASURE_LOTTERY))
                {
                    cell.SetButtonClickAction(this.OnCLick_ThumbButton, reward_data);
                }
            }
        }

        /// <summary>
        /// The slot hands back the object given to SetButtonClickAction, which is always a
        /// CpRewardData here.
        /// </summary>
        private void OnCLick_ThumbButton(object reward_data) {
            this.OnSelectedReward((CpRewardData)reward_data);
        }
    }
}
