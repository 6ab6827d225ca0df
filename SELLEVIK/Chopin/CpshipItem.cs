/*
 * Places one list item, at once through SetPosition or by an eased move, and reports the end of
 * the move. StartTween stops the running tween, builds a local move with cubic ease-out, registers
 * this item as the tween's listener and plays it. OnTweenComplete then runs the callback
 * StartTween stored. Open and Close only show or hide the object.
 */
using UnityEngine;
using SELLEVIK.Chopin.Graphic;
using System;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	/// @ingroup ShipItem
	/// @brief 出撃リストアイテムクラス
	///
	/// 出撃リストアイテムの出撃カウント表示を行う。
	///
	public class CpshipItem : ICpUIBase, ICpGalsalorTweenListener
	{
		[SerializeField]	private	CpGalsalorTween		tween_;

		public bool IsAnimation
		{
			// False when no tween is assigned; otherwise true while the tween component is active
			// and enabled.
			get { return tween_ != null ? tween_.isActiveAndEnabled : false; }
		}

		private Action on_move_end_ = null;

		//--------------------------------------------------------------------------------------------------
		/// @brief 位置設定
		///
		///		指定された位置にキャラクターを移動させる。
		/// @param[in] pos アイテムの位置
		/// @retval なし
		//--------------------------------------------------------------------------------------------------
		public void SetPosition(Vector2 pos)
		{
			// The two-argument Vector3 sets z to 0.
			this.transform.localPosition = new Vector3(pos.x, pos.y);
		}
		//--------------------------------------------------------------------------------------------------
		/// @brief 出撃リストTween
		///
		///		指定ポジションまで移動アニメと次へ移動先へ移動後のコールバック
		///		設定
		/// @param[in] pos 位置
		/// @param[in] callback 出撃リストアイテム
		/// @retval なし
		//--------------------------------------------------------------------------------------------------
		public void StartTween(Vector2 pos, Action callback, float duration_time = 1.0f)
		{
			// Clearing the old callback before Stop means a completion reported while stopping
			// finds no callback to run.
			on_move_end_ = null;

			tween_.Stop();

			CpGalsalorTweenMoveTo m = new CpGalsalorTweenMoveTo();
			m.End		= new Vector3(pos.x, pos.y, 0.0f);
			// A local move uses the parent's space, the same space SetPosition writes, with z
			// again 0.
			m.IsLocal	= true;

			tween_.Tween		= m;
			tween_.Ease			= new CpEaseCubicOut();
			tween_.DurationTime	= duration_time;
			tween_.Listener		= this;

			tween_.Play();

			// Stored after Play, so only completions reported after this line reach the new
			// callback.
			on_move_end_ = callback;
		}
		//--------------------------------------------------------------------------------------------------
		/// @brief 開く
		///
		/// オブジェクトをアクティブにする。
		/// @param[in] なし
		/// @retval なし
		//--------------------------------------------------------------------------------------------------
		public override void Open()
		{
			this.gameObject.SetActive(true);
		}
		//--------------------------------------------------------------------------------------------------
		/// @brief 閉じる
		///
		/// オブジェクトを非アクティブにする。
		/// @param[in] なし
		/// @retval なし
		//--------------------------------------------------------------------------------------------------
		public override void Close()
		{
			this.gameObject.SetActive(false);
		}
	
		public void OnTweenComplete(CpGalsalorTween context)
		{
			// The callback is not cleared after it runs, so a further completion without a new
			// StartTween calls it again.
			if (on_move_end_ != null)
			{
				on_move_end_();
			}
		}
		public void OnTweenPause(CpGalsalorTween context)
		{
		}
		public void OnTweenStart(CpGalsalorTween context)
		{
		}
		public void OnTweenUpdate(float value, CpGalsalorTween context)
		{
		}
	}
}
