/*
 * Popup that lists the user's recovery medicines in a recycling scroll table, with close and
 * purchase buttons. SetUp stores the list and builds the table; the table calls
 * OnComplete_CellInstantiate when it creates a cell, to hook the cell's click, and OnShow_Cell to
 * fill a cell for its data index. Cell clicks, the close button, a background tap and the purchase
 * button only raise events, and the subscribing state machine decides what follows. Scrolling is
 * off while the popup animates open or closed, and the list is dropped once the close animation
 * ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class CpRecoveryMedicineUseSelect : CpApplicationPopupUIBase
    {
		//==================================================================
		// プロパティ
		//==================================================================
		// 回復アイテムの情報リスト
		private List<CpQuestRecoveryMedicineInfo> recovery_medicine_list_;
		// 回復アイテムの情報
		private CpQuestRecoveryMedicineInfo selected_recovery_medicine_;
		// コンポーネント
		private readonly Components ui_ = new Components();
		//==================================================================
		// イベント
		//==================================================================
		// 選択した回復アイテムをクリック時に呼び出すイベント
		public event Action <CpQuestRecoveryMedicineInfo> OnSelectedRecoveryMedicineCellEvent;
		// 閉じるボタンをクリック時に呼び出すイベント
		public event Action OnClickCloseButtonEvent;	
		// 購入ボタンをクリック時に呼び出すイベント
		public event Action OnClickPurchaseButtonEvent;	

		//==================================================================
		// プレハブ パス
		//==================================================================
		public static string kPrefabPath = "UI/QuestEvent/QuestRecoveryMedicineSelect";

		//==================================================================
		// コンポーネント
		//==================================================================
		private class Components : ITransformToClassBinder
		{
			public Transform table_attachpoint;				// テーブルビュー
			public CpDynamicScrollRectRecycle medicine_table;		// テーブルビュー
			public ScrollRect medicine_table_scroll_rect;	// テーブルビュー
			public Text not_found_txt;						// テーブル見つからない
			public Button close_btn;						// 閉じるボタン
			public Button purchase_btn;						// 購入ボタン
		}

		//==================================================================
		// MonoBehaviour
		//==================================================================
		void Awake ()
		{
			// InspectorのGameObjectを参照情報に紐付ける
			ui_.Bind(transform);

			// いったん非表示
			ui_.not_found_txt.gameObject.SetActive (false);

			//背景押下時 
			SetBackgroundButtonEvent(()=>
				{
					//閉じるボタンを呼ぶ
					if (OnClickCloseButtonEvent != null)
					{
						// A background tap raises the same event as the close button, so both
						// close the popup the same way.
						OnClickCloseButtonEvent();
					}
				});
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy();

			// Removes the listeners that SetUp attached, along with the list references.
			ui_.close_btn.onClick.RemoveAllListeners ();
			ui_.purchase_btn.onClick.RemoveAllListeners ();

			recovery_medicine_list_ = null;
			selected_recovery_medicine_ = null;
		}
        
		//==================================================================
		// オープン
		//==================================================================
		public override void Open ()
		{
			// スクロールを無効化
			if (ui_.medicine_table_scroll_rect != null) {
				// The scroll rect stays null until SetUp's table creation fills it, hence the
				// check; scrolling stays off until the open animation completes.
				ui_.medicine_table_scroll_rect.enabled = false;
			}

			base.Open ();
		}

		//==================================================================
		// オープン完了
		//==================================================================
		public override void CompleteOpenAnimation()
		{
			base.CompleteOpenAnimation ();

			// スクロールを有効化
			if (ui_.medicine_table_scroll_rect != null) {
				// Scrolling is re-enabled only once the open animation has finished.
				ui_.medicine_table_scroll_rect.enabled = true;
			}
		}


		//==================================================================
		// クローズ
		//==================================================================
		public override void Close ()
		{
			// スクロールを無効化
			if (ui_.medicine_table_scroll_rect != null) {
				ui_.medicine_table_scroll_rect.enabled = false;
			}

			base.Close ();
		}

		//==================================================================
		// クローズ完了
		//==================================================================
		public override void CompleteCloseAnimation()
		{
			// Cells and list references are cleared after the close animation, so a later SetUp
			// starts from an empty table.
			if (ui_.medicine_table != null) {
				ui_.medicine_table.ClearCell ();
			}

			recovery_medicine_list_ = null;
			selected_recovery_medicine_ = null;

			base.CompleteCloseAnimation ();
		}

		//==================================================================
		// セットアップ
		//==================================================================
		public void SetUp (List<CpQuestRecoveryMedicineInfo> info_list, bool is_enable_purchase_button = true)
		{
			// The caller's list is kept by reference, not copied, and the cell callbacks index
			// into it by DataIndex.
			recovery_medicine_list_ = info_list;
			selected_recovery_medicine_ = null;

			// テーブルを生成する
			CpDynamicScrollRectRecycle.Create (ui_.table_attachpoint.gameObject, "UI/QuestEvent/QuestRecoveryMedicineSelectCell", (CpDynamicScrollRectRecycle list) => {
				// The instantiate and show callbacks are registered before AddCell runs.
				ui_.medicine_table = list;
				ui_.medicine_table.SetCellInstantiateCallback (OnComplete_CellInstantiate);
				ui_.medicine_table.SetCellShowCallback (OnShow_Cell);

				// リストなければ文言を表示
				if ((recovery_medicine_list_ == null) || (recovery_medicine_list_.Count <= 0)) {
					ui_.not_found_txt.gameObject.SetActive(true);
					ui_.not_found_txt.text = TextTablePeer.GetText (TextTablePeer.KEY.COMMON_23027);
				}
				else {
					ui_.not_found_txt.gameObject.SetActive(false);
					ui_.medicine_table.ClearCell ();
					ui_.medicine_table.AddCell (recovery_medicine_list_.Count, false, 0);
				}
			}, out ui_.medicine_table_scroll_rect);

			// 閉じるボタンの設定
			ui_.close_btn.onClick.RemoveAllListeners ();
			// Listeners are cleared before each add because SetUp runs on every entry to the
			// selection state; otherwise one click would raise the event several times.
			ui_.close_btn.onClick.AddListener (OnClick_CloseButton);
			// ショップボタンの設定
			ui_.purchase_btn.gameObject.SetActive (is_enable_purchase_button);
			// The purchase button is shown or hidden here, and its listener is reset the same way
			// as the close button's.
			ui_.purchase_btn.onClick.RemoveAllListeners ();
			ui_.purchase_btn.onClick.AddListener (OnClick_PurchaseButton);
		}

		//==================================================================
		// 回復アイテム選択ボタン
		//==================================================================
		private void OnComplete_CellInstantiate (GameObject cell_gameobject)
		{
			CpQuestRecoveryMedicineSelectCell cell = cell_gameobject.GetComponent<CpQuestRecoveryMedicineSelectCell> ();
			cell.SetOnClick ((CpScrollRectRecycleCellBase sender_cell) => {
				// DataIndex is read when the click happens, so a recycled cell reports the row it
				// shows at that moment; the choice is stored before the event is raised.
				selected_recovery_medicine_ = recovery_medicine_list_[sender_cell.DataIndex];
				if (OnSelectedRecoveryMedicineCellEvent != null) {
					OnSelectedRecoveryMedicineCellEvent(selected_recovery_medicine_);
				}
			});
		}

		//==================================================================
		// 回復アイテムのデータをセット
		//==================================================================
		private void OnShow_Cell (CpScrollRectRecycleCellBase cell)
		{
			CpQuestRecoveryMedicineSelectCell recovery_medicine_cell = cell as CpQuestRecoveryMedicineSelectCell;
			// Looks up the item for the cell's DataIndex and hands it to the cell to fill its
			// labels.
			CpQuestRecoveryMedicineInfo info = recovery_medicine_list_[recovery_medicine_cell.DataIndex];

			recovery_medicine_cell.Show (info);
		}

		//==================================================================
		// 閉じるボタンをクリック時の処理
		//==================================================================
		private void OnClick_CloseButton ()
		{
			if (OnClickCloseButtonEvent != null) {
				OnClickCloseButtonEvent();
			}
		}

		//==================================================================
		// 購入ボタンをクリック時の処理
		//==================================================================
		private void OnClick_PurchaseButton ()
		{
			if (OnClickPurchaseButtonEvent != null) {
				OnClickPurchaseButtonEvent();
			}
		}
	}
}
