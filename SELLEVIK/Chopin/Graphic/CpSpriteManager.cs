/*
 * Queues sprite load requests, resolves them through the CpResourceManager on the same object,
 * reports each result to a listener or to a pair of delegates, and caches every loaded sprite by
 * its name. Each LateUpdate runs three phases in a fixed order: LoadPhase starts requests still in
 * Entry, RaiseEventAndCachePhase notifies and caches requests in Finish, and CleanupPhase drops
 * all Finish requests. The async resource callbacks and LoadCancel only change a request's Status
 * and FailedReason, so the user is notified on a later LateUpdate. GetSprite reads only the cache,
 * so a sprite is available after its request's success pass has run.
 */
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin.Graphic
{
	/// <summary>
	/// スプライト管理クラスです。
	/// </summary>
	[RequireComponent(typeof(CpResourceManager))]
	[AddComponentMenu("Chopin/基本/スプライトマネージャ")]
	public class CpSpriteManager : MonoBehaviour ,ICpResourceEventListener
	{

		/// <summary>
		/// リソースマネージャ
		/// </summary>
		private CpResourceManager resource_manager_ ;

		/// <summary>
		/// キャッシュテーブル
		/// </summary>
		private Dictionary<string, CachedSpriteInfo> cached_sprite_table_ ;

		/// <summary>
		/// スプライト読み込みリクエストリスト
		/// </summary>
		private List<SpriteLoadRequest> load_request_list_ ;

		/// <summary>
		/// 終了フラグ
		/// </summary>
		private bool destroyed_ = false ;
		
		
		/// <summary>
		/// [この関数は、もう使用されることを想定してはいません、将来のバージョンで削除される予定になっています]
		///            スプライトを読み込みます。
		/// </summary>
		/// <param name="uri">抜き出すスプライトのURI</param>
		/// <param name="listener">読み込みリクエスト</param>
		/// <param name="user_data">ユーザーデータ</param>
		/// <exception cref="ArgumentException">引数uriがnullまたは空</exception>
		/// <exception cref="ArgumentNullException">引数listenerがnull</exception>
		[Obsolete("この関数は、もう使用されることを想定してはいません、将来のバージョンで削除される予定になっています")]
		public void Load(string uri, ICpSpriteManagerListener listener, object user_data) 
		{

			// 引数チェック
			if ( string.IsNullOrEmpty( uri ) )
			{
				throw new ArgumentException( "URIの指定が不正です",  "uri" ) ;
			}
			if ( listener == null )
			{
				throw new ArgumentNullException( "listener" ) ;
			}
			
			// The new request keeps the default Entry status and has no handlers, so nothing loads
			// here; LoadPhase submits it on the next LateUpdate and the notify methods route its
			// result through the listener.
			load_request_list_.Add( 
				new SpriteLoadRequest()
				{
					URI = new CpResourceURI( uri ),
					Listener = listener ,
					UserData = user_data,
					Cancel = false
				}
			) ;
		}


		/// <summary>
		/// 画像を読み込みます
		/// </summary>
		/// <param name="uri">リソースURI</param>
		/// <param name="user_data">ユーザーデータ</param>
		/// <param name="success_handler">成功時に呼ばれるデリゲート</param>
		/// <param name="failed_handler">失敗時に呼ばれるデリゲート</param>
		/// <exception cref="ArgumentException">引数uriがnullまたは空</exception>
		/// <exception cref="ArgumentNullException">引数success_handlerがnulまたは引数failed_handlerがnull</exception>
		public void Load( string uri, object user_data, Action<SpriteLoadResult> success_handler, Action<SpriteLoadResult> failed_handler)
		{
			// 引数チェック
			if ( string.IsNullOrEmpty( uri ) )
			{
				throw new ArgumentException( "URIの指定が不正です",  "uri" ) ;
			}
			if ( success_handler == null )
			{
				throw new ArgumentNullException( "success_handler" ) ;
			}
			if( failed_handler == null )
			{
				throw new ArgumentNullException( "failed_handler" ) ;
			}
			
			// Listener stays null here, which is what makes RaiseLoadSuccess and RaiseLoadFailed
			// call the delegates instead of a listener; loading starts on the next LateUpdate.
			load_request_list_.Add( 
				new SpriteLoadRequest()
				{
					URI = new CpResourceURI( uri ),
					SuccessHandler = success_handler ,
					FailedHandler = failed_handler,
					UserData = user_data,
					Cancel = false
				}
			) ;
		}
		
		/// <summary>
		/// [この関数は、もう使用されることを想定してはいません、将来のバージョンで削除される予定になっています]
		///  アンロードを試みます。
		/// </summary>
		/// <param name="uri">URI</param>
		[Obsolete("この関数は、もう使用されることを想定してはいません、将来のバージョンで削除される予定になっています")]
		public void Unload(string uri) 
		{
			
		}
		
		/// <summary>
		/// [この関数は、もう使用されることを想定してはいません、将来のバージョンで削除される予定になっています]
		///  すべてのスプライトをアンロードします。
		/// </summary>
		[Obsolete("この関数は、もう使用されることを想定してはいません、将来のバージョンで削除される予定になっています")]
		public void UnloadAll()
		{
			
		}

		/// <summary>
		/// [この関数は、もう使用されることを想定してはいません、将来のバージョンで削除される予定になっています]
		/// スプライトをアンロードします。
		/// </summary>
		/// <param name="name">スプライト名</param>
		[Obsolete("この関数は、もう使用されることを想定してはいません、将来のバージョンで削除される予定になっています")]
		public void UnloadSprite(string name)
		{
			
		}
		
		/// <summary>
		/// スプライトを取得します
		/// </summary>
		/// <param name="name">スプライト名</param>
		public UnityEngine.Sprite GetSprite(string name) 
		{
			// 参照がキャッシュテーブルに存在するかを確認
			CachedSpriteInfo cache_info ;
			// The key is a sprite's own name as stored by RaiseEventAndCachePhase, not the request
			// URI.
			if( cached_sprite_table_.TryGetValue( name, out cache_info ) == false )
			{
				// エラーログを表示
				CpDebug.LogError( string.Format( "CpSpriteManager : GetSprite failed... '{0}' sprite not loaded.", name ) ) ;
				return null ;
			}
			
			// スプライトを取得
			UnityEngine.Sprite result = cache_info.CachedSprite ;
			// Unity's overloaded equality treats a destroyed sprite as null, so a stale cache
			// entry falls through to removal below.
			if( result != null )
			{
				return result ;
			}
			
			// もし存在しない場合は、リソースが時間切れになったのでエラー情報を出す。
			cached_sprite_table_.Remove( name ) ;
			// The entry is removed before logging, so the next call with this name takes the
			// not-loaded branch instead.
			CpDebug.LogError( string.Format( "CpSpriteManager : GetSprite failure...find '{0}' sprite, but this sprite can't get reference.", name ) ) ;
			return null ;
		}

		/// <summary>
		/// AssetBundleLoaderから、読み込みリクエストを削除する
		/// 内部的にはキャンセルしているので、コールバック等の関数が呼ばれる可能性に注意しましょう
		/// </summary>
		/// <param name="match">条件</param>
		public void LoadCancel( Predicate< System.Object > match )
		{
			// A null predicate is ignored and nothing is cancelled.
			if( match == null )
			{
				return ;
			}
			
			// Adapts the user-data predicate so it is tested against each request's UserData.
			LoadCancel( ( SpriteLoadRequest request ) => match( request.UserData ) ) ;
		}
		
		/// <summary>
		/// AssetBundleLoaderから、読み込みリクエストを削除する
		/// 内部的にはキャンセルしているので、コールバック等の関数が呼ばれる可能性に注意しましょう
		/// </summary>
		/// <param name="listener">リクエスト生成時に指定したリスナー</param>
		public void LoadCancel( ICpSpriteManagerListener listener )
		{
			// Matches by reference; a null argument matches every request made with the delegate
			// overload, since those have no listener.
			LoadCancel( ( SpriteLoadRequest request ) => request.Listener == listener ) ;
		}
		
		/// <summary>
		/// AssetBundleLoaderから、読み込みリクエストを削除する
		/// 内部的にはキャンセルしているので、コールバック等の関数が呼ばれる可能性に注意しましょう
		/// </summary>
		/// <param name="uri">キャンセルしたいアセットバンドルに該当するURI</param>
		public void LoadCancel( string uri )
		{
			// Exact string comparison, so the argument must equal the request's
			// CpResourceURI.ToString() form.
			LoadCancel( ( SpriteLoadRequest request ) => request.URI.ToString() == uri ) ;
		}
		
		/// <summary>
		/// AssetBundleLoaderから、読み込みリクエストを削除する
		/// 内部的にはキャンセルしているので、コールバック等の関数が呼ばれる可能性に注意しましょう
		/// </summary>
		/// <param name="match">条件</param>
		private void LoadCancel( Predicate< SpriteLoadRequest > match )
		{
			// Requests are only marked, not removed, so iterating the list here is fine; the next
			// RaiseEventAndCachePhase reports them as Canceled failures and CleanupPhase removes
			// them.
			foreach( SpriteLoadRequest request in load_request_list_ )
			{
				if( match( request ) == false )
				{
					continue ;
				}
				
				// AssetBundleLoaderからの応答を待たずに、すぐにイベント通知する。
				request.Status = SpriteLoadRequest.LoadStatus.Finish ;
				// Any reason other than NotFailed is what sends the request to RaiseLoadFailed
				// instead of RaiseLoadSuccess.
				request.FailedReason = LoadFailedReason.Canceled ;
				request.Cancel = true ;
			}
		}
		
		/// <summary>
		/// 読み込み成功イベント通知を発行 
		/// </summary>
		/// <param name="request">リクエスト</param>
		/// <param name="list">生成されたテクスチャ</param>
		private void RaiseLoadSuccess( SpriteLoadRequest request, UnityEngine.Sprite[] list ) 
		{
			// A listener and the handlers are never both set by the two Load overloads, so exactly
			// one path is taken.
			if( request.Listener != null )
			{
				request.Listener.OnSpriteLoadSuccess( list, request.UserData ) ;
			}
			else
			{
				// An empty but non-null array, possible from the synchronous LoadAll path, reaches
				// delegate users as a FileNotFound failure, while a listener still gets
				// OnSpriteLoadSuccess with the empty array.
				if( list.Length <= 0 )
				{
					request.FailedHandler( 
						new SpriteLoadResult()
						{
							LoadedSpriteList = list,
							IsSuccess = false,
							FailedReason = LoadFailedReason.FileNotFound,
							URI = request.URI.ToString(),
							UserData = request.UserData
						}
					) ;
				}
				else
				{
					request.SuccessHandler( 
						new SpriteLoadResult()
						{
							LoadedSpriteList = list,
							IsSuccess = true,
							FailedReason = LoadFailedReason.NotFailed,
							URI = request.URI.ToString(),
							UserData = request.UserData
						}
					) ;
				}
			}
		}
		
		/// <summary>
		/// 読み込み失敗イベント通知を発行 
		/// </summary>
		/// <param name="request">リクエスト</param>
		/// <param name="reason">失敗理由</param>
		private void RaiseLoadFailed( SpriteLoadRequest request, LoadFailedReason reason )
		{
			// The listener receives only the URI and user data; the reason is passed on only to
			// the failure delegate.
			if( request.Listener != null )
			{
				request.Listener.OnSpriteLoadFailed( request.URI, request.UserData ) ;
			}
			else
			{
				// Failure results always carry a non-null, zero-length sprite array.
				request.FailedHandler( 
					new SpriteLoadResult()
					{
						LoadedSpriteList = new UnityEngine.Sprite[ 0 ],
						IsSuccess = false,
						FailedReason = reason,
						URI = request.URI.ToString(),
						UserData = request.UserData
					}
				) ;
			}
		}

		/// <summary>
		/// スプライト読み込みフェーズ
		/// </summary>
		private void LoadPhase()
		{
			// Only Entry requests are handled, so each request is submitted at most once even
			// though this runs every frame.
			for( int i = 0; i < load_request_list_.Count; ++i )
			{
				SpriteLoadRequest request = load_request_list_[i] ;
				
				// 未処理ではないなら、読み込みフェーズを請求しない
				if( request.Status != SpriteLoadRequest.LoadStatus.Entry )
				{
					continue ;
				}
				
				// URIチェック
				if( request.URI.IsValid == false )
				{
					// An invalid URI finishes at once and is reported as UriInvalid by the notify
					// phase in this same LateUpdate.
					request.Status = SpriteLoadRequest.LoadStatus.Finish ;
					request.FailedReason = LoadFailedReason.UriInvalid ;
					continue ;
				}
				
				// リソースマネージャを使用して、アセットバンドルをロードする
				// ローカルファイルなら、ここで同期的に取得し、その場で最終フェーズに移行する。
				// アセットバンドルファイルであった場合には、非同期でアセットバンドルファイルを開き結果を待つ。

				// ローカルファイル参照の場合
				if( request.URI.StorageName == "AssetBundleS" )
				{
					// This branch completes synchronously, so the request is already Finish when
					// RaiseEventAndCachePhase runs right after in the same frame.
					UnityEngine.Sprite[] result = resource_manager_.LoadAll< UnityEngine.Sprite >( request.URI.ToString() ) ;
					// Only a null result counts as LoadError here; an empty array goes on as a
					// success.
					if( result == null )
					{
						request.Status = SpriteLoadRequest.LoadStatus.Finish ;
						request.FailedReason = LoadFailedReason.LoadError ;
					}
					else
					{
						request.LoadedSpriteList = result ;
						request.Status = SpriteLoadRequest.LoadStatus.Finish ;
						request.FailedReason = LoadFailedReason.NotFailed ;
					}
				}
				else
				{
					// ロード要求
					request.Status = SpriteLoadRequest.LoadStatus.Loading ;
					// The request object itself is passed as user data so the callbacks can cast
					// it back, and this manager is the listener receiving them.
					resource_manager_.LoadAllAsync< UnityEngine.Sprite >( 
						request.URI.ToString() ,
						request ,
						this
					) ;
				}
			}
		}
		
		/// <summary>
		/// アセットマネージャから、終わったリクエストに応答する、および読み込み済みスプライトをキャッシュする（フェーズ
		/// </summary>
		private void RaiseEventAndCachePhase()
		{
			// 読み込みリクエストリストで終了しているものに、ローダの応答を伝達させる。
			for( int i = 0; i < load_request_list_.Count; ++i )
			{
				SpriteLoadRequest request = load_request_list_[i] ;
				
				// 終了していないなら、処理しない
				if( request.Status != SpriteLoadRequest.LoadStatus.Finish )
				{
					continue ;
				}
				
				// エラー発生
				if( request.FailedReason != LoadFailedReason.NotFailed )
				{
					// Failed requests are never cached.
					RaiseLoadFailed( request, request.FailedReason ) ;
					continue ;
				}
				
				// 成功した
				RaiseLoadSuccess( request, request.LoadedSpriteList ) ;
				
				// キャッシュ処理
				foreach( UnityEngine.Sprite sprite in request.LoadedSpriteList )
				{
					// Caching happens after the success notification, so a success handler that
					// calls GetSprite for these sprites gets null; a later sprite with the same
					// name replaces the earlier entry.
					cached_sprite_table_[ sprite.name ] = new CachedSpriteInfo()
					{
						CachedSprite = sprite
					} ;
				}
			}
		}
		
		/// <summary>
		/// スプライト読み込みリクエストに対して
		/// 終了したリクエストをクリーンナップする
		/// </summary>
		private void CleanupPhase()
		{
			// 処理完了した、スプライト読み込みリクエストを削除
			load_request_list_.RemoveAll(
				( SpriteLoadRequest request ) =>
				{
					// Removes cancelled, failed and successful requests alike; Loading and Entry
					// requests stay for later frames.
					return request.Status == SpriteLoadRequest.LoadStatus.Finish ;
				}
			) ;
		}

		/// <summary>
		///  初期
		/// </summary>
		private void Awake()
		{
			// アセットバンドルマネージャ初期化
			resource_manager_ = this.GetComponent< CpResourceManager >() ;

			// システム初期化
			cached_sprite_table_ = new Dictionary<string, CachedSpriteInfo>() ;
			// Both collections are created only in Awake, which Load, GetSprite and the phases all
			// rely on.
			load_request_list_ = new List< SpriteLoadRequest >() ;
		}

		/// <summary>
		/// 終了時に呼ばれます
		/// </summary>
		private void OnDestroy()
		{
			// 残っているリクエストに失敗したと伝える
			foreach( SpriteLoadRequest request in load_request_list_ )
			{
				// Every request still listed, whatever its status, is told it failed with
				// Canceled, including ones already finished but not yet reported.
				RaiseLoadFailed( request, LoadFailedReason.Canceled ) ;
			}

			load_request_list_.Clear() ;

			// From here on the resource callbacks return early, so a late async result does not
			// touch a request.
			destroyed_ = true ;
		}
		
		/// <summary>
		/// アップデート
		/// </summary>
		private void LateUpdate()
		{
			// 読み込みフェーズ
			LoadPhase() ;

			// イベント通知とキャッシュのフェーズ
			RaiseEventAndCachePhase() ;

			// クリーンナップフェーズ
			CleanupPhase() ;
		}
		

		/// <summary>
		/// 読み込み成功イベント通知
		/// </summary>
		/// <param name="resource">リソース</param>
		/// <param name="user_data">ユーザーデータ</param>
		public void OnResourceLoadSuccess( object resource, object user_data ) 
		{
			// 終了しているなら、呼ばない。
			if( destroyed_ == true )
			{
				return ;
			}

			// The request passed to LoadAllAsync in LoadPhase comes back as user data; the
			// resource is cast to an Object array and each element is cast directly to Sprite,
			// which throws InvalidCastException for a non-sprite element.
			SpriteLoadRequest request = ( SpriteLoadRequest )user_data ;
			UnityEngine.Object[] object_list = ( UnityEngine.Object[] )resource ;
			
			// スプライトの配列に変換する
			UnityEngine.Sprite[] sprite_list = new UnityEngine.Sprite[ object_list.Length ] ;
			for( int i = 0; i < object_list.Length; i++ )
			{
				sprite_list[ i ] = ( UnityEngine.Sprite )object_list[ i ] ;
			}

			// An empty result is treated as LoadError, unlike the synchronous path where an empty
			// array goes on as a success.
			if( sprite_list == null || sprite_list.Length == 0 )
			{
				request.Status = SpriteLoadRequest.LoadStatus.Finish ;
				request.FailedReason = LoadFailedReason.LoadError ;
				return ;
			}

			// This only marks the request; notification and caching wait for the next
			// RaiseEventAndCachePhase.
			request.Status = SpriteLoadRequest.LoadStatus.Finish ;
			request.FailedReason = LoadFailedReason.NotFailed ;
			request.LoadedSpriteList = sprite_list ;
		}
		
		/// <summary>
		/// 読み込み失敗イベント通知
		/// </summary>
		/// <param name="uri">URI</param>
		/// <param name="user_data">ユーザーデータ</param>
		public void OnResourceLoadFailed( string uri, object user_data )
		{
			// 終了しているなら、呼ばない。
			if( destroyed_ == true )
			{
				return ;
			}

			// Every async failure is reported as LoadError.
			SpriteLoadRequest request = ( SpriteLoadRequest )user_data ;
			request.Status = SpriteLoadRequest.LoadStatus.Finish ;
			request.FailedReason = LoadFailedReason.LoadError ;
		}
	}

	/// <summary>
	/// スプライト読み込みリクエスト
	/// </summary>
	sealed class SpriteLoadRequest
	{
		/// <summary>
		/// ロードの状態
		/// 
		/// エントリー：読み込み処理は行われていない状態
		/// ロード中  ：AssetBundleLoaderからの応答を待っている状態
		/// フィニッシュ：AssetBundleからの読み込み結果が返ってきた状態（結果が失敗でも含む）
		/// </summary>
		public enum LoadStatus
		{
			Entry,
			/// <summary>
			/// A Loading request is skipped by all three phases until a resource callback or
			/// LoadCancel sets it to Finish.
			/// </summary>
			Loading,
			Finish
		}
		
		/// <summary>
		/// URI
		/// </summary>
		private CpResourceURI uri_ ;
		
		/// <summary>
		/// URI
		/// </summary>
		public CpResourceURI URI
		{
			get{ return uri_ ; }
			set{ uri_ = value ; }
		}
		
		/// <summary>
		/// ユーザーデータ
		/// </summary>
		private object user_data_ ; 
		
		/// <summary>
		/// ユーザーデータ
		/// </summary>
		public object UserData
		{
			get{ return user_data_ ; }
			set{ user_data_ = value ; }
		}
		
		
		/// <summary>
		/// リスナー 
		/// </summary>
		private ICpSpriteManagerListener listener_ ; 
		
		/// <summary>
		/// リスナー 
		/// </summary>
		public ICpSpriteManagerListener Listener
		{
			get{ return listener_ ; }
			set{ listener_ = value ; }
		}
		
		
		/// <summary>
		/// 成功時に呼ばれるハンドラ
		/// </summary>
		private Action<SpriteLoadResult> success_handler_ ;
		
		/// <summary>
		/// 成功時に呼ばれるハンドラ
		/// </summary>
		public Action<SpriteLoadResult> SuccessHandler
		{
			get{ return success_handler_ ; }
			set{ success_handler_ = value ; }
		}
		
		/// <summary>
		/// 失敗時に呼ばれるハンドラ
		/// </summary>
		private Action<SpriteLoadResult> failed_handler_ ;
		
		/// <summary>
		/// 失敗時に呼ばれるハンドラ
		/// </summary>
		public Action<SpriteLoadResult> FailedHandler
		{
			get{ return failed_handler_ ; }
			set{ failed_handler_ = value ; }
		}
		
		/// <summary>
		/// キャンセルフラグ
		/// </summary>
		private bool canceled_ ;
		
		/// <summary>
		/// キャンセルフラグ
		/// </summary>
		public bool Cancel
		{
			get{ return canceled_ ; }
			set{ canceled_ = value ; }
		}
		
		/// <summary>
		/// 状態
		/// </summary>
		private LoadStatus status_  = LoadStatus.Entry ;
		
		/// <summary>
		/// 状態
		/// </summary>
		public LoadStatus Status
		{
			get{ return status_ ; }
			set{ status_ = value ; }
		}
		
		/// <summary>
		/// 失敗理由
		/// </summary>
		private LoadFailedReason reason_ ;

		/// <summary>
		/// 失敗理由
		/// </summary>
		public LoadFailedReason FailedReason
		{
			get{ return reason_ ; }
			set{ reason_ = value ; }
		}
		
		/// <summary>
		/// ロードされたスプライト
		/// </summary>
		private UnityEngine.Sprite[] sprite_list_ ;

		/// <summary>
		/// ロードされたスプライト
		/// </summary>
		public UnityEngine.Sprite[] LoadedSpriteList
		{
			get{ return sprite_list_ ; }
			set{ sprite_list_ = value ; }
		}
	}

	/// <summary>
	/// スプライト読み込み結果
	/// </summary>
	public sealed class SpriteLoadResult
	{
		/// <summary>
		/// ロードされたスプライト
		/// </summary>
		private UnityEngine.Sprite[] loaded_sprite_list_ ;

		/// <summary>
		/// ロードされたスプライト
		/// </summary>
		public UnityEngine.Sprite[] LoadedSpriteList{ get{ return loaded_sprite_list_ ; } internal set{ loaded_sprite_list_ = value ; } }

		/// <summary>
		///  成功フラグ。true:読み込みに成功。false:失敗。
		/// </summary>
		private bool is_success_ ;

		/// <summary>
		///  成功フラグ。true:読み込みに成功。false:失敗。
		/// </summary>
		public bool IsSuccess{ get{ return is_success_ ; } internal set{ is_success_ = value ; } }

		/// <summary>
		///  失敗理由
		/// </summary>
		private LoadFailedReason failed_reason_ ;

		/// <summary>
		///  失敗理由
		/// </summary>
		public LoadFailedReason FailedReason{ get{ return failed_reason_ ; } internal set{ failed_reason_ = value ; } }

		/// <summary>
		/// 読み込んだテクスチャのURI
		/// </summary>
		private CpResourceURI uri_ ;

		/// <summary>
		/// 読み込んだテクスチャのURI
		/// </summary>
		public string URI{ get{ return uri_.ToString() ; } internal set{ uri_ = new CpResourceURI( value ) ; } }

		/// <summary>
		/// ユーザデータ
		/// </summary>
		private object user_data_ ;

		/// <summary>
		/// ユーザデータ
		/// </summary>
		public object UserData{ get{ return user_data_ ; } internal set{ user_data_ = value ; } }
	}
}
