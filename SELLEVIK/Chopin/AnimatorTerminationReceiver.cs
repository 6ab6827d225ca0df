/*
 * Forwards the IAnimatorTerminationReceiver notification to the settable Callback, and does
 * nothing when no callback is assigned.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class AnimatorTerminationReceiver : MonoBehaviour ,IAnimatorTerminationReceiver
	{
		public System.Action Callback {
			get;
			set;
		}

		void IAnimatorTerminationReceiver.OnAnimatorTermination (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			if (Callback != null) {
				Callback ();
			}
		}
	}
}
