using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using Object = UnityEngine.Object;

namespace SELLEVIK.Chopin.Core
{
	/// <summary>
	/// リソースの管理に使うパスの文字列を解析します。
	/// </summary>
	public class CpResourceURI
	{
		/* ------- static member ------- */

		private static readonly string kZipStorageTypeText = "Zip";
		private static readonly string kResourcesStorageTypeText = "Resources";
		private static readonly string kAssetBundleStorageTypeText = "AssetBundle";
		private static readonly string kCompAssetBundleStorageTypeText = "CompAssetBundle";

		/// <summary>
		/// Entry count at which DoCache empties the whole table before adding. It is also the
		/// dictionary's initial capacity.
		/// </summary>
		private static readonly int kCacheTableSize = 2048;
		private static Dictionary<string, CacheData> cache_table_;
		private static Regex uri_regex_ = new Regex("(?<Storage>[a-zA-Z]+)://(?<Package>[a-zA-Z0-9.\\-_~]+)/?(?<Location>[a-zA-Z0-9.\\-_~/]*)");

		/* ------- struct CacheData ------- */

		/// <summary>
		/// 解析結果を格納する型
		/// </summary>
		private struct CacheData
		{
			public CpResourceStorageType StorageType;
			public string StorageName;
			public string PackageName;
			public string Location;
			public string FileName;
			public bool IsValid;
			public string Uri;
		}

		/* ------- static constructor ------- */

		static CpResourceURI()
		{
			cache_table_ = new Dictionary<string, CacheData>(kCacheTableSize);
		}

		/* ------- method ------- */

		public CpResourceURI(string uri)
		{
			CacheData cd;
			// A hit restores every field from the earlier parse, so repeated strings skip the
			// regex.
			if (cache_table_.TryGetValue(uri, out cd) == true) {
				storage_type_ = cd.StorageType;
				storage_name_ = cd.StorageName;
				package_name_ = cd.PackageName;
				location_ = cd.Location;
				file_name_ = cd.FileName;
				is_valid_ = cd.IsValid;
				uri_ = cd.Uri;
				return;
			}

			uri_ = uri;

			if (string.IsNullOrEmpty(uri) == true) {
				is_valid_ = false;
				DoCache();
				return;
			}

			var matched = uri_regex_.Match(uri);
			// Unmatched input is cached as invalid too, and its other fields keep their default
			// values.
			if (matched.Success == false) {
				is_valid_ = false;
				DoCache();
				return;
			}

			is_valid_ = true;
			storage_name_ = matched.Groups["Storage"].Value;
			package_name_ = matched.Groups["Package"].Value;
			location_ = matched.Groups["Location"].Value;
			// For the example above, FileName is "ok.png".
			file_name_ = Path.GetFileName(location_);

			if (storage_name_ == kZipStorageTypeText) {
				storage_type_ = CpResourceStorageType.Zip;
			} else if (storage_name_ == kResourcesStorageTypeText) {
				storage_type_ = CpResourceStorageType.Resources;
			} else if (storage_name_ == kAssetBundleStorageTypeText) {
				storage_type_ = CpResourceStorageType.AssetBundle;
			} else if (storage_name_ == kCompAssetBundleStorageTypeText) {
				storage_type_ = CpResourceStorageType.CompAssetBundle;
			} else {
				storage_type_ = CpResourceStorageType.Unknown;
			}

			DoCache();
		}

		/* プロパティ */

		/// <summary>
		/// StorageName から判定した CpResourceStorageType の値
		/// </summary>
		public CpResourceStorageType StorageType {
			get { return storage_type_; }
		}
		private CpResourceStorageType storage_type_;

		/// <summary>
		/// URI に含まれる Storage の文字列
		/// </summary>
		public string StorageName {
			get { return storage_name_; }
		}
		private string storage_name_;

		/// <summary>
		/// URI に含まれる Package の文字列
		/// </summary>
		public string PackageName {
			get { return package_name_; }
		}
		private string package_name_;

		/// <summary>
		/// URI に含まれる Location の文字列
		/// </summary>
		public string Location {
			get { return location_; }
		}
		private string location_;

		/// <summary>
		/// URI に含まれる Location から抽出したファイル名
		/// </summary>
		public string FileName {
			get { return file_name_; }
		}
		private string file_name_;

		/// <summary>
		/// Resources.Load に渡すテクスト
		/// </summary>
		public string ResourcesPath {
			get { return CreateResourcesPath(); }
		}

		/// <summary>
		/// 有効な URI なら true
		/// </summary>
		public bool IsValid {
			get { return is_valid_; }
		}
		private bool is_valid_;

		/* 非公開メソッド */

		/// <summary>
		/// 最新のパースの結果をキャッシュへ保存
		/// </summary>
		private void	DoCache()
		{
			// Eviction is all-or-nothing: once 2048 entries exist, the table is emptied and this
			// entry becomes its first.
			if (cache_table_.Count >= kCacheTableSize) {
				cache_table_.Clear();
			}

			var data = new CacheData();
			data.StorageType	= storage_type_;
			data.StorageName	= storage_name_;
			data.PackageName	= package_name_;
			data.Location		= location_;
			data.FileName		= file_name_;
			data.IsValid		= is_valid_;
			data.Uri = uri_;

			// Indexer assignment overwrites an existing key instead of throwing on a duplicate.
			cache_table_[uri_] = data;
		}

		/// <summary>
		/// Resources.Load に渡すテクストを作成
		/// </summary>
		private string	CreateResourcesPath()
		{
			if (string.IsNullOrEmpty(Location) == true) {
				return Path.GetFileNameWithoutExtension(PackageName);
			} else {
				return string.Format("{0}/{1}", PackageName, Path.ChangeExtension(Location, null));
			}
		}

		public override string ToString()
		{
			return uri_;
		}

		private string uri_;
	}
}
