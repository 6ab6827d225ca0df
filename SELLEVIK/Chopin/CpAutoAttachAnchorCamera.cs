/*
 * Empty component: Awake does nothing and it holds no state.
 */
namespace SELLEVIK.Chopin{
	using UnityEngine;

	public class CpAutoAttachAnchorCamera : MonoBehaviour {
		void Awake () {
		}
	}
}
