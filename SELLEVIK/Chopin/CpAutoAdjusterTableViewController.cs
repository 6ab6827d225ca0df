/*
 * Drives a horizontal table view whose scroll snaps to the nearest cell once a drag ends. Drag
 * start and end set flags, and LateUpdate runs whatever is registered in update_functions_.
 * UpdateFixPosition waits for the scroll to slow below minimum_velocity_, then chooses a target
 * cell and registers RegisterFixPositionAnimation. That method runs once and plays a back-out
 * tween to the cell. Tween completion raises OnAdjustCell and clears the chain. A tap on a cell
 * away from the center schedules the same snap instead of raising OnTapCell.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class CpAutoAdjusterTableViewController : CpTableViewController ,ICpGalsalorTweenListener
	{
		[SerializeField]
		protected UnityEngine.Object cell_prefab_;

		/// <summary>
		/// 描画するセルのインデックスリスト.
		/// </summary>
		protected List<int> index_sort_list_;

		/// <summary>
		/// データ上でクリックか否か.
		/// </summary>
		protected bool is_dragging_;

		/// <summary>
		/// クリックをしたとき,データがクリックを通知するまでに時間がかかる.
		/// クリックしたときか．OnClickDownした時にはドラッグしていると判定してしまうので,クリックしたと通知させる. 
		/// </summary>
		protected bool is_clickup_;
	

		/// <summary>
		/// ドラッグをやめて止まりかけている状態のときの速度.
		/// </summary>
		protected float velocity_;

		/// <summary>
		/// アニメーション移動の目的のx座標.
		/// </summary>
		protected float target_x_;

		/// <summary>
		/// アニメーション移動の目的のセルのIndex.
		/// </summary>
		protected int target_cell_index_;

		/// <summary>
		/// このパーセルがつけるアニメーションスクリプト.
		/// </summary>
		protected CpGalsalorTween tween_;

		/// <summary>
		/// 吸い寄せアニメーションの時間.
		/// </summary>
		protected float tween_time_ = 0.375f;

		/// <summary>
		/// 吸い寄せアニメーションが動き出したと判定する速度(絶対値).
		/// </summary>
		protected float minimum_velocity_ = 3.0f;

		/// <summary>
		/// スクロールが起こった時のスクロールビューの座標.
		/// </summary>
		protected Vector3 prev_scroll_pos_ = Vector3.zero;

		/// <summary>
		/// このセルがタップされたときに呼ばれるイベント.
		/// 引数:インデックス.
		/// </summary>
		public event Action<int> OnTapCell;

		/// <summary>
		/// セルが長押しされたときに呼ばれるイベント.
		/// 引数：インデックス.
		/// </summary>
		public event Action<int> OnLongTapCell;

		/// <summary>
		/// セルが吸い寄せされたときに呼ばれるイベント.
		/// 引数：インデックス.
		/// </summary>
		public event Action<int> OnAdjustCell;

		/// <summary>
		/// 描画するセルのインデックスリスト.
		/// </summary>
		public List<int> IndexSortList
		{
			get { return index_sort_list_; }

			set { index_sort_list_ = value; }
		}

		/// <summary>
		/// Cells per row; NumberOfRowsInSection does a ceiling division by it.
		/// </summary>
		private static readonly int kNumberOfIconsInLine = 1;

		/// <summary>
		/// Holds the per-frame steps. Handlers add and remove themselves here to move from waiting,
		/// to starting the tween, to idle.
		/// </summary>
		private event Action update_functions_;		// 毎フレーム更新する処理.
	
		/// <summary>
		/// Attaches the controller, finds a CpTableView in the children, registers the controller
		/// as that view's ViewController and keeps the prefab for CreateCell.
		/// </summary>
		public static CpAutoAdjusterTableViewController AddComponentTo( GameObject target , UnityEngine.Object prefab)
		{
			CpAutoAdjusterTableViewController retval = target.AddComponent< CpAutoAdjusterTableViewController >();

			retval.table_view_ = target.GetComponentInChildren<CpTableView>();
			retval.table_view_.ViewController = retval;

			retval.cell_prefab_ = prefab;

			return retval;
		}

		private void Awake()
		{
		}

		/// <summary>
		/// セルを作成する.
		/// </summary>
		protected override GameObject CreateCell()
		{
			// Reuses a CpAutoAdjusterTableViewCell already on the prefab, otherwise adds one;
			// either way the cell gets the current center_position_.
			GameObject retval = GameObject.Instantiate(cell_prefab_) as GameObject;
			CpAutoAdjusterTableViewCell cell_script = retval.GetComponent< CpAutoAdjusterTableViewCell >();
			if (null == cell_script)
			{
				cell_script = CpAutoAdjusterTableViewCell.AddComponentTo( retval , center_position_ );
			}

			cell_script.SetCenterPosition( center_position_ );
			return cell_script.gameObject;
		}

		/// <summary>
		/// 描写するセルの幅.
		/// </summary>
		/// <param name="index">セルの番号.</param>
		public override float CellSizeForRowAtIndexPath(int index)
		{
			// Fixed row width, which UpdateFixPosition also uses to turn scroll distance into a
			// cell index.
			return 224;
		}

		/// <summary>
		/// 全体のセルの数.
		/// </summary>
		public override int NumberOfRowsInSection()
		{
			if (null == index_sort_list_)
			{
				return 0;
			}

			// With one icon per line the row count equals the number of indices, for example 5
			// indices give 5 rows; a null list gives 0.
			return (index_sort_list_.Count + (kNumberOfIconsInLine - 1)) / kNumberOfIconsInLine; 
		}


		/// <summary>
		/// セルがタップされた時.
		/// </summary>
		/// <param name="index">タップしたセルのインデックス.</param>
		protected virtual void OnCellTaped(int index)
		{
			// local_center_pos is the cell's x offset from the view center; a value within 1 unit
			// counts as centered.
			CpCellManageInfo cinfo = GetCellManageInfoAtIndex( index );

			// 中央にいるか判定.
			float local_center_pos = TableView.ContentsRoot.transform.localPosition.x + cinfo.CellScript.transform.localPosition.x;


			// まだ止まっていないなら無視する.
			if ( 1 < Mathf.Abs(local_center_pos) )
			{
				// 中央じゃなかったら次回taptedメソッド呼び出し時に呼ばれる関数を登録する.
				// targetを更新し位置修正メソッドを登録し，スクロールを無視する.
				target_cell_index_ = index;
				// A tap on an off-center cell schedules the snap animation to that cell and stops
				// any pending velocity check, so no tap event is raised.
				target_x_ = -cinfo.CellScript.transform.localPosition.x;
				update_functions_ -= this.UpdateFixPosition;
				update_functions_ += this.RegisterFixPositionAnimation;
				return;
			}

			// 登録済みじゃなかったらそのまま呼ぶ.
			if (false == is_scrolled_)
			{
				// A centered cell raises OnTapCell only if no scroll took place.
				CallTapCell (index);
			}

			// The scroll flag is reset after each tap so that it affects only one tap.
			is_scrolled_ = false;
		}

		protected void OnCellLongTaped( int index )
		{
			// スクロールしていた時は無視.
			if (false == is_scrolled_)
			{
				if (null != OnLongTapCell)
				{
					OnLongTapCell ( index );
				}
			}
			is_scrolled_ = false;
		}

		protected void OnClickDown()
		{
			// Registering UpdateFixPosition below replaces every pending step, so a new drag
			// cancels a scheduled snap.
			is_dragging_ = true;
			is_clickup_ = false;
		
			// targetを更新し位置修正メソッドを登録し，アニメーション関数を無視する.
			update_functions_ = this.UpdateFixPosition;
		
			// Baseline position for the per-frame velocity in UpdateFixPosition.
			prev_scroll_pos_ = TableView.ContentsRootTransform.localPosition;
		}
	

		protected void OnClickUp()
		{
			is_dragging_ = false;
			is_clickup_ = true;
		}

		void LateUpdate()
		{
			if (null != update_functions_)
			{
				// Runs the registered steps each frame.
				update_functions_();
			}	
		}

		/// <summary>
		/// ドラッグを止めたときかつ.,動き出す前に呼ばれるスクロール位置を修正する.
		/// 移動先と次回呼ばれるアニメーションを登録する.
		/// </summary>
		protected void UpdateFixPosition()
		{
		
			float scroll_pos =  TableView.ContentsRootTransform.localPosition.x;
			// Velocity is the x change since the last frame, for example from -300 to -306 gives
			// -6.
			velocity_ = scroll_pos - prev_scroll_pos_.x; 
			prev_scroll_pos_ = TableView.ContentsRootTransform.localPosition;

			// 指で押していたら無視.
			if (is_dragging_)
			{
				// Position tracking keeps going while dragging so that velocity is correct at
				// release.
				return;	
			}
		
			// ~正の最小速度より改修始めた時無視.
			if ( 0 < velocity_ && minimum_velocity_ < velocity_)
			{
				// A release speed above 3 units per frame, for example 5 or -5, waits for a later
				// frame.
				return;
			}

			// ~負の最小速度より改修始めた時.
			if ( 0 > velocity_ && -minimum_velocity_ > velocity_ )
			{
				return;
			}

			// なぞっただけの速度の場合.
			if (is_clickup_)
			{
				// The first slow frame after release is skipped once; the snap starts on the next
				// slow frame.
				is_clickup_ = false;
				return;
			}

			// 修正を始める.
			
			//次は修正が始まることをここで保証する.
			update_functions_ -= this.UpdateFixPosition;
			
			// セル数,セルの大きさ取得.
			int cell_num = NumberOfRowsInSection();
			float cell_size = CellSizeForRowAtIndexPath(0);
		
			Vector3 scroll_reset_pos = table_view_.GetScrollResetPositionFunc();
			
			
			// Halves the reset x offset that is subtracted before dividing by the cell width.
			scroll_reset_pos.x *= 0.5f;

			// タップするアイテムの番号を求める.
			target_cell_index_ = Mathf.RoundToInt( (scroll_pos - scroll_reset_pos.x ) / cell_size );
			
			// For example, scroll -460 with an offset of 50 gives (-460-50)/224 = -2.28, which
			// rounds to -2, so the index is 2.
			target_cell_index_ = Mathf.Abs(target_cell_index_);

			// 番号修正.
			if (0 > target_cell_index_)
			{
				target_cell_index_ = 0;
			}
			if (target_cell_index_ >= cell_num)
			{
				// The index is clamped to the last row; with no rows it becomes -1.
				target_cell_index_ = cell_num - 1; 
			}

			// 着地座標の更新.
			CpCellManageInfo cinfo = GetCellManageInfoAtIndex( target_cell_index_ );
			// The target scroll x is the negated cell x, which brings that cell to the center.
			target_x_ = - cinfo.CellScript.transform.localPosition.x;
		
			// 実際にアニメーションさせるよう更新処理を登録する.
			update_functions_ += this.RegisterFixPositionAnimation;
		}
	

		/// <summary>
		/// アニメーションファンクション登録と更新処理中止.
		/// </summary>
		protected void RegisterFixPositionAnimation()
		{
			// 次のフレームはない.
			update_functions_ -= this.RegisterFixPositionAnimation;
		
			// The tween component is looked up once on the contents root and then cached.
			if (null == tween_)
			{
				tween_ = TableView.ContentsRoot.GetComponent<CpGalsalorTween >();
			}
		
			tween_.Listener = this;
			// Zeroing the ScrollRect's inertia stops it from fighting the tween.
			TableView.ScrollRectScript.velocity = Vector2.zero;
			CpGalsalorTweenMoveTo move_to = new CpGalsalorTweenMoveTo();
			move_to.IsLocal = true;
			Vector3 dest = TableView.ContentsRootTransform.localPosition;
			move_to.Start = dest;
			dest.x = target_x_;
			move_to.End = dest;
		
			// Tweens in local space from the current position to target_x_, keeping y and z, over
			// tween_time_ with back-out easing.
			tween_.Tween = move_to;
			tween_.DurationTime = tween_time_;
			tween_.Ease = new CpEaseBackOut() ;
			tween_.Play();
		}

		/// <summary>
		/// TapCellを呼ぶ処理.
		/// </summary>
		/// <param name="index">Index.</param>
		protected virtual void CallTapCell(int index)
		{
			if (null != OnTapCell)
			{
				OnTapCell(index);
			}
		}

		public override void OnEndDrag ()
		{
			OnClickUp();
		}

		public override void OnBeginDrag ()
		{
			OnClickDown();
		}

		public void OnTweenStart (CpGalsalorTween context)
		{
		}

		public void OnTweenUpdate (float value, CpGalsalorTween context)
		{
			// do nothing.
		}

		public void OnTweenComplete (CpGalsalorTween context)
		{
			if (null != OnAdjustCell)
			{
				// Reports the cell the scroll settled on.
				OnAdjustCell(target_cell_index_);
			}

			// Clearing all steps leaves the controller idle until the next drag.
			update_functions_ = null;
		}

		public void OnTweenPause (CpGalsalorTween context)
		{
			// do nothing.
		}
	
		public void TweenStop()
		{
			// Disables the tween component cached by RegisterFixPositionAnimation.
			this.tween_.enabled = false;
		}
	}
}
