/*
 * Runs Photon matchmaking as Unity coroutines that report progress strings to a UniRx observer.
 * The public coroutines chain private steps in order: an optional disconnect, a master server
 * connection, a lobby join with a room-list fetch, and then a random join, a join-or-create, a
 * rejoin or a plain join. Each step builds a connectable observable over Photon callbacks (defined
 * in the second partial part) and connects it. The step then yields StartAsCoroutine to get the
 * first true or false outcome. Failed steps usually call OnError and disconnect, so callers check
 * PhotonNetwork.connectedAndReady after each yield and stop. RoomInfoList is filled after the
 * lobby join and feeds the search that picks a free numbered room.
 */
using Debug = UnityEngine.Debug;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using System.Collections;
using Hashtable = ExitGames.Client.Photon.Hashtable;

using UniRx;

using PhotonRx;

namespace SELLEVIK.Chopin
{

public partial class PhotonRxStream : MonoBehaviour
{
	public readonly string kConectFailedMessage = "クエストサーバーとの接続に失敗しました。";
	public readonly string kJoinRoomFailed      = "ルームへの参加に失敗しました。\n選択画面に戻ります。";
	public readonly string kJoinRoomFullFailed  = "満員のためこのルームには入れません。\n選択画面に戻ります。";
	/// <summary>
	/// This is the error text used when a join or rejoin awaited on the join stream ends false, and
	/// when the room selection finds the connection already dropped.
	/// </summary>
	public readonly string kJoinRoomFullsFailed = "ルームへの参加に失敗しました。";
	public readonly string kMissingQuestData    = "該当するクエストデータが見つかりませんでした\nホームに戻ります";
	public readonly string kErrorPopupButtonOk  = "OK";
	/// <summary>
	/// This is the lowest number FindRoomName generates. A room name whose number part is below it
	/// is forced to the Select restriction by the JoinOrCreateRoom coroutine.
	/// </summary>
	public readonly int create_room_offset_start_ = 1000;
	/// <summary>
	/// This is how many candidate numbers are tried, so generated numbers run from 1000 through
	/// 4999.
	/// </summary>
	private readonly int create_room_limit_       = 4000;
	/// <summary>
	/// This is the index of the number part after splitting a room name on '_'. For example,
	/// "forest_1002" splits to ["forest", "1002"] and index 1 gives "1002".
	/// </summary>
	private readonly int room_number_index_       = 1;

	/// <summary>
	/// The int value is stored as the "restriction" room property. JoinRandomRoom matches only
	/// Rundom (0).
	/// </summary>
	public enum ConnectionType
	{
		Rundom = 0, // ランダムにルームに入る
		Select = 1, // 選択したルームに入る
		ContentFinder = 2,
		Solo = 3,
	}

	//--------------------------
	// 開始時の接続用オブジェクト
	//--------------------------

	// 取得したルーム情報
	public RoomInfo[] RoomInfoList { get; set; }

	// プレイヤーのID
	public long UserId { get; set; }

	/// <summary>
	/// Only the full ReconnectCoroutine overload increments this. Both the full and the short
	/// overload read it to decide whether to try ReJoinRoom.
	/// </summary>
	int counter_;
	/// <summary>
	/// Read once in Awake from the constant table, and later applied as the room's PlayerTtl.
	/// </summary>
	int ttl_seconds_;

	/// <summary>
	/// Set again on every master server connection. When true, the Photon exception text is
	/// appended to the connection error messages.
	/// </summary>
	bool UseServerErrorMessage { get; set; }

	void Awake()
	{
		// Starts empty so that FindRoomName works before any lobby has been joined.
		RoomInfoList = new RoomInfo[ 0 ];
		this.ttl_seconds_ = (int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.PHOTON_ROOM_OPTION_TTL);
	}

	// ルーム名の先頭に付け足されている文字列を削除して返す
	public string DecompositionRoomName(string room_name, string identification = "_")
	{
		// Null and empty names come back unchanged.
		if ( room_name == null ) return room_name;

		if ( string.IsNullOrEmpty(room_name) )
		{
			return room_name;
		}

		// Only the text after the first separator is kept. For example "forest_1002" gives "1002"
		// and "a_b_c" gives "b_c".
		int i = room_name.IndexOf(identification) ;
		if ( i >= 0 )
		{
			// The +1 skips a one-character separator, which is what the default "_" is.
			return room_name.Substring(i + 1);
		}

		return room_name;
	}

