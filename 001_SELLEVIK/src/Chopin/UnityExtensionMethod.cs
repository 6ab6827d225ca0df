using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Helpers on engine objects: binding a class to a transform's children, finding a child or
	/// a component and acting on it only when it is there.
	/// </summary>
	public static class UnityExtensionMethod
	{
		public static void Bind(this ITransformToClassBinder binder, Transform root)
		{
			TransformToClassBinder.Bind(binder, root);
		}

		public static void Bind(this Transform root, ITransformToClassBinder binder)
		{
			TransformToClassBinder.Bind(binder, root);
		}

		public static void Bind(this Component self, ITransformToClassBinder binder, Transform root)
		{
			TransformToClassBinder.Bind(binder, root);
		}

		public static void TryFind(Transform root, string path, Action<Transform> action)
		{
			Transform found = root.Find(path);
			if (found != null)
			{
				action(found);
			}
		}

		public static void TryGetComponent<T>(Transform target, Action<T> action) where T : Component
		{
			T component = target.GetComponent<T>();
			if (component != null)
			{
				action(component);
			}
		}

		public static void TryGetComponentInChildren<T>(this Component target, Action<T> action) where T : Component
		{
			T component = target.GetComponentInChildren<T>();
			if (component != null)
			{
				action(component);
			}
		}

		/// <summary>Shows "-" where a name is not set.</summary>
		public static void NotSettingString(Text text)
		{
			text.text = "-";
		}

		public static void ChangeImage(this Image image, Material material)
		{
			image.material = material;
		}
	}
}
