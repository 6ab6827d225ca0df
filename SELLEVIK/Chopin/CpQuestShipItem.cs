/*
 * Moves the quest scene's ship with an eased local-position tween and reports arrival through a
 * callback. StartTween creates the tween component on first use and restarts it for each move, and
 * OnTweenComplete runs the most recently stored callback.
 */
using System;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// クエストシーンの船
	/// </summary>
	public class CpQuestShipItem : Graphic.ICpUIBase, Core.ICpGalsalorTweenListener
	{
		static readonly float kEpsilon = 0.1f;

		private Core.CpGalsalorTween tween_;

		System.Action on_move_end_ = () => { };

		public bool IsAnimation
		{
			get { return tween_ != null && tween_.isActiveAndEnabled; }
		}

		#region Override ICpUIBase
		public override void Open()
		{
			base.Open();
			gameObject.SetActive(true);
		}

		public override void Close()
		{
			base.Close();
			gameObject.SetActive(false);
		}
		#endregion

		public void SetPosition(Vector2 pos)
		{
			transform.localPosition = new Vector3(pos.x, pos.y, 0);
		}

		public void StartTween(Vector2 position, System.Action callback, float duration_time = 1.0f)
		{
			// If the ship is already within kEpsilon of the target on both axes, e.g. at (10.05,
			// 5) for a target of (10, 5), the callback runs at once and no tween starts.
			if (Math.Abs(transform.localPosition.x - position.x) < kEpsilon)
				if (Math.Abs(transform.localPosition.y - position.y) < kEpsilon)
				{
					callback();
					return;
				}

			if(tween_ == null)
			{
				tween_ = gameObject.AddComponent<Core.CpGalsalorTween>();
			}

			// Cleared before stopping, so that if the previous tween reports completion while
			// being stopped, its callback does not run; the new callback is stored only after
			// Play.
			on_move_end_ = null;

			tween_.Stop();
			tween_.Tween = new Core.CpGalsalorTweenMoveTo()
			{
				End = new Vector3(position.x, position.y, 0),
				IsLocal = true,
			};

			tween_.Ease = new Core.CpEaseCubicOut();
			tween_.DurationTime = duration_time;
			tween_.Listener = this;
			tween_.Play();

			on_move_end_ = callback;
		}

		public void OnTweenComplete(Core.CpGalsalorTween context)
		{
			if (on_move_end_ != null)
				on_move_end_();
		}

		public void OnTweenPause(Core.CpGalsalorTween context)
		{
		}

		public void OnTweenStart(Core.CpGalsalorTween context)
		{
		}

		public void OnTweenUpdate(float value, Core.CpGalsalorTween context)
		{
		}
	}

}