	// ルームリストから指定した文字列を持つルーム名が存在しているかを返す
	public bool FindRoomName(string room_name, long use_id = -1)
	{
		// The loop does not stop at the first match, so the result is true if any listed room
		// matches.
		bool exist = false;

		// 検索
		for ( int i = 0; i < RoomInfoList.Length; ++i )
		{
			// The listed name is stripped but room_name is compared as given, so callers must pass
			// the bare number part, such as "1002".
			if ( DecompositionRoomName(RoomInfoList[i].Name, "_") == room_name )
			{
				// Only a use_id above zero filters by host. The cast throws if a matching room has
				// no "host_user_id" property.
				if ( use_id > 0 )
				{
					// host_user_id is stored as long by JoinOrCreateRoom, so the unboxing cast
					// only holds for rooms created that way.
					long host_id = (long)RoomInfoList[i].CustomProperties["host_user_id"];
					if ( host_id == use_id )
					{
						exist = true;
					}
				}
				else
				{
					exist = true;
				}
			}
		}

		return exist;
	}

	// ルームリストから指定した文字列を持つルーム名が存在していた場合
	// そのルーム名を返す
	public string FindRoomName(string find_room_name)
	{
		// 検索する文字列に指定文字列()が含まれているか
		if ( !FindRoomName(DecompositionRoomName(find_room_name), -1) )
		{
			// A name that is not listed and is non-empty is returned as given, so it can be
			// created. A listed name, or an empty input, falls through to picking a free number.
			// For example, if "forest_1000" is already listed, a new numbered name is returned
			// instead.
			if ( !string.IsNullOrEmpty(find_room_name) )
			{
				return find_room_name;
			}
		}

		// 入力ルーム名がない場合、空きルームを探す
		string str = string.Empty;

		// The listed names are reduced to their number parts so they can be compared with the
		// candidate numbers.
		string[] roomList = new string[ RoomInfoList.Length ];
		for ( int i = 0; i < RoomInfoList.Length; ++i )
		{
			roomList[ i ] = DecompositionRoomName(RoomInfoList[ i ].Name);
		}

		// ソート
		Array.Sort(roomList);

		// 未使用のルーム番号を探す
		string room_number = string.Empty;
		for ( int i = create_room_offset_start_;
			       i < create_room_offset_start_ + create_room_limit_;
			       ++i )
		{
			room_number = i.ToString( );
			// Worked example: with "forest_1000" and "forest_1001" listed, the loop finds "1000"
			// and "1001" taken and returns "<lobby>_1002".
			if ( Array.IndexOf(roomList, room_number) < 0 )
			{
				// The current lobby name is the prefix, which is the same value JoinOrCreateRoom
				// stores as map_asset_id.
				return string.Format("{0}_{1}", PhotonNetwork.lobby.Name, room_number);
			}
		}

		// The empty string is returned only when all 4000 candidate numbers are taken.
		return str;
	}

	/// <summary>
	/// Builds the room options and sends Photon's join-or-create request. The bool only says
	/// whether the request went out; whether the join actually succeeded arrives later through the
	/// join-room stream callbacks.
	/// </summary>
	public bool JoinOrCreateRoom(string name, int player_count, int type)
	{
		Hashtable customRoomProperties = new Hashtable( );
		// The lobby name doubles as the map asset id that rooms are grouped by.
		customRoomProperties.Add("map_asset_id", PhotonNetwork.lobby.Name);
		customRoomProperties.Add("host_user_id", this.UserId);
		// The ConnectionType value, which JoinRandomRoom matches against.
		customRoomProperties.Add("restriction", type);
		customRoomProperties.Add("locked", false);

		RoomOptions roomOptions = new RoomOptions();
		roomOptions.IsVisible = true;
		roomOptions.IsOpen    = true;
		// The byte cast wraps values above 255.
		roomOptions.MaxPlayers                   = (byte)player_count;
		// ttl_seconds_ is in seconds and PlayerTtl takes milliseconds. For example 60 becomes
		// 60000.
		roomOptions.PlayerTtl                    = ttl_seconds_ * 1000;
		roomOptions.CustomRoomProperties         = customRoomProperties;
		// Only these keys are visible in the lobby room list. FindRoomName reads host_user_id, and
		// JoinRandomRoom filters on restriction and locked, so those three must stay listed.
		roomOptions.CustomRoomPropertiesForLobby = new string[] { "map_asset_id", "host_user_id", "RoomKey", "user_finder_id", "restriction", "locked" };

		return PhotonNetwork.JoinOrCreateRoom(name, roomOptions, null);
	}
	
