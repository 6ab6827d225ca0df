using System;
using System.Reflection;
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Fills the public fields of an ITransformToClassBinder from the descendants of a transform:
	/// each field takes the component of its type (or the GameObject) of the first descendant,
	/// depth first, whose name equals the field's name. Fields of other types are left alone.
	/// </summary>
	public static class TransformToClassBinder
	{
		/// <summary>
		/// A field marked necessary logs an error when no descendant of its name holds its type.
		/// </summary>
		[AttributeUsage(AttributeTargets.Field)]
		public class NecessityComponent : Attribute
		{
			public bool IsNecessary { get; private set; }

			public NecessityComponent(bool is_necessary)
			{
				IsNecessary = is_necessary;
			}
		}

		public static void Bind(ITransformToClassBinder binder, Transform root)
		{
			foreach (FieldInfo field in binder.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				Type type = field.FieldType;
				bool is_game_object = type == typeof(GameObject);
				if (!is_game_object && !typeof(Component).IsAssignableFrom(type))
				{
					continue;
				}

				Transform found = Find(root, field.Name) ?? root.Find(field.Name);
				object value = null;
				if (found != null)
				{
					value = is_game_object ? (object)found.gameObject : found.GetComponent(type);
				}
				if (value == null || (value is UnityEngine.Object && (UnityEngine.Object)value == null))
				{
					var necessity = (NecessityComponent)Attribute.GetCustomAttribute(field, typeof(NecessityComponent));
					if (necessity != null && necessity.IsNecessary)
					{
						CpDebug.LogError(string.Format("{0}: {1} ({2}) is not found under {3}.", binder.GetType().Name, field.Name, type.Name, root.name));
					}
					continue;
				}
				field.SetValue(binder, value);
			}
		}

		private static Transform Find(Transform parent, string name)
		{
			for (int i = 0; i < parent.childCount; i++)
			{
				Transform child = parent.GetChild(i);
				if (child.name == name)
				{
					return child;
				}
				Transform found = Find(child, name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}
}
