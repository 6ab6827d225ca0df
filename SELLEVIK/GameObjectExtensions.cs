/*
 * Adds GameObject helpers: active state read from activeInHierarchy, so an inactive parent makes
 * it false; fetching a component or adding one when absent; and setting the layer, optionally on
 * the whole subtree.
 */
using UnityEngine;


// wrapper class

public static class GameObjectExtensions {

	public static bool GetActive(this GameObject target) {
        return target.activeInHierarchy;
	}


	public static T GetOrAddComponent<T>(this GameObject target) where T : Component {
		T component = target.GetComponent<T>();
		return component != null ? component : target.AddComponent<T>();
	}

	public static void SetLayer(this GameObject target, int layer, bool include_children = false) {
		target.layer = layer;
		if (include_children) {
			foreach (Transform child in target.transform) {
				// Passes true so that the recursion reaches every descendant, not only the direct
				// children.
				child.gameObject.SetLayer(layer, true);
			}
		}
	}
}