	/// <summary>
	/// Joins only an existing room and never creates one. Like JoinOrCreateRoom, the outcome
	/// arrives through callbacks.
	/// </summary>
	public bool JoinRoom(string name)
	{
		return PhotonNetwork.JoinRoom(name);
	}

	//------------------------
	// StreamCoroutines
	//------------------------
	IEnumerator ConnectMasterServer(IObserver<string> observer)
	{
		// Receives the stream's exception text, which is shown only when UseServerErrorMessage is
		// set.
		string error_message = string.Empty;
		this.UseServerErrorMessage = RestrictionTablePeer.IsActive(RestrictionTablePeer.FUNCTION_KEY.DEBUG_PHOTON_LOG);

		observer.OnNext("ConnectMasterServer...");

		// Photonサーバーとの接続　バージョンを渡す(本番、テスト、ステージングの初代で使い分けられるようにするため繋ぎ分ける)
		PhotonNetwork.ConnectUsingSettings(CpDefine.PhotonGameServerVersion);

		// コネクトMasterServer処理
		var connect_master_stream = this.CreateConnectMasterServerObservable();
		// Connect the PublishLast stream before awaiting it, so a connected or disconnected
		// callback that fires early is cached and not lost; StartAsCoroutine then yields the first
		// result.
		connect_master_stream.Connect();

		// The result stays false if the stream errors, or if it completes without a value, because
		// FirstOrDefault then gives false.
		bool result_connect_master = false;
		yield return connect_master_stream.StartAsCoroutine(x => result_connect_master = x,
		                                                    ex => error_message = ex.Message);
		if ( !result_connect_master )
		{
			// 送信処理とエラー処理
			observer.OnNext("ConnectionFailed");
			if ( this.UseServerErrorMessage )
				observer.OnError(new System.Exception("マスタサーバーとの接続に失敗しました\n" + error_message));
			else
				observer.OnError(new System.Exception("マスタサーバーとの接続に失敗しました"));
			// Disconnecting leaves connectedAndReady false, which is what makes the calling
			// coroutine stop after this step.
			PhotonNetwork.Disconnect();
			yield break;
		}

		// On success the observer is not completed, because later steps keep reporting on the same
		// observer.
		observer.OnNext("ConnectedMasterServer");
	}

	IEnumerator ConnectLobby(IObserver<string> observer, string lobby_name)
	{
		// A single variable is shared by the lobby wait and the room-list wait, and each failure
		// message reads it right after its own wait.
		string error_message = string.Empty;

		observer.OnNext("ConnectLobby...");

		// 要求ロビー(アセットベースの)のルームリストを受け取る
		PhotonNetwork.JoinLobby(new TypedLobby(lobby_name, LobbyType.Default));

		// ロビーの接続
		var update_room_list_stream = this.CreateReceivedRoomListUpdateAsObservable( );
		// The room list stream is connected before the lobby join is awaited, because the room
		// list update can arrive right after joining the lobby and would otherwise be missed.
		update_room_list_stream.Connect();

		// 処理が完了するまで　オブジェクトが　初期化できるまなで待機
		var connect_lobby_stream = this.CreateConnectLobbyObservable();
		// The lobby stream is connected after JoinLobby is called. PublishLast still keeps a
		// result that arrives before StartAsCoroutine subscribes.
		connect_lobby_stream.Connect();

		bool result_connect_lobby = false;
		yield return connect_lobby_stream.StartAsCoroutine(x => result_connect_lobby = x,
		                                                   ex => error_message = ex.Message);
		if ( !result_connect_lobby )
		{
			// 送信処理とエラー処理
			observer.OnNext("ConnectionFailed");
			if ( this.UseServerErrorMessage )
				observer.OnError(new System.Exception("ロビーへの接続に失敗しました\n" + error_message));
			else
				observer.OnError(new System.Exception("ロビーへの接続に失敗しました"));
			// Each failure path disconnects so the caller's connectedAndReady check ends the flow.
			PhotonNetwork.Disconnect();
			yield break;
		}

		observer.OnNext("JoinedLoby");

		// 処理が完了するまで　オブジェクトが　初期化できるまなで待機
		bool result_update_room_list = false;
		// This waits for the first room list update, which comes after the lobby has been joined.
		yield return update_room_list_stream.StartAsCoroutine(x => result_update_room_list = x,
		                                                      ex => error_message = ex.Message);
		if ( !result_update_room_list )
		{
			// 送信処理とエラー処理
			observer.OnNext("ConnectionFailed");
			if ( this.UseServerErrorMessage )
				observer.OnError(new System.Exception("ルームリストの更新に失敗しました" + error_message));
			else
				observer.OnError(new System.Exception("ルームリストの更新に失敗しました"));
			PhotonNetwork.Disconnect();
			yield break;
		}

		// ルームリストの更新
		RoomInfoList = PhotonNetwork.GetRoomList();

		observer.OnNext("UpdateRoomList");
	}

