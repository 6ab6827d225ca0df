/*
 * Drives a value tween used to lift a treasure row, and puts the row back at zero on Reset.
 * UpperTween sets the tween to run from the current local y to y plus upval and plays it; the
 * listener attached to the tween applies the values. Listner is a base listener: SetTween attaches
 * it to a row's tween and counts how many tweens it has joined, for subclasses to use on
 * completion.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;
namespace SELLEVIK.Chopin {
	public class CpBattleUIWinResultTreasureTween : MonoBehaviour {
		public class Listner : ICpGalsalorTweenListener {
			protected int listener_count_ = 0;
			public void SetTween(CpBattleUIWinResultTreasureTween tween) {
				tween.MainTween.Listener = this;
				++this.listener_count_;
			}
			public virtual void OnTweenComplete(CpGalsalorTween context) {
			}
			public virtual void OnTweenPause(CpGalsalorTween context) {
			}
			public virtual void OnTweenStart(CpGalsalorTween context) {
			}
			public virtual void OnTweenUpdate(float value,CpGalsalorTween context) {
			}
		}
		private CpGalsalorTween MainTween {
			get { return this.main_; }
		}
        [SerializeField]
		private CpGalsalorTween main_;
		private CpGalsalorTweenValueTo tween_ = new CpGalsalorTweenValueTo();
		public void UpperTween(float upval,float time,ICpEase ease) {
			// From is the current height, so lifts stack: two lifts of 130 leave the row at 260
			// until Reset.
			this.tween_.From = this.transform.localPosition.y;
			this.tween_.To = this.transform.localPosition.y + upval;
			this.main_.DurationTime = time;
			this.main_.Tween = this.tween_;
			this.main_.Ease = ease;
			this.main_.Play();
		}
		public void Reset() {
			this.transform.localPosition = Vector3.zero;
		}
	}
}
