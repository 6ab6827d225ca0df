namespace SELLEVIK.Chopin.Core
{
	/// <summary>
	/// Wrapper of a loaded asset bundle kept by IAssetBundleRepository (no repository reads it yet).
	/// </summary>
	internal class AssetBundleCpEx
	{
	}
}