	IEnumerator JoinRandomRoom(IObserver<string> observer)
	{
		observer.OnNext("JoinRandomRoom...");

		// ランダムでのルーム検索と作成
		bool is_joined = false;
		// The stream is created and connected before JoinRandomRoom is sent, so a fast callback is
		// still captured.
		var join_random_room_stream = this.CreateJoinRoomObservable();
		observer.OnNext("JoinRandomRoom : " + ClientState.PeerCreated);

		// 参加の成功失敗などの受け取り

		join_random_room_stream.Connect();
		// 同じ地域に入っているルームに入る
		{
			Hashtable customRoomProperties = new Hashtable();

			customRoomProperties.Add( "restriction", (int)ConnectionType.Rundom );

			// ロック状態判定　trueのときはボス戦中
			customRoomProperties.Add( "locked", false );

			// Matches only Random-type rooms that are not locked. The 0 means no max-player
			// filter.
			if ( !PhotonNetwork.JoinRandomRoom(customRoomProperties, 0) )
			{
				// This path is taken only when the request could not be sent. A request that was
				// sent but found no room comes back later through the stream as false.
				observer.OnNext("PhotonNetwork.JoinRandomRoom Failed");
				observer.OnError(new System.Exception("ランダムでのクエストルーム接続に失敗しました"));
				// Photonの接続を閉じる
				PhotonNetwork.Disconnect( );
				yield break;
			}
		}

		observer.OnNext("JoinRandomRoom Wait...");

		// 処理が完了するまで　オブジェクトが　初期化できるまなで待機
		yield return join_random_room_stream.StartAsCoroutine(x => is_joined = x);

		if ( is_joined )
		{
			observer.OnNext("JoinRandomRoomSuccess");
			observer.OnCompleted( );

			yield break;
		}

		// A failed random join neither errors nor disconnects. The connection stays ready, and
		// ConnectAndJoinCoroutine goes on to create a room.
		observer.OnNext("JoinRandomRoomFailed");
	}

	IEnumerator JoinOrCreateRoom(IObserver<string> observer, string room_name, int player_count, ConnectionType connection_type = ConnectionType.Rundom)
	{
		observer.OnNext("JoinOrCreateRoom...");

		// ランダムでのルーム検索と作成
		bool is_joined = false;
		var create_join_room_stream = this.CreateJoinRoomObservable();
		observer.OnNext("CreateNewRoom : " + ClientState.PeerCreated);

		create_join_room_stream.Connect();

		// 1000未満の場合はサーチに分類し変更する
		string[] string_data = room_name.Split(new Char[] { '_' });
		if ( string_data != null )
		{
			if( string_data.Length > room_number_index_ )
			{
				if( !string.IsNullOrEmpty(string_data[room_number_index_]) )
				{
					long room_number = long.Parse(string_data[room_number_index_]);
					if( room_number < this.create_room_offset_start_ )
					{
						connection_type = ConnectionType.Select;
					}
				}
			}
		}

		// 新規ルームを作成する場合で
		// ルームネームが被っている場合は
		// 再入室させる
		if ( !JoinOrCreateRoom(room_name, player_count, (int)connection_type) )
		{
			observer.OnNext("PhotonNetwork.JoinRandomRoom Failed");
			observer.OnError(new System.Exception("ルームへの参加に失敗しました"));
			PhotonNetwork.Disconnect();
			yield break;
		}

		observer.OnNext("CreateNewRoom A");

		// 処理が完了するまで　オブジェクトが　初期化できるまなで待機
		is_joined = false;
		yield return create_join_room_stream.StartAsCoroutine(x => is_joined = x);

		observer.OnNext(is_joined ? "JoinRoomSuccess" : "JoinRoomFailed");
		observer.OnNext("is_joined : " + is_joined);

		if ( is_joined )
		{
			observer.OnCompleted();
		}
		else
		{
			// This waits for the disconnect callback before raising the error, so observers see
			// the error only after the connection has closed.
			yield return this.Disconnect(observer);
			observer.OnError(new System.Exception(this.kJoinRoomFullsFailed));
		}
	}

