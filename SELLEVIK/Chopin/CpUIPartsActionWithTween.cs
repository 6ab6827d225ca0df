/*
 * Extends the alpha-holding UI part with a slide-and-fade. Awake records the resting local
 * position and adds two CpGalsalorTween components: one moves the transform, and one drives a
 * value whose progress returns through this class's listener callbacks. MoveOut slides from the
 * current position to the resting position plus move_vector_ while fading from the given alpha to
 * 0. MoveIn slides back to the resting position while fading from 0 up to the given alpha. Each
 * update writes the tweened value to the images, and completion snaps the alpha to 0 or to
 * request_alpha_, depending on which direction was started last.
 */
using UnityEngine;
using UnityEngine.UI;

using SELLEVIK.Chopin.Core;


namespace SELLEVIK.Chopin
{
	public class CpUIPartsActionWithTween : CpUIPartsAction, ICpGalsalorTweenListener
	{
		/// <summary>
		/// Target alpha used by MoveIn and MoveOut and restored on completion; RecordNowAlpha
		/// copies the first image's current alpha into it.
		/// </summary>
		protected float request_alpha_ = 1f;
		protected Vector3 start_position_;

		[SerializeField] protected float action_time_ = 0.3f;
		[SerializeField] protected Vector3 move_vector_ = new Vector3( -64f, 0f, 0f );
		[SerializeField] protected float delay_time_;

		/// <summary>
		/// Set by MoveOut and cleared by MoveIn before the tweens play; OnTweenComplete reads it to
		/// choose the final alpha.
		/// </summary>
		protected bool is_alpha_zero_;

		// 動作に使用されるアルファ値を設定/取得する
		public float RequestAlpha
		{
			get{ return request_alpha_; }
			set{ request_alpha_ = value; }
		}

		protected CpGalsalorTween tween_moveto_;
		protected CpGalsalorTween tween_valueto_;
		public void MoveOut()
		{
			MoveOutWithAlpha( request_alpha_ );
		}

		public void MoveOutWithAlpha( float alpha )
		{
			var start_pos = gameObject.GetComponent<Transform>().localPosition;

			var mov_to = new CpGalsalorTweenMoveTo();
			mov_to.IsLocal = true;
			mov_to.Start = start_pos;
			// Only x and y are offset from the resting position, and z keeps the current local z.
			// For example, resting (0,0) with the default move vector ends at (-64,0).
			start_pos.x = start_position_.x + move_vector_.x;
			start_pos.y = start_position_.y + move_vector_.y;
			mov_to.End = start_pos;
			tween_moveto_.Tween = mov_to;
			
			var val_to = new CpGalsalorTweenValueTo();
			val_to.From = alpha;
			val_to.To = 0f;
			tween_valueto_.Tween = val_to;
			
			is_alpha_zero_ = true;
			
			tween_moveto_.Play();
			tween_valueto_.Play();
		}
		
		public void MoveIn()
		{
			MoveInWithAlpha( request_alpha_ );
		}

		public void MoveInWithAlpha( float alpha )
		{
			var start_pos = gameObject.GetComponent<Transform>().localPosition;

			var mov_to = new CpGalsalorTweenMoveTo();
			mov_to.IsLocal = true;
			mov_to.Start = start_pos;
			// The end point is the position recorded in Awake, not the position at call time, so
			// repeated MoveIn calls always return to the same place.
			start_pos.x = start_position_.x;
			start_pos.y = start_position_.y;
			mov_to.End = start_pos;
			tween_moveto_.Tween = mov_to;
			
			var val_to = new CpGalsalorTweenValueTo();

			val_to.From = 0f;
			val_to.To = alpha;
			tween_valueto_.Tween = val_to;
			
			is_alpha_zero_ = false;
			
			tween_moveto_.Play();
			tween_valueto_.Play();
		}

		public void RecordNowAlpha()
		{
			request_alpha_ = GetBaseAlpha();
		}

		private void RemoveNowPlayingTweens()
		{
		}

		private void Awake()
		{
			// Captured once in Awake, so moving the object later in the editor or in code does not
			// change where MoveIn returns to.
			start_position_ = transform.localPosition;

			tween_moveto_ = gameObject.AddComponent<CpGalsalorTween>();
			tween_valueto_ = gameObject.AddComponent<CpGalsalorTween>();

			// Only the value tween has this object as listener, so the update and complete
			// callbacks come from the alpha tween and not the move tween.
			tween_valueto_.Listener = this;

			tween_moveto_.Ease = new CpEaseLinear();
			// Duration and delay are copied once here, so changing action_time_ or delay_time_
			// after Awake does not affect the tweens.
			tween_moveto_.DurationTime = action_time_;
			tween_moveto_.DelayTime = delay_time_;

			tween_valueto_.Ease = new CpEaseLinear();
			tween_valueto_.DurationTime = action_time_;
			tween_valueto_.DelayTime = delay_time_;
		}
		
		private void AlphaComplete()
		{
			AlphaUpdate( request_alpha_ );
		}
		
		private void AlphaCompleteZero()
		{
			AlphaUpdate( 0f );
		}

		public void OnTweenStart( CpGalsalorTween context )
		{
		}

		public void OnTweenUpdate( float value, CpGalsalorTween context )
		{
			// The cast assumes the value tween carries a CpGalsalorTweenValueTo, which MoveIn and
			// MoveOut always assign.
			CpGalsalorTweenValueTo val_to = context.Tween as CpGalsalorTweenValueTo;
			AlphaUpdate( val_to.Value );
		}

		public void OnTweenComplete( CpGalsalorTween context )
		{
			if( is_alpha_zero_ )
			{
				AlphaUpdate( 0f );
			}
			else
			{
				AlphaUpdate( request_alpha_ );
			}
		}

		public void OnTweenPause( CpGalsalorTween context )
		{
		}
	}
}
