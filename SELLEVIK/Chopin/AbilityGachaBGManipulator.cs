/*
 * Drives every Animator under this object as one group: triggers and integer parameters are
 * applied by name to each animator that declares them, and the integer values are remembered so a
 * restart can reapply them. Each animator's finished flag starts false and is set by the
 * termination callback routed from AnimatorTermination. AnimatorIsEnd reports true once all flags
 * are set, and AnimatorRestart clears them before replaying. Awake must run before any other
 * member, since it fills the animator array and the flag dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class AbilityGachaBGManipulator : MonoBehaviour, IAnimatorTerminationReceiver
	{
		public enum BoolParameter
		{
			Idle = 0,
			Start,
			NDoor,
			SDoor,
			Skip,
			Max_Count,
		}

		public enum IntParameter
		{
			CurtainColor = 0,
			MainBookColor,
			BookColor,
			GachaPattern,
			SpecialDoor,
			Max_Count,
		}

		UnityEngine.Animator[] animators_;
		/// <summary>
		/// Finished flag per child animator, keyed by the Animator; only animators found in Awake
		/// are tracked.
		/// </summary>
		Dictionary<UnityEngine.Animator, bool> aap_dict_;

		/// <summary>
		/// Last value applied for each IntParameter, indexed by its enum value; it starts at zero
		/// and changes only when some animator has a parameter of that name.
		/// </summary>
		private int[] parameter_value_ = new int[(int)IntParameter.Max_Count];
		/// <summary>
		/// Index of the animator named ABgacha_setCam in animators_, or -1 when none exists, in
		/// which case AnimatorIdling does nothing.
		/// </summary>
		private int setcam_animator_index = -1;

		void Awake()
		{
			animators_ = gameObject.GetComponentsInChildren<UnityEngine.Animator>();

			for(int i = 0; i < animators_.Length; i++)
			{
				if( animators_[i].name == "ABgacha_setCam" )
				{
					setcam_animator_index = i;
					break;
				}
			}
			aap_dict_ = new Dictionary<Animator, bool>();
			Array.ForEach(animators_, (animator) => aap_dict_.Add(animator, false));
		}
		
		/// <summary>
		/// Callbacks from animators outside the dictionary are ignored rather than added.
		/// </summary>
		void IAnimatorTerminationReceiver.OnAnimatorTermination(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			if (aap_dict_.ContainsKey(animator)) {
				aap_dict_[animator] = true;
			}
		}
		
		public void AnimatorIdling()
		{
			if( setcam_animator_index == -1)
			{
				// データ見つからない
				return;
			}

			if( animators_[setcam_animator_index].GetCurrentAnimatorStateInfo(0).IsName("Gacha_Idle") == false)
			{
				// Idle 状態になってない時はIdle状態に
				this.SetTrigger(BoolParameter.Idle);
			}
		}
		
		public void AnimatorRestart()
		{
			// Flags are reset through a copied key array rather than while enumerating the
			// dictionary itself.
			var key_array = new Animator[aap_dict_.Keys.Count];
			aap_dict_.Keys.CopyTo(key_array, 0);
			
			foreach(var key in key_array)
				aap_dict_[key] = false;
			
			// Every animator restarts its Start state at time 0 on all layers (layer -1), and then
			// the remembered integer values are pushed again.
			Array.ForEach(animators_, (animator) => animator.Play("Start", -1, 0));

			SetParameterValue(IntParameter.CurtainColor, parameter_value_[(int)IntParameter.CurtainColor]);
			SetParameterValue(IntParameter.MainBookColor, parameter_value_[(int)IntParameter.MainBookColor]);
			SetParameterValue(IntParameter.BookColor, parameter_value_[(int)IntParameter.BookColor]);
			SetParameterValue(IntParameter.GachaPattern, parameter_value_[(int)IntParameter.GachaPattern]);
			SetParameterValue(IntParameter.SpecialDoor, parameter_value_[(int)IntParameter.SpecialDoor]);
		}
		
		public void AnimatorResume()
		{
			Array.ForEach(animators_, (animator) => animator.speed = 1.0f);
		}
		
		public void AnimatorPause()
		{
			Array.ForEach(animators_, (animator) => animator.speed = 0.0f);
		}
		
		/// <summary>
		/// With no animators in the dictionary, this returns true at once.
		/// </summary>
		public bool AnimatorIsEnd()
		{
			foreach(var aap in aap_dict_)
			{
				if (!aap.Value)
					return false;
			}
			return true;
		}

		/// <summary>
		/// The enum name is the animator parameter name; for example, BoolParameter.Skip sets the
		/// trigger named "Skip". Animators lacking that parameter are skipped, and parameters are
		/// matched by name only, not by type.
		/// </summary>
		public void SetTrigger(BoolParameter param)
		{
			Array.ForEach(animators_, (animator) => {
				Array.ForEach(animator.parameters, (ani_param) => {
					if(ani_param.name == param.ToString())
						animator.SetTrigger(ani_param.nameHash);});
			});
		}

		/// <summary>
		/// Clears every trigger parameter on every animator, not only those named in BoolParameter.
		/// </summary>
		public void ResetTriggers()
		{
			Array.ForEach(animators_, (animator) => {
				Array.ForEach(animator.parameters, (ani_param) => {
					if(ani_param.type == AnimatorControllerParameterType.Trigger)
						animator.ResetTrigger(ani_param.nameHash);});
			});
		}

		/// <summary>
		/// The value is stored only if at least one animator has a parameter with the enum's name;
		/// otherwise GetParameterValue keeps returning the old value.
		/// </summary>
		public void SetParameterValue(IntParameter param, int value)
		{
			Array.ForEach(animators_, (animator) => {
				Array.ForEach(animator.parameters, (ani_param) => {
					if(ani_param.name == param.ToString())
					{
						parameter_value_[(int)param] = value;
						animator.SetInteger(ani_param.nameHash, value);
					}
				});
			});
		}

		/// <summary>
		/// Returns the stored value, not one read back from an animator.
		/// </summary>
		public int GetParameterValue(IntParameter param)
		{
			return parameter_value_[(int)param];
		}
	}
}