	IEnumerator JoinRoom(IObserver<string> observer, string room_name, int player_count, ConnectionType connection_type = ConnectionType.Rundom)
	{
		// The same sequence as the JoinOrCreateRoom coroutine, except that the request is a plain
		// join of an existing room.
		observer.OnNext("JoinOrCreateRoom...");

		// ランダムでのルーム検索と作成
		bool is_joined = false;
		var create_join_room_stream = this.CreateJoinRoomObservable();
		observer.OnNext("CreateNewRoom : " + ClientState.PeerCreated);

		create_join_room_stream.Connect();

		// 新規ルームを作成する場合で
		// ルームネームが被っている場合は
		// 再入室させる
		if ( !JoinRoom(room_name) )
		{
			observer.OnNext("PhotonNetwork.JoinRandomRoom Failed");
			observer.OnError(new System.Exception("ルームへの参加に失敗しました"));
			PhotonNetwork.Disconnect();
			yield break;
		}

		observer.OnNext("CreateNewRoom A");

		// 処理が完了するまで　オブジェクトが　初期化できるまなで待機
		is_joined = false;
		yield return create_join_room_stream.StartAsCoroutine(x => is_joined = x);

		observer.OnNext(is_joined ? "JoinRoomSuccess" : "JoinRoomFailed");
		observer.OnNext("is_joined : " + is_joined);

		if ( is_joined )
		{
			observer.OnCompleted();
		}
		else
		{
			yield return this.Disconnect(observer);
			observer.OnError(new System.Exception(this.kJoinRoomFullsFailed));
		}
	}

	/// <summary>
	/// This can be awaited at any state. It returns after the disconnected callback, or at once
	/// when the peer is only created.
	/// </summary>
	IEnumerator Disconnect(IObserver<string> observer)
	{
		// When the peer is still only created, there is nothing to wait for. Otherwise the stream
		// is hooked before Disconnect so the disconnected callback is caught.
		if ( PhotonNetwork.networkingPeer.State != ClientState.PeerCreated )
		{
			//-----------------------------------------------
			// 接続状態の解除
			//-----------------------------------------------
			var disconnected_observable = this.CreateOnDisconnectedFromPhotonAsObservable();
			disconnected_observable.Connect();
			observer.OnNext("PhotonNetwork.networkingPeer.State : " + PhotonNetwork.networkingPeer.State);

			PhotonNetwork.Disconnect();
			// Errors are swallowed because this wait only has to end, whatever the result.
			yield return disconnected_observable.StartAsCoroutine(
				x => { },
				ex => { });
		}
		// Waits at least one frame on both paths.
		yield return null;
	}

	//------------------------
	// StreamCoroutine
	//------------------------
	public IEnumerator ConnectAndJoinCoroutine(IObserver<string> observer,
	                                           string lobby_name,
	                                           int player_count )
	{
		// Each step below stops the chain through the connectedAndReady check when it fails.
		observer.OnNext("Ready..." + PhotonNetwork.networkingPeer.State);

		// Photonに接続
		yield return this.ConnectMasterServer(observer);
		if ( !PhotonNetwork.connectedAndReady ) yield break;

		// ロビーに接続
		yield return this.ConnectLobby(observer, lobby_name);
		if ( !PhotonNetwork.connectedAndReady ) yield break;

		//--------------------------------
		// * ロビー情報からルームを選択
		//--------------------------------

		// ランダムでのルーム検索と作成
		yield return this.JoinRandomRoom(observer);
		// Stops when the random join succeeded, because the player is then in a room and the
		// observer is completed, or when the connection is gone.
		if ( !PhotonNetwork.connectedAndReady || PhotonNetwork.inRoom ) yield break;

		// 新規ルームを作成する場合で
		// ルームネームが被っている場合は
		// 再入室させる
		string room_name = FindRoomName(string.Empty);
		yield return this.JoinOrCreateRoom(observer, room_name, player_count);
	}

