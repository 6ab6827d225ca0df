/// <summary>
/// チョピンゲームユーティリティ
/// </summary>
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using System.IO;
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin {
	/// <summary>
	///	ユーティリティクラス
	/// </summary>
	public class CpChopinGameUtility {
		/// <summary>
		/// 不明ーデフォルト文字列
		/// </summary>
		private const string kUnknown = "Unknown";
		
		/// <summary>
		/// プラットフォームを示すゲッター
		/// </summary>
		public static  EnumDefine.PLAT_FORM GetPlatForm() 
		{
			if ( Application.platform == RuntimePlatform.IPhonePlayer ) 
			{
				return EnumDefine.PLAT_FORM.IOS;
			}
			else if ( Application.platform == RuntimePlatform.Android ) 
			{
				return EnumDefine.PLAT_FORM.ANDROID;
			}
			
			// エディタ含むその他はAndroidを指定しておく
			return EnumDefine.PLAT_FORM.ANDROID;
		}
		
		/// <summary>
		/// OSバージョンを示すゲッター
		/// </summary>
		public static string GetOSVersion() 
		{
			string versionString = kUnknown;
			var match = Regex.Match( SystemInfo.operatingSystem, @"[\d\.]+" );
			if ( match.Success )
			{
				versionString = match.Value;
			}
			return versionString;
		}
		
		/// <summary>
		/// バンドルバージョンを示すゲッター
		/// </summary>
		public static string GetAppBuildVersion() 
		{
			string out_version = string.Empty;
#if UNITY_EDITOR
#elif UNITY_IOS
			out_version = CpIOSUtility.GetAppVersionName();
#elif UNITY_ANDROID
			out_version = CpAndroidUtility.GetAppVersionName();
#endif
			return out_version;
		}
		
		/// <summary>
		/// バンドル識別子を示すゲッター
		/// </summary>
		public static string GetAppBundleIdentifier() 
		{
			string out_identifier = string.Empty;
#if UNITY_EDITOR
#elif UNITY_IOS
			out_identifier = CpIOSUtility.GetAppBundleIdentifier();
#elif UNITY_ANDROID
			out_identifier = CpAndroidUtility.GetAppPackageName();
#endif
			return out_identifier;
		}
		
		/// <summary>
		/// IDFAを示すゲッター
		/// </summary>
		public static string GetAdvertisingId() 
		{
			string ad_id = string.Empty;
#if UNITY_EDITOR
#elif UNITY_IOS
			ad_id = CpIOSUtility.GetAdvertisingId();
#elif UNITY_ANDROID
			ad_id = CpAndroidUtility.GetAdvertisingId();
#endif
			return ad_id;
		}
		
		/// <summary>
		/// 言語を示すゲッター
		/// </summary>
		public static string GetLocale() 
		{
			string locale = string.Empty;
#if UNITY_EDITOR
#elif UNITY_IOS
			locale = CpIOSUtility.GetLocale();
#elif UNITY_ANDROID
			locale = CpAndroidUtility.GetLocale();
#endif
			return locale;
		}
		
		/// <summary>
		/// デバイスのモデル名を示すゲッター
		/// </summary>
		public static string GetDeviceModel() 
		{
			return UnityEngine.SystemInfo.deviceModel;
		}
		
		/// <summary>
		/// デバイスの名前を示すゲッター
		/// </summary>
		public static string GetDeviceName()
		{
			return UnityEngine.SystemInfo.deviceName;
		}
		
		/// <summary>
		/// ストレージの空き容量を示すゲッター
		/// </summary>
		public static long GetStrageFreeSpace() {
			long free_space = 0;
#if UNITY_EDITOR
#elif UNITY_IOS
			free_space = CpIOSUtility.GetStrageFreeSpace();
#elif UNITY_ANDROID
			free_space = CpAndroidUtility.GetStrageFreeSpace( Application.persistentDataPath );
#endif
			return free_space;
		}
		
		/// <summary>
		/// ディスクフルのExceptionか判定する
		/// </summary>
		public static bool IsDiskFullException( Exception ex ) {
			int rawExceptionCode = Marshal.GetHRForException( ex ) & 0xFFFF;
			return ( rawExceptionCode == 39 || rawExceptionCode == 112 ); 
		}
		
		 /// <summary>
		 /// すべてのセーブデータを削除
		 /// </summary>
		public static void RemoveSaveData() 
		{
			string save_file_stream_path = CpGameMain.GetSaveFileStreamPath ();
			if( File.Exists( save_file_stream_path ) )
			{
				File.Delete( save_file_stream_path );
			}
			save_file_stream_path = CpGameMain.GetSaveUserIdFilePath ();
			if( File.Exists( save_file_stream_path ) )
			{
				File.Delete( save_file_stream_path );
			}
			
			save_file_stream_path = CpGameMain.GetLocalDataPath ();
			if( File.Exists( save_file_stream_path ) )
			{
				File.Delete( save_file_stream_path );
			}
			PlayerPrefs.DeleteAll ();
		}
		
		/// <summary>
		/// 再シェーダーアタッチ
		/// </summary>
		public static void ReAttachShaderForRenderer( GameObject target )
		{
			Renderer r = target.GetComponent<Renderer>();
			if( r != null ) 
			{
				foreach( Material m in r.sharedMaterials )
				{
					if( m == null ) { continue; }
					
					m.shader = Shader.Find( m.shader.name );
				}				
			}
		}
		
		/// <summary>
		/// 再シェーダーアタッチ
		/// </summary>
		/// <param name="include_inactive_childen">Include inactive childen.</param>
		public static void ReAttachShaderForRendererAll( GameObject target, bool include_inactive_childen = false )
		{
			Renderer r = target.GetComponent<Renderer>();
			if( r != null ) 
			{
				foreach( Material m in r.sharedMaterials )
				{
					if( m == null ) { continue; }
					
					m.shader = Shader.Find( m.shader.name );
				}				
			}
			
			// 子を修正
			var child_renderers = target.GetComponentsInChildren<Renderer>( include_inactive_childen );
			if( child_renderers != null ) 
			{
				foreach( Renderer child_renderer in child_renderers ) 
				{
					foreach( Material m in child_renderer.sharedMaterials )
					{
						if( m == null ) { continue; }
						
						m.shader = Shader.Find( m.shader.name );
					}						
				}
			}
		}
		
		/// <summary>
		/// シェーダーアタッチ
		/// </summary>
		public static void AttachShaderForRenderer( GameObject target, Shader shader )
		{
			Renderer r = target.GetComponent<Renderer>();
			if( r != null ) 
			{
				foreach( Material m in r.sharedMaterials )
				{
					if( m == null ) { continue; }
					
					m.shader = shader;
				}				
			}
		}

		/// <summary>
		/// シェーダーアタッチ
		/// </summary>
		/// <param name="include_inactive_childen">Include inactive childen.</param>
		public static void AttachShaderForRendererAll( GameObject target, Shader shader, bool include_inactive_childen = false )
		{
			Renderer r = target.GetComponent<Renderer>();
			if( r != null ) 
			{
				foreach( Material m in r.sharedMaterials )
				{
					if( m == null ) { continue; }
					
					m.shader = shader;
				}				
			}
			
			// 子を修正
			var child_renderers = target.GetComponentsInChildren<Renderer>( include_inactive_childen );
			if( child_renderers != null ) 
			{
				foreach( Renderer child_renderer in child_renderers ) 
				{
					foreach( Material m in child_renderer.sharedMaterials )
					{
						if( m == null ) { continue; }
						
						m.shader = shader;
					}						
				}
			}
		}
		
		/// <summary>
		/// ハッシュリストファイルを読み込みAssetDataListで返す
		/// </summary>
		/// <returns>ハッシュリスト</returns>
		/// <param name="directory_path">ディレクトリパス</param>
		/// <param name="file_name">ファイル名</param>
		public static List<AssetData> LoadHashData( string directory_path, string file_name )
		{
			List<AssetData> data = null;
			
			// ファイルパスの生成
			string file_path = string.Format( "{0}/{1}", directory_path, file_name );
			
			// ファイルが存在していない場合は戻る
			if( !File.Exists( file_path ) ) { return null; }
				
			using( FileStream file = new FileStream( file_path, FileMode.Open, FileAccess.Read ) )
			{
				// 読み込み
				byte[] cryptpack = new byte[ file.Length ];
				file.Read( cryptpack, 0, ( int )file.Length );
				
				try
				{
					// 復号化
					data = CpRabbitPack.Deserialize<List<AssetData>>( cryptpack );
				}
				catch( InvalidCastException )
				{
					// データのキャストに失敗＝管理外のデータ
					return null;
				}
			}
						
			return data;
		}
		
		/// <summary>
		///	ダミー関数
		/// </summary>
		public static void DummyFunction() {}
		public static void DummyFunction( int num ) {}
		public static void DummyFunction( System.Object param ) {}
	}
	
}
