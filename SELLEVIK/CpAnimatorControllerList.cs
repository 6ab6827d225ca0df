/*
 * Picks an avatar's animator controller by mapping tribe and gender to an index into a serialized
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

public class CpAnimatorControllerList : MonoBehaviour {

	[SerializeField]
	List<RuntimeAnimatorController> list_animator_controller_;

	protected Dictionary< int, int > dict_animation_index_ = new Dictionary< int, int >{
			{ 11, 0 },
			{ 12, 1 },
			{ 21, 2 },
			{ 22, 3 },
			{ 31, 4 },
			{ 32, 5 },
			{ 41, 6 },
			{ 42, 6 },
			{ 51, 7 },
			{ 52, 7 }
	};

	public RuntimeAnimatorController GetRuntimeAnimatorController( SELLEVIK.Chopin.CpAvatarInfo avatarInfo ) {
		// Tribe 4, gender 2 gives key 42 and index 6, which 41 shares; an unmapped key throws
		// KeyNotFoundException.
		int key = avatarInfo.Tribe * 10 + avatarInfo.Gender;
		return list_animator_controller_[ dict_animation_index_[ key ] ];
	}

}