	// ルーム選択処理
	// コールバックでロビー選択完了を得る
	public IEnumerator SelectRoomCoroutine(
		IObserver<string> observer,
		string lobby_name,
		int player_count,
		Action lobby_callback,
		CpConnectPhotonSceneFsm scene )
	{
		observer.OnNext("Ready..." + PhotonNetwork.networkingPeer.State);

		// Photonに接続
		yield return this.ConnectMasterServer(observer);
		if ( !PhotonNetwork.connectedAndReady ) yield break;

		// ロビーに接続
		yield return this.ConnectLobby(observer, lobby_name);
		if ( !PhotonNetwork.connectedAndReady ) yield break;

		// ルーム選択画面の開始
		if ( lobby_callback != null )
		{
			// The callback opens the room selection. The coroutine then waits for the scene to
			// report a choice.
			lobby_callback();
		}

		// ルーム選択完了まで待機
		while ( !scene.RoomSelect )
		{
			// Polls once per frame with no timeout until scene.RoomSelect becomes true. The room
			// is then read from scene.JoinRoomName.
			yield return new WaitForEndOfFrame();
		}

		// 切断されている場合
		if ( PhotonNetwork.connectionState == ConnectionState.Disconnected )
		{
			// The connection can drop while the player is choosing, so this is checked before
			// joining.
			observer.OnNext("Disconnected");
			observer.OnError( new System.Exception(this.kJoinRoomFullsFailed) );
			PhotonNetwork.Disconnect();//接続を閉じる
			yield break;
		}
		//--------------------------------
		// * ロビー情報からルームを選択
		//--------------------------------
		yield return this.JoinOrCreateRoom(observer, scene.JoinRoomName, player_count, ConnectionType.Select);
	}

	// 中断時の接続
	public IEnumerator ReconnectCoroutine(IObserver<string> observer,
			                      CpGameMain game_main,
			                      CpServerTimeUpdater server_time_updater,
				                  int player_count,
				                  string lobby_name,
			                      string room_name)
	{
		var master_data = game_main.MasterData;

		// クエスト情報の要求
		bool is_master_data = false;
		// Incremented on every call of this overload, before any network work is done.
		counter_ ++;

		observer.OnNext("Ready...");
		// マスターデータの要求
		GenericClient<WorldAreaListRequest, WorldAreaListResponse>.DoRequest(
			request =>
			{},
			response => 
			{
				// The world area table is replaced from the response before the Photon connection
				// starts.
				master_data.WorldAreaTable = new WorldAreaTable(response.worldAreaList);
				observer.OnNext("マスターデータが落とし終わったよ");
				is_master_data = true;
				return;
			}
			, true
		);
		// This waits with no timeout; it only moves on once the response callback runs.
		while ( !is_master_data )
		{
			// Yielding 0 waits one frame between checks.
			yield return 0;
		}

		observer.OnNext("ConnectToServer...");

		// Photonに接続
		yield return this.ConnectMasterServer( observer );
		if ( !PhotonNetwork.connectedAndReady ) yield break;

		// ロビーに接続
		yield return this.ConnectLobby( observer, lobby_name );
		if ( !PhotonNetwork.connectedAndReady ) yield break;

		// リジョイン
		observer.OnNext("ReJoinRoom");

		// Only the rejoin path below sets this flag.
		bool is_joined = false;
		// counter_ counts calls of this overload on this component and is never reset here, so
		// rejoin is tried only on the first three calls; after that the flow goes straight to the
		// full-room check and JoinOrCreateRoom.
		if(counter_ < 4)
		{
			var join_random_room_stream = this.CreateJoinRoomObservable();
			join_random_room_stream.Connect();

			// ReJoinRoom returns the player to the room they left, which relies on the PlayerTtl
			// set when the room was created.
			if(!PhotonNetwork.ReJoinRoom(room_name))
			{
				observer.OnNext("PhotonNetwork.ReJoinRoom Failed");
				observer.OnError(new System.Exception("ルームへの参加に失敗しました"));
				PhotonNetwork.Disconnect();
				yield break;
			}

			yield return join_random_room_stream.StartAsCoroutine(x => is_joined = x);

			if(is_joined)
			{
				observer.OnNext("ReJoinRoomSuccess");
				observer.OnCompleted();

				yield break;
			}
			// After a failed rejoin, the stream ends with OnError.
			yield return this.Disconnect(observer);
			observer.OnNext("ReJoinRoomFailed");
			observer.OnError(new System.Exception(this.kJoinRoomFullsFailed));
			yield break;
		}

		// After three calls, this reads the lobby list fetched by ConnectLobby.
		var rooms = PhotonNetwork.GetRoomList();
		foreach(var room in rooms)
		{
			// The full room name is compared here, not the stripped number part.
			if(room_name == room.Name)
			{
				// A listed room with the same name that is already full is refused before the
				// create-or-join step.
				if(room.MaxPlayers <= room.PlayerCount)//満員の場合は参加できないようにする
				{
					observer.OnNext("PhotonNetwork.JoinRandomRoom Failed");
					observer.OnError(new System.Exception("ルームが満員の為、参加できませんでした"));
					PhotonNetwork.Disconnect();
					yield break;
				}
			}
		}

		// Falls back to join-or-create under the same name, with the restriction rule applied to
		// its number part.
		yield return this.JoinOrCreateRoom(observer, room_name, player_count);
	}

