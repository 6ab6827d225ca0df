/*
 * Maps paths to AssetBundleCpEx wrappers: initialize one from a raw AssetBundle, or look one up by
 * path.
 */
using UnityEngine;

namespace SELLEVIK.Chopin.Core
{
    /// <summary>
    /// 読み込み済みアセットバンドルを保持するインターフェース
    /// </summary>
    internal interface IAssetBundleRepository
    {
        AssetBundleCpEx InitializeAndGetAssetBundle(string path, AssetBundle assetbundle);
        AssetBundleCpEx GetAssetBundle(string path);
    }
}
