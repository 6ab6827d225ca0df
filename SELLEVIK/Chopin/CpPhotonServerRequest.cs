/*
 * Collects the client side of a custom Photon server protocol: byte event codes, the data classes
 * sent and received under them, and one send helper per request. Each Op* helper fills a request
 * object, turns it into bytes with CpRabbitPack through ClassToPack, and raises it reliably with
 * OpRaiseEvent under interest group 0, with Receivers set to Others and TargetActors holding only
 * the local player's actor ID. Incoming payloads are read back with ClassToUnPack into the
 * response classes declared here. PackSerializeFieldUserCharaData and
 * UnPackSerializeFieldUserCharaData convert a character save between its in-game form and the
 * private UserCharaData shape. The static room_data_ instance is the only state the class keeps,
 * and Compress and Decompress wrap raw deflate.
 */
using UnityEngine;
using System.IO;
using Ionic.Zlib;
using SELLEVIK.Chopin.Core;
using System.Linq;
using System.Collections.Generic;
using UniRx;
using ExitGames.Client.Photon;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// All nested types are public or internal members of this static class, so other code names
	/// them as CpPhotonServerRequest.X, and the class holds no instance state beyond the static
	/// room_data_.
	/// </summary>
	public static class CpPhotonServerRequest
	{
		/// <summary>
		/// Each constant is passed as the byte event code to OpRaiseEvent, so valid values are 0 to
		/// 255. No constant here uses 18 or 41. Values from 189 up sit after the marker comment
		/// below.
		/// </summary>
		internal static class EventCode
		{
			/// <summary>
			/// No send helper in this class raises None.
			/// </summary>
			public const byte None = 0;

			/// <summary>
			/// 戦闘セッションへの参加リクエストで使用
			/// </summary>
			public const byte JoinBattleSession = 1;

			/// <summary>
			/// フィールドもしくはフィールドでの待機を終了するリクエストで使用
			/// </summary>
			public const byte LeaveBattleSession = 2;

			/// <summary>
			/// 戦闘を開始するリクエストで使用
			/// </summary>
			public const byte ReadyBattle = 3;

			/// <summary>
			/// プレイヤーの移動リクエストで使用
			/// </summary>
			public const byte MovePlayer = 4;

			/// <summary>
			/// シンボル更新のレスポンスで使用
			/// </summary>
			public const byte UpdateSymbol = 5;

			/// <summary>
			/// フィールド初期化リクエストで使用
			/// </summary>
			public const byte Init = 6;

			/// <summary>
			/// 戦闘セッションへの参加のレスポンスで使用
			/// </summary>
			public const byte StartBattleSession = 7;

			/// <summary>
			/// 戦闘完了リクエストで使用
			/// </summary>
			public const byte FinishBattleSession = 8;

			/// <summary>
			/// Photonのルームを作成した時に、参加者へ送る データの変更で使う
			/// </summary>
			public const byte AddPlayerData = 9;
			

			/// <summary>
			/// バトル中のコマンドリクエスト用
			/// </summary>
			public const byte BattleCommand = 10;

			/// <summary>
			/// シンボル初期位置リクエスト用
			/// </summary>
			public const byte InitPlayerPosition = 11;


			/// <summary>
			/// シンボルが、ここから立ち去りますよという
			/// シグナルをサーバーに知らせる
			/// </summary>
			public const byte LeavePlayerBattleSession = 12;

			/// <summary>
			/// バトルで誰かがロード完了したら送る
			/// </summary>
			public const byte LoadCompleteBattlePlayer = 13;

			/// <summary>
			/// 指定の戦闘に登場するプレーヤー情報を要求する 
			/// </summary>
			public const byte RequestBattleParam = 14;


			/// <summary>
			/// 連番によるイベント処理
			/// </summary>
			public const byte GenericEvent = 15;
		
			/// <summary>
			/// 戦闘開始時の情報をまとめてもらう
			/// </summary>
			public const byte RequestPartyMemberList = 16;
			
			/// <summary>
			/// No send helper in this class raises 17. The value is only declared here.
			/// </summary>
			public const byte InitEnemySymbol = 17;

			
			/// <summary>
			/// クエストの終了リクエスト　
			/// </summary>
			public const byte QuestResult = 19;

			/// <summary>
			/// クエストのリタイアリクエスト
			/// </summary>
			public const byte QusetRetire = 20;
			
			/// <summary>
			/// クエスト会話イベントの後にサーバーへ送る
			/// </summary>
			public const byte QuestTalk = 21;

			/// <summary>
			/// 戦闘開始時にサーバーから送られてくるイベント
			/// </summary>
			public const byte BattleStartInfo = 22;

			/// <summary>
			/// サーバーからTP情報を更新された際に送られる
			/// </summary>
			public const byte UpdateTP = 23;

			/// <summary>
			/// ロード状況の照合を行う
			/// </summary>
			public const byte CompareLoadingList = 24;

			/// <summary>
			/// クエスト進捗情報の更新をするコードの跡地です。
			/// </summary>
			public const byte SyncQuestProgress = 25;

			/// <summary>
			/// 強制シンボル同期リクエスト
			/// </summary>
			public const byte ForceSymbolUpdate = 26;

			/// <summary>
			/// Raised by OpBattleSessionLog, whose payload reuses CpRequestBattleParamRequest
			/// rather than a class of its own.
			/// </summary>
			public const byte BattleSessionLog = 27;

			/// <summary>
			/// バージョン情報取得リクエスト
			/// </summary>
			public const byte GetApplicationVersion = 28;

			/// <summary>
			/// リザルト情報リクエスト 結果がクエスト終了増えんに戻らない場合に利用
			/// </summary>
			public const byte ReqeustQuestResult = 29;

			/// <summary>
			/// 戦闘開始時に、すべてのプレーヤーのサーバーに登録されているステータスを送ってもらう
			/// </summary>
			public const byte DebugBattleParamList = 30;

			/// <summary>
			/// 戦闘中に発生したシステムメッセージの発信　
			/// </summary>
			public const byte BattleSystemMessage = 31;

			/// <summary>
			/// モンスを倒したあとに仲間に伝搬する X
			/// </summary>
			public const byte StartChaseRequest = 32;

			/// <summary>
			/// モンスが死んだときに仲間に伝搬する Y
			/// </summary>
			public const byte EndChaseRequest = 33;

			/// <summary>
			/// フィールドダンジョン情報の更新
			/// </summary>
			public const byte QuestGimmick = 34;

			/// <summary>
			/// 指定の宝箱オブジェクトにヒットしたことを伝える
			/// </summary>
			public const byte HitGimmick = 35;
			
			/// <summary>
			/// No helper here raises 36. CpHitGimmickResponse, holding one SpawnReward, is the
			/// class in this file whose name matches it.
			/// </summary>
			public const byte HitGimmickResponse = 36;
			
			/// <summary>
			/// 戦闘を開始したときに,モンスターのパラメーターの取得を一度かけてくれる。
			/// </summary>
			public const byte StartEnemyStatus = 37;
			
			/// <summary>
			/// 戦闘を開始したときに,ユーザーのパラメーターの取得を一度かけてくれる。
			/// </summary>
			
			public const byte RequestUserSetUpData = 38;

			/// <summary>
			/// レイドバトル受注時に将校レイドバトル開始の確認を呼ぶ
			/// </summary>
			public const byte UserFinderID = 39;

			
			/// <summary>
			/// レイドバトル受注時に将校レイドバトル開始の確認を呼ぶ
			/// </summary>
			public const byte RequestWaveBattleReady = 39;
	        
			/// <summary>
			/// TP関係のステータス同期用
			/// </summary>
			public const byte StatusSyncResponse = 40;

			/// <summary>
			/// 会話イベントを開始する
			/// </summary>
			public const byte TalkEvent = 42;
			/// <summary>
			/// 戦闘開始
			/// </summary>
			public const byte StartBattle = 43;
			/// <summary>
			/// レイドバトルのHP同期
			/// </summary>
			public const byte RaidBossHpSync = 44;
			
			/// <summary>
			/// No send helper in this class raises 45.
			/// </summary>
			public const byte GroupDataSync = 45;	
			
			/// <summary>
			/// ゲームで使えるのはこの辺まで
			/// ここから先はツール用
			/// </summary>

			//ロード状況サンプリング
			public const byte LoadingSampling = 189;
			//Venusからエラー
			public const byte VenusError = 197;
			//サーバーで予期せぬエラー
			public const byte ServerError = 198;

			/// <summary>
			/// Raised by OpTippy, the only helper whose content is a plain string rather than
			/// CpRabbitPack bytes.
			/// </summary>
			public const byte Tipyy = 199;
		}


		/// <summary>
		/// A numbering kept apart from EventCode. Its values 1 to 3 repeat EventCode values, so a
		/// value only has meaning once the reader knows which table it belongs to.
		/// </summary>
		internal static class GenericEventCode
		{
			// ジョブレベルが上がった時に送られる
			public const byte JobLvUp = 1;

			/// <summary>
			/// Shares the value 2 with EventCode.LeaveBattleSession. The two tables are distinct.
			/// </summary>
			public const byte Emotion = 2;

			// クエスト開始時の所属を変更した時に送られる
			public const byte RePosition = 3;
		}

		/// <summary>
		/// Created once when the class is first used and shared by every caller through
		/// UpdateRoomData. Its DataList is not set in CpUpdateRoomDataRequest, so it starts null
		/// until a caller assigns a list.
		/// </summary>
		private static CpUpdateRoomDataRequest room_data_ = new CpUpdateRoomDataRequest();


		/// <summary>
		/// The setter replaces the shared instance for all callers. Assigning null makes later
		/// reads return null.
		/// </summary>
		public static CpPhotonServerRequest.CpUpdateRoomDataRequest UpdateRoomData
		{
			get{ return room_data_;}
			set{ room_data_ = value;}
		}

		
		//パーティメンバの情報を作るリクエスト
		//必要情報
		// 1 名前
		// - state
		// - 経験値
		// - コール?

		
		// 2　ジョブ
		// - ジョブリスト

		// 3 装備
		// - 装備内容

		// 4 外見
		// - 肌
		// - 髪
		// - 目
		// - 部位に対する装備
		// - 部位に対する?

		public static byte[] ClassToPack<T>(T content)
		{
			// A thin wrapper around CpRabbitPack, so the byte layout is whatever that serializer
			// produces for T. Bytes made here must be read with ClassToUnPack using the same T.
			var byteContext = Core.CpRabbitPack.Serialize<T>(content);

			return byteContext;
		}

		/// <summary>
		/// The inverse of ClassToPack. T must match the type the sender packed, or the result
		/// depends on how CpRabbitPack handles a mismatch.
		/// </summary>
		public static T ClassToUnPack<T>(byte[] bytes)
		{
			var obj = Core.CpRabbitPack.Deserialize<T>(bytes);

			return obj;
		}

		/// <summary>
		/// Same body as ClassToPack, so for the same input both produce the same bytes.
		/// </summary>
		public static byte[] ClassToPackMap<T>(T content)
		{
			var byteContext = Core.CpRabbitPack.Serialize<T>(content);

			return byteContext;
		}

		/// <summary>
		/// Same body as ClassToUnPack, so it reads bytes from either pack method.
		/// </summary>
		public static T ClassToUnPackMap<T>(byte[] bytes)
		{
			var obj = Core.CpRabbitPack.Deserialize<T>(bytes);

			return obj;
		}

		

		/// <summary>
		/// Writes raw deflate at Ionic.Zlib BestCompression into a MemoryStream, with no zlib or
		/// gzip header, so Decompress here is the matching reader. A null buffer throws on
		/// buffer.Length.
		/// </summary>
		public static byte[] Compress(byte[] buffer)
		{
			var memOut = new System.IO.MemoryStream();
			var deflatStream = new DeflateStream(memOut, CompressionMode.Compress, CompressionLevel.BestCompression);
			deflatStream.Write(buffer, 0, buffer.Length);
			// Close flushes the final deflate block into memOut. ToArray has to come after it, or
			// the output is cut short. MemoryStream.ToArray still works after the stream is
			// closed.
			deflatStream.Close();
			deflatStream.Dispose();
			return memOut.ToArray();
		}

		/// <summary>
		/// Inflates raw deflate data, as made by Compress, into a new array.
		/// </summary>
		public static byte[] Decompress(byte[] buffer)
		{   
			var memOut = new System.IO.MemoryStream();
			var deflatStream = new DeflateStream(new MemoryStream(buffer), CompressionMode.Decompress);
			var writeData = new byte[1024];
			var readSize = 0;
			// Reads in chunks of up to 1024 bytes until Read returns 0. Only readSize bytes of
			// each chunk are appended, so short reads are kept. For example, 2500 inflated bytes
			// could arrive as 1024, 1024 and 452, then 0.
			while ((readSize = deflatStream.Read(writeData, 0, writeData.Length)) > 0)
			{
				memOut.Write(writeData, 0, readSize);
			}
			return memOut.ToArray();
		}



		/// <summary>
		/// Sends the local character's shared data under AddPlayerData as one packed dictionary.
		/// One entry is keyed by photon_id and holds the packed UserCharaData. A second entry is
		/// keyed by int.MaxValue and holds a two-byte flag, so a reader must skip that key when
		/// treating entries as players.
		/// </summary>
		public static void OpCpUpdateRoomDataRequest(
			CpUserInfo user_info, 
			int photon_id, 
			CpCharacterController.ShareData data, 
			bool is_resume)
		{
			
			// If photon_id were int.MaxValue, the second Add would throw ArgumentException for a
			// duplicate key.
			var targetdata = new Dictionary<int,byte[]>();
			// Uses only data.save_data_photon_ from the share data.
			var valuedata = PackSerializeFieldUserCharaData(user_info, data.save_data_photon_);
			targetdata.Add(photon_id,valuedata);

			//int型に特殊フラグを付与する仕組みにしたい key = int.max
			var specialflg = new byte[2];
			// Byte 0 is the resume flag, 1 or 0. Byte 1 is always 0xff. For example, is_resume
			// true gives {1, 0xff}, and false gives {0, 0xff}.
			specialflg[0] = is_resume ? (byte)1 : (byte)0;
			specialflg[1] = (byte)0xff;
			targetdata.Add(int.MaxValue,specialflg);

			var packdata =  ClassToPack<Dictionary<int,byte[]>>(targetdata);

			// The same three option settings recur in every Op* helper below. They are interest
			// group 0, Receivers Others, and a TargetActors array holding only
			// PhotonNetwork.player.ID.
			var options = new RaiseEventOptions();
			options.InterestGroup = 0;
			options.Receivers = ReceiverGroup.Others;
			options.TargetActors = new[]{PhotonNetwork.player.ID};
			// The third argument, true, asks Photon for reliable delivery, as in every other
			// helper here.
			PhotonNetwork.networkingPeer.OpRaiseEvent(EventCode.AddPlayerData, packdata, true,options);
		}

		/// <summary>
		/// jointype is sent as a plain int. BattleSessionJoinType declares Contact as 0 and Resume
		/// as 1.
		/// </summary>
		public static void OpJoinBattleSession(int spawn_id, int jointype)
        {
            var request_object = new CpJoinBattleSessionRequest();
            request_object.SpawnId = spawn_id;
            request_object.JoinType = jointype;

            // Rabbit に置き換え
            var pack = ClassToPack<CpJoinBattleSessionRequest >(request_object);

            // PhotonNetwork.player must be set here, since its ID is read to fill TargetActors.
            var options = new RaiseEventOptions();
            options.InterestGroup = 0;
            options.Receivers = ReceiverGroup.Others;
            options.TargetActors = new[] { PhotonNetwork.player.ID };
            PhotonNetwork.networkingPeer.OpRaiseEvent(EventCode.JoinBattleSession, pack, true, options);
        }

		/// <summary>
		/// Raises LeavePlayerBattleSession (12), not LeaveBattleSession (2), even though the
		/// payload class is CpLeaveBattleSessionRequest.
		/// </summary>
		public static void OpLeavePlayerBattleSession(int spwan_id)
		{
			CpLeaveBattleSessionRequest req = new CpLeaveBattleSessionRequest ();
			req.SpawnId = spwan_id;

			var pack = ClassToPack<CpLeaveBattleSessionRequest> (req);

			var options = new RaiseEventOptions();
			options.InterestGroup =0;
			options.Receivers = ReceiverGroup.Others;
			options.TargetActors = new[] { PhotonNetwork.player.ID };
			PhotonNetwork.networkingPeer.OpRaiseEvent (EventCode.LeavePlayerBattleSession, pack, true, options);
           
		}

		/// <summary>
		/// Sends only the goal position. The request carries no player or spawn ID, so the receiver
		/// has to tell who moved from the event's sender.
		/// </summary>
		public static void OpMovePlayer(Vector2 pos)
		{
			var request_object = new CpMovePlayerRequest();
            request_object.GoalPosition = pos;

			// Rabbit に置き換え
			var pack = ClassToPack<CpMovePlayerRequest>(request_object);

            var options = new RaiseEventOptions();
            options.InterestGroup = 0;
            options.Receivers = ReceiverGroup.Others;
            options.TargetActors = new[] { PhotonNetwork.player.ID };
            PhotonNetwork.networkingPeer.OpRaiseEvent(EventCode.MovePlayer, pack, true, options);
		}

		/// <summary>
		/// Gathers the field start state from game_main, the Photon settings and the current room,
		/// and raises Init. PhotonNetwork.room and PhotonNetwork.lobby are dereferenced, so the
		/// caller must already be in a room. game_main.BattleSceneInfo and its WorldAreaData,
		/// WorldDungeonData and RaidInfo must all be non-null. QuestType is never assigned here, so
		/// it goes out as 0.
		/// </summary>
		public static void OpInitField(int map_id, Vector2 pos, CpGameMain game_main , bool faith_mode , bool is_resume , int finder_id)
        {
            var req = new CpInitFieldRequest();
            req.FieldId = map_id;
			req.InitPosition = pos;
			req.UserId = game_main.UserInfo.UserId;
			req.ProgressId = game_main.BattleSceneInfo.WorldAreaData.ProgressId;
			req.DungeonId = game_main.BattleSceneInfo.WorldDungeonData.WorldDungeonId;
			// Booleans travel as ints: true becomes 1 and false becomes 0. IsResume below follows
			// the same rule.
			req.FaithMode = faith_mode ? 1 : 0;
			req.VenusApiSessionKey = game_main.UserInfo.VenusApiSessionKey;
			// For Photon Cloud hosting the AppID is sent as the server name. For any other hosting
			// option the ServerAddress setting is sent.
			req.ServerName = PhotonNetwork.PhotonServerSettings.HostType == ServerSettings.HostingOption.PhotonCloud
				? PhotonNetwork.PhotonServerSettings.AppID
				: PhotonNetwork.PhotonServerSettings.ServerAddress;
			req.LobbyName = PhotonNetwork.lobby.Name;
			req.RoomName = PhotonNetwork.room.Name;
			req.IsResume = is_resume ? 1 : 0;

			// Values of zero or less are sent as 0. For example, -5 becomes 0, while 12 stays 12.
			req.UserFinderID = finder_id > 0 ? finder_id : 0; 

			// RaidData's Key goes to raidId and its Value to raidDetailId.
			var raid_data = game_main.BattleSceneInfo.RaidData();
			req.raidId = raid_data.Key ;
			req.raidDetailId = raid_data.Value;
			// The release type enum is cast to int for the wire.
			req.recruitmentType = (int)game_main.BattleSceneInfo.RaidInfo.ReleaseType;
			req.ArriavalUserId = game_main.BattleSceneInfo.RaidInfo.ArrivalUserId;
			req.userRaidBossConditionId  = game_main.BattleSceneInfo.RaidInfo.UserRaidBossConditionId;
			

			var pack = ClassToPack<CpInitFieldRequest>(req);

            var options = new RaiseEventOptions();
            options.InterestGroup = 0;
            options.Receivers = ReceiverGroup.Others;
            options.TargetActors = new[] { PhotonNetwork.player.ID };
            PhotonNetwork.networkingPeer.OpRaiseEvent(EventCode.Init, pack, true, options);
		}

		/// <summary>
		/// waveindex says which wave the ready signal is for, next to the spawn and user IDs.
		/// </summary>
		public static void OpReadyBattle(int spawnid, long user_id , int waveindex)
		{
			var request_object = new CpReadyBattleRequest();
			request_object.SpawnId = spawnid;
			request_object.UserId = user_id;
			request_object.WaveIndex = waveindex;
			// Rabbit に置き換え
			var pack = ClassToPack<CpReadyBattleRequest>(request_object);

			var options = new RaiseEventOptions();
            options.InterestGroup = 0;
            options.Receivers = ReceiverGroup.Others;
            options.TargetActors = new[] { PhotonNetwork.player.ID };
			PhotonNetwork.networkingPeer.OpRaiseEvent(EventCode.ReadyBattle, pack, true, options);
		}


		/// <summary>
		/// Sends only the spawn ID under FinishBattleSession.
		/// </summary>
		public static void OpFinishBattleSession(int spawnid)
		{
			var request_object = new CpFinishBattleSessionRequest();
			request_object.SpawnId = spawnid;
			// Rabbit に置き換え
			var pack = ClassToPack<CpFinishBattleSessionRequest>(request_object);

			var options = new RaiseEventOptions();
			options.InterestGroup = 0;
            options.Receivers = ReceiverGroup.Others;
            options.TargetActors = new[] { PhotonNetwork.player.ID };
			PhotonNetwork.networkingPeer.OpRaiseEvent(EventCode.FinishBattleSession, pack, true, options);
		}

		/// <summary>
		/// data is already serialized by the caller and is nested as opaque bytes inside the packed
		/// request, so it is packed twice. typeid goes into Id.
		/// </summary>
		public static void OpBattleCommand(int typeid , int spawnid , byte[] data)
		{
			var request_object = new CpBattleCommandRequest();
			request_object.Id = typeid;
			request_object.SpawnId = spawnid;
			request_object.Command = data;

			// Rabbit に置き換え
			var pack = ClassToPack<CpBattleCommandRequest>(request_object);

			var options = new RaiseEventOptions();
            options.InterestGroup = 0;
            options.Receivers = ReceiverGroup.Others;
            options.TargetActors = new[] { PhotonNetwork.player.ID };
			PhotonNetwork.networkingPeer.OpRaiseEvent(EventCode.BattleCommand, pack, true, options);
		}

		/// <summary>
		/// playerid is stored in request_character_, a long, and battleid in battle_id_.
		/// </summary>
		public static void OpRequestBattleParam(int battleid , long playerid)
		{
			var request_object = new CpRequestBattleParamRequest();
			request_object.battle_id_ = battleid;
			request_object.request_character_ = playerid;

			var pack = ClassToPack<CpRequestBattleParamRequest>(request_object);

			var options = new RaiseEventOptions();
            options.InterestGroup = 0;
            options.Receivers = ReceiverGroup.Others;
            options.TargetActors = new[] { PhotonNetwork.player.ID };
			PhotonNetwork.networkingPeer.OpRaiseEvent(EventCode.RequestBattleParam, pack, true, options);
		}

		/// <summary>
		/// visitors is sent unchanged as IDList. The matching CpCompareLodingListResponse returns a
		/// SubList of IDs.
		/// </summary>
		public static void OpCompareLoadingListRequest(int spawnid , long[] visitors)
		{
			var request_object = new CpCompareLodingListRequest();
			request_object.IDList = visitors;
			request_object.SpawnId = spawnid;

			var pack = ClassToPack<CpCompareLodingListRequest>(request_object);
			var options = new RaiseEventOptions();
            options.InterestGroup = 0;
            options.Receivers = ReceiverGroup.Others;
            options.TargetActors = new[] { PhotonNetwork.player.ID };
			PhotonNetwork.networkingPeer.OpRaiseEvent(EventCode.CompareLoadingList, pack, true, options);
		}

		/// <summary>
		/// Uses the constant as spelled, QusetRetire (20). Only the user ID from game_main.UserInfo
		/// is sent.
		/// </summary>
		public static void OpQuestRetire(CpGameMain game_main)
		{
			var request_object = new CpQuestRetireRequest() ;
			request_object.UserId = game_main.UserInfo.UserId;
			var pack = ClassToPack<CpQuestRetireRequest>(request_object);
			var options = new RaiseEventOptions();
            options.InterestGroup = 0;
            options.Receivers = ReceiverGroup.Others;
            options.TargetActors = new[] { PhotonNetwork.player.ID };
			PhotonNetwork.networkingPeer.OpRaiseEvent(EventCode.QusetRetire, pack, true, options);
		}

		// クエスト会話イベントを開始後したらサーバーに進捗を送る
		public static void OpQuestTalkEvent(int talk_target_id)
		{
			// TalkTargetId defaults to -1, but it is always overwritten with the argument before
			// packing.
			var request_object = new CpQuestTalkRequest();
			request_object.TalkTargetId = talk_target_id;

			var pack = CpPhotonServerRequest.ClassToPack<CpQuestTalkRequest>(request_object);
			var options  = new RaiseEventOptions ();
            options.InterestGroup = 0;
            options.Receivers = ReceiverGroup.Others;
            options.TargetActors = new[] { PhotonNetwork.player.ID };
			PhotonNetwork.networkingPeer.OpRaiseEvent(EventCode.QuestTalk, pack, true, options);
		}

		/// <summary>
		/// Sends a DebugRequest whose command_ carries the given value under ForceSymbolUpdate.
		/// </summary>
		public static void OpForceSymbolUpdate(int command)
		{
			var request_object = new DebugRequest();
			request_object.command_ = command;
			var pack = CpPhotonServerRequest.ClassToPack<DebugRequest>(request_object);
			var options  = new RaiseEventOptions ();
            options.InterestGroup = 0;
            options.Receivers = ReceiverGroup.Others;
            options.TargetActors = new[] { PhotonNetwork.player.ID };

			PhotonNetwork.networkingPeer.OpRaiseEvent(EventCode.ForceSymbolUpdate, pack, true, options);
		}

		// 結果がクエスト終了画面に制御されていない場合に利用
		// サーバーから結果情報をだけを切り離して取得する
		public static void OpRequestQuestResult(long userid)
		{
			// Sends only the user ID under ReqeustQuestResult (29).
			var request_object = new CpRequestQuestResult();
			request_object.UserId = userid;
			
			// T is inferred from the argument as CpRequestQuestResult, which is the same as
			// writing ClassToPack<CpRequestQuestResult>.
			var pack = ClassToPack( request_object );
			var options  = new RaiseEventOptions ();
            options.InterestGroup = 0;
            options.Receivers = ReceiverGroup.Others;
            options.TargetActors = new[] { PhotonNetwork.player.ID };

			PhotonNetwork.networkingPeer.OpRaiseEvent( EventCode.ReqeustQuestResult , pack , true , options );

		}


		/// <summary>
		/// command_ starts at -1 and is always set by OpForceSymbolUpdate before packing.
		/// </summary>
		public class DebugRequest
		{
			public int command_ = -1;
		}


		/// <summary>
		/// Although named a response, this is also the payload OpGenericEventRequest sends. A
		/// reader unpacks GenericEvent data with this same type.
		/// </summary>
		public class GenericEventResponse
		{
			public int PlayerId;
			public int EventId;
			public long EventNumber;
			public string EventText;
			public byte[] EventData;
		}

		/// <summary>
		/// eventtext defaults to an empty string and eventdata to null. A null is packed as is, so
		/// the receiver must allow a missing EventData.
		/// </summary>
		public static void OpGenericEventRequest(int playerid , int eventid , long eventnumber , string eventtext = "" , byte[] eventdata = null)
		{



			var request_object = new GenericEventResponse();
			request_object.PlayerId = playerid;
			request_object.EventId = eventid;
			request_object.EventNumber = eventnumber;
			request_object.EventText = eventtext;
			request_object.EventData = eventdata;
			
			var pack = ClassToPack<GenericEventResponse>(request_object);
			var options  = new RaiseEventOptions ();
            options.InterestGroup = 0;
            options.Receivers = ReceiverGroup.Others;
            options.TargetActors = new[] { PhotonNetwork.player.ID };
			PhotonNetwork.networkingPeer.OpRaiseEvent(EventCode.GenericEvent, pack, true, options);

		}

		/// <summary>
		/// Reuses the battle parameter request shape. spawnid goes into battle_id_, and playerid is
		/// widened from int to long.
		/// </summary>
		public static void OpBattleSessionLog(int spawnid , int playerid)
		{
			var request_object = new CpRequestBattleParamRequest();
			request_object.battle_id_ = spawnid;
			request_object.request_character_ = playerid;

			var pack = ClassToPack<CpRequestBattleParamRequest>(request_object);
			var options = new RaiseEventOptions();
			options.InterestGroup = 0;
			options.Receivers = ReceiverGroup.Others;
			options.TargetActors = new[] { PhotonNetwork.player.ID };
			PhotonNetwork.networkingPeer.OpRaiseEvent(EventCode.BattleSessionLog, pack, true, options);
		}

		/// <summary>
		/// The string itself is the event content. It goes through Photon's own serialization
		/// rather than CpRabbitPack, so a reader must take the content as a string, not bytes.
		/// </summary>
		public static void OpTippy(string msg)
		{
			var options  = new RaiseEventOptions ();
			options.InterestGroup = 0;
			options.Receivers = ReceiverGroup.Others;
			options.TargetActors = new[] { PhotonNetwork.player.ID };
			PhotonNetwork.networkingPeer.OpRaiseEvent(EventCode.Tipyy , msg , true , options);
		}

		/// <summary>
		/// Sends user and spawn IDs as a ResistUserRequest under DebugBattleParamList (30).
		/// </summary>
		public static void OpResistBattleDebug(long userid,int spawnid)
		{
			var request_object = new CpBattleDebugParamList.ResistUserRequest();
			request_object.UserID = userid;
			request_object.SpawnID = spawnid;
			

			var pack = ClassToPack<CpBattleDebugParamList.ResistUserRequest>(request_object);
			var options  = new RaiseEventOptions ();
			options.InterestGroup = 0;
			options.Receivers = ReceiverGroup.Others;
			options.TargetActors = new[] { PhotonNetwork.player.ID };
			PhotonNetwork.networkingPeer.OpRaiseEvent(EventCode.DebugBattleParamList, pack, true, options);
		}


		/// 追尾リクエスト
		public static void OpStartChaseRequest(int spawnid , int target_id)
		{
			// The payload class is named as a response but is sent here as the request. target_id
			// is stored in PlayerId.
			var request_object = new CpStartChaseResponse();
			request_object.SpawnId = spawnid;
			request_object.PlayerId = target_id;

			var pack = ClassToPack<CpStartChaseResponse>(request_object);
			var options = new RaiseEventOptions ();
			options.InterestGroup = 0;
			options.Receivers = ReceiverGroup.Others;
			options.TargetActors = new[] { PhotonNetwork.player.ID };
			PhotonNetwork.networkingPeer.OpRaiseEvent(EventCode.StartChaseRequest, pack, true, options);
		}

		/// <summary>
		/// Mirrors OpStartChaseRequest with the same field mapping, but under EndChaseRequest (33).
		/// </summary>
		public static void OpEndChaseRequest(int spawnid , int target_id)
		{
			var request_object = new CpEndChaseResponse();
			request_object.SpawnId = spawnid;
			request_object.PlayerId = target_id;
			
			var pack = ClassToPack<CpEndChaseResponse>(request_object);
			var options = new RaiseEventOptions ();
			options.InterestGroup = 0;
			options.Receivers = ReceiverGroup.Others;
			options.TargetActors = new[] { PhotonNetwork.player.ID };
			PhotonNetwork.networkingPeer.OpRaiseEvent(EventCode.EndChaseRequest, pack, true, options);
		}

		/// <summary>
		/// Identifies the hit object only by its user special spawn ID, sent as CpHitGimmickParam
		/// under HitGimmick (35).
		/// </summary>
		public static void OpHitGimmickRequest(int special_spawn_id)
		{
			var request_object = new CpHitGimmickParam();
			request_object.user_special_spawn_id = special_spawn_id;

			var pack = ClassToPack<CpHitGimmickParam>(request_object);
			var options = new RaiseEventOptions ();
			options.InterestGroup = 0;
			options.Receivers = ReceiverGroup.Others;
			options.TargetActors = new[] { PhotonNetwork.player.ID };
			PhotonNetwork.networkingPeer.OpRaiseEvent(EventCode.HitGimmick , pack, true, options);
		}


		/// <summary>
		/// Asks under StartEnemyStatus (37) for enemy state for one spawn.
		/// CpStartEnemyStateResponse is the matching shape.
		/// </summary>
		public static void OpStartEnemyStatus(int spawnid)
		{
			var request_object = new CpStartEnemyStateRequset();
			request_object.SpawnId = spawnid;
			var pack = ClassToPack<CpStartEnemyStateRequset>(request_object);
			var options = new RaiseEventOptions ();
			options.InterestGroup = 0;
			options.Receivers = ReceiverGroup.Others;
			options.TargetActors = new[] { PhotonNetwork.player.ID };
			PhotonNetwork.networkingPeer.OpRaiseEvent(EventCode.StartEnemyStatus, pack, true, options);

		}

		/// <summary>
		/// Sends spawn and user IDs under RequestUserSetUpData (38). CpResponseUserSetUpData is the
		/// matching reply shape.
		/// </summary>
		public static void OpBattleUserSetUpData(int spawnid , long userid)
		{
			var request_object = new CpRequestUserSetUpData();
			request_object.SpawnId = spawnid;
			request_object.UserId = userid;

			var pack = ClassToPack<CpRequestUserSetUpData>(request_object);
			var options = new RaiseEventOptions ();
			options.InterestGroup = 0;
			options.Receivers = ReceiverGroup.Others;
			options.TargetActors = new[] { PhotonNetwork.player.ID };
			PhotonNetwork.networkingPeer.OpRaiseEvent(EventCode.RequestUserSetUpData , pack, true, options);

		}

		/// <summary>
		/// Pairs the finder ID with the user's ID and session key from game_main.UserInfo. It is
		/// raised under UserFinderID, whose value is 39.
		/// </summary>
		public static void OpUserFinderID(CpGameMain game_main, int user_finder_id)
		{
			var request_object = new CpUserFinderID();
			request_object.venus_user_id = game_main.UserInfo.UserId; 
			request_object.session_key = game_main.UserInfo.VenusApiSessionKey;
			request_object.user_finder_id = user_finder_id;

			var pack = ClassToPack<CpUserFinderID>(request_object);
			var options = new RaiseEventOptions ();
			options.InterestGroup = 0;
			options.Receivers = ReceiverGroup.Others;
			options.TargetActors = new[] { PhotonNetwork.player.ID };
			PhotonNetwork.networkingPeer.OpRaiseEvent(EventCode.UserFinderID , pack, true, options);
			
		}


		/// <summary>
		/// Raised under RequestWaveBattleReady, also value 39, with the same two fields as
		/// CpRequestUserSetUpData.
		/// </summary>
		public static void OpWaveBattleStartReady( int spawnid , long userid)
		{
			var request_object = new CpRequestWaveReady();
			request_object.SpawnId = spawnid;
			request_object.UserId = userid;

			var pack = ClassToPack<CpRequestWaveReady>(request_object);
			var options = new RaiseEventOptions ();
			options.InterestGroup = 0;
			options.Receivers = ReceiverGroup.Others;
			options.TargetActors = new[] { PhotonNetwork.player.ID };
			PhotonNetwork.networkingPeer.OpRaiseEvent(EventCode.RequestWaveBattleReady , pack, true, options);
		}

		/// <summary>
		/// Copies appearance, equipment, main job and group data from the save format into a
		/// UserCharaData and packs it. TotalTp is always 0, the sub job fields are always -1, and
		/// btl_param is always a new default CpBattleCharaParameter, so this method never sends
		/// those values from the save.
		/// </summary>
		public static byte[] PackSerializeFieldUserCharaData(CpUserInfo user_info, CpCharaSaveFormatForPhoton command)
		{
			var udata = new UserCharaData();
			udata.name = command.Name;
			udata.user_id = user_info.UserId;
			udata.TotalTp = 0d;

			// 外見
			udata.tribe = command.AvatarInfo.Tribe;
			udata.Gender = command.AvatarInfo.Gender;
			udata.HairType = command.AvatarInfo.HairType;
			udata.EyeType = command.AvatarInfo.EyeType;
			udata.SurfacePalette = command.AvatarInfo.SurfacePalette;
			udata.HairPalette = command.AvatarInfo.HairPalette;
			udata.EyePalette = command.AvatarInfo.EyePalette;

			// 装備
			udata.HeadEquipId = command.EquipmentIdInfo.HeadEquipmentId;
			udata.ArmorEquipId = command.EquipmentIdInfo.ArmorEquipmentId;
			udata.GauntletEquipId = command.EquipmentIdInfo.GauntletEquipmentId;
			udata.BootsEquipId = command.EquipmentIdInfo.BootsEquipmentId;
			// MainWeaponIndex comes from EquipmentInfo, a ulong, while MainWeaponId comes from
			// EquipmentIdInfo, an int. The shield pair below splits the same way.
			udata.MainWeaponIndex = command.EquipmentInfo.MainWeaponId;
			udata.MainWeaponId = command.EquipmentIdInfo.MainWeaponEquipmentId;
			udata.ShieldEquipIndex = command.EquipmentInfo.ShieldId;
			udata.ShieldEquipId = command.EquipmentIdInfo.ShieldEquipmentId;

			// Keeps the source list order. The entry at index i becomes slot i+1 when
			// UnPackSerializeFieldUserCharaData reads it back.
			udata.SubWeaponIndexList = new List<ulong>();
			command.EquipmentInfo.SubWeaponInfoList.ForEach(info => udata.SubWeaponIndexList.Add(info.UserEquipmentId));

			udata.AuxiliaryEquipmentIndexList = new List<ulong>();
			command.EquipmentInfo.AuxiliaryEquipmentInfoList.ForEach(info => udata.AuxiliaryEquipmentIndexList.Add(info.UserEquipmentId));

			// ジョブ
			udata.JobId = command.MainJob.JobId;
			// JobExpTotal is read through .Value, and the unpack side writes it back the same way.
			udata.JobExpTotal = command.MainJob.JobExpTotal.Value;
			udata.JobExp = command.MainJob.JobExp;
			// -1 marks "no sub job". The unpack side sets a sub job only when sJobId is above 0,
			// so these values always skip that branch.
			udata.sJobId = -1;
			udata.sJobExpTotal = -1;
			udata.sJobExp = -1;

			// 所属
			udata.user_group_id = user_info.Party.user_group_id;
			udata.user_group_name = user_info.Party.name;
			udata.user_group_authority_level = user_info.Party.authority_level;
			udata.user_guild_id = user_info.Guild.user_group_id;
			udata.user_guild_name = user_info.Guild.name;
			udata.user_guild_authority_level = user_info.Guild.authority_level;
			udata.user_guild_rank = user_info.Guild.rank;
			udata.user_guild_ranking = user_info.Guild.ranking;

			udata.btl_param = new CpBattleCharaParameter();

			return ClassToPack<UserCharaData>(udata);
		}

		/// <summary>
		/// Rebuilds a CpCharaSaveFormatForPhoton from bytes made by
		/// PackSerializeFieldUserCharaData. The packed battle parameters are returned separately
		/// through btl_param.
		/// </summary>
		public static CpCharaSaveFormatForPhoton UnPackSerializeFieldUserCharaData(byte[] inbytes, out CpBattleCharaParameter btl_param)
		{
			var udata = ClassToUnPack<UserCharaData>(inbytes);

			// The name is passed to the constructor and then also assigned to Name.
			var data = new CpCharaSaveFormatForPhoton(udata.name);
			data.Name = udata.name;
			data.UserId = udata.user_id;

			// 外見
			data.AvatarInfo.Tribe = udata.tribe;
			data.AvatarInfo.Gender = udata.Gender;
			data.AvatarInfo.HairType = udata.HairType;
			data.AvatarInfo.EyeType = udata.EyeType;
			data.AvatarInfo.SurfacePalette = udata.SurfacePalette;
			data.AvatarInfo.HairPalette = udata.HairPalette;
			data.AvatarInfo.EyePalette = udata.EyePalette;

			// 装備
			data.EquipmentIdInfo.HeadEquipmentId = udata.HeadEquipId;
			data.EquipmentIdInfo.ArmorEquipmentId = udata.ArmorEquipId;
			data.EquipmentIdInfo.GauntletEquipmentId = udata.GauntletEquipId;
			data.EquipmentIdInfo.BootsEquipmentId = udata.BootsEquipId;
			data.EquipmentInfo.MainWeaponId = udata.MainWeaponIndex;
			data.EquipmentIdInfo.MainWeaponEquipmentId = udata.MainWeaponId;
			data.EquipmentInfo.ShieldId = udata.ShieldEquipIndex;
			data.EquipmentIdInfo.ShieldEquipmentId = udata.ShieldEquipId;

			// Slots are 1-based. For example, a list [a, b] gives SetSubWeapon(1, a) and then
			// SetSubWeapon(2, b), and an empty list sets nothing.
			for (int slot = 1; slot <= udata.SubWeaponIndexList.Count; slot++)
			{
				data.EquipmentInfo.SetSubWeapon(slot, udata.SubWeaponIndexList[slot - 1]);
			}

			// The null check sits in the loop condition, so a missing auxiliary list just leaves
			// no auxiliary slots.
			for (int slot = 1; udata.AuxiliaryEquipmentIndexList != null && slot <= udata.AuxiliaryEquipmentIndexList.Count; slot++)
			{
				data.EquipmentInfo.SetAuxiliaryEquipment(slot, udata.AuxiliaryEquipmentIndexList[slot - 1]);
			}

			// ジョブ
			data.MainJobId.Subscribe(job_id =>
			{
				data.MainJob.JobExpTotal.Value = udata.JobExpTotal;
				data.MainJob.SetAvailable(true);
			});
			// The subscription above is registered before Value is assigned, so its handler sees
			// the assignment of udata.JobId. The handler copies JobExpTotal into the main job and
			// marks it available.
			data.MainJobId.Value = udata.JobId;

			data.SubJobId.Subscribe(job_id =>
			{
				data.SubJob.JobExpTotal.Value = udata.JobExpTotal;
				data.SubJob.SetAvailable(true);
			});
			// A sub job ID of 0 or less, including the -1 that the pack side always writes, leaves
			// SubJobId unassigned.
			if (udata.sJobId > 0)
			{
				data.SubJobId.Value = udata.sJobId;
			}

			// 所属
			data.Party.user_group_id = udata.user_group_id;
			data.Party.name = udata.user_group_name;
			data.Party.authority_level = udata.user_group_authority_level;
			data.Guild.user_group_id = udata.user_guild_id;
			data.Guild.name = udata.user_guild_name;
			data.Guild.authority_level = udata.user_guild_authority_level;
			data.Guild.rank = udata.user_guild_rank;
			data.Guild.ranking = udata.user_guild_ranking;

			// For data made by PackSerializeFieldUserCharaData, this is the default
			// CpBattleCharaParameter that method created.
			btl_param = udata.btl_param;

			return data;
		}

		/// <summary>
		/// Id carries the typeid passed to OpBattleCommand. Command is the caller's
		/// already-serialized command bytes.
		/// </summary>
		public class CpBattleCommandRequest
		{
			public int Id;
			public int SpawnId;
			public byte[] Command;
		}

		/// <summary>
		/// Shape for a command echoed back under BattleCommand. CommandId and PlayerId say whose
		/// command it is.
		/// </summary>
		public class CpBattleCommandResponse
		{
			public int PlayerId;
			public int CommandId;
			public byte[] Command;
		}

		/// <summary>
		/// Filled by OpReadyBattle. WaveIndex selects the wave within the spawn.
		/// </summary>
		public class CpReadyBattleRequest
		{
			public int SpawnId;
			public long UserId;
			public int WaveIndex;
		}

		/// <summary>
		/// The IsReady flag reports whether the required player count was reached.
		/// </summary>
		public class CpReadyBattleResponse
		{
			public long PlayerId;
			//ゲームの開始に必要なユーザー数をクリアしたか
			public bool IsReady;
		}

		/// <summary>
		/// Shape for a leave notice naming the spawn and the player who left.
		/// </summary>
		public class CpLeavePlayerBattleSessionResponse
		{
			public int SpawnID;
			public long PlayerID;

		}

		/// <summary>
		/// No helper in this class sends it. It holds the ID of one player whose battle load
		/// finished.
		/// </summary>
		public class CpLoadCompleteBattlePlayerRequest
		{
			public long LoadedPlayerId;
		};

		/// <summary>
		/// Both fields start at -1, and both OpRequestBattleParam and OpBattleSessionLog overwrite
		/// them before sending.
		/// </summary>
		public class CpRequestBattleParamRequest
		{
			public int battle_id_ = -1;
			public long request_character_ = -1;
		}

		/// <summary>
		/// Sent by OpStartEnemyStatus. It carries only the spawn ID.
		/// </summary>
		public class CpStartEnemyStateRequset
		{
			public int SpawnId;
		}

		public class CpStartEnemyStateResponse
		{
			public bool Success;
			/// <summary>
			/// Created empty with each instance. Keys are long IDs, and values are int states.
			/// </summary>
			public Dictionary<long, int> StateList = new Dictionary<long, int>();
		}

		public class CpRequestUserSetUpData
		{
			/// <summary>
			/// Filled by OpBattleUserSetUpData.
			/// </summary>
			public int SpawnId;
			public long UserId;   
		}

		public class CpResponseUserSetUpData
		{
			/// <summary>
			/// Reply shape for a RequestUserSetUpData request, echoing the spawn and user IDs.
			/// </summary>
			public int SpawnId;
			public long UserId;
			// ■ResourceBarData
			// ・ HP
			public long Hp;

			// ■各ステータスと装備一式の合計値
			public long TotalPower;
			/// <summary>
			/// The main weapon kind and Photon ID come alongside Hp and TotalPower.
			/// </summary>
			public int MainWeaponKind;
			public int PhotonID;

			/// <summary>
			/// The list of ability command IDs for the user. Nothing here sets a default, so it may
			/// be null if absent from the payload.
			/// </summary>
			public int[] ability_command_id_list_;
		}

		public class CpRequestWaveReady
		{
			/// <summary>
			/// Filled by OpWaveBattleStartReady.
			/// </summary>
			public int SpawnId;
			public long UserId;   
		}

		/// <summary>
		/// With no access modifier, this nested class is private to CpPhotonServerRequest. Only the
		/// two character conversion methods here build or read it.
		/// </summary>
		class UserCharaData
		{
			// キャラクター名
			public string name;

			//ユーザーID
			public long user_id;

			//TP
			public double TotalTp;
			
			// 種族
			public int tribe;

			// 性別
			public int Gender;

			// 髪形
			public int HairType;

			// 目種別
			public int EyeType;

			// 肌カラー
			public int SurfacePalette;

			// 髪カラー
			public int HairPalette;

			// 瞳カラー
			public int EyePalette;

			// 装備品ID情報にたいするmasterdataの対応ID
			public int HeadEquipId;
			/// <summary>
			/// Equipment master IDs for each part, copied from EquipmentIdInfo.
			/// </summary>
			public int ArmorEquipId;
			public int GauntletEquipId;
			public int BootsEquipId;
			/// <summary>
			/// The ulong index fields hold user equipment IDs from EquipmentInfo. The int Id fields
			/// hold master equipment IDs.
			/// </summary>
			public ulong   MainWeaponIndex;
			public int MainWeaponId;
			public ulong   ShieldEquipIndex;
			public int ShieldEquipId;
			/// <summary>
			/// Ordered lists of user equipment IDs. Position i maps to slot i+1 on unpack.
			/// </summary>
			public List<ulong> SubWeaponIndexList;
			public List<ulong> AuxiliaryEquipmentIndexList;
			
			// メインジョブ関連情報
			public int JobId;
			/// <summary>
			/// Written from MainJob.JobExpTotal.Value when packing.
			/// </summary>
			public int JobExpTotal;
			public int JobExp;

			// サブジョブ関連情報
			public int sJobId;
			/// <summary>
			/// Always -1 from the pack side, marking no sub job.
			/// </summary>
			public int sJobExpTotal;
			public int sJobExp;


			/// <summary>
			/// Party data goes into user_group_*, and guild data into user_guild_*. Both are copied
			/// field by field in each direction.
			/// </summary>
			public int user_group_id;
			public string user_group_name;
			public int user_group_authority_level;
			public int user_guild_id;
			public string user_guild_name;
			public int user_guild_authority_level;
			public int user_guild_rank;
			public int user_guild_ranking;

			/// <summary>
			/// Always a fresh default object when built by PackSerializeFieldUserCharaData.
			/// </summary>
			public CpBattleCharaParameter btl_param;
		}

		public class CpMovePlayerRequest
		{
			/// <summary>
			/// Starts at Vector2.zero, but OpMovePlayer always overwrites it.
			/// </summary>
			public Vector2 GoalPosition = Vector2.zero;
		}

		public class CpMovePlayerResponse
		{
			public int PlayerNumber;
			/// <summary>
			/// The field name is spelled GoalPositiion. A reader must use that exact name.
			/// </summary>
			public Vector2 GoalPositiion = Vector2.zero;
		}

		public class CpInitFieldRequest
		{
			/// <summary>
			/// Filled by OpInitField. FaithMode and IsResume hold 0 or 1.
			/// </summary>
			public int FieldId;
			public Vector2 InitPosition;
			/// <summary>
			/// OpInitField never assigns this field, so it is sent as 0, which matches neither
			/// QuestType value (1 or 2).
			/// </summary>
			public int QuestType;
			public string VenusApiSessionKey;
			/// <summary>
			/// Filled with the finder ID clamped to 0 or more.
			/// </summary>
			public int UserFinderID;
			public int FaithMode;
			public long UserId;
			public int ProgressId;
			public int DungeonId;
			public string ServerName;
			public string LobbyName;
			public string RoomName;
			public int IsResume;

			/// <summary>
			/// Raid fields taken from BattleSceneInfo.RaidData and RaidInfo.
			/// </summary>
			public int raidId;
			public int raidDetailId;
			public int recruitmentType;
			public long ArriavalUserId;
			public int userRaidBossConditionId;
		}

		public class CpInitFieldResponse
		{
			// リクエストが正常に処理できたか
			public bool Result = true;

			// 初期配置座標
			public Vector2 Position;

			// 一覧
			public CpQuestWinning[] WinningList;

			// 制限時間の初期値、ない場合は-1を送る
			public long LeftTime = -1;

			// 残機の初期値、ない場合は-1を送る
			public int LeftLose = -1;

			// クエスト簡易状態ID、ない場合は-1を送る
			public int QuestStatusID = -1;

			// 使用する仲間チャットルームのID、ない場合はnullを送る
			public string ChatRoomId = string.Empty;

			/// <summary>
			/// Names the event score types for this field. The array is not created by default.
			/// </summary>
			public EventScoreTypeList[] EventScoreTypeList;
		}

		// クエスト勝利セリフ用データ
		public class CpQuestWinning
		{
			// 種別、なければ-1を送る
			public int Type = -1;

			// 種別に対応したマスターが存在した場合、そのマスターIDを送る
			public int TargetId = -1;

			// 数値、なければ-1を送る
			public int Num = -1;

			// 出現させる数、なければ-1を送る
			public int Count = -1;
		}

		public class CpJoinBattleSessionRequest
		{
			/// <summary>
			/// SpawnId and JoinType as given to OpJoinBattleSession.
			/// </summary>
			public int SpawnId;
			public int JoinType;
		}

		/// <summary>
		/// Gives names to the int JoinType. Contact is 0 and Resume is 1.
		/// </summary>
		public enum BattleSessionJoinType
		{
			Contact = 0,
			Resume = 1,
		}

		public class BattleSessionResponseWaveInfo
		{
			/// <summary>
			/// Wave position within a session, such as WaveIdx of WaveMax, plus a sync flag.
			/// </summary>
			public int WaveIdx;
			public int WaveMax;
			public bool IsSync;
		}


		public class CpJoinBattleSessionResponse
		{
			// リクエストが正常に処理できたか
			public bool Result = true;

			// 戦闘に参加したユーザー一覧
			public PlayerList[] PlayerList;

			//私がすでに 戦闘にエンカウントして訪問したことのあるアクターリスト
			//レジューム後最初に受けるのはこっち。
			public long[] VisitedActorList;

			// Spawn ID
			public int SpawnId;

			/// <summary>
			/// The encounter ID sits alongside SpawnId in the join reply.
			/// </summary>
			public int EncountId;

			/// <summary>
			/// Wave details for the joined session. It stays null unless the payload supplies it.
			/// </summary>
			public BattleSessionResponseWaveInfo WaveInfo;
		}

		// 戦闘に参加したユーザー一覧
		public class PlayerList
		{
			// プレイヤーID
			public long UserId;

			// 敵の場合エンカウントした対象のID
			//VenusクエストとかだとReleaseIDになるので、
			//なんか別の参照テーブルがないとつらいの だよね。。
			public int FaithId;

			// プレイヤーか、敵の情報
			public int PlayerType;

			/// <summary>
			/// The player_type argument fills PlayerType and faith fills FaithId. Note that the argument
			/// order differs from the field order.
			/// </summary>
			public PlayerList(long uid, int player_type , int faith)
			{
				// Maps the arguments by name, not by position. PlayerType is set before FaithId.
				UserId = uid;
				PlayerType = player_type;
				FaithId = faith;
			}

			/// <summary>
			/// Leaves FaithId at its default of 0 as well, so all three fields start at 0.
			/// </summary>
			public PlayerList()
			{
				UserId = 0;
				PlayerType = 0;
			}
		}

		/// <summary>
		/// User is 0, UserFaith 1, GuestFaith 2 and Monster 3. PlayerList.PlayerType stores these
		/// as a plain int.
		/// </summary>
		public enum PlayerType
		{
			User,
			UserFaith,
			GuestFaith,
			Monster,
		}

		public enum QuestType
		{
			/// <summary>
			/// Starts at 1, so an unset int field of 0 matches no member.
			/// </summary>
			Field = 1,
			Adventure = 2,
		}

		public class CpLeaveBattleSessionRequest
		{
			/// <summary>
			/// The payload for OpLeavePlayerBattleSession.
			/// </summary>
			public int SpawnId;
		}

		public class CpFinishBattleSessionRequest
		{
			/// <summary>
			/// The payload for OpFinishBattleSession.
			/// </summary>
			public int SpawnId;
		}


		public class CpStartBattleSessionResponse
		{
			/// <summary>
			/// Names the player and the spawn whose battle session started.
			/// </summary>
			public long PlayerId;
			public int SpawnId;
		}


		public class CpUpdateSymbolResponse
		{
			/// <summary>
			/// SpawnId and GroupId identify the symbol and its group.
			/// </summary>
			public int SpawnId;
			public int GroupId;

			// 自分を含む、一緒に戦闘に参加したメンバーの IDリスト
			public long[] PlayerList;

			//私が既に戦闘にエンカウントして訪問したことのあるアクターリスト
			//値が入力されるのはレジューム後最初の
			public long[] VisitedActorList;

			/// <summary>
			/// A byte-backed enum, so the session state needs one byte.
			/// </summary>
			public CpBattleSessionState State;

			//追いかける対象のモンスターID
			public long ChaseTargetID;

			/// <summary>
			/// Elapsed time of the current chase, alongside ChaseTargetID.
			/// </summary>
			public int ChaseElapsedTime;


			// 追いかけるかどうかは移動先ポイント　=　追いかける対象になっている。
			public Vector2 GoalPosition = Vector2.zero;
		}

		/// <summary>
		/// Underlying values run from Idling as 0 to ChaseEnd as 6, in declaration order.
		/// </summary>
		public enum CpBattleSessionState : byte
		{
			// どの戦闘セッションにも参加してない
			Idling,

			// 戦闘シーンのバトル中
			Battle,

			// 10人そろっているが、戦闘開始にならない
			Full,

			// 戦闘開始に全員がならず、追い出されたので、フィールドに戻った状態
			// 以降の返答は idling と同じ
			Reset,

			// 戦闘終了と認識している。待機状態へ・・・ただし直近の戦闘と同じパーティで
			// 戦闘を再開しようとする場合に利用する。
			Respawn,

			// クエストの追跡チェイス開始要求状態
			Chase,

			//クエストの追跡チェイスストップ要求状態
			ChaseEnd,

		}


		// 共通情報用
		public class CpPhotonKeyValue
		{
			/// <summary>
			/// An int key paired with opaque bytes, the unit of DataList in the room data classes.
			/// </summary>
			public int Key;
			public byte[] Value;
		}

		// ルーム情報用
		public class CpUpdateRoomDataRequest
		{
			/// <summary>
			/// Not created by default, so the list is null until assigned.
			/// </summary>
			public List<CpPhotonKeyValue> DataList;
		}

		// ルーム情報用
		public class CpUpdateRoomDataResponse
		{
			/// <summary>
			/// Not created by default either.
			/// </summary>
			public List<CpPhotonKeyValue> DataList;
		}

		// フィールドの初期化直後に送信される 
		public class CpInitPlayerPositionResponse
		{
			/// <summary>
			/// Parallel arrays: index i of PlayerIdList, XList and YList together describe one
			/// player's position.
			/// </summary>
			public int[] PlayerIdList;
			public float[] XList;
			public float[] YList;
		}

		public class CpCompareLodingListRequest
		{
			/// <summary>
			/// Filled by OpCompareLoadingListRequest. IDList is the caller's visitor array as
			/// given.
			/// </summary>
			public int SpawnId;
			public long[] IDList;
		}
		public class CpCompareLodingListResponse
		{
			/// <summary>
			/// The reply returns the spawn ID with a SubList of long IDs.
			/// </summary>
			public int SpawnId;
			public long[] SubList;

		}

		/// <summary>
		/// ErrorMessage starts as an empty string, not null.
		/// </summary>
		public class CpServerErrorResponse //						： CMD：ERR		（汎用エラー）
		{
			// エラー内容のメッセージ：任意の文字列
			public string ErrorMessage = string.Empty;
		}

		public class CpQuestResultResponse//						： CMD：QST_RST	（クエスト終了結果）
		{
			/// <summary>
			/// A quest result carries user experience, job ID and a result ID. CpQuestResultID
			/// declares the values 1 to 6.
			/// </summary>
			public int UserExp;
			public int JobID;

			public int QuestResultID;

			/// <summary>
			/// Arrays of dropped items and spawn rewards. ItemInfo and SpawnRewardItemInfo use -1
			/// for absent numbers.
			/// </summary>
			public ItemInfo[] DropList;
			public int StampPressedNo;		  // スタンプを押すポイントの番号
			public int StampComplete;			// スタンプラリーが完了しているか?

			public SpawnRewardItemInfo[] SpawnRewardList;

			public int NewPopupCategoryID;
			public int Stamina;

			/// <summary>
			/// Per-event scores. EventScoreList keeps score as a string.
			/// </summary>
			public EventScoreList[] EventScoreList;
			public long followUserId; //フレンド指名ID
            //レイドクリアした時に運ばれてくるやつ
            public int arrivalRaidFlg; // どうかフラグ
			public int arrivalRaidId;
			public int arrivalRaidDetailId;
			


			/// <summary>
			/// One entry per raid in the result, each a ResultRaidList.
			/// </summary>
			public ResultRaidList[] resultRaidList;

			/// <summary>
			/// A list of followed user IDs, not created by default.
			/// </summary>
			public List<int> followedUserIdList;
		}

		public class ItemInfo    //				１アイテム分の情報
		{
			/// <summary>
			/// Most numeric fields default to -1, which marks "not applicable" for this item.
			/// </summary>
			public bool IsNew;
			public ulong UserEquipmentID;
			public int Element;
			public ulong UserAbilityID;
			public int AbilityType;
			public ulong UserFaithID;
			public int FaithID;

			/// <summary>
			/// -1 means there is no target.
			/// </summary>
			public int AssetCategoryId = -1;  //-1:対象なし
			public int Num = -1;
			public int AssetId = -1;
			public int Rarity = -1;
			public int LimitBreak = -1;
			public int PlusHP = -1;
			public int PlusSTR = -1;
			public int PlusINT = -1;
			public int PlusVIT = -1;
			public int PlusMND = -1;
			public int PlusAGIRITY = -1;
			public int PlusTECHNIQUE = -1;
			public int PlusDODGE = -1;
			public int PlusCRI = -1;

			// 経験値
			public int Experience = -1;

			// 取得日順用ソート用
			public int GetRoot = -1;
		}


		public class SpawnRewardItemInfo    //				１アイテム分の情報
		{
			/// <summary>
			/// The same layout as ItemInfo, with SpawnType and OpenTiming in front and no faith
			/// fields.
			/// </summary>
			public int SpawnType;
			public int OpenTiming;
			public bool IsNew;
			public ulong UserEquipmentID;
			public int Element;
			public ulong UserAbilityID;
			public int AbilityType;

			/// <summary>
			/// -1 means there is no target, as in ItemInfo.
			/// </summary>
			public int AssetCategoryId = -1;  //-1:対象なし
			public int Num = -1;
			public int AssetId = -1;
			public int Rarity = -1;
			public int LimitBreak = -1;
			public int PlusHP = -1;
			public int PlusSTR = -1;
			public int PlusINT = -1;
			public int PlusVIT = -1;
			public int PlusMND = -1;
			public int PlusAGIRITY = -1;
			public int PlusTECHNIQUE = -1;
			public int PlusDODGE = -1;
			public int PlusCRI = -1;

			// 経験値
			public int Experience = -1;

			// 取得日順用ソート用
			public int GetRoot = -1;
		}

		public class Equipment    //			装備、特殊能力 獲得アイテムのJSON情報
		{
			/// <summary>
			/// Short field names, each explained by its trailing comment. All bonus values are
			/// ints.
			/// </summary>
			public ulong ueid; // ユーザ装備品使用ID
			public int ei; // 装備品ID(master_equipment_idと同じ)
			public int el;  // 属性 (master_element_type_idと同じ)
			public int exp;  // 実際に取得した経験値（受け渡されるRabbitサーバーの情報に基づく）
			public int lb; // 限界突破値
			public int ph; // 上昇値HP
			public int ps; // 上昇値力
			public int pi; // 上昇値魔力
			public int pv; // 　上昇値頑丈さ
			public int pm; // 　上昇値すばやさ
			public int pa; // 　上昇値賢さ
			public int pt; // 　上昇値技
			public int pd; // 　上昇値回避力
			public int pc; // 　上昇値会心率
			/// <summary>
			/// gr is the zero-based order of acquisition.
			/// </summary>
			public int gr; // 　取得順番 = 0-idx
			public int is_new; //ポップアップ用
		}

		public class SpawnReward       //　獲得アイテム一覧のJSON情報
		{
			/// <summary>
			/// Short-named reward fields. It adds ts and uaid for skills and books, and is_new here
			/// is a bool, not an int.
			/// </summary>
			public int acid; // 報酬アイテム・資産種別ID
			public int num;  // num
			public int aid;  // 報酬アイテムid
			public int ei;    // 装備品ID(master_equipment_idと同じ)
			public ulong ueid;    // ユーザ装備品使用ID
			public int exp;    // 獲得経験値
			public int el;    // 属性 (master_element_type_idと同じ)
			public int lb;    //　限界突破値
			public int ph;    //　上昇値HP
			public int ps;    //　上昇値力
			public int pi;    //　上昇値魔力
			public int pv;    //　上昇値頑丈さ
			public int pm;    //　上昇値すばやさ
			public int pa;    //　上昇値賢さ
			public int pt;    //　上昇値技
			public int pd;    //　上昇値回避力
			public int pc;    //　上昇値会心率
			public int gr;    //　取得順番 = 0-idx
			public bool is_new; //ポップアップ用
			//スキルの情報
			public int ts;    //取得順 
			public ulong uaid; // 書棚アビリティの利用ID
		}

		public class ItemData       //　報酬アイテム一覧の情報
		{
			/// <summary>
			/// A minimal reward entry: kind, quantity, item, and an element ID for equipment.
			/// </summary>
			public int acid; // 　種別
			public int num;	// 　数量
			public int aid;	//　報酬アイテム
			//以下ECの為装備品考慮
			public int el;  // 　属性ID
		}

		//******************************************************************
		// イベント用の紐付けボーナス
		//******************************************************************
		public class EventScoreTypeList
		{
			/// <summary>
			/// Maps an event score type number to its display name.
			/// </summary>
			public int eventScoreType;
			public string name;
		}


		public class EventScoreList
		{
			/// <summary>
			/// score is a string, so large totals reach the client as text and need parsing before
			/// any arithmetic.
			/// </summary>
			public int eventScoreType;
			public string eventName;
			public string score; //Integer型は4バイト符号付整数。Sting型にしておかないと、
			public int rewardFlg;
			public string nextRewardName;
			public string eventTypeName;
			public string rewardName;
			public ItemData[] rewardList;
			public ItemData[] nextRewardList;
		}

		//******************************************************************
		// レイド用
		//******************************************************************

		public class ResultRaidList   // 						： CMD：ALL_EXP
		{
			/// <summary>
			/// Pairs with raidDetailId to identify the raid.
			/// </summary>
			public int raidId;//
			/// <summary>
			/// The semicolon ending this field sits on the following line.
			/// </summary>
			public int raidDetailId//レイドのディテールID
			;

			/// <summary>
			/// lastHp holds the remaining HP when the raid fails. bossConditionType uses 0, 1 and 2
			/// as listed.
			/// </summary>
			public long lastHp;//討伐失敗時に残りHPが入る
			public int bossConditionType; //0:未定義, 1.倒して成功, 2.制限時間で成功
            //レイド終了後でなくても引数で渡される値は消してよい
            public long arrivalUserId; //途中参加に成功したときのみ入る フォロワーユーザーID
			//このレイド挑戦でトドメを刺したPlayerのUserID
			public string arrivalUserName = string.Empty;

            /// <summary>
            /// The players who landed the finishing blow, each with ID, nickname and job.
            /// </summary>
            public ResultRaidListUserData[] finishUserList;

			//レイド終了後でなくても引数で渡される値は消してよい
            public long mvpUserDamage; //MVPユーザーのダメージ

            /// <summary>
            /// The MVP users, with mvpUserDamage above giving their damage.
            /// </summary>
            public ResultRaidListUserData[] mvpUserList; //MVPユーザーのリスト

			/// <summary>
			/// The local player's own damage in this raid.
			/// </summary>
			public long ownDamage; //自身のダメージ

			/// <summary>
			/// The guild member count, enemy character to display, and elapsed seconds follow.
			/// </summary>
			public int guildMemberCnt; //ギルドメンバーの数

			public int enemyCharacterId; //表示する敵キャラクターID 

			public long elapsedTime; //経過秒数
		}

		public class ResultRaidListUserData
		{
			/// <summary>
			/// One user entry for the raid finish and MVP lists.
			/// </summary>
			public long userId;
			public string nickname;
			public int jobId;
		}


		/// <summary>
		/// The payload for OpQuestRetire, holding only the user ID.
		/// </summary>
		public class CpQuestRetireRequest//						： CMD：QST_RTR	（クエストのリタイア）
		{
			// プレイヤーのユーザーID
			public long UserId;
		}

		/// <summary>
		/// Only a container for two enums. CpVenusErrorReponse stores both as plain ints, in
		/// Command and Type.
		/// </summary>
		public class CpVenusErrorReponseEnum //				：CMD：ERR_VNS	（Venus通信失敗）
		{
			// エラー箇所・・・失敗したAPIに対応した定数を送る
			public enum CommandType
			{
				/// <summary>
				/// API identifiers numbered from 101, with gaps before 110 and 111.
				/// </summary>
				QuestStart = 101,	// クエストスタートAPI
				QuestFinish = 102,	// クエストフィニッシュAPI

				BattleStart = 103,	// 戦闘開始API
				BattleFinish = 104,	// 戦闘終了API

				UserInit = 110,		// ユーザー初期化API

				GetBattleParam = 111, // 戦闘用パラメータ取得API
			}

			// エラー操作制御内容・・・操作制御がある場合は次回からのクエスト参加処理に対応した定数を送る
			public enum ErrorType
			{
				/// <summary>
				/// Invalid is 0, BackToQuest 1 and BackToTitle 2.
				/// </summary>
				Invalid,

				// 通常のクエスト参加処理に戻る
				BackToQuest,

				// クエスト参加処理に戻らず、エラー終了となります。
				// その際、【おすすめ】ページに表示件数変更の挙動になります。
				// クエストブック（NOT_RULES）のレベル、TP達成者数を取得し直す必要があります。
				BackToTitle,
			}
		}

		public class CpVenusErrorReponse //						： CMD：ERR_VNS	（Venus通信失敗）
		{
			// エラー操作制御内容・・・操作制御がある場合は次回からのクエスト参加処理に対応した定数を送る
			public int Type;

			// エラーコード
			public int Code = -1;

			// エラーメッセージ
			public string Message = string.Empty;

			// コマンド・・・失敗したAPIに対応した定数を送る
			public int Command = -1;
		}

		/// <summary>
		/// TalkTargetId starts at -1 and is set by OpQuestTalkEvent.
		/// </summary>
		public class CpQuestTalkRequest//クエスト会話イベント用
		{
			// 注：バトルシンボルが投げる情報
			public int TalkTargetId = -1;
		}

		public class CpUpdateTPResponse
		{
			// 最大値
			public int Max;

			// 現在の値
			public int Current;
		}

		//********************************************************************
		//	以下新クエスト画面追加分
		//********************************************************************

		//************************************
		// 新追加分：CMD：SYN_QPG（ゴール数最新化）
		//************************************

		public class QuestProgress
		{
			/// <summary>
			/// Id, Count and Num together describe one target: its ID, the goal count and the count
			/// reached.
			/// </summary>
			public class TargetList
			{
				public int Id;			// インアイテムＩＤ（アイテムの紐づき先://ターゲットの種別アイテムなら紐付け先ID）
				public int Count;			// 目標数
				public int Num;			// ゴール数

			}
			public class SendData
			{
				/// <summary>
				/// One TargetList per target type.
				/// </summary>
				public TargetList[] Progress;	   // 紐付け先種別毎のゴール数を送る
			}
		}

		public class CpRequestQuestResult
		{
			//ユーザーID
			public long UserId;
		}


		/// <summary>
		/// Lookup text for the Venus error codes listed in Code. The readonly field stops
		/// reassignment of Message, but the dictionary it holds can still be changed.
		/// </summary>
		public class CpVenusError
		{
			// 今回実装対象とするエラーコード
			public enum Code
			{
				/// <summary>
				/// Only these six codes have entries in Message.
				/// </summary>
				QUEST_HAS_NOT_BEEN_RELEASED	= 901,
				EVENT_QUEST_HAS_NOT_BEEN_HELD = 904,
				DOES_NOT_MEET_QUEST_CHALLENGE_CONDITIONS = 905,
				RAID_ERROR_NOT_ENTRY					= 3000,
				RAID_ERROR_DEATH						= 3001,
				RAID_ERROR_TIMEUP						= 3002,
			}

			// 領域確保のみ　書き換えれるようにしたくないので　addは下に書く
			public static readonly Dictionary<int, string> Message;
			/// <summary>
			/// A separate message for codes that have no entry in Message.
			/// </summary>
			public static readonly string OtherMessage = "通信エラーです\n通信環境の良い所で再度お試しください";

			// Message の初期化 staticコンストラクタ
			static CpVenusError()
			{
				// Runs once before the first use of CpVenusError, so Message is filled before any
				// lookup. The keys are the Code values cast to int, and the three raid codes share
				// one text.
				CpPhotonServerRequest.CpVenusError.Message = new Dictionary<int, string>
				{
					{ (int)CpVenusError.Code.QUEST_HAS_NOT_BEEN_RELEASED		, "現在参加できません\n開放されていないクエストです" },

					{ (int)CpVenusError.Code.EVENT_QUEST_HAS_NOT_BEEN_HELD	, "参加できませんでした\n開催時間が終了しています" },

					{ (int)CpVenusError.Code.DOES_NOT_MEET_QUEST_CHALLENGE_CONDITIONS	, "挑戦条件を満たしていないため\nクエストに参加できませんでした" },

					// レイド用
					{ (int)CpVenusError.Code.RAID_ERROR_NOT_ENTRY				, "このクエストはすでに終了しています" },

					{ (int)CpVenusError.Code.RAID_ERROR_DEATH					, "このクエストはすでに終了しています" },

					{ (int)CpVenusError.Code.RAID_ERROR_TIMEUP					, "このクエストはすでに終了しています" },
				};
			}
		}

		public class CpBattleSystemMessage
		{
			// メッセージID
			public int MessageID = -1;
		}


		public enum CpQuestResultID
		{
			/// <summary>
			/// Quest result kinds numbered 1 to 6. No member has the value 0.
			/// </summary>
			Clear = 1,
			Retire = 2,
			Disconnect = 3,
			BattleFailed = 4,
			TimeOver = 5,
			ConditionsNotMet = 6,
		}

		public class CpStartChaseResponse
		{
			/// <summary>
			/// Sent by OpStartChaseRequest, with PlayerId taken from its target_id.
			/// </summary>
			public int SpawnId;
			public int PlayerId;
		}
		public class CpEndChaseResponse
		{
			/// <summary>
			/// Sent by OpEndChaseRequest with the same mapping.
			/// </summary>
			public int SpawnId;
			public int PlayerId;
		}
		
		public class SpawnGimmick
		{
			/// <summary>
			/// A spawned gimmick described by point, type, open timing and rarity, together with
			/// its user special spawn ID.
			/// </summary>
			public int spawn_point;
			public int spawn_type;
			public int open_timing;
			public int rarity;
			public int user_special_spawn_id;
		}

		public class CpHitGimmickParam
		{
			/// <summary>
			/// The only field OpHitGimmickRequest sends.
			/// </summary>
			public int user_special_spawn_id;
		}

		public class CpHitGimmickResponse
		{
			/// <summary>
			/// A single reward in the SpawnReward short-field form.
			/// </summary>
			public SpawnReward reward;
		}

		/// <summary>
		/// 将官様固有のIDを投げてサーバーから結果をもらう
		/// </summary>
		public class CpUserFinderID
		{
			/// <summary>
			/// The user's ID and session key from game_main.UserInfo, sent with the finder ID.
			/// session_key starts as an empty string.
			/// </summary>
			public long venus_user_id;
			public int user_finder_id;
			public string session_key = string.Empty; 
		}

		public class CpStatusSyncResponse
		{
			/// <summary>
			/// A single int naming which kind of status sync is meant.
			/// </summary>
			public int sync_type;
		}

		public class TalkEventResponse   //						 CMD：EVN_TLK   //会話イベント
		{
			/// <summary>
			/// One entry per speaker when a talk event has several.
			/// </summary>
			public TalkData[] TalkList; // データが複数件（複数人の会話イベントがある場合がある） Talkデータは特に
			public class TalkData
			{
				public ulong user_faith_id;
				public int talk_text_key;
			}
		}

		public class FaithExp		// 仲間経験値
		{
			/// <summary>
			/// Ids are ulong user faith IDs. levelUp counts level gains, and caluclateExp is the
			/// experience gained.
			/// </summary>
			public ulong id;		// 仲間固有ユーザーID
			public int levelUp;	// レベルアップ回数　(次LVとの差でないといけない）
			public long caluclateExp; // 獲得経験値
		}

		//戦闘開始
		public class CpStartBattleResponse
		{
			/// <summary>
			/// Player ID and stamina at battle start.
			/// </summary>
			public int PlayerId;
			public int Stamina;
		}
	
		public class RaidBossHpSync
		{
			/// <summary>
			/// A raid boss's character ID with its remaining HP, both longs.
			/// </summary>
			public long EnemyCharacterId;
			public long LeftHp;
		}
	}
}
