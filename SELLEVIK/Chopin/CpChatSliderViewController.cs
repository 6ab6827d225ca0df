/*
 * Runs a slider table whose rows are full pages. Cells come from cell_prefab_, and each one is
 * given the table view's scroll center position so it can place itself against it. Rows use a
 * fixed 640 size with a cache of 4 cells. The row count check uses the IndexSortList from the base
 * class.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// チャット用のスライダーViewのテーブル管理
	/// </summary>
	public class CpChatSliderViewController : CpAutoAdjusterTableViewController
	{
		//==============================================================
		// Public Method
		//==============================================================
        /// <summary>
		/// 自身をComponentToGameObject.
		/// </summary>
		/// <returns>
		/// Viewコントローラー.
		/// </returns>
		/// <param name="target">対象のゲームオブジェクト</param>
		public static CpChatSliderViewController AddComponentTo( GameObject target, Object prefab = null, Core.CpGalsalorTween tween = null )
		{
			var ret = target.AddComponent<CpChatSliderViewController>();
            ret.table_view_ = target.GetComponentInChildren<CpTableView>();
			ret.table_view_.ViewController = ret;
			// The tween defaults to null, and the prefab may also be null; CreateCell instantiates
			// cell_prefab_.
			ret.tween_ = tween;
			ret.cell_prefab_ = prefab;
			return ret;
		}

        protected override GameObject CreateCell()
		{
			var cell_object = Instantiate( cell_prefab_ ) as GameObject;

			var cell_script = cell_object.GetComponent<CpChatSliderViewCell>();
			if( null == cell_script )
			{
				// A component added at runtime gets the center position through its factory.
				cell_script = CpChatSliderViewCell.AddComponentTo( cell_object, table_view_.ScrollCenterPosition );
			}

			// Set again here, so a cell whose prefab already has the component also gets the
			// current scroll center.
			cell_script.SetCenterPosition( table_view_.ScrollCenterPosition );

			return cell_script.gameObject;
		}

        /// <summary>
        /// 待機させておくキャッシュの数を取得します.
        /// </summary>
        public override int GetReserveCacheCount()
        {
            return 4;
        }

        /// <summary>
		/// 指定したIndexのCell1の高さを返します.
		/// </summary>
		/// <param name="index">セルのインデックス</param>
		public override float CellSizeForRowAtIndexPath( int index )
		{
			// Every page has the same fixed size.
			return 640;
		}

		/// <summary>
		/// 引数に指定した番号のセルを返します.
		/// </summary>
		/// <param name="index">表示したい行の番号</param>
		public override ICpTableViewCell CellForRowAtIndexPath( int index )
		{
			if( IndexSortList.Count <= index )
			{
				return null;
			}

            var cell = GetCellAtIndex( index ) as CpChatSliderViewCell;
			if( null == cell )
			{
				return null;
			}
			return cell;
		}
	}
}