	//エリア選択後の再接続用
	public IEnumerator ReconnectCoroutine(IObserver<string> observer,
	                                      string room_name)
	{
		// This overload neither connects nor increments counter_. When counter_ is 4 or more it
		// ends without sending anything to the observer.
		bool is_joined = false;

		if(counter_ < 4)
		{
			var join_random_room_stream = this.CreateJoinRoomObservable();
			join_random_room_stream.Connect();

			if(!PhotonNetwork.ReJoinRoom(room_name))
			{
				observer.OnNext("PhotonNetwork.ReJoinRoom Failed");
				observer.OnError(new System.Exception("ルームへの参加に失敗しました"));
				PhotonNetwork.Disconnect();
				yield break;
			}

			yield return join_random_room_stream.StartAsCoroutine(x => is_joined = x);

			if(is_joined)
			{
				observer.OnNext("ReconnectCoroutineSuccess");
				observer.OnCompleted();

				yield break;
			}
			// A failed rejoin disconnects and then ends with the full-room error message.
			yield return this.Disconnect(observer);
			observer.OnError(new System.Exception(this.kJoinRoomFullsFailed));
		}
	}

	public IEnumerator ReconnectCoroutine(IObserver<string> observer,
	                                      CpGameMain game_main,
	                                      CpServerTimeUpdater server_time_updater,
			                              int player_count)
	{
		// 中断したルーム名を取得する
		GetQuestInfoResponse info_response = game_main.BattleSceneInfo.QuestInfoResponse;
		// The interrupted session's lobby and room names come from the stored quest info response.
		if ( info_response == null )
		{
			// ない場合は　処理を終了
			observer.OnNext("中断データが無いので処理終了");
			// OnError gets null here, so observers must handle a null exception.
			observer.OnError( null );
			yield break;
		}

		// Delegates to the full overload using the stored lobby and room names.
		yield return this.ReconnectCoroutine(observer,
		                                     game_main,
		                                     server_time_updater,
		                                     player_count,
		                                     info_response.lobby,
		                                     info_response.room
		                                    );
	}

	//----------------------
	// Telepo
	//----------------------
	public IEnumerator TelepoCoroutine(IObserver<string> observer,
	                                   string lobby_name,
	                                   string room_name,
		                               int player_count,
		                               ConnectionType connection_type = ConnectionType.Rundom
		                              )
	{
		// An existing connection is closed first, so the new master, lobby and room sequence
		// starts clean.
		observer.OnNext("Ready..." + PhotonNetwork.networkingPeer.State);

		// 接続の解除
		yield return this.Disconnect(observer);

		// Photonに接続
		yield return this.ConnectMasterServer(observer);
		if ( !PhotonNetwork.connectedAndReady ) yield break;

		// ロビーに接続
		yield return this.ConnectLobby(observer, lobby_name);
		if ( !PhotonNetwork.connectedAndReady ) yield break;

		// A plain join is used, so this fails if the target room no longer exists.
		yield return this.JoinRoom(observer, room_name, player_count, connection_type);
	}

