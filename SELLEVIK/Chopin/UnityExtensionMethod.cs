/*
 * Extension helpers over Unity objects. Each Bind overload only forwards to
 * TransformToClassBinder.Bind; they differ only in which argument is the receiver. The Try helpers
 * look something up and call the action only when it was found, and do nothing otherwise. SetColor
 * picks a colour from the colour type's enum name.
 */
using System;
using System.Collections.Generic;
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

		public static void Bind<T>(T binder, Transform root) where T : ITransformToClassBinder
		{
			TransformToClassBinder.Bind(binder, root);
		}

		/// <summary>
		/// self only selects this overload as the extension receiver; the binding itself uses
		/// binder and root.
		/// </summary>
		public static void Bind(this Component self, ITransformToClassBinder binder, Transform root)
		{
			TransformToClassBinder.Bind(binder, root);
		}

		public static void TryFind(this Transform root, string path, Action<Transform> action)
		{
			// Transform.Find matches a direct child's name or a slash-separated path, not any
			// descendant.
			Transform found = root.Find(path);
			if (found != null)
			{
				action(found);
			}
		}

		public static void TryGetComponent<T>(this Component target, Action<T> action) where T : Component
		{
			T component = target.GetComponent<T>();
			if (component != null)
			{
				action(component);
			}
		}

		/// <summary>
		/// Goes through the GameObject's transform to the Component overload.
		/// </summary>
		public static void TryGetComponent<T>(this GameObject target, Action<T> action) where T : Component { TryGetComponent(target.transform, action); }

		public static void TryGetComponentsInChildren<T>(this Component target, Action<T[]> action) where T : Component
		{
			// GetComponentsInChildren also returns components on target itself; an empty array
			// skips the action.
			T[] components = target.GetComponentsInChildren<T>();
			if (components.Length > 0)
			{
				action(components);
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
		public static void NotSettingString(this Text text)
		{
			text.text = "-";
		}

		/// <summary>Colours the text with the colour its type stands for (text colours by name).</summary>
		public static void SetColor(this Text text, EnumDefine.TEXT_COLOR_TYPE type)
		{
			Color color;
			// The lookup key is the enum member's name, and a name with no entry falls back to the
			// "Default" colour.
			text.color = kTextColors.TryGetValue(type.ToString(), out color) ? color : kTextColors["Default"];
		}

		static readonly Dictionary<string, Color> kTextColors = new Dictionary<string, Color>
		{
			{ "Default", new Color(1f, 0.93f, 0.69f) }, { "DEFAULT", new Color(1f, 0.93f, 0.69f) },
			{ "Error", new Color(1f, 0.25f, 0.25f) }, { "RED", new Color(1f, 0.25f, 0.25f) },
			{ "DEEP_RED", new Color(0.8f, 0f, 0f) }, { "Max", new Color(1f, 0.6f, 0.1f) },
			{ "Value_Up", new Color(0.4f, 1f, 0.4f) }, { "Value_UpInfo", new Color(0.4f, 1f, 0.4f) },
			{ "Value_Down", new Color(1f, 0.35f, 0.35f) }, { "WHITE", Color.white },
			{ "BLUE", new Color(0.35f, 0.65f, 1f) }, { "YELLOW", Color.yellow }, { "CRM_YELLOW", new Color(1f, 0.85f, 0.2f) },
		};

		public static void ChangeImage(this Image image, Material material)
		{
			image.material = material;
		}
	}
}
