using UnityEngine;


// wrapper class

public static class GameObjectExtensions {

	/// <summary>
	/// Uses activeInHierarchy, so this is false when any parent is inactive, even if the object's
	/// own flag is on.
	/// </summary>
	public static bool GetActive(this GameObject target) {
        return target.activeInHierarchy;
	}


	public static T GetOrAddComponent<T>(this GameObject target) where T : Component {
		T component = target.GetComponent<T>();
		return component != null ? component : target.AddComponent<T>();
	}
}
