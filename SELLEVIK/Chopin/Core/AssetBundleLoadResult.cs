namespace SELLEVIK.Chopin.Core
{
	/// <summary>
	/// Result handed to the callbacks of IAssetBundleLoader.Load (no loader reads it yet).
	/// </summary>
	internal class AssetBundleLoadResult
	{
	}
}
