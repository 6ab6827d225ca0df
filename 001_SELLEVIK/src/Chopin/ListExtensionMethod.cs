using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Helpers on lists.
	/// </summary>
	public static class ListExtensionMethod
	{
		/// <summary>Adds the item only when the list does not hold it yet.</summary>
		public static void TryAdd<T>(this List<T> list, T item)
		{
			if (!list.Contains(item))
			{
				list.Add(item);
			}
		}
	}
}
