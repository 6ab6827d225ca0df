/*
 * Turns URI strings into Unity objects, loading them from the project's Resources folders or from
 * AssetBundle files under a base path, and keeps two caches: one of loaded resources keyed by the
 * exact URI string and one of open bundles keyed by their built file path. Load and LoadAll work
 * synchronously, while the LoadAsync and LoadAllAsync methods check arguments and then start
 * coroutines that report through an ICpResourceEventListener. The delegate overloads wrap their
 * handlers in ProxyEventHandler. Every bundle path goes through CreateAssetBundlePath, which may
 * replace the package name with its SHA1 hex digest and reuses one shared StringBuilder. Awake
 * must run before any other member is used, since it creates the caches, the hasher and the
 * builder and sets the defaults.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;
using System.Security.Cryptography;

namespace SELLEVIK.Chopin.Core
{
    [AddComponentMenu("Chopin/コア/リソースマネージャ")]
    public class CpResourceManager : MonoBehaviour
    {
        /** AssetBundle キャッシュ */
        private CpAssetBundleCache assetbundle_cache_;
        /** リソースキャッシュ */
        private CpResourceCache resource_cache_;
        /** Encoding */
        private Encoding utf8_encoding_;
        /** SHA1 Hash オブジェクト */
        private SHA1 sha_object_;
        /** Stringビルダー */
        private StringBuilder cached_text_;
        /** AssetBundleベースパス */
        private string assetbundle_base_path_;
        /** パッケージ名をハッシュ文字列にするか (Android対策) */
        private bool is_hashed_packagename_;

        /// <summary>
        /// ロード優先度
        /// </summary>
        public ThreadPriority LoadPriority
        {
            // This is the application-wide Unity setting, so changing it through this property
            // affects all background loading in the process, not only this manager's.
            get { return Application.backgroundLoadingPriority; }
            set { Application.backgroundLoadingPriority = value; }
        }
        /// <summary>
        /// AssetBundleベースパス
        /// </summary>
        public string AssetBundleBasePath
        {
            // Stored exactly as given; CreateAssetBundlePath always adds "/" after it, so a value
            // that already ends in "/" yields two separators in built paths.
            set { assetbundle_base_path_ = value; }
            get { return assetbundle_base_path_; }
        }
        /// <summary>
        /// ハッシュ文字列にするか (Android対策)
        /// </summary>
        public bool IsHashedPackageName
        {
            // Read on every CreateAssetBundlePath call; Unload rebuilds bundle paths with the
            // value current at unload time, not the one used when the bundle was opened.
            set { is_hashed_packagename_ = value; }
            get { return is_hashed_packagename_; }
        }

        /// <summary>
        /// 指定したアセットバンドル内の全てのアセット(テクスチャやPrefabなど)の名前を取得
        /// </summary>
        /// <param name="assetbundle_name">アセットバンドル名</param>
        /// <param name="is_compressed">圧縮してあるか</param>
        public string[] GetAssetNameAll(string assetbundle_name, bool is_compressed)
        {
            // The bundle is opened through the bundle cache by its built path; when it cannot be
            // opened an empty array is returned instead of null.
            var assetbundle = assetbundle_cache_.Open(CreateAssetBundlePath(assetbundle_name), is_compressed);
            if (assetbundle == null)
                return new string[0];
            return assetbundle.GetAllAssetNames();
        }
        /// <summary>
        /// AssetBundle の絶対パスを作成
        /// </summary>
        /// <param name="name">AssetBundle 名</param>
        public string CreateAssetBundlePath(string name)
        {
            // Setting Length to zero empties the single shared builder, so each result must be
            // taken with ToString before the next call overwrites the buffer.
            cached_text_.Length = 0;
            cached_text_.Append(assetbundle_base_path_);
            cached_text_.Append("/");
            if (IsHashedPackageName)
            {
                // Android 2GBバグ対策
                var hash = sha_object_.ComputeHash(utf8_encoding_.GetBytes(name));
                for (var i = 0; i < hash.Length; i++)
                {
                    // The x2 format pads to two lowercase digits, e.g. byte 10 becomes "0a" and
                    // 255 becomes "ff", so the digest string length stays fixed.
                    cached_text_.AppendFormat("{0:x2}", hash[i]);
                }
            }
            else
            {
                // Without hashing the name is used verbatim, e.g. base "/data" and name
                // "ui/common" give "/data/ui/common".
                cached_text_.Append(name);
            }
            return cached_text_.ToString();
        }

        /// <summary>
        /// リソースを読み込み
        /// </summary>
        /// <typeparam name="Resource_T">リソースの型</typeparam>
        /// <param name="uri">対象のリソース</param>
        /// <returns>読み込んだリソース</returns>
        public Resource_T Load<Resource_T>(string uri)
                            where Resource_T : UnityEngine.Object
        {
            // Only a null or empty uri throws; every later failure returns null instead.
            if (string.IsNullOrEmpty(uri))
            {
                throw new ArgumentException("uri is invalid.");
            }

            // リソースキャッシュから取得を試みる
            Resource_T resource = resource_cache_.GetCachecResource<Resource_T>(uri);
            if (resource != null)
            {
                return resource;
            }

            // ロード開始
            CpResourceURI uri_object = new CpResourceURI(uri);
            if (uri_object.IsValid == false)
            {
                return null;
            }

            // ローカルパス指定(今は使えない)
            if (uri_object.StorageType == CpResourceStorageType.Unknown)
            {
                return null;
            }

            // zipファイル内のファイル指定(今は使えない)
            if (uri_object.StorageType == CpResourceStorageType.Zip)
            {
                return null;
            }

            // プロジェクト内全てのAAssetsを含むResourcesフォルダからロード
            if (uri_object.StorageType == CpResourceStorageType.Resources)
            {
                // Resources.Load gives null when nothing of that type is at the path, and that
                // null is still passed to CacheResource below.
                resource = Resources.Load<Resource_T>(uri_object.ResourcesPath);
            }

            // AssetBundle からロード
            if (uri_object.StorageType == CpResourceStorageType.AssetBundle ||
                uri_object.StorageType == CpResourceStorageType.CompAssetBundle) 
            {
                // PackageName picks the bundle file, while Location is the asset path inside it
                // with "Assets/" prefixed, e.g. Location "Textures/icon.png" is looked up as
                // "Assets/Textures/icon.png".
                string assetbundle_path = CreateAssetBundlePath(uri_object.PackageName);
                // The flag passed to the bundle cache is true only for CompAssetBundle.
                AssetBundle assetbundle = assetbundle_cache_.Open(assetbundle_path, uri_object.StorageType == CpResourceStorageType.CompAssetBundle ? true : false);
                if (assetbundle == null)
                {
                    return null;
                }
                resource = assetbundle.LoadAsset<Resource_T>(string.Format("Assets/{0}", uri_object.Location));
            }

            // Only Resources and AssetBundle storage types reach this point; the other types
            // returned earlier.
            resource_cache_.CacheResource(uri, resource);
            return resource;
        }
        /// <summary>
        /// 同じファイル内のロード可能な全てのリソースを読み込み
        /// </summary>
        /// <typeparam name="Resource_T">リソースの型</typeparam>
        /// <param name="uri">対象のリソース</param>
        /// <returns>読み込んだリソースの配列</returns>
        public Resource_T[] LoadAll<Resource_T>(string uri)
                            where Resource_T : UnityEngine.Object
        {
            if (string.IsNullOrEmpty(uri))
            {
                throw new ArgumentException("uri is invalid.");
            }

            // リソースキャッシュから取得を試みる
            Resource_T[] resource = resource_cache_.GetCachedResource(uri) as Resource_T[];
            if (resource != null)
            {
                return resource;
            }

            // ロード開始
            CpResourceURI uri_object = new CpResourceURI(uri);
            if (uri_object.IsValid == false)
            {
                return null;
            }

            // ローカルパス指定(今は使えない)
            if (uri_object.StorageType == CpResourceStorageType.Unknown && uri_object.StorageName != "AssetBundleS")
            {
                return null;
            }

            // zipファイル内のファイル指定(今は使えない)
            if (uri_object.StorageType == CpResourceStorageType.Zip)
            {
                return null;
            }

            // プロジェクト内全てのAAssetsを含むResourcesフォルダからロード
            if (uri_object.StorageType == CpResourceStorageType.Resources)
            {
                // Resources.LoadAll returns every object of type Resource_T found at the path.
                resource = Resources.LoadAll<Resource_T>(uri_object.ResourcesPath);
            }

            // AssetBundle からロード
            if (uri_object.StorageType == CpResourceStorageType.AssetBundle ||
                uri_object.StorageType == CpResourceStorageType.CompAssetBundle ||
                uri_object.StorageName == "AssetBundleS" ) 
            {
                string assetbundle_path = CreateAssetBundlePath(uri_object.PackageName);
                AssetBundle assetbundle = assetbundle_cache_.Open(assetbundle_path, uri_object.StorageType == CpResourceStorageType.CompAssetBundle ? true : false);
                if (assetbundle == null)
                {
                    return null;
                }
                // サブアセットを含めてロードする
                resource = assetbundle.LoadAssetWithSubAssets<Resource_T>(string.Format("Assets/{0}", uri_object.Location));
            }

            resource_cache_.CacheResource(uri, resource);
            return resource;
        }

        /// <summary>
        /// Arguments are checked before the coroutine starts, so bad input throws at the call site;
        /// on a cache hit the listener is called before StartCoroutine returns, because the
        /// coroutine runs up to its first yield immediately.
        /// </summary>
        public void LoadAsync<Resource_T>(string uri, object user_data, ICpResourceEventListener listener)
                                            where Resource_T : UnityEngine.Object
        {
            if (string.IsNullOrEmpty(uri))
            {
                throw new ArgumentException("uri is invalid.");
            }
            if (listener == null)
            {
                throw new NullReferenceException("listener is null.");
            }

            StartCoroutine(LoadAsyncCoroutine<Resource_T>(uri, user_data, listener));
        }
        /// <summary>
        /// The handlers are not null-checked here because ProxyEventHandler replaces a null handler
        /// with an empty one.
        /// </summary>
        public void LoadAsync<Resource_T>(string uri, object user_data, ResourceLoadSuccessHandler success_handler , ResourceLoadFailedHandler failed_handler)
                                            where Resource_T : UnityEngine.Object
        {
            if (string.IsNullOrEmpty(uri))
            {
                throw new ArgumentException("uri is invalid.");
            }

            StartCoroutine(LoadAsyncCoroutine<Resource_T>(uri, user_data, new ProxyEventHandler(success_handler, failed_handler)));
        }
        /// <summary>
        /// Same argument rules as LoadAsync; the listener later receives the whole array as its
        /// resource argument.
        /// </summary>
        public void LoadAllAsync<Resource_T>(string uri, object user_data, ICpResourceEventListener listener)
                                            where Resource_T : UnityEngine.Object
        {
            if (string.IsNullOrEmpty(uri))
            {
                throw new ArgumentException("uri is invalid.");
            }
            if (listener == null)
            {
                throw new NullReferenceException("listener is null.");
            }

            StartCoroutine(LoadAllAsyncCoroutine<Resource_T>(uri, user_data, listener));
        }
        /// <summary>
        /// Delegate form of LoadAllAsync; null handlers become no-ops inside ProxyEventHandler.
        /// </summary>
        public void LoadAllAsync<Resource_T>(string uri, object user_data, ResourceLoadSuccessHandler success_handler, ResourceLoadFailedHandler failed_handler)
                                            where Resource_T : UnityEngine.Object
        {
            if (string.IsNullOrEmpty(uri))
            {
                throw new ArgumentException("uri is invalid.");
            }

            StartCoroutine(LoadAllAsyncCoroutine<Resource_T>(uri, user_data, new ProxyEventHandler(success_handler, failed_handler)));
        }
        private IEnumerator LoadAsyncCoroutine<Resource_T>(string uri, object user_data, ICpResourceEventListener listener)
                                                            where Resource_T : UnityEngine.Object
        {
            // リソースキャッシュから取得を試みる
            Resource_T resource = resource_cache_.GetCachecResource<Resource_T>(uri);
            if (resource != null)
            {
                if (listener != null)
                {
                    // A cache hit notifies success without yielding, so it happens inside the
                    // caller's StartCoroutine call.
                    listener.OnResourceLoadSuccess(resource, user_data);
                }
                yield break;
            }

            // ロード開始
            CpResourceURI uri_object = new CpResourceURI(uri);
            if (uri_object.IsValid == false)
            {
                if (listener != null)
                {
                    listener.OnResourceLoadFailed(uri, user_data);
                }
                yield break;
            }

            // ローカルパス指定(今は使えない)
            if (uri_object.StorageType == CpResourceStorageType.Unknown || uri_object.StorageType == CpResourceStorageType.Zip )
            {
                if (listener != null)
                {
                    listener.OnResourceLoadFailed(uri, user_data);
                }
                yield break;
            }

            // プロジェクト内全てのAAssetsを含むResourcesフォルダからロード
            if (uri_object.StorageType == CpResourceStorageType.Resources)
            {
                ResourceRequest request = Resources.LoadAsync<Resource_T>(uri_object.ResourcesPath);
                // Yielding the request suspends the coroutine over frames until Unity finishes the
                // load.
                yield return request;
                if (request.asset == null)
                {
                    if (listener != null)
                    {
                        listener.OnResourceLoadFailed(uri, user_data);
                    }
                    yield break;
                }
                // The as cast can still give null for a mismatched type, which the shared check
                // further down reports as failure.
                resource = request.asset as Resource_T;
            }

            // AssetBundle からロード
            if (uri_object.StorageType == CpResourceStorageType.AssetBundle ||
                uri_object.StorageType == CpResourceStorageType.CompAssetBundle)
            {
                string assetbundle_path = CreateAssetBundlePath(uri_object.PackageName);
                AssetBundle assetbundle = assetbundle_cache_.Open(assetbundle_path, uri_object.StorageType == CpResourceStorageType.CompAssetBundle ? true : false);
                if (assetbundle == null)
                {
                    if (listener != null)
                    {
                        listener.OnResourceLoadFailed(uri, user_data);
                    }
                    yield break;
                }
                // The bundle itself is opened synchronously through the cache; only reading the
                // asset out of it is asynchronous.
                AssetBundleRequest request = assetbundle.LoadAssetAsync<Resource_T>(string.Format("Assets/{0}", uri_object.Location));
                yield return request;
                resource = request.asset as Resource_T;
            }

            // This single check covers a null bundle asset and a failed cast, and nothing is
            // cached in that case.
            if (resource == null)
            {
                if (listener != null)
                {
                    listener.OnResourceLoadFailed(uri, user_data);
                }
                yield break;
            }

            // Caching happens before notifying, so a listener that immediately asks for the same
            // uri gets a cache hit.
            resource_cache_.CacheResource(uri, resource);
            // Both public entry points always pass a non-null listener, either the checked one or
            // a new ProxyEventHandler.
            listener.OnResourceLoadSuccess(resource, user_data);

        }
        private IEnumerator LoadAllAsyncCoroutine<Resource_T>(string uri, object user_data, ICpResourceEventListener listener)
                                                            where Resource_T : UnityEngine.Object
        {
            // リソースキャッシュから取得を試みる
            UnityEngine.Object[] resource = resource_cache_.GetCachedResource(uri) as UnityEngine.Object[];
            if (resource != null)
            {
                if (listener != null)
                {
                    listener.OnResourceLoadSuccess(resource, user_data);
                }
                yield break;
            }

            // ロード開始
            CpResourceURI uri_object = new CpResourceURI(uri);
            if (uri_object.IsValid == false)
            {
                // The same message text is logged for each early failure below, naming
                // LoadAsyncCoroutine.
                CpDebug.LogFormat("CpResourceManager.LoadAsyncCoroutine: Failed {0}", uri);
                if (listener != null)
                {
                    listener.OnResourceLoadFailed(uri, user_data);
                }
                yield break;
            }

            // ローカルパス指定(今は使えない)
            if (uri_object.StorageType == CpResourceStorageType.Unknown || uri_object.StorageType == CpResourceStorageType.Zip)
            {
                CpDebug.LogFormat("CpResourceManager.LoadAsyncCoroutine: Failed {0}", uri);
                if (listener != null)
                {
                    listener.OnResourceLoadFailed(uri, user_data);
                }
                yield break;
            }

            // プロジェクト内全てのAAssetsを含むResourcesフォルダからロード
            if (uri_object.StorageType == CpResourceStorageType.Resources)
            {
                // This Resources load is synchronous, so for Resources uris the coroutine
                // completes within the StartCoroutine call.
                resource = Resources.LoadAll<Resource_T>(uri_object.ResourcesPath);
            }

            // AssetBundle からロード
            if (uri_object.StorageType == CpResourceStorageType.AssetBundle ||
                uri_object.StorageType == CpResourceStorageType.CompAssetBundle)
            {
                string assetbundle_path = CreateAssetBundlePath(uri_object.PackageName);
                AssetBundle assetbundle = assetbundle_cache_.Open(assetbundle_path, uri_object.StorageType == CpResourceStorageType.CompAssetBundle ? true : false);
                if (assetbundle == null)
                {
                    CpDebug.LogFormat("CpResourceManager.LoadAllAsyncCoroutine: Failed {0}", uri);
                    if (listener != null)
                    {
                        listener.OnResourceLoadFailed(uri, user_data);
                    }
                    yield break;
                }
                // The request loads the main asset and its sub-assets; allAssets returns them as a
                // UnityEngine.Object array.
                AssetBundleRequest request = assetbundle.LoadAssetWithSubAssetsAsync<Resource_T>(string.Format("Assets/{0}", uri_object.Location));
                yield return request; 
                resource = request.allAssets;
            }

            // A null result is reported as failure and not cached.
            if (resource == null)
            {
                CpDebug.LogFormat("CpResourceManager.LoadAsyncCoroutine: Failed {0}", uri);
                if (listener != null)
                {
                    listener.OnResourceLoadFailed(uri, user_data);
                }
                yield break;
            }

            resource_cache_.CacheResource(uri, resource);
            // The array is handed to the listener as a plain object, so it must be cast back by
            // the receiver.
            listener.OnResourceLoadSuccess(resource, user_data);

        }
        /// <summary>
        /// アンロード
        /// </summary>
        /// <param name="uri">対象のリソース</param>
        public void Unload(string uri)
        {
            // Null or empty throws, the same as in the loaders.
            if (string.IsNullOrEmpty(uri))
            {
                throw new ArgumentException("uri is invalid.");
            }

            // When the uri is not in the resource cache the method only logs and returns, so no
            // bundle is closed in that case.
            object resource = resource_cache_.GetCachedResource(uri);
            if (resource == null)
            {
                CpDebug.LogFormat("CpResourceManager.Unload: {0} is not found.", uri);
                return;
            }
            // The cache entry is removed first, then the uri is parsed again to decide whether a
            // bundle must be closed as well.
            resource_cache_.Clear(uri);
            CpResourceURI uri_object = new CpResourceURI(uri);
            if (uri_object.IsValid &&
                (uri_object.StorageType == CpResourceStorageType.AssetBundle ||
                 uri_object.StorageType == CpResourceStorageType.CompAssetBundle ||
                 uri_object.StorageName == "AssetBundleS"))
            {
                // The bundle path is rebuilt exactly as the loaders build it; other uris from the
                // same package keep their resource cache entries.
                assetbundle_cache_.Close(CreateAssetBundlePath(uri_object.PackageName));
            }
        }
        /// <summary>
        /// 全てのリソースのアンロード
        /// </summary>
        public void UnloadAll(Action complete_unload_callback)
        {
            // Both caches are emptied before the unused-asset sweep starts, so the sweep runs only
            // after the manager has dropped its entries.
            resource_cache_.ClearAll();
            assetbundle_cache_.CloseAll();
            UnloadUnusedAssets(complete_unload_callback);
        }
        /// <summary>
        /// 使用されていないアセットのアンロード
        /// </summary>
        public void UnloadUnusedAssets(Action complete_unload_callback)
        {
            // The sweep starts at once; the coroutine only waits for it and then calls back.
            var async_op = Resources.UnloadUnusedAssets();
            StartCoroutine(UnloadUnusedAssetsCoroutine(async_op, complete_unload_callback));
        }

        private IEnumerator UnloadUnusedAssetsCoroutine(AsyncOperation async_op, Action complete_unload_callback)
        {
            // Polls once per frame until Unity reports the operation done; a null callback is
            // allowed.
            while (async_op.isDone == false)
            {
                yield return null;
            }

            if(complete_unload_callback != null)
            {
                complete_unload_callback();
            }
        }

        /// <summary>
        /// Adapts a pair of delegates to the listener interface so both async APIs share the same
        /// coroutines.
        /// </summary>
        sealed class ProxyEventHandler : ICpResourceEventListener
        {
            // 成功時のハンドラ
            private ResourceLoadSuccessHandler success_handler_;
            // 失敗時のハンドラ
            private ResourceLoadFailedHandler failed_handler_;

            public ProxyEventHandler(ResourceLoadSuccessHandler success_handler, ResourceLoadFailedHandler failed_handler )
            {
                // Empty lambdas stand in for null handlers, so calling them later needs no null
                // check.
                success_handler_ = success_handler ?? ((uri, udata) => { });
                failed_handler_ = failed_handler ?? ((uri, udata) => { });
            }

            public void OnResourceLoadSuccess(object resource, object user_data)
            {
                success_handler_(resource, user_data);
            }

            public void OnResourceLoadFailed(string uri, object user_data)
            {
                failed_handler_(uri, user_data);
            }
        }

        /// <summary>
        /// Unity calls Awake when the component is loaded; any call made before it runs finds the
        /// caches and builder still null.
        /// </summary>
        private void Awake()
        {
            assetbundle_cache_ = new CpAssetBundleCache();
            resource_cache_ = new CpResourceCache();
            utf8_encoding_ = new UTF8Encoding(false);
            sha_object_ = SHA1.Create();
            cached_text_ = new StringBuilder();
            // By default bundles are read from under the platform's persistent data folder.
            assetbundle_base_path_ = Application.persistentDataPath;
            // Hashing is on by default, so bundle files are expected under their 40-character hex
            // names unless IsHashedPackageName is set to false.
            is_hashed_packagename_ = true;
        }
    }
}
