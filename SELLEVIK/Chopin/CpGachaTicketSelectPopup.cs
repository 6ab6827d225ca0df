/*
 * Popup listing gacha actions in a table, one row per GachaActionInfo. A tapped row or the close
 * button is relayed to subscribers of OnTapCellEvent and OnTapCancelEvent. SetUp must be called
 * before the popup is shown. Scrolling is disabled from Open until the open animation completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
public class CpGachaTicketSelectPopup : CpApplicationPopupUIBase
{
    public event Action<GachaActionInfo> OnTapCellEvent;
    public event Action OnTapCancelEvent;

    #region Field
    [Tooltip("TIPS_STRING")]
    [SerializeField]
    private Button btn_close_var;
    [Tooltip("TIPS_STRING")]
    [SerializeField]
    private Text notes_var;
    [SerializeField]
    private CpGachaTicketSelectPopupTableViewController table_controller = null;
    [SerializeField]
    private ScrollRect scroll_rect_;
    #endregion // Field

    #region Unity
    /// <summary>
    /// Removes every subscriber from both events, so a reused popup does not notify handlers from
    /// an earlier use.
    /// </summary>
    public void ClearEvents()
    {
        OnTapCellEvent = null;
        OnTapCancelEvent = null;
    }

    /// <summary>
    /// Repeated calls are allowed: the tap handler is removed before it is added and the close
    /// listeners are cleared. ToList copies datas into a new list, so later writes to the array do
    /// not change the table's records.
    /// </summary>
    public void SetUp(GachaActionInfo[] datas, ItemContainer item_container)
    {
        List<GachaActionInfo> records = datas.ToList();
        
        table_controller.SetRecord(records, item_container);

        table_controller.OnTapCell -= this.OnTapCell;
        table_controller.OnTapCell += this.OnTapCell;

        btn_close_var.onClick.RemoveAllListeners();
        btn_close_var.onClick.AddListener(OnTapCancel);
    }
    /// <summary>
    /// お知らせラベルを設定
    /// </summary>
    /// <param name="label"></param>
    public void SetNoticeLabel(string label)
    {
        notes_var.text = label;
    }

    private void OnTapCell(GachaActionInfo type)
    {
        if (OnTapCellEvent != null)
			OnTapCellEvent(type);
    }
    
    private void OnTapCancel()
    {
        if (OnTapCancelEvent != null)
			OnTapCancelEvent();
    }

    protected override void OnDestroy()
    {
        table_controller.OnTapCell -= OnTapCell;
        btn_close_var.onClick.RemoveAllListeners();
		base.OnDestroy();
    }
    #endregion   // Method

    //スクロールレクトの操作ようのフラグ
    public override void Open()
    {
        scroll_rect_.enabled = false;
        base.Open();
    }

    public override void CompleteOpenAnimation()
    {
        base.CompleteOpenAnimation();
        scroll_rect_.enabled = true;
    }
}
}
