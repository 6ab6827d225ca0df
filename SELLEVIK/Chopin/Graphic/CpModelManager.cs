/*
 * Loads model prefabs one request at a time through a small state machine and hands out clones of
 * loaded models by name. Load queues a request and enables the component. Each LateUpdate runs the
 * current state's update and then DoTransition, which chains every state queued by SetState. Idle
 * disables the component when the queue is empty; otherwise Check goes straight to Complete if the
 * name is already in model_table_, or enters Load, which loads through CpResourceManager or, for a
 * package path, through Resources.LoadAsync. Complete and Error dequeue the head request, notify
 * its listener and return to Idle. model_uri_table_ records which names came from each URI so that
 * Unload can drop them together.
 */
using System.Collections;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using UnityEngine;
using System.IO;

namespace SELLEVIK.Chopin.Graphic
{
	/// <summary>
	/// モデルマネージャクラス
	/// </summary>
	[AddComponentMenu("Chopin/マネージャ/モデルマネージャ")]
	public class CpModelManager : MonoBehaviour
	{
		/// <summary>
		/// Exists only to pass an initial capacity through to the Dictionary constructor.
		/// </summary>
		private class ModelTable : Dictionary<string, GameObject>
		{
			public ModelTable( int capacity ) : base( capacity )
			{}
		}
		
		/// <summary>
		/// バッファ初期容量
		/// </summary>
		[SerializeField]
		int init_buffer_size_ = 50;
		
		/// <summary>
		/// モデルテーブル参照変数
		/// </summary>
		ModelTable model_table_;
		
		/// <summary>
		/// ロード情報キュー
		/// </summary>
		Queue<LoadInfo> load_queue_;
		
		/// <summary>
		/// 管理者の状態参照
		/// </summary>
		IModelManagerState manager_state_;
		/// <summary>
		/// Holds at most one pending state until DoTransition consumes it, so a second SetState
		/// before that replaces the first.
		/// </summary>
		IModelManagerState next_state_;
		
		/// <summary>
		/// 依存しているマネージャーオブジェクト
		/// </summary>
		CpResourceManager resource_manager_;
		
		/// <summary>
		/// URI一致索引
		/// </summary>
		Dictionary<string, List<string>> model_uri_table_;

		/// <summary>
		/// バッファ初期化
		/// </summary>
		void Awake()
		{
			// A negative capacity would make the Dictionary and Queue constructors throw, so it is
			// clamped to 0.
			if( init_buffer_size_ < 0 )
			{
				init_buffer_size_ = 0;
			}
			
			model_table_ = new ModelTable( init_buffer_size_ );
			
			model_uri_table_ = new Dictionary<string, List<string>>();
			
			load_queue_ = new Queue<LoadInfo>( init_buffer_size_ );
			
			// Unload, UnloadAll and LoadState dereference this, so a CpResourceManager must sit on
			// the same GameObject.
			resource_manager_ = GetComponent<CpResourceManager>();

			// The queue is empty at this point, so entering Idle disables the component straight
			// away and LateUpdate stays off until Load runs.
			manager_state_ = new IdleState();
			manager_state_.OnEnter( this );
		}
		
		/// <summary>
		/// 後片付け
		/// </summary>
		void OnDestroy()
		{
			// キャッシュクリア
			model_table_.Clear();
			model_table_ = null;

			model_uri_table_.Clear();
			model_uri_table_ = null;
		}

		/// <summary>
		/// 描画直前
		/// </summary>
		private void LateUpdate()
		{
			// 現在の状態の更新処理を実行
			manager_state_.OnUpdate( this );
			// A SetState made from a load callback or coroutine between frames takes effect here,
			// after the current state's OnUpdate.
			DoTransition();
		}
		
		/// <summary>
		/// ロードインフォ構造体
		/// </summary>
		struct LoadInfo
		{
			/// <summary>
			/// 名称
			/// </summary>
			public string ModelName;

			/// <summary>
			/// パッケージの名称
			/// </summary>
			public string PackagePath;

			/// <summary>
			/// 通知先
			/// </summary>
			public ICpModelManagerListener Listener;

			/// <summary>
			/// ユーザーデータ
			/// </summary>
			public object UserData;

