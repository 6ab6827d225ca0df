/*
 * Loads a bundle by path, passing the result to the success or failed callback.
 */
using System;

namespace SELLEVIK.Chopin.Core
{
    /// <summary>
    /// アセットバンドルの読み込みを行うインターフェース
    /// </summary>
    internal interface IAssetBundleLoader
    {
        void Load(string path, Action<AssetBundleLoadResult> success, Action<AssetBundleLoadResult> failed);
    }
}