	public IEnumerator SelectRoomQuickCoroutine(IObserver<string> observer,
			                                    string lobby_name,
			                                    string room_name,
				                                int player_count,
				                                ConnectionType connection_type = ConnectionType.Rundom
			                                   )
	{
		// Same sequence as TelepoCoroutine, but the last step may create the room.
		observer.OnNext("Ready..." + PhotonNetwork.networkingPeer.State);

		// 接続の解除
		yield return this.Disconnect(observer);

		// Photonに接続
		yield return this.ConnectMasterServer(observer);
		if ( !PhotonNetwork.connectedAndReady ) yield break;

		// ロビーに接続
		yield return this.ConnectLobby(observer, lobby_name);
		if ( !PhotonNetwork.connectedAndReady ) yield break;

		// The given connection_type is used unless the room number is below 1000, in which case it
		// becomes Select.
		yield return this.JoinOrCreateRoom(observer, room_name, player_count, connection_type);
	}
		
	// コンテンツファインダーから開始
	public IEnumerator ContentFinderCoroutine(IObserver<string> observer,
	                                          string lobby_name,
	                                          string room_name,
				                              int player_count
		                                     )
	{
		// Same sequence as SelectRoomQuickCoroutine, with the ContentFinder restriction.
		observer.OnNext("Ready..." + PhotonNetwork.networkingPeer.State);

		// 接続の解除
		yield return this.Disconnect(observer);

		// Photonに接続
		yield return this.ConnectMasterServer(observer);
		if ( !PhotonNetwork.connectedAndReady ) yield break;

		// ロビーに接続
		yield return this.ConnectLobby(observer, lobby_name);
		if ( !PhotonNetwork.connectedAndReady ) yield break;

		// An empty name lets a free numbered room be picked from the lobby list.
		var join_room_name = string.IsNullOrEmpty( room_name ) ? FindRoomName(string.Empty) : room_name;
		// ContentFinder is forced unless the number part of the name is below 1000.
		yield return this.JoinOrCreateRoom(observer, join_room_name, player_count, ConnectionType.ContentFinder);
	}
}

//-----------
// 拡張部
//-----------
public partial class PhotonRxStream : MonoBehaviour
{
	IConnectableObservable<bool> CreateConnectMasterServerObservable( )
	{
		// FirstOrDefault takes the first of connected or disconnected, and PublishLast replays it
		// to late subscribers.
		return Observable.Merge( 
			this.OnConnectedToMasterAsObservable( ).Select( _ => true ),
			this.OnDisconnectedFromPhotonAsObservable( ).Select( _ => false ) 
		).FirstOrDefault( )
		.PublishLast( );
	}

	IConnectableObservable<bool> CreateConnectLobbyObservable( )
	{
		// The first of lobby joined, failed to connect, or disconnected decides the result.
		return Observable.Merge( 
			this.OnJoinedLobbyAsObservable( ).Select( _ => true ),
			this.OnFailedToConnectToPhotonAsObservable( ).Select( _ => false ),
			this.OnDisconnectedFromPhotonAsObservable( ).Select( _ => false )
		 ).FirstOrDefault( )
		 .PublishLast( );
	}

	IConnectableObservable<bool> CreateJoinRoomObservable( )
	{
		// Any join, create or random-join failure, or a disconnect, counts as false; only joining
		// a room counts as true.
		return Observable.Merge(
			this.OnPhotonRandomJoinFailedAsObservable( ).Select( _ => false ), 
			this.OnPhotonJoinRoomFailedAsObservable( ).Select( _ => false ), 
			this.OnPhotonCreateRoomFailedAsObservable( ).Select( _ => false ), 
			this.OnDisconnectedFromPhotonAsObservable( ).Select( _ => false ),
			this.OnJoinedRoomAsObservable( ).Select( _ => true )
		 ).FirstOrDefault( )
		 .PublishLast( );                                                                
	}

	/// <summary>
	/// Resolves true on the first room list update, and false on a connection failure or
	/// disconnect, whichever comes first.
	/// </summary>
	IConnectableObservable<bool> CreateReceivedRoomListUpdateAsObservable()
	{
		return Observable.Merge(
			this.OnReceivedRoomListUpdateAsObservable().Select( _ => true ),
			this.OnFailedToConnectToPhotonAsObservable().Select( _ => false ),
			this.OnDisconnectedFromPhotonAsObservable().Select( _ => false )
		).FirstOrDefault()
		.PublishLast();
	}
		
	IConnectableObservable<object> CreateOnDisconnectedFromPhotonAsObservable()
	{
		// The value is only a completion signal, so it is cast to object and ignored by
		// Disconnect.
		return this.OnDisconnectedFromPhotonAsObservable().Cast<Unit,object>(null).FirstOrDefault()
		.PublishLast();
	}
}
}
