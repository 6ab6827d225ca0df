/*
 * Shows one job-quest reward in a recyclable scroll-list cell. On Awake it finds its name text,
 * description text and item icon by walking the child hierarchy by object name, then clears both
 * texts. Show stores the reward and fills the texts and icon based on the reward's asset category,
 * reading master tables or the reward's own status info. SetOnClick and SetActiveButton work on a
 * Button on the same object, and SetOnClick adds one if it is missing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace SELLEVIK.Chopin
{
/// <summary>
/// ジョブ解放クエストの報酬Cell
/// </summary>
public class CpJobQuestRewardCell : CpScrollRectRecycleCellBase
{
    /// <summary>
    /// These three views are not set in the inspector; Traverse finds them by child object name.
    /// </summary>
    Text reward_name_;
    CpItemIcon reward_item_icon_;
    Text item_info_;
    public CpRewardData RewardData { get; private set; }

    /// <summary>
    /// Searches depth first through every descendant, not just direct children, and matches by
    /// exact name. If two descendants share a name, the one visited later overwrites the earlier
    /// match.
    /// </summary>
    private void Traverse(Transform t)
    {
        foreach (Transform cd in t)
        {

            switch (cd.name)
            {
                case "jqrc_eq_tx_name_var":
                    reward_name_ = cd.GetComponent<Text>();
                    break;
                case "item_info":
                    item_info_ = cd.GetComponent<Text>();
                    break;
                case "ItemIcon":
                    reward_item_icon_ = cd.GetComponent<CpItemIcon>();
                    break;
            }

            Traverse(cd);
        }
    }

    /// <summary>
    /// Traverse is skipped when reward_name_ is already set. Both texts are cleared so a fresh cell
    /// shows nothing before Show runs.
    /// </summary>
    private void Awake()
    {
        if (reward_name_ == null)
        {
            Traverse(this.transform);
        }

        this.reward_name_.text = string.Empty;
        this.item_info_.text = string.Empty;
    }

    /// <summary>
    /// Only toggles an existing Button component and adds none, so a cell without a Button is left
    /// unchanged.
    /// </summary>
    public void SetActiveButton(bool is_active)
    {
        Button btn = gameObject.GetComponent<Button>();
        if (btn)
        {
            btn.enabled = is_active;
        }
    }

    /// <summary>
    /// Adds a Button if the cell has none. Old listeners are removed first, so a recycled cell that
    /// is set up again calls only the newest action, once per click, and passes itself as the
    /// argument.
    /// </summary>
    public void SetOnClick(Action <CpScrollRectRecycleCellBase> action)
    {
        Button btn = gameObject.GetComponent<Button>();
        if (btn == null)
        {
            btn = gameObject.AddComponent<Button>();
        }

        if (btn != null)
        {
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() =>
            {
                action(this);
            });
        }
    }


    //獲得アイテム情報
    public void Show(CpRewardData reward)
    {
        // RewardData is stored before the switch, so the ability case can read it back through the
        // property.
        this.RewardData = reward;
        var category = reward.AssetCategory;

        // A category with no case here leaves the texts and icon as they were, including values
        // from an earlier Show on a reused cell.
        switch (category)
        {
            case EnumDefine.ASSET_CATEGORY.EQUIP:
                {
                    var data    = reward.EquipmentStatusInfo; 

                    this.reward_name_.text = string.Format("{0}", data.EquipmentData.Name);
					this.item_info_.text = data.Description;

                    this.reward_item_icon_.SetItemImage(category, data.EquipmentData.ThumbPath);
                    // Only equipment sets an element on the icon.
                    this.reward_item_icon_.SetElement(data.Element);
                }
                break;
            case EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY:
            case EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY:
                {
                    var data    = RewardData.AbilityInfo;

                    this.reward_item_icon_.SetItemImage(category, data.AbilityData.ThumbPath);
                    this.reward_name_.text = data.AbilityData.Name;
					this.item_info_.text = data.Description;
                }
                break;
            case EnumDefine.ASSET_CATEGORY.MATERIA:
                {
                    var data    = MaterialTablePeer.GetByPk(reward.AssetId);

                    this.reward_item_icon_.SetItemImage(category, data.ThumbPath);
                    this.reward_name_.text = data.Name;
                    this.item_info_.text = data.Description;
                }
                break;
            case EnumDefine.ASSET_CATEGORY.GEM:
                {
                    // The icon is looked up from the asset id alone, with no master-table row. The
                    // info text is the amount directly followed by the item name, so an AssetNum
                    // of 500 gives "500" plus the name.
                    this.reward_item_icon_.SetItemImage(category, reward.AssetId);
                    this.reward_name_.text = CpItemIcon.GetItemName(category, reward.AssetId);
                    this.item_info_.text = string.Format("{0}{1}", reward.AssetNum, CpItemIcon.GetItemName(category, reward.AssetId));
                }
                break;
            case EnumDefine.ASSET_CATEGORY.GIL:
                {
                    this.reward_item_icon_.SetItemImage(category, reward.AssetId);
                    this.reward_name_.text = CpItemIcon.GetItemName(category, reward.AssetId);
                    this.item_info_.text = string.Format("{0}{1}", reward.AssetNum, CpItemIcon.GetItemName(category, reward.AssetId));
                }
                break;
            case EnumDefine.ASSET_CATEGORY.MATERIA_EXCHANGE:
                {
                    var data = ItemExchangeMaterialTablePeer.GetByPk(reward.AssetId);

                    this.reward_item_icon_.SetItemImage(category, data.ThumbPath);
                    this.reward_name_.text = data.Name;
                    this.item_info_.text = data.Description;
                }
                break;
            case EnumDefine.ASSET_CATEGORY.GACHA_TICKET:
                {
                    var data = GachaTicketTablePeer.GetByPk(reward.AssetId);

                    this.reward_item_icon_.SetItemImage(category, data.ThumbPath);
                    this.reward_name_.text = data.Name;
                    this.item_info_.text = data.Description;
                }
                break;
            case EnumDefine.ASSET_CATEGORY.RECOVERY_MEDICINE:
                {
                    var data = RecoveryMedicineTablePeer.GetDataByPrimarykey(reward.AssetId);

                    this.reward_item_icon_.SetItemImage(category, data.ThumbPath);
                    this.reward_name_.text = data.Name;
                    this.item_info_.text = data.Description;
                }
                break;
        }
    }
}
}