			/// <summary>
			/// 初期化子
			/// </summary>
			public LoadInfo( string model_name, string package_name, ICpModelManagerListener listener, object user_data )
			{
				ModelName = model_name;
				PackagePath = package_name;
				Listener = listener;
				UserData = user_data;
			}
		}
		
		/// <summary>
		/// モデルのロードを要求する
		/// </summary>
		public void Load( string uri, ICpModelManagerListener listener, object user_data )
		{			
			// PackagePath stays null, so Check, Load and Complete all treat ModelName as a
			// resource URI.
			LoadInfo info = new LoadInfo( uri, null, listener, user_data );
			load_queue_.Enqueue( info );

			// 処理待ちモデルがあるので有効化
			enabled = true;
		}

		/// <summary>
		/// URI指定のモデルを明示的に開放
		/// </summary>
		/// <param name="uri">URI</param>
		public void Unload( string uri )
		{
			//URIが無効ならログを出して終了
			if( string.IsNullOrEmpty( uri ) )
			{
				CpDebug.LogFormat( "CpModelManager.Unload: {0} is invalid.", uri );
				return;
			}

			List<string> model_names = null;

			// URIs are recorded only after a successful load, so a URI that is still loading or
			// has failed is reported as not found.
			if( !model_uri_table_.TryGetValue( uri, out model_names ) )
			{
				CpDebug.LogFormat( "CpModelManager.Unload: {0} is not found.", uri );
				return;
			}

			for( int i = 0; i < model_names.Count; ++i )
			{
				// Names already gone from model_table_ are only logged, and the loop continues.
				RemoveModelTable( model_names[i] );
			}

			// The resource is released only after its models are dropped from the table, and then
			// the URI index entry is removed.
			resource_manager_.Unload( uri );
			model_uri_table_.Remove( uri );
		}

		/// <summary>
		/// 全てのモデルを明示的に開放
		/// </summary>
		public void UnloadAll()
		{
			//本体はUnload関数で消えるので作業中扱いの管理者参照を全て消す
			model_table_.Clear();

			//登録済みのURIを全てアンロード
			var model_uris = model_uri_table_.GetEnumerator();
			// The loop only reads the dictionary; clearing it happens after the loop, because
			// changing a dictionary during enumeration throws.
			while( model_uris.MoveNext() )
			{
				resource_manager_.Unload( model_uris.Current.Key );
			}
			model_uri_table_.Clear();
		}
		
		/// <summary>
		/// 不要になったモデルをテーブルから削除する
		/// </summary>
		private void RemoveModelTable( string name )
		{
			// The check only adds a log line, since Remove on a missing key simply returns false.
			if( !model_table_.ContainsKey( name ) )
			{
				CpDebug.LogFormat( "CpModelManager.RemoveModelTable: {0} is not found.", name );
				return;
			}
			
			model_table_.Remove( name );
		}

		/// <summary>
		/// 指定モデルの複製を生成
		/// </summary>
		public GameObject Create( string model_name )
		{
			// 管理対象なら複製して返す
			GameObject original = null;
			// Returns null for names that are unknown or not yet loaded; callers only ever receive
			// a clone, never the cached original.
			if( !model_table_.TryGetValue( model_name, out original ) )
			{
				return null;
			}

			GameObject clone = (GameObject)Instantiate( original );
			// Instantiate appends "(Clone)" to the name, so the name is reset to the table key.
			clone.name = model_name;
			return clone;
		}

		#region STATE
		/// <summary>
		/// マネージャーが持つ状態の共通要素
		/// </summary>
		private interface IModelManagerState
		{
			void OnEnter( CpModelManager manager );
			void OnUpdate( CpModelManager manager );
			void OnExit( CpModelManager manager );
		}

		/// <summary>
		/// 休止状態
		/// ロード要求を受けて読込み状態に遷移
		/// </summary>
		private class IdleState : IModelManagerState
		{
			public void OnEnter( CpModelManager manager )
			{
				DoState( manager );
			}

			public void OnUpdate( CpModelManager manager )
			{
				DoState( manager );
			}

			public void OnExit( CpModelManager manager )
			{
			}

			private void DoState( CpModelManager manager )
			{
				//ロード依頼がないなら動く必要が無いので不活性化
				if( manager.load_queue_.Count == 0 )
				{
					// Disabling stops LateUpdate, so an idle manager costs nothing per frame until
					// Load enables it again.
					manager.enabled = false;
					return;
				}

				//ロードすべきモデルがあるならチェック状態へ遷移
				manager.SetState<CheckState>();
			}
		}

