/*
 * Shows gacha history records in a popup. The records go to a table view controller that is looked
 * up on the table view object. A text replaces the table when there are no records, and the close
 * button forwards to a callback the caller supplies. SetUp must run before the popup is used,
 * because it fetches the controller and wires the handlers. Scrolling stays off from Open until
 * the open animation completes, and again from Close.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Graphic;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
public class CpGachaHistoryList : CpApplicationPopupUIBase
{   
    #region Field
    [Tooltip("下部の閉じるボタン")]
    [SerializeField]
    private Button btn_close_var;

    [Tooltip("テーブルビューオブジェクト")]
    [SerializeField]
    private GameObject table_view;

    [Tooltip("プレゼントが無い場合の文言")]
    [SerializeField]
    private Text no_present_txt_var;
    
    [Tooltip("スクロールレクトを指定")]
    [SerializeField]
    private ScrollRect scroll_rect_;

    #endregion   // Field

    private List<CpGachaHistoryListInfo> history_list_;
    private CpGachaHistoryListTableViewController table_controller;

    private Action close_callback_;

    #region Unity
    void Awake()
	{
    }
    void Update()
    {
    }

    /// <summary>
    /// SetUp may be called more than once. The cell-tap handler is removed before it is added and
    /// the close button's listeners are cleared, so each call leaves exactly one subscription of
    /// each.
    /// </summary>
    public void SetUp(List<CpGachaHistoryListInfo> h_list, Action close_btn_callback)
    {
        if (table_controller == null)
        {
            table_controller = table_view.GetComponent<CpGachaHistoryListTableViewController>();
        }

        no_present_txt_var.gameObject.SetActive(false);
        history_list_ = h_list;
        table_controller.SetRecord( history_list_ );
        
        close_callback_ = close_btn_callback;
        
        table_controller.OnTapCell -= this.OnTapCell;
        table_controller.OnTapCell += this.OnTapCell;

        btn_close_var.onClick.RemoveAllListeners();
		btn_close_var.onClick.AddListener(this.OnClickClose);

		// With zero records the empty-list text is shown in place of the table. It was hidden near
		// the top of SetUp.
		if( history_list_.Count < 1 )
		{
			no_present_txt_var.gameObject.SetActive(true);
		}
		else
		{
			no_present_txt_var.gameObject.SetActive(false);
		}
    }

    void OnClickClose()
	{
        if (close_callback_ != null)
        {
            close_callback_.Invoke();
        }
    }
    #region StrageParts
    public override void Open() {
        // Scrolling is disabled while the open animation plays, and CompleteOpenAnimation turns it
        // back on.
        scroll_rect_.enabled = false;
		base.Open();
	}

	public override void CompleteOpenAnimation()
	{
		base.CompleteOpenAnimation();
        scroll_rect_.enabled = true;
	}

	public override void Close() {
        scroll_rect_.enabled = false;
		base.Close();
	}
	#endregion

	private void OnTapCell(CpGachaHistoryListInfo info)
	{
    }

    protected override void OnDestroy()
	{
		table_controller.OnTapCell -= OnTapCell;
		btn_close_var.onClick.RemoveAllListeners();
		base.OnDestroy();
	}

    #endregion   // Method
}
}
