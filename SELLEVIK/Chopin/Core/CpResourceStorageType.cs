using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin.Core
{
    /// <summary>
    /// リソースの保存タイプ。
    /// </summary>
    public enum CpResourceStorageType
    {
        /// <summary>
        /// These numbers may be persisted or compared as ints, so existing values must not be
        /// renumbered.
        /// </summary>
        Unknown = 0,            // unknown
        Zip = 1,                // ordinary Zip
        AssetBundle = 2,        // !Chopin original assetbundle
        CompAssetBundle = 3,    // general Unity assetbundle( compressed asset bundle )
        Resources = 4,          // Unity LWRM
    }
}
