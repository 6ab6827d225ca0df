/*
 * Decodes field-scene Photon events and passes most of them on as EventCode objects through a
 * UniRx Subject. Issue delivers straight to subscribers when the Subject has observers; otherwise
 * it queues the event in event_queue_, exposed as EvcentQueue, so events raised before anyone
 * subscribes are kept. Nothing arrives until RegisterEvent hooks OnEvent up to
 * PhotonNetwork.OnEventCall, and OnDestroy unhooks it. A few cases act directly: Init sets
 * is_active_ and calls OnInitField, QuestResult publishes and also calls OnQuestResult,
 * StatusSyncResponse sets IsStatusSync, and GroupDataSync writes guild and party data into
 * CpGameMain's UserInfo.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UniRx;

namespace SELLEVIK.Chopin
{
	// フィールドでのイベント
	public class CpFieldPunEvents : MonoBehaviour
	{
		//詳細情報
		public class EventCode
		{
			/// <summary>
			/// Pairs the Photon event code with its decoded payload. content_ is typed object, so
			/// subscribers cast it according to event_code_; for example, StartBattleSession
			/// carries a CpStartBattleSessionResponse and LeaveBattleSession an Int64.
			/// </summary>
			public byte event_code_;
			public object content_;

			public EventCode (byte eventcode, object content)
			{
				event_code_ = eventcode;
				content_ = content;
			}
		};



		/// <summary>
		/// Cleared by Initialize, overwritten with response.Result by each Init event, and also
		/// writable through IsActive.
		/// </summary>
		bool				is_active_;
		System.Action<CpPhotonServerRequest.CpInitFieldResponse> on_init_field;
        System.Action<CpPhotonServerRequest.CpQuestResultResponse> on_quest_result;

        /// <summary>
        /// OnNext delivers synchronously, so subscriber code runs inside OnEvent while Photon is
        /// dispatching.
        /// </summary>
        private UniRx.Subject<CpFieldPunEvents.EventCode> subject = new UniRx.Subject<CpFieldPunEvents.EventCode>();
		public UniRx.Subject<EventCode> Subject { get { return this.subject; } }

		/// <summary>
		/// Holds events issued while Subject had no observers. This class only enqueues, so
		/// draining or replaying them falls to whoever reads EvcentQueue.
		/// </summary>
		private Queue<CpFieldPunEvents.EventCode> event_queue_   = new Queue<CpFieldPunEvents.EventCode>();
		public  System.Collections.Generic.Queue<CpFieldPunEvents.EventCode> EvcentQueue
		{
			get {return event_queue_;}
		}

		public class BattleSession
		{
			public byte		Id;
			public byte		Flag;
			public Vector2	Position = Vector2.zero;
		};
        
		//グループ情報
		public class SendGroupData
		{
			/// <summary>
			/// Shape unpacked for GroupDataSync; only the first entry of each list is read.
			/// </summary>
			public List<GuildList> guild_list;
			public List<PartyList> party_list;
		}

		public class GuildList
		{
			public int			user_group_id;
			public int			authority_level;
			public string		name;
            public int            rank;
            public int            ranking;
        }

		public class PartyList
		{
			public int			user_group_id;
			public int			authority_level;
			public string		name;

		}

		public bool IsActive
		{
			get { return is_active_; }
			set { is_active_ = value; }
		}
        /// <summary>
        /// Set only by StatusSyncResponse: true for any non-zero sync_type, false for zero.
        /// </summary>
        public bool IsStatusSync { get; set; }


        public System.Action<CpPhotonServerRequest.CpInitFieldResponse> OnInitField
		{
			get { return on_init_field; }
			set { on_init_field = value; }
		}

        public System.Action<CpPhotonServerRequest.CpQuestResultResponse> OnQuestResult
        {
            get { return on_quest_result; }
            set { on_quest_result = value; }
        }

		CpGameMain game_main_;
		/// <summary>
		/// Caches the first CpGameMain found in the scene. While none exists, every call searches
		/// again and returns null.
		/// </summary>
		CpGameMain GetGamemain()
		{
			if( this.game_main_ == null)
				this.game_main_ = GameObject.FindObjectOfType<CpGameMain>();
			return this.game_main_;
		}
		//---------------------------------------------------------
		public void Initialize()
		{
			//---
			is_active_       = false;

		}

		//---------------------------------------------------------
		void OnDestroy()
		{
			// Removes the handler from the static PhotonNetwork.OnEventCall so it is not invoked
			// after this component is destroyed.
			UnregisterEvent();
		}

		public void RegisterEvent()
		{
			PhotonNetwork.OnEventCall = this.OnEvent;
		}

		public void UnregisterEvent()
		{
			PhotonNetwork.OnEventCall -= this.OnEvent;
		}

		//---------------------------------------------------------
		void OnEvent( byte event_code, object content, int senderid )
		{
            // Each case unpacks content with the type its event code carries and, unless noted,
            // wraps it in an EventCode for Issue. Codes with no case are ignored.
            switch (event_code)
            {
                // エラー
                case CpPhotonServerRequest.EventCode.ServerError:
                    var error_response
                        = CpPhotonServerRequest.ClassToUnPack<CpPhotonServerRequest.CpServerErrorResponse>(content as byte[]);
                    break;

                //バトルセッション参加
                case CpPhotonServerRequest.EventCode.JoinBattleSession:
                    var request_response
                        = CpPhotonServerRequest.ClassToUnPack<CpPhotonServerRequest.CpJoinBattleSessionResponse>(content as byte[]);
                    // イベント通知
                    Issue(new EventCode(event_code, request_response));
                    break;

                //バトルセッション脱退
                case CpPhotonServerRequest.EventCode.LeaveBattleSession:
                // Leave and Finish share one payload, a single Int64, so subscribers tell them
                // apart only by event_code_.
                case CpPhotonServerRequest.EventCode.FinishBattleSession:
                    var leave_response
                        = CpPhotonServerRequest.ClassToUnPack<Int64>(content as byte[]);
                    Issue(new EventCode(event_code, leave_response));
                    break;

                //キャラコントローラ移動
                case CpPhotonServerRequest.EventCode.MovePlayer:
                    // A null payload is dropped here, before any unpacking.
                    if (content == null) return;

                    var receive = CpPhotonServerRequest.ClassToUnPack<CpPhotonServerRequest.CpMovePlayerResponse>(content as byte[]);
                    Issue(new EventCode(event_code, receive));
                    break;

                //フィールド入場
                case CpPhotonServerRequest.EventCode.Init:
                    //フィールド情報を受け取る
                    var response
                        = CpPhotonServerRequest.ClassToUnPack<CpPhotonServerRequest.CpInitFieldResponse>(content as byte[]);
                       // is_active_ follows the server's Result, so a failed Init leaves the field
                       // inactive. OnInitField is called either way, and Init is never sent
                       // through Subject.
                       is_active_ = response.Result;

                    if (this.on_init_field != null)
                    {
                        this.on_init_field(response);
                    }
                    break;

  
                //バトルセッション開始
                case CpPhotonServerRequest.EventCode.StartBattleSession:
                    var battle_response
                        = CpPhotonServerRequest.ClassToUnPack<CpPhotonServerRequest.CpStartBattleSessionResponse>(content as byte[]);
                    Issue(new EventCode(event_code, battle_response));
                    break;

                //シンボルアップデート
                case CpPhotonServerRequest.EventCode.UpdateSymbol:
                    var symbol_response = CpPhotonServerRequest.ClassToUnPack<CpPhotonServerRequest.CpUpdateSymbolResponse>(content as byte[]);
                    Issue(new EventCode(event_code, symbol_response));
                    break;

                //ギミック挙動通知
                case CpPhotonServerRequest.EventCode.AddPlayerData:
                    var action
                        = CpPhotonServerRequest.ClassToUnPack<Dictionary<int, byte[]>>(content as byte[]);
                    Issue(new EventCode(event_code, action));
                    break;

                case CpPhotonServerRequest.EventCode.InitPlayerPosition://自動的にキャラを動かす
                    // The payload is packed twice: the outer unpack yields a byte[], and
                    // ClassToUnPackMap decodes that inner buffer into the list of moves, which is
                    // issued as a single event.
                    var wait_and_move = CpPhotonServerRequest.ClassToUnPack<byte[]>(content as byte[]);
                    var wait_move_response = CpPhotonServerRequest.ClassToUnPackMap<List<CpPhotonServerRequest.CpMovePlayerResponse>>(wait_and_move);

                    Issue(new EventCode(event_code, wait_move_response));
                    break;

                //汎用イベント
                case CpPhotonServerRequest.EventCode.GenericEvent:
                    var generic
                        = CpPhotonServerRequest.ClassToUnPack<CpPhotonServerRequest.GenericEventResponse>(content as byte[]);
                    Issue(new EventCode(event_code, generic));
                    break;

                //シンボル挙動通知 test
                case CpPhotonServerRequest.EventCode.InitEnemySymbol:
                    // symbol_list

                    var symbol_data = CpPhotonServerRequest.ClassToUnPack<byte[]>(content as byte[]);
                    // Same two-step unpack as InitPlayerPosition, but each symbol is issued as its
                    // own event under the InitEnemySymbol code. An empty list issues nothing.
                    var symbol_list = CpPhotonServerRequest.ClassToUnPackMap<List<CpPhotonServerRequest.CpUpdateSymbolResponse>>(symbol_data);

                    for (int i = 0; i < symbol_list.Count; i++)
                    {
                        Issue(new EventCode(event_code, symbol_list[i]));
                    }
                    break;

                //レイド報酬
                case CpPhotonServerRequest.EventCode.QuestResult:

                    var raid_finish_info
                        = CpPhotonServerRequest.ClassToUnPack<CpPhotonServerRequest.CpQuestResultResponse>(content as byte[]);

                    // Subscribers receive the result first; OnQuestResult is then invoked with the
                    // same object.
                    Issue(new EventCode(event_code, raid_finish_info));

                    if (this.on_quest_result != null)
                    {
                        this.on_quest_result(raid_finish_info);
                    }


                    break;

                //TP更新
                case CpPhotonServerRequest.EventCode.UpdateTP:
                    var tp_response
                           = CpPhotonServerRequest.ClassToUnPack<CpPhotonServerRequest.CpUpdateTPResponse>(content as byte[]);
                    Issue(new EventCode(event_code, tp_response));
                    break;

                //ヴィーナスサーバーエラーレスポンス
                case CpPhotonServerRequest.EventCode.VenusError:
                    var venys_error_response
                        = CpPhotonServerRequest.ClassToUnPack<CpPhotonServerRequest.CpVenusErrorReponse>(content as byte[]);
                    Issue(new EventCode(event_code, venys_error_response));
                    break;

                //クエスト進捗状況通知
                case CpPhotonServerRequest.EventCode.SyncQuestProgress:
                    var quest_progress_response
                        = CpPhotonServerRequest.ClassToUnPack<CpPhotonServerRequest.QuestProgress.SendData>(content as byte[]);
                    Issue(new EventCode(event_code, quest_progress_response));
                    break;

                //ギミックスポーン通知
                case CpPhotonServerRequest.EventCode.QuestGimmick:
                    var spawn_gimmick
                        = CpPhotonServerRequest.ClassToUnPack<CpPhotonServerRequest.SpawnGimmick>(content as byte[]);
                    Issue(new EventCode(event_code, spawn_gimmick));
                    break;

                //報酬スポーン通知
                case CpPhotonServerRequest.EventCode.HitGimmickResponse:
                    var spawn_reward
                        = CpPhotonServerRequest.ClassToUnPack<CpPhotonServerRequest.SpawnReward>(content as byte[]);

                    Issue(new EventCode(event_code, spawn_reward));
                    break;

                //NULL挿入・・・
                //超大事：全員がスタンドアロン状態であることの保証
                //スタンドアロン状態はPhotonのOnPlayerConnectedが呼ばれるまでPhotonView.isMine==trueなのでこれを阻止しないと
                //ギミック等が複数生成される可能性有
                case CpPhotonServerRequest.EventCode.StatusSyncResponse:
                    var status = CpPhotonServerRequest.ClassToUnPack<CpPhotonServerRequest.CpStatusSyncResponse>(content as byte[]);
                    if (status != null)
                    {
                        // A null unpack result changes nothing and issues no event; otherwise the
                        // flag is updated before the event goes out.
                        this.IsStatusSync = (status.sync_type == 0 ? false : true);

                        Issue(new EventCode(event_code, status));
                    }
                    break;

                //接触による会話開始
                case CpPhotonServerRequest.EventCode.TalkEvent:
                    var talk = CpPhotonServerRequest.ClassToUnPack<CpPhotonServerRequest.TalkEventResponse>(content as byte[]);
                    if (talk != null)
                    {
                        Issue(new EventCode(event_code, talk));
                    }
                    break;

                //バトルセッション参加(暗号化)
                case CpPhotonServerRequest.EventCode.StartBattle:
                    var enc_battle_response
                        = CpPhotonServerRequest.ClassToUnPack<CpPhotonServerRequest.CpStartBattleResponse>(content as byte[]);
                    Issue(new EventCode(event_code, enc_battle_response));
                    break;

                //HPのステータス同期
                case CpPhotonServerRequest.EventCode.RaidBossHpSync:
                    var raidboss_hp
                        = CpPhotonServerRequest.ClassToUnPack<CpPhotonServerRequest.RaidBossHpSync>(content as byte[]);

                    Issue(new EventCode(event_code, raidboss_hp));
                    break;

                //グループに所属している全員にグループ情報通知
                case CpPhotonServerRequest.EventCode.GroupDataSync:
                    var group_data
                        = CpPhotonServerRequest.ClassToUnPack<SendGroupData>(content as byte[]);

                    // Without a CpGameMain in the scene the group data is discarded.
                    if (this.GetGamemain() == null) return;

                    // Only guild_list[0] is copied. Guilds also copy rank and ranking; PartyList
                    // has no such fields, so Party gets only id, name and authority level.
                    if (group_data.guild_list != null && group_data.guild_list.Count > 0)
                    {
                        this.GetGamemain().UserInfo.Guild.user_group_id     = group_data.guild_list[0].user_group_id;
                        this.GetGamemain().UserInfo.Guild.name              = group_data.guild_list[0].name;
                        this.GetGamemain().UserInfo.Guild.authority_level   = group_data.guild_list[0].authority_level;
                        this.GetGamemain().UserInfo.Guild.rank = group_data.guild_list[0].rank;
                        this.GetGamemain().UserInfo.Guild.ranking = group_data.guild_list[0].ranking;
                    }

                    if (group_data.party_list != null && group_data.party_list.Count > 0)
                    {
                        this.GetGamemain().UserInfo.Party.user_group_id     = group_data.party_list[0].user_group_id;
                        this.GetGamemain().UserInfo.Party.name              = group_data.party_list[0].name;
                        this.GetGamemain().UserInfo.Party.authority_level   = group_data.party_list[0].authority_level;
                    }

                    break;
            }
		}


        /// <summary>
        /// I set task. (subjectにsubの登録がない時は、１フレームぐらい待つようにした)
        /// </summary>
        /// <param name="event_code">Event code.</param>
        private void Issue( EventCode event_code )
        {
            // With no observer the event waits in event_queue_ instead of being lost. With
            // observers it is delivered at once, and the queue is not consulted.
            if( !Subject.HasObservers )
            {
                //１フレームぐらい待つ
                event_queue_.Enqueue( event_code );
            }
            else
            {
                Subject.OnNext(event_code);
            }

        }
    }
}
