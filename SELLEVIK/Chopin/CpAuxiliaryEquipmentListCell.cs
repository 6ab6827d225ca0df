/*
 * A table-view row that passes each call on to its serialized list of column components: layout,
 * lock checks, data refresh and button wiring all loop over the columns in order. BindButtonEvent
 * gives each column the list controller and subscribes this row to the columns' tap and long-tap
 * events. The row raises those again as its own events, carrying the index the column reports. The
 * controller assigns item indices to columns through SetCellInfoIndex, where kNotSetting marks a
 * column as empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	/// <summary>補助装備のリストビューのCell</summary>
	public class CpAuxiliaryEquipmentListCell : CpTableViewCell
	{
		#region 公開メソッド

		/// <summary>
		/// Adds the cell script at runtime for a prefab instance that has none, and passes
		/// CaptureDefaultAlpha to TryGetComponent for the object's alpha animation binder.
		/// </summary>
		public static CpAuxiliaryEquipmentListCell AddComponentTo(GameObject target)
		{
			var script = target.AddComponent<CpAuxiliaryEquipmentListCell>();

			script.TryGetComponent<CpAlphaAnimationBinder>(c => c.CaptureDefaultAlpha());

			return script;
		}


		/// <summary>レイアウト</summary>
		public override void Layout()
		{
			foreach (var column in column_list_)
			{
				column.Layout();
			}
		}

		public void CheckLock()
		{
			foreach (var column in column_list_)
			{
				column.CheckLock();
			}
		}

		/// <summary>リストに表示を値をセット</summary>
		/// <param name="esi">Item.</param>
		public void ReSetup(int index, CpEquipmentStatusInfo esi)
		{
			foreach (var column in column_list_)
			{
				column.ReSetup(index, esi);
			}
		}

		/// <summary>ボタンのイベントの設定</summary>
		/// <param name="controller">Controller.</param>
		public void BindButtonEvent(CpAuxiliaryEquipmentListController controller)
		{
			itemlist_controller_ = controller;
			foreach (var column in column_list_)
			{
				column.ItemListController = controller;
				// Each call adds another handler, so binding the same row twice would forward
				// every column tap twice.
				column.OnTapCell += OnTapCellFunc;
				column.OnLongTapCell += OnLongTapCellFunc;
			}
		}

		/// <summary>セルのスクリプトにitem情報を登録する</summary>
		/// <param name="cell_index">セルのインデックス</param>
		/// <param name="info">item情報格納index</param>
		public void SetCellInfoIndex(int cell_index, int info)
		{
			// cell_index picks the column position within the row and must be in range of
			// column_list_. info is the item index in the controller's parameter list, or
			// kNotSetting to leave the column empty.
			column_list_[cell_index].Index = info;
		}

		/// <summary>タップイベント</summary>
		/// <param name="cell_index"></param>
		protected void OnTapCellFunc(int cell_index)
		{
			if (null != OnTapCell)
			{
				OnTapCell.Invoke(cell_index);
			}
		}

		/// <summary>ロングタップイベント</summary>
		/// <param name="cell_index">インデックス</param>
		protected void OnLongTapCellFunc(int cell_index)
		{
			if (null != OnLongTapCell)
			{
				OnLongTapCell.Invoke(cell_index);
			}
		}

		#endregion

		#region プロパティ

		/// <summary>アニメーター</summary>
		public Animator Animator
		{
			get { return animator_; }
		}

		/// <summary>リストViewのControllerへのアクセサ</summary>
		public CpAuxiliaryEquipmentListController ItemListController
		{
			get { return itemlist_controller_; }
			set { itemlist_controller_ = value; }
		}

		#endregion

		#region デリゲート

		/// <summary>タップ時に何かしたい場合に</summary>
		public event Action<int> OnTapCell;

		/// <summary>ロングタップ時</summary>
		public event Action<int> OnLongTapCell;

		#endregion

		#region メンバ変数

		[SerializeField]
		protected List<CpAuxiliaryEquipmentListColumn> column_list_;
		/// <summary>アニメーター</summary>
		[SerializeField]
		protected Animator animator_;
		protected CpAuxiliaryEquipmentListController itemlist_controller_;
		/// <summary>
		/// Marks a column with no item assigned. Columns start with this value, and Layout hides
		/// any column that still holds it.
		/// </summary>
		public static readonly int kNotSetting = -1;

		#endregion
	}
}
