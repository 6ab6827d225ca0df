/*
 * Destroys a GameObject as soon as it is disabled, and unparents its transform while it is being
 * destroyed.
 */
using UnityEngine;

public class AutoDestroyer : MonoBehaviour
{
	public static void Attach(GameObject target)
	{
		target.AddComponent<AutoDestroyer>();
	}

	void OnDisable()
	{
		Destroy(gameObject);
	}

	void OnDestroy()
	{
		transform.SetParent(null);

		RectTransform rectTransform = GetComponent<RectTransform>(); 
		if(rectTransform != null)
		{
			rectTransform.SetParent(null);
		}
	}
}
