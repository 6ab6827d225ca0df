using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

#if CP_SMARTPHONE_STYLE

namespace SELLEVIK.Chopin {
	/// <summary>
	/// [スマートフォンスタイル] エリア一覧画面
	/// </summary>
	public class CpQuestEventAreaSelect : CpApplicationUIBase 
	{
		#region public

		/// <summary>
		/// 遷移確認ボタンの押下時のイベント
		/// </summary>
		public event Action<WorldAreaTable.WorldAreaData> OnSelectedAreaCellEvent;

		#endregion

		#region member

		[Tooltip("リストテーブル表示ポイント")]
		[SerializeField] private GameObject table_attachpoint_ = null;

		// 表示するエリア
		private List<WorldAreaTable.WorldAreaData> area_data_list_;
		// クリア済みのエリア
		private List<Int32> cleared_world_area_id_list_;
		// 選択中のエリア
		private WorldAreaTable.WorldAreaData selected_area_data_;
		// クエストエリアテーブル
		private CpDynamicScrollRectRecycle area_table_;

		// 上部マージンのセルの段数
		readonly int kCellMarginTop = 1;
		readonly int kCellMarginBottom = 2;

		#endregion

		#region unity event

		/// <summary>
		/// UIが破棄される時に呼ばれる
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();

			// シーン上の配置管理アタッチポイント参照消去
			table_attachpoint_ = null;
		}

		#endregion

		#region public

		/// <summary>
		/// 初期化する
		/// </summary>
		/// <param name="area_data_list"></param>
		/// <param name="cleared_world_area_id_list"></param>
		/// <param name="complete_callback"></param>
		public void SetUp(List<WorldAreaTable.WorldAreaData> area_data_list, List<int> cleared_world_area_id_list, Action complete_callback)
		{
			// データ設定
			this.area_data_list_ = area_data_list;
			this.cleared_world_area_id_list_ = cleared_world_area_id_list;
			this.selected_area_data_ = null;

			// 表を生成
			CpDynamicScrollRectRecycle.Create(this.table_attachpoint_, "UI/QuestEvent/QuestEventAreaCell", (CpDynamicScrollRectRecycle list) =>
			{
				this.area_table_ = list;
				this.area_table_.SetCellInstantiateCallback(this.OnComplete_CellInstantiate);
				this.area_table_.SetCellShowCallback(this.OnShow_Cell);
				this.area_table_.ClearCell();
				this.area_table_.AddCell(this.area_data_list_.Count + this.kCellMarginTop + this.kCellMarginBottom, false, 0);

				// コールバック
				complete_callback();
			}, true);
		}

		/// <summary>
		/// [スマートフォンスタイル] スクロール上下有効可否設定関数
		/// </summary>
		/// <param name="is_enabled"></param>
		public void SetEnableScroll(bool is_enabled)
		{
			// テーブル表示未生成時は処理しない
			if (this.area_table_ == null)
			{
				return;
			}

			var scroll_rect = this.area_table_.GetComponent<ScrollRect>();
			scroll_rect.enabled = is_enabled;
		}

		#endregion

		#region private
		/// <summary>
		/// セルを生成した
		/// </summary>
		/// <param name="cell_gameobject">セル</param>
		private void OnComplete_CellInstantiate(GameObject cell_gameobject)
		{
			// エリアセルを取得し、設定
			var area_cell = cell_gameobject.GetComponent<CpQuestEventAreaCell>();
			area_cell.SetUp(this);

			// セルにイベント追加
			area_cell.SetOnClick(delegate (CpScrollRectRecycleCellBase cell)
			{
				// 選択したエリアを取得する
				var idx = area_cell.DataIndex - this.kCellMarginTop;
				WorldAreaTable.WorldAreaData area_data = area_data_list_[idx];

				// 確認
				this.selected_area_data_ = area_data;
				if (OnSelectedAreaCellEvent != null)
				{
					OnSelectedAreaCellEvent(this.selected_area_data_);
				}
			});
		}

		/// <summary>
		/// セルを表示した
		/// </summary>
		/// <param name="cell"></param>
		private void OnShow_Cell(CpScrollRectRecycleCellBase cell)
		{
			// 型変換
			var area_cell = cell as CpQuestEventAreaCell;
			var rect_transform = area_cell.gameObject.GetComponent<RectTransform>();

			// XがズレるセルをY表示に応じて調整.
			if ((area_cell.DataIndex + 1) % 2 == 0)
			{
				rect_transform.anchoredPosition = new Vector2(0f, rect_transform.anchoredPosition.y);
			}
			else 
			{
				rect_transform.anchoredPosition = new Vector2(50f, rect_transform.anchoredPosition.y); 
			}


			// マージンのセルには表示しない
			if (area_cell.DataIndex < this.kCellMarginTop || this.area_data_list_.Count + this.kCellMarginTop <= area_cell.DataIndex)
			{
				area_cell.gameObject.SetActive(false);
			}
			else
			{
				area_cell.gameObject.SetActive(true);

				WorldAreaTable.WorldAreaData area_data = area_data_list_[area_cell.DataIndex - this.kCellMarginTop];


				// 描画
				area_cell.Show(area_data, this.cleared_world_area_id_list_.Contains(area_data.WorldAreaId));
			}
		}
		#endregion // private
	}
}

#endif // CP_SMARTPHONE_STYLE
