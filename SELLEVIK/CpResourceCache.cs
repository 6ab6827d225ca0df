/*
 * Stores objects by name in a dictionary so they can be fetched later. CacheResource ignores empty
 * names and null resources and overwrites an existing entry. The getters return null for an absent
 * name, and Clear and ClearAll only drop the table's references.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK
{
namespace Chopin
{
namespace Core
{
/// <summary>
/// リソースをキャッシュ
/// </summary>
internal sealed class CpResourceCache
{
	Dictionary<string, object> resource_table_;	

	public CpResourceCache()
	{
		resource_table_ = new Dictionary<string, object>();
	}

	public void CacheResource(string name, object resource)
	{
		if (string.IsNullOrEmpty(name))
		{
			return;
		}
		if (resource == null)
		{
			return;
		}

		resource_table_[name] = resource;
	}

	public object GetCachedResource(string name)
	{
		object resource;
		// A missing name leaves resource null, but name must not be null here, since
		// Dictionary.TryGetValue throws on a null key.
		resource_table_.TryGetValue(name, out resource);
		return resource;
	}

	public Resource_T GetCachecResource<Resource_T>(string name) where Resource_T : Object
	{
		object resource;
		resource_table_.TryGetValue(name, out resource);
		// as yields null when the stored object is not a Resource_T, so a type mismatch looks the
		// same as a missing entry.
		return resource as Resource_T;
	}

	public void Clear(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return;
		}

		resource_table_.Remove(name);
	}

	public void ClearAll()
	{
		resource_table_.Clear();
	}
}
}
}
}
