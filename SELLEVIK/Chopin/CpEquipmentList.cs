/*
 * Drives an equipment list screen: SetUp fills the amount labels, hands the list to a table
 * controller found on table_view and wires its cell and button callbacks, which this class
 * re-raises as its own public events for the owning scene. The scene answers those events by
 * calling back into ChangeViewType, Select, SetStatus and ReLayout, so the class keeps the view
 * type index and the current selection between calls. Cell thumbnails load through the base class
 * sprite queue when the table asks for them, and their requests are cancelled when cells hide.
 * OnDestroy clears that queue and detaches every handler SetUp added.
 */
using SELLEVIK.Chopin.Unity5;
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class CpEquipmentList : CpApplicationAnimatorUIBase {
		[UnityEngine.Tooltip("ステータスビューを表示する所")]
		[SerializeField] private GameObject status_locator_var;

		[UnityEngine.Tooltip("ステータスビューPrefab")]
		[SerializeField] private CpEquipmentStatusView status_view_prefab;
		private CpEquipmentStatusView status_view_;
		[UnityEngine.Tooltip("現在の装備品所持数")]
		[SerializeField] private UnityEngine.UI.Text txt_current_amount_var;
		[UnityEngine.Tooltip("最大所持数")]
		[SerializeField] private UnityEngine.UI.Text txt_max_amount_var;
		[UnityEngine.Tooltip("ソートボタン")]
		[SerializeField] private UnityEngine.UI.Button btn_sort_var;
		[UnityEngine.Tooltip("テーブルビューオブジェクト")]
		[SerializeField] private GameObject table_view;
		[UnityEngine.Tooltip("ビュータイプ選択")]
		[SerializeField] private UnityEngine.UI.Button btn_view_switch_var;
		[UnityEngine.Tooltip("ビュータイプラベル")]
		[SerializeField] private UnityEngine.UI.Text btn_view_switch_txt1_var;
		/// <summary>
		/// Raised with the tapped cell's equipment on a short tap; the scene uses it to toggle the
		/// selection.
		/// </summary>
		public event System.Action<CpEquipmentStatusInfo>				ChoicedEvent;
		public event System.Action<CpEquipmentStatusInfo>				OnLongTapEvent;						// アイコンロングタップ
		public event System.Action										SortBtnEvent;						// ソートボタンイベント
		public event System.Action<int>									OnLongTapAbilityEvent;				// アビリティロングタップ
		public event System.Action										OnTapChangeViewModeEvent;			// ビュータイプ切り替えタップ

		private List<CpEquipmentStatusInfo>		equip_list_;
		private CpSelectEquipTableViewController table_controller;
		private CpEquipmentStatusInfo			current_selected_;
		/// <summary>
		/// View type, cycled 0 → 1 → 2 → 0 by ChangeViewType; it survives SetUp calls, so
		/// re-running SetUp restores the same view and label.
		/// </summary>
		private int								current_view_type_index_;
		public void SetUp(List<CpEquipmentStatusInfo> equip_list
			,int current_equip_cnt
			,int max_equip_cnt)
		{
			this.txt_current_amount_var.text = current_equip_cnt.ToString();
			this.txt_max_amount_var.text = max_equip_cnt.ToString();
			equip_list_ = equip_list;

			// The controller is fetched only on the first SetUp and reused afterwards.
			if(table_controller == null)
			{
				table_controller = table_view.GetComponent<CpSelectEquipTableViewController>();
			}
			table_controller.TableView.ContentsSizeBias = 80f;
			table_controller.SetRecord(equip_list_, 0, current_view_type_index_);
			// Each handler is removed before it is added, so repeated SetUp calls, such as after
			// every sort, leave one subscription instead of stacking duplicate calls; removing a
			// handler that is not attached does nothing.
			table_controller.OnTapCell					-= OnTapCell;
			table_controller.OnTapCell					+= OnTapCell;

			table_controller.OnLongTapCell				-= HandleOnLongTapCell;
			table_controller.OnLongTapCell				+= HandleOnLongTapCell;

			table_controller.OnChangeSprite				-= ChangeThumbnail;
			table_controller.OnChangeSprite				+= ChangeThumbnail;

			table_controller.OnHideSprite				-= HideThumbnail;
			table_controller.OnHideSprite				+= HideThumbnail;

			btn_sort_var.onClick.RemoveListener(OnClickSort);
			btn_sort_var.onClick.AddListener(OnClickSort);
			btn_view_switch_var.onClick.RemoveListener(OnClickViewTypeChange);
			btn_view_switch_var.onClick.AddListener(OnClickViewTypeChange);
			
			ChangeViewTypeLabel(current_view_type_index_);
		}


		private void OnClickViewTypeChange()
		{
			if(OnTapChangeViewModeEvent != null)
			{
				OnTapChangeViewModeEvent();
			}
		}


		/**
		 * ビュータイプを変更する
		 */
		public void ChangeViewType()
		{
			// Any value other than 0 or 1 takes the last branch and wraps to 0; for example 2
			// becomes 0. The table gets the new index before the label changes.
			if(current_view_type_index_ == 0){
				current_view_type_index_ = 1;
			}else if(current_view_type_index_ == 1){
				current_view_type_index_ = 2;
			}else{
				current_view_type_index_ = 0;
			}

			table_controller.SetViewTypeIndex(current_view_type_index_);
			
			ChangeViewTypeLabel(current_view_type_index_);
		}


		/**左上のラベルの文言切り替え
		 * @param index ビュータイプインデックス
		 */
		private void ChangeViewTypeLabel(int index)
		{
			// Indices 0 and 1 get their own label; 2 and any other value share the last one,
			// matching the wrap in ChangeViewType.
			if(index == 0){
				this.btn_view_switch_txt1_var.text = "アビリティ";
			}else if(index == 1){
				this.btn_view_switch_txt1_var.text = "ステータス";
			}else{
				this.btn_view_switch_txt1_var.text = "属性";
			}
		}
		
		private void HandleOnLongTapCell(CpSelectEquipColumn obj)
		{
			if (OnLongTapEvent != null)
			{
				// The cell is unwrapped to its equipment before raising, so subscribers only see
				// equipment data and never the table cell.
				OnLongTapEvent(obj.EquipStatus);
			}
		}

		private void HandleOnLongTapEquipIconEvent(CpEquipmentStatusInfo eq)
		{
			if (OnLongTapEvent != null)
			{
				OnLongTapEvent(eq);
			}
		}

		private void HandleOnLongTapAbilityEvent(int status_id)
		{
			if (OnLongTapAbilityEvent != null)
			{
				OnLongTapAbilityEvent(status_id);
			}
		}
		
		/// <summary>ソートボタンが押された時</summary>
		private void OnClickSort()
		{
			if(SortBtnEvent != null)
			{
				SortBtnEvent();
			}
		}
		
		
		/// <summary>リストコンがタップされた時</summary>
		private void OnTapCell(CpSelectEquipColumn info)
		{
			if(ChoicedEvent != null)
			{
				ChoicedEvent(info.EquipStatus);
			}
		}

		public void ReLayout()
		{
			table_controller.ReLayout();
		}

		private void HideThumbnail(CpSelectEquipColumn obj){
			// Cancels the load request that ChangeThumbnail stored on this cell.
			CancelLoadSpriteQue (obj.LoadSpriteInfo);
		}

		private void ChangeThumbnail(CpSelectEquipColumn obj){
			// The image stays hidden until the load callback runs, and the returned request is
			// kept on the cell so HideThumbnail can cancel it. Only the first sprite of the result
			// is used; a null or empty result sets the image to null.
			var url = obj.EquipStatus.ThumbnailPath;
			obj.ItemICon.ItemImageActive (false);
			obj.LoadSpriteInfo = LoadSpriteQue (url, (sp) => {
				obj.ViewDelay ();
				if (sp != null && sp.Length > 0) {
					obj.ItemICon.SetItemImage(sp[0]);
				}else{
					obj.ItemICon.SetItemImage(null);
				}
			});
		}

		public bool CurrentSelected(CpEquipmentStatusInfo target)
		{
			// True when target is the stored selection; with nothing selected, passing null also
			// returns true.
			if(target == current_selected_)
			{
				return true;
			}
			return false;
		}

		public void Select(CpEquipmentStatusInfo target)
		{
			// The table is given the same selection and then relaid out; passing null clears the
			// selection in both places.
			current_selected_ = target;
			table_controller.SingleSelectedInfo = target;
			table_controller.ReLayout();
		}

		public void SetStatus(CpEquipmentStatusInfo eq){
			if (status_view_ != null) {
				// Without a status view nothing is shown. eq may be null, which the scene passes
				// when deselecting.
				status_view_.Setup (eq, null);
			}
		}

		void OnDestroy(){
			// Pending sprite loads are cleared first. The table callbacks are detached only if
			// SetUp ever fetched the controller, while the button listeners are removed
			// unconditionally.
			ClearLoadSpriteQueue ();
			if (table_controller != null) {
				table_controller.OnTapCell					-= OnTapCell;
				table_controller.OnLongTapCell				-= HandleOnLongTapCell;
				table_controller.OnChangeSprite				-= ChangeThumbnail;
				table_controller.OnHideSprite				-= HideThumbnail;
			}
			btn_sort_var.onClick.RemoveListener(OnClickSort);
			btn_view_switch_var.onClick.RemoveListener(OnClickViewTypeChange);
		}
	}
}
