/*
 * Keeps loaded Unity AssetBundles in a table keyed by file path, so a path that loaded
 * successfully is loaded again only after it is closed. Open checks the path, then the table, then
 * loads the bundle either from a byte array read into memory or straight from the file. Close and
 * CloseAll unload bundles and drop them from the table.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK
{
namespace Chopin
{
namespace Core
{
/// <summary>
/// アセットバンドルをキャッシュ
/// </summary>
internal sealed class CpAssetBundleCache
{
	Dictionary<string, AssetBundle> assetbundle_table_;	

	public CpAssetBundleCache()
	{
		assetbundle_table_ = new Dictionary<string, AssetBundle>();
	}

	public AssetBundle Open(string path, bool is_compressed)
	{
		if (string.IsNullOrEmpty(path))
		{
			return null;
		}
		// The existence check comes before the cache lookup, so a cached bundle whose file has
		// since disappeared is not returned.
		if (!File.Exists(path))
		{
			return null;
		}

		AssetBundle assetbundle;
		if (assetbundle_table_.TryGetValue(path, out assetbundle))
		{
			return assetbundle;
		}

		if (is_compressed)
		{
			byte[] data_work = File.ReadAllBytes(path);
			assetbundle = AssetBundle.LoadFromMemory(data_work);
		}
		else
		{
			assetbundle = AssetBundle.LoadFromFile(path);
		}
		// A successfully loaded bundle is stored, and later Opens of the same path return it without
		// loading again.
		if (assetbundle != null)
		{
			assetbundle_table_[path] = assetbundle;
		}
		return assetbundle;
	}

	public void Close(string path)
	{
		if (string.IsNullOrEmpty(path))
		{
			return;
		}
		// Close needs the file to still exist; if it does not, the method returns before touching
		// the table.
		if (!File.Exists(path))
		{
			return;
		}
		if (!assetbundle_table_.ContainsKey(path))
		{
			return;
		}

		AssetBundle assetbundle = assetbundle_table_[path];
		// Unload(false) releases the bundle but leaves objects already loaded from it in memory.
		assetbundle.Unload(false);
		assetbundle_table_.Remove(path);
	}

	public void CloseAll()
	{
		Dictionary<string, AssetBundle>.Enumerator enumerator;
		enumerator = assetbundle_table_.GetEnumerator();
		while (enumerator.MoveNext())
		{
			AssetBundle assetbundle = enumerator.Current.Value;
			assetbundle.Unload(false);
		}
		// The table is cleared after the loop, because removing entries while enumerating a
		// Dictionary throws.
		assetbundle_table_.Clear();
	}
}
}
}
}
