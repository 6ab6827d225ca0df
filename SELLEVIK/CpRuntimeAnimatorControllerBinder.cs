/*
 * On Start, gives this object's Animator a fresh instance of the serialized controller and stops
 * early if either is missing; a non-controller reference leaves the controller null.
 */
using UnityEngine;
using System.Collections;

public class CpRuntimeAnimatorControllerBinder : MonoBehaviour {

	[SerializeField]
	private Object						reference_animator_controller_;

	private IEnumerator Start()
	{
		// nullならとじる
		if (null == this.reference_animator_controller_)
		{
			yield break;
		}

		Animator animator = this.gameObject.GetComponent<Animator>();
		if (null == animator)
		{
			yield break;
		}
		
		animator.runtimeAnimatorController = Instantiate (this.reference_animator_controller_) as RuntimeAnimatorController;
	}
}