		/// <summary>
		/// 検証状態
		/// ロード予定のモデルが管理対象に登録済みか判定し
		/// 存在しないなら読込みのステートへ遷移する
		/// </summary>
		private class CheckState : IModelManagerState
		{
			/// <summary>
			/// 初期化
			/// </summary>
			/// <param name="manager">Manager.</param>
			public void OnEnter( CpModelManager manager )
			{
				LoadInfo info = manager.load_queue_.Peek();

				// Table key: a URI request uses its location's file name without the extension
				// (for example, "Models/Hero.prefab" gives "Hero"), and a package request uses
				// ModelName as it is. This must match the key that LoadState inserts.
				string name = info.PackagePath == null
					? Path.GetFileNameWithoutExtension( new CpResourceURI( info.ModelName ).Location )
					: info.ModelName;
				// A model that is already loaded skips loading, but still goes through Complete so
				// that its listener is notified.
				if( manager.model_table_.ContainsKey( name ) )
				{
					//既にロードしているなら、完了状態へ移行
					manager.SetState<LoadCompleteState>();
				}
				else
				{
					//ロードがまだのものはロードステートへ移行
					manager.SetState<LoadState>();
				}
			}

			/// <summary>
			/// 毎フレーム、用いない
			/// </summary>
			public void OnUpdate( CpModelManager manager )
			{
			}

			/// <summary>
			/// 自身を後片付け
			/// </summary>
			public void OnExit( CpModelManager manager )
			{
			}
		}

		/// <summary>
		/// 読込状態
		/// </summary>
		private class LoadState : IModelManagerState, ICpResourceEventListener
		{
			/// <summary>
			/// 処理中のロード情報
			/// </summary>
			LoadInfo load_info_;

			/// <summary>
			/// 初期化
			/// </summary>
			public LoadState()
			{
				load_info_ = new LoadInfo();
			}

			/// <summary>
			/// ロードを開始する
			/// </summary>
			public void OnEnter( CpModelManager manager )
			{
				// Peek, not Dequeue: the request stays at the head until Complete or Error removes
				// it, so later requests wait behind it.
				load_info_ = manager.load_queue_.Peek();

				if( load_info_.PackagePath == null )
				{
					// The manager is passed as user data, and both callbacks cast it back from
					// there.
					manager.resource_manager_.LoadAsync<GameObject>( load_info_.ModelName, manager, this );
				}
				else
				{
					// For example, PackagePath "A" and ModelName "B" give "Package/A/B".
					string path = string.Format( "Package/{0}/{1}", load_info_.PackagePath, load_info_.ModelName );
					manager.StartCoroutine( LoadAsyncCallBack( path, manager ) );
				}
			}

			private IEnumerator LoadAsyncCallBack( string path, CpModelManager manager )
			{
				ResourceRequest request = Resources.LoadAsync<GameObject>( path );

				if( request.isDone == false )
				{
					yield return null;
				}

				GameObject model = request.asset as GameObject;
				if( manager != null )
				{
					if( model == null )
					{
						//エラー状態へ遷移
						manager.SetState<LoadErrorState>();
						yield break;
					}
					else
					{
						// Package models are keyed by the raw ModelName, which matches the key
						// Check uses for package requests; Add throws on a duplicate key.
						manager.model_table_.Add( load_info_.ModelName, model );
						// For package loads, the package path serves as the URI index key.
						manager.CacheModelUri( load_info_.PackagePath, load_info_.ModelName );
						manager.SetState<LoadCompleteState>();
					}
				}
				yield break;
			}

			/// <summary>
			/// 毎フレーム、用いない
			/// </summary>
			public void OnUpdate( CpModelManager manager )
			{
			}

			/// <summary>
			/// 自身を後片付け
			/// </summary>
			public void OnExit( CpModelManager manager )
			{
			}

