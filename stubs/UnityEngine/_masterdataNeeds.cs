// Stands in for the Unity engine. MASTERDATA NEEDS: AssetBundle.LoadAllAssetsAsync, which the master data loader
// calls and the stand-in's AssetBundle did not have yet; for the lead to fold into Core/Assets.cs as an instance method.
namespace UnityEngine
{
    public static class MasterdataNeedsAssetBundle
    {
        public static AssetBundleRequest LoadAllAssetsAsync(this AssetBundle bundle)
        {
            var all = bundle.LoadAllAssets();
            var request = new AssetBundleRequest { m_All = all, m_Asset = all.Length > 0 ? all[0] : null };
            request.SetDone();
            return request;
        }
    }
}
