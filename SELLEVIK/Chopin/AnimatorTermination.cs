/*
 * Runs when the animator enters the state carrying this behaviour. It walks up from the animator's
 * object to the nearest object with an IAnimatorTerminationReceiver and calls the receivers there
 * through ExecuteEvents, so one receiver on a parent hears all its child animators.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace SELLEVIK.Chopin
{
	public class AnimatorTermination : StateMachineBehaviour
	{
		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			GameObject go = animator.gameObject;
			while(go != null)
			{
				var recievers = go.GetComponents<IAnimatorTerminationReceiver>();
				if (recievers.Length == 0)
				{
					if (go.transform.parent != null)
					{
						go = go.transform.parent.gameObject;
					}
					else
					{
						go = null;
					}
				}
				else
				{
					break;
				}
			}
			ExecuteEvents.Execute<IAnimatorTerminationReceiver>(go, null, (reciever, eventdata) => reciever.OnAnimatorTermination(animator, stateInfo, layerIndex));
		}
	}
	
	public interface IAnimatorTerminationReceiver : IEventSystemHandler
	{
		void OnAnimatorTermination(Animator animator, AnimatorStateInfo stateInfo, int layerIndex);
	}
}
