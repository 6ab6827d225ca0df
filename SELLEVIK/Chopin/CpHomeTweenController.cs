/*
 * Runs a short scripted walk for one character. Play sets the animator's Walk flag, then starts a
 * linear look-at rotation and a linear move, each on a new tween component added to the
 * character's GameObject.
 */
using UnityEngine;
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class CpHomeTweenController
	{
        /// <summary>
        /// The rotation lasts this long and the move is delayed by the same amount, so the
        /// character turns before it walks.
        /// </summary>
        public const float kMoveDeleyTime = 0.2f;
		public CpHomeTweenController(CpCharacter character)
		{
            character_ = character;
		}

        public void Play()
        {
            character_.ActiveAnimator
                      .SetBool("Walk", true);
			Rotate();
            Move();
        }

        void Move()
        {
            var tweenMoving = new CpGalsalorTweenMoveTo();
            tweenMoving.Start = character_.transform.localPosition;
            // The end point is 0.3 left and 1.0 back along z in local space, reached 1.3 s after
            // the delay.
            tweenMoving.End = new Vector3(tweenMoving.Start.x - 0.3f, tweenMoving.Start.y, tweenMoving.Start.z - 1.0f);
            tweenMoving.IsLocal = true;
            var tween = character_.gameObject.AddComponent(typeof(CpGalsalorTween)) as CpGalsalorTween;
            tween.Tween = tweenMoving;
            tween.Ease = new CpEaseLinear();
            tween.DelayTime = kMoveDeleyTime;
			tween.DurationTime = 1.3f;
            tween.Play();
        }

        void Rotate ()
		{
			var tweenLooking = new CpGalsalorTweenLookTo();
			// The look target is built from the world position, 0.3 right and 1.0 back along z.
			tweenLooking.LookPosition = new Vector3(character_.transform.position.x + 0.3f, character_.transform.position.y, character_.transform.position.z - 1.0f);

			var tween = character_.gameObject.AddComponent(typeof(CpGalsalorTween)) as CpGalsalorTween;

			tween.Tween = tweenLooking;
			tween.Ease = new CpEaseLinear();
			tween.DurationTime = kMoveDeleyTime;
			tween.Play();
		}

		private CpCharacter character_;
	}
}
