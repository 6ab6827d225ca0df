/*
 * Shows the present list as a recycled scroll table and forwards the player's choices to callbacks
 * supplied by its owner. Awake wires the receive-all and close buttons. SetUp must run before any
 * click or cell event can reach a callback: each call stores the list and callbacks, rebuilds the
 * table and toggles the empty-state text. Receiving one cell's present and pressing receive-all
 * share one callback, which gets a list either way. The scroll rect is disabled from Open and
 * Close until the open animation completes, so the table does not scroll during the transition.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace SELLEVIK.Chopin
{
/// <summary>
/// プレゼントボックスポップアップ
/// </summary>
public class CpPresentBoxPopup : CpApplicationPopupUIBase
{
	private class Components : ITransformToClassBinder
	{
		public Text title_text;                        // タイトル
		public Transform table_attachpoint;            // テーブルビューの添付先
		public Text no_item_list_text;                 // プレゼントがない時の文言
		public Text notice_text;                       // プレゼントボックスの注釈
		public Button btn_all_get_var;                 // 全受け取りボタン
		public Button btn_close_var;                   // 閉じるボタン
	}

	/// <summary>
	/// Bound to this object's transform in Awake, before any other member reads its fields.
	/// </summary>
	private readonly Components components_ = new Components();

	private CpDynamicScrollRectRecycle present_list_table_;          // プレゼント一覧テーブル
	private ScrollRect present_list_table_scroll_rect_;              // プレゼント一覧テーブルのUnity純正コンポーネント
	private Action<List<PresentInfo>> selected_callback_;            // 受け取りが選択された時に呼び出すコールバック
	private Action<PresentInfo> selected_detail_callback_;           // 詳細が選択された時に呼び出すコールバック
	private Action close_callback_;                                  // 閉じるボタンが押された時に呼び出すコールバック
	/// <summary>
	/// Held by reference, not copied, so when the caller clears and refills this same list,
	/// OnShow_Cell and receive-all read the new entries.
	/// </summary>
	private List<PresentInfo> present_info_list_;


	private void Awake()
	{
		this.components_.Bind(this.transform);

		// 全受け取りボタン
		this.components_.btn_all_get_var.OnClickAsObservable().Subscribe(OnClick_AllGet);

		// 閉じるボタン
		this.components_.btn_close_var.OnClickAsObservable().Subscribe(OnClick_Close);
	}

	/// <summary>
	/// 開始演出
	/// </summary>
	public override void Open()
	{
		// スクロール停止
		if(present_list_table_scroll_rect_ != null)
		{
			// Open can run before SetUp has created the table, hence the null check. When the
			// table exists, scrolling stays off until CompleteOpenAnimation turns it back on.
			present_list_table_scroll_rect_.enabled = false;
		}
		base.Open();
	}

	/// <summary>
	/// 開始完了演出
	/// </summary>
	public override void CompleteOpenAnimation()
	{
		base.CompleteOpenAnimation();

		// スクロール再開
		if(present_list_table_scroll_rect_ != null)
		{
			present_list_table_scroll_rect_.enabled = true;
		}
	}

	/// <summary>
	/// 終了演出
	/// </summary>
	public override void Close()
	{
		// スクロール停止
		if(present_list_table_scroll_rect_ != null)
		{
			present_list_table_scroll_rect_.enabled = false;
		}
		base.Close();
	}

	/// <summary>
	/// セットアップ
	/// </summary>
	/// <param name="present_list">プレゼント情報</param>
	/// <param name="selected_callback">受け取りが選択された時のコールバック</param>
	/// <param name="selected_detail_callback">詳細が選択された時のコールバック</param>
	/// <param name="close_callback">閉じるボタンが押された時のコールバック</param>
	public void SetUp(List<PresentInfo> present_list, Action<List<PresentInfo>> selected_callback, Action<PresentInfo> selected_detail_callback ,Action close_callback)
	{
		this.present_info_list_ = present_list;
		this.selected_callback_ = selected_callback;
		this.selected_detail_callback_ = selected_detail_callback;
		this.close_callback_ = close_callback;

		this.components_.title_text.text = TextTablePeer.GetText(TextTablePeer.KEY.PRESENT_BOX_TITLE);
		// The lambda receives the created table. It clears old cells and registers the instantiate
		// and show callbacks before adding one cell per present, so the callbacks are set when
		// cells are added. The out argument returns the table's ScrollRect for the animation
		// methods.
		CpDynamicScrollRectRecycle.Create(this.components_.table_attachpoint.gameObject, "UI/PresentBox/PresentBoxCell",
			(list) =>
		{
			present_list_table_ = list;

			present_list_table_.ClearCell();
			present_list_table_.SetCellInstantiateCallback(this.OnComplete_CellInstantiate);
			present_list_table_.SetCellShowCallback(this.OnShow_Cell);
			present_list_table_.AddCell(this.present_info_list_.Count, false);
		}, true, out this.present_list_table_scroll_rect_);

		// An empty list shows the no-item message and disables receive-all, so that button cannot
		// be pressed with nothing to receive.
		if (this.present_info_list_.Count <= 0)
		{
			this.components_.no_item_list_text.gameObject.SetActive(true);
			this.components_.no_item_list_text.text = TextTablePeer.GetText(TextTablePeer.KEY.PRESENT_BOX_NO_ITEM);
			this.components_.btn_all_get_var.interactable = false;
		}
		else
		{
			this.components_.no_item_list_text.gameObject.SetActive(false);
			this.components_.btn_all_get_var.interactable = true;
		}
		this.components_.notice_text.text = TextTablePeer.GetText(TextTablePeer.KEY.PRESENT_BOX_NOTICE);
	}

    /// <summary>
    /// セルの生成完了時の処理
    /// </summary>
    void OnComplete_CellInstantiate(GameObject cell_gameobject)
    {
        // The handlers read the callback fields at click time, so a later SetUp with new callbacks
        // is picked up by cells that already exist.
        var cell = cell_gameobject.GetComponent<CpPresentBoxTableViewCell>();
        cell.OnClickReceivePresent.Subscribe((present_info) =>
        {
            if (this.selected_callback_ == null)
            {
                return;
            }

            // A single receive is wrapped in a one-item list so it can share the receive-all
            // callback.
            this.selected_callback_(new List<PresentInfo>() { present_info });
        });
        cell.OnClickOpenPresentDetail.Subscribe((present_info) => 
        {
            if(this.selected_detail_callback_ == null)
            {
                return;
            }

            this.selected_detail_callback_(present_info);
        });
    }

    /// <summary>
    /// セルの表示完了時の処理
    /// </summary>
    void OnShow_Cell(CpScrollRectRecycleCellBase cell)
	{
		CpPresentBoxTableViewCell present_box_cell = cell as CpPresentBoxTableViewCell;
		// DataIndex picks the entry from the stored list, so the list must still hold an entry at
		// that index when the cell is shown.
		present_box_cell.Show(this.present_info_list_[present_box_cell.DataIndex]);
	}

	private void OnClick_Close(UniRx.Unit unit)
	{
		if (this.close_callback_ == null)
		{
			return;
		}

		this.close_callback_();
	}

	/// <summary>
	/// 全受け取りボタンが押された
	/// </summary>
	/// <param name="unit"></param>
	private void OnClick_AllGet(UniRx.Unit unit)
	{
		if(this.selected_callback_ == null)
		{
			return;
		}

		// Passes the stored list object itself, not a copy.
		this.selected_callback_(this.present_info_list_);
	}
}
}
