/*
 * One row of the gacha ticket select table. Layout fills in the name, description, owned count and
 * required count for the row's ticket, and greys the row out when too few tickets are owned. Press
 * handling tells a tap from a long tap. OnDown schedules OnLongTap after half a second, and
 * OnClick raises OnTapCell only if that has not fired. ThemeData and ItemContainer must be set
 * before Layout runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
public class CpGachaTicketSelectPopupTableViewCell : CpTableViewCell
{
    public event Action<GachaActionInfo> OnTapCell ;
    public event Action<GachaActionInfo> OnLongTapCell ;
    
    #region Field
    [SerializeField]
    private Text item_name_var;
    [SerializeField]
    private Text item_detail;

    [SerializeField]
    private Text has_ticket_num_var;

    [SerializeField]
    private Text exec_ticket_num_var;

    [SerializeField]
    private Image grayout;
    [SerializeField]
    private Button me_btn;



    private CpItemIcon icon_;
    private GachaActionInfo info;

    private ItemContainer item_container_;

    private int cell_index_;

    private const float kLongTapJudgeTime = 0.5f;
    private bool is_long_tap_ = false;
    #endregion   // Field

    #region Property
    public GachaActionInfo ThemeData { get { return this.info; } set { this.info = value; } }
    public ItemContainer ItemContainer { get { return this.item_container_; } set { this.item_container_ = value;} }
    public int CellIndex { get { return this.cell_index_; } set { this.cell_index_ = value; } }
    #endregion // Property

    /// <summary>
    /// Reuses an existing component on the target, so calling this twice never adds a second one.
    /// </summary>
    public static CpGachaTicketSelectPopupTableViewCell AddComponentTo(GameObject target)
    {
        var view = target.GetComponent<CpGachaTicketSelectPopupTableViewCell>();
        if ( view == null )
            view = target.AddComponent<CpGachaTicketSelectPopupTableViewCell>();
        
        return view;
    }

    #region Unity
 
    void Awake()
    {
        // The icon is duplicated and parented under the child named "icon", only if that child
        // exists.
        transform.TryFind("icon", (t) => 
        {
            icon_ = CpItemIcon.Duplicate();
            icon_.transform.SetParent(t, false);
        });

    }

    public override void Layout()
    {
         //アイコン読み込み
        GachaTicketTable.GachaTicketData ticketData = GachaTicketTablePeer.GetByPk(this.info.aid);
        // A ticket id missing from the ticket table shows empty texts and dashes and disables the
        // row.
        if(ticketData == null)
        {
            item_name_var.text = string.Empty;
            item_detail.text = string.Empty;
            has_ticket_num_var.text = "-";
            exec_ticket_num_var.text = "-";
            EnableCell(false);
            return;
        }
        icon_.SetItemImage(EnumDefine.ASSET_CATEGORY.GACHA_TICKET, this.info.aid);
        long hasNum = item_container_.CountByItemId(info.aid , EnumDefine.ASSET_CATEGORY.GACHA_TICKET);
        item_name_var.text = ticketData.Name;
        item_detail.text = ticketData.Description; 
        has_ticket_num_var.text = hasNum.ToString();
        exec_ticket_num_var.text = info.num.ToString();
        // The row is enabled only when the owned count covers the required count. Owning 3 tickets
        // with num 5 disables it, and owning 5 enables it.
        if(this.info.num > hasNum)
        {
            EnableCell(false);
        }
        else
        {
            EnableCell(true);
        }
    }
    public void EnableCell(bool enable)
    {
        me_btn.interactable = enable;
        // The grey overlay is visible exactly when the button is not interactable.
        grayout.gameObject.SetActive(!enable);
    }
    void OnDestroy()
    { }

    
    //ロングタップ用コールバック
    public void OnDown()
    {
        is_long_tap_ = false;
        // Invoke calls OnLongTap by name after kLongTapJudgeTime seconds unless CancelInvoke stops
        // it first.
        Invoke("OnLongTap",kLongTapJudgeTime);
    }
    //ロングタップOFF用のコールバック
    public void OnClick()
    {
        // Once a long tap has fired, the following click raises nothing, so a long press is never
        // also counted as a tap.
        if (!is_long_tap_)
        {
            // CancelInvoke with no arguments cancels every pending Invoke on this component,
            // including the scheduled long tap.
            CancelInvoke();
            if (this.OnTapCell != null)  this.OnTapCell(this.info);
        }
    }
    public void OnLongTap()
    {
        is_long_tap_ = true;
        if (this.OnLongTapCell != null)  this.OnLongTapCell(this.info);
    }
    #endregion   // Method
}
}