			/// <summary>
			/// リソースマネージャへのロード要求成功を受けて、モデルをロードし
			/// モデルをテーブル登録し終わる処理
			/// </summary>
			public void OnResourceLoadSuccess( object resource, object user_data )
			{
				CpModelManager manager = (CpModelManager)user_data;
				//モデルロードをリソースマネージャに依頼し扱いやすいようテーブルで管理
				CpResourceURI uri = new CpResourceURI( load_info_.ModelName );
				// Uses the same key derivation as CheckState, so a later request for this URI
				// finds the cached model.
				string model_name = Path.GetFileNameWithoutExtension( uri.Location );
				manager.model_table_.Add( model_name, (GameObject)resource );
				// Names are indexed under uri.ToString(), so Unload finds them only when given
				// that same string.
				manager.CacheModelUri( uri.ToString(), model_name );
				//終了状態へ以降
				manager.SetState<LoadCompleteState>();
			}

			/// <summary>
			/// リソースマネージャへのロード要求失敗を受けて、エラー状態へ遷移
			/// </summary>
			public void OnResourceLoadFailed( string uri, object user_data )
			{
				CpModelManager manager = (CpModelManager)user_data;
				manager.SetState<LoadErrorState>();
			}
		}

		/// <summary>
		/// 読込後、成功状態
		/// </summary>
		private class LoadCompleteState : IModelManagerState
		{
			public void OnEnter( CpModelManager manager )
			{
				// Removes the request that Check and Load have been peeking at.
				LoadInfo info = manager.load_queue_.Dequeue();

				// Recomputes the table key, so the listener receives a name it can pass to Create.
				string name = info.PackagePath == null
					? Path.GetFileNameWithoutExtension( new CpResourceURI( info.ModelName ).Location )
					: info.ModelName;
				//モデルロード成功とそのモデルを通知
				if( info.Listener != null )
				{
					info.Listener.OnModelLoadSuccess( name, info.UserData );
				}
				
				// DoTransition's loop enters Idle within the same call, so the next queued request
				// reaches Check in the same frame.
				manager.SetState<IdleState>();
			}

			/// <summary>
			/// フレームごとに実行、現在は使用リソースなし
			/// </summary>
			public void OnUpdate( CpModelManager manager )
			{
			}

			/// <summary>
			/// 自身を後片付け
			/// </summary>
			public void OnExit( CpModelManager manager )
			{
			}
		}
		
		/// <summary>
		/// 読込エラー終了状態
		/// </summary>
		private class LoadErrorState : IModelManagerState
		{
			/// <summary>
			/// 初期化
			/// </summary>
			/// <param name="manager">Manager.</param>
			public void OnEnter( CpModelManager manager )
			{
				// The failed request is dropped, and no table entry or URI record is added.
				LoadInfo info = manager.load_queue_.Dequeue();

				//モデルロード失敗とURIを通知
				if( info.Listener != null )
				{
					info.Listener.OnModelLoadFailed( new CpResourceURI( info.ModelName ), info.UserData );
				}
							
				manager.SetState<IdleState>();
			}
			
			/// <summary>
			/// 毎フレーム、用いない
			/// </summary>
			public void OnUpdate( CpModelManager manager )
			{
			}

			/// <summary>
			/// 自身を後片付け
			/// </summary>
			public void OnExit( CpModelManager manager )
			{
			}
		}
		#endregion STATE

		/// <summary>
		/// A fresh instance is made on each transition, because LoadState keeps data for a single
		/// request.
		/// </summary>
		private void SetState<State_t>() where State_t : IModelManagerState, new()
		{
			next_state_ = new State_t();
		}

		private void DoTransition()
		{
			// OnEnter may call SetState itself, so Idle→Check→Complete→Idle can all run in one
			// call. The loop ends when an OnEnter queues nothing, as Idle does with an empty queue
			// or Load does while it waits for its callback.
			while( next_state_ != null )
			{
				manager_state_.OnExit( this );
				manager_state_ = next_state_;
				next_state_ = null;
				manager_state_.OnEnter( this );
			}
		}

		/// <summary>
		/// Appends the name to the URI's list, creating the list on first use; duplicate names are
		/// not filtered out.
		/// </summary>
		private void CacheModelUri( string uri, string model_name )
		{
			List<string> cached_model_names = null;
			if( !model_uri_table_.TryGetValue( uri, out cached_model_names ) )
			{
				cached_model_names = new List<string>();
			}
			cached_model_names.Add( model_name );
			model_uri_table_[uri] = cached_model_names;
		}
	}
}
