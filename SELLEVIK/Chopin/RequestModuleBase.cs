/*
 * Declares the message types for a numbered client–server command protocol, grouped by feature:
 * quests, exchanges, missions, reports, battle status, equipment, the contents finder, groups,
 * abilities and faith settings. Each exchange is a request class deriving from RequestBase paired
 * with a response class deriving from ResponseBase. A request carries its parameters as public
 * fields and names its command through a static CommandID property, whose value the GetCommandID
 * override returns, so code holding only the base type can still read the number. Responses only
 * declare fields to be filled from the reply, and list and nested-object fields are created at
 * construction so they start empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Reply describing the quest the server holds for the user, together with the server, lobby
	/// and room to connect to and the keys for that connection.
	/// </summary>
	public class GetQuestInfoResponse : ResponseBase
	{
		public int quest_status_id;		//!< サーバ側が保持しているクエストの状態ID
		public int battle_status_id;
		public int progress_id;				//!< 経過ID
		public int world_area_id;			//!< ワールドエリアID
		public int world_dungeon_id;		//!< ダンジョンID
		public string server;				//!< 接続するサーバ
		public string lobby;				//!< 接続するロビー
		public string room;					//!< 接続するルーム
		public int actor;					//!< 自分の actor ID
		public string session;				//!< セッションキー
		public string keyCode;				//!< photon チャット接続用キー
		public int user_finder_id;			//!<コンテンツファインダーID
		public int faith_flg;				//!<1の場合加護中（フロントは未使用のため0運用）
		/// <summary>
		/// Both the spawn list and the raid object are created at construction, so code reading
		/// this reply sees an empty list and a default raid object, not null, when nothing fills
		/// them.
		/// </summary>
		public List<Map96_spawnList> spawnList = new List<Map96_spawnList>();	//!< バトルしているスポーン一覧
		public GetQuestInfoRaidData raidList = new GetQuestInfoRaidData();		//!< レイド情報
	}

	/// <summary>
	/// Sends only the server-held quest status ID, the same kind of value GetQuestInfoResponse
	/// carries in its field of the same name.
	/// </summary>
	public class QuestRetireRequest : RequestBase
	{
		public int quest_status_id;		//!< サーバ側が保持しているクエストの状態ID

		/// <summary>
		/// Typed as byte, so this property can only hold 0 to 255; GetCommandID widens it to int
		/// implicitly, e.g. 131 comes back as the int 131. Moving a byte-typed ID above 255 needs
		/// the property retyped to int, as FaithSetRequest's 261 already is.
		/// </summary>
		public static byte CommandID { get { return 131; } }
		/// <summary>
		/// Returns the static value, so a caller that only sees RequestBase gets the same number as
		/// one reading CommandID directly; both forms exist, so a new number goes in the property
		/// only.
		/// </summary>
		public override int GetCommandID() { return CommandID; }
	}
	/// <summary>
	/// Adds no fields to ResponseBase; this call's reply is read only through the base type's
	/// members, and the empty responses further down work the same way.
	/// </summary>
	public class QuestRetireResponse : ResponseBase
	{
	}

	public class QuestDropListRequest : RequestBase	//!< ドロップリストを要求
	{
		/// <summary>
		/// qsid holds the same kind of quest status ID that other requests here name
		/// quest_status_id, under a shorter field name.
		/// </summary>
		public int qsid;		//!<クエストステータスID
		public int getType;		//!<取得種類

		/// <summary>
		/// Unlike QuestRetireRequest, this ID is typed int, so it is not held to the 0 to 255 range
		/// of the byte-typed properties.
		/// </summary>
		public static int CommandID { get { return 132; } }
		public override int GetCommandID() { return CommandID; }
	}
	public class QuestDropListResponse : ResponseBase	//!< ドロップリストレスポンス
	{
		/// <summary>
		/// Drops and clear rewards come back in two separate lists with different element types,
		/// and each starts empty when constructed.
		/// </summary>
		public List<DropList> dropList = new List<DropList>();		//!<ドロッフアップ品一覧
		public List<SpawnRewardList> spawnRewardList = new List<SpawnRewardList>();		//!<クリア報酬一覧
	}

	public class StampCardRequest : RequestBase	//!< スタンプカード情報データを要求
	{
		public int pid;
		public int did;		//!<区ンジョンID

		/// <summary>
		/// Byte-typed like the other IDs from 131 to 135, so it stays within 0 to 255.
		/// </summary>
		public static byte CommandID { get { return 133; } }
		public override int GetCommandID() { return CommandID; }
	}
	public class StampCardResponse : ResponseBase	//!< スタンプカード情報レスポンス
	{
		/// <summary>
		/// Holds a single StampCard object, created at construction, rather than a list.
		/// </summary>
		public StampCard stampCard = new StampCard();
	}

	/// <summary>
	/// Carries no parameters, so the command number alone selects what the server returns.
	/// </summary>
	public class WorldAreaListRequest : RequestBase	//!< 解放済みワールドエリア一覧リクエスト
	{
		public static byte CommandID { get { return 134; } }
		public override int GetCommandID() { return CommandID; }
	}
	public class WorldAreaListResponse : ResponseBase	//!< 解放済みワールドエリア一覧レスポンス
	{
		public List<OpenedWorldAreaData> worldAreaList = new List<OpenedWorldAreaData>();	//!< ワールドエリア一覧
	}

	/// <summary>
	/// Both this request and its reply have no fields of their own; the call's result is conveyed
	/// only through the base response type.
	/// </summary>
	public class CheckMaintenanceRequest : RequestBase	//!< メンテナンス判定要求
	{
		public static byte CommandID { get { return 135; } }
		public override int GetCommandID() { return CommandID; }
	}
	public class CheckMaintenanceResponse : ResponseBase	//!< メンテナンス判定レスポンス
	{
	}

	public class GetQuestDungeonConditionsRequest : RequestBase	//!< クエスト・ダンジョンの出現条件取得リクエスト
	{
		/// <summary>
		/// The area and dungeon IDs travel as a pair and share names with the fields of
		/// GetQuestDungeonConditionsResponse's caller-facing quest data above.
		/// </summary>
		public int world_area_id;	//!< ワールドエリアID
		public int world_dungeon_id;	//!< ダンジョンID

		public static int CommandID { get { return 136; } }
		public override int GetCommandID() { return CommandID; }
	}
	public class GetQuestDungeonConditionsResponse : ResponseBase	//!< クエスト・ダンジョンの出現条件取得レスポンス
	{
		public List<DungeonCondition> dungeonConditionsList = new List<DungeonCondition>();	//!< クエスト・ダンジョンの出現条件一覧
	}

  /// <summary>
  /// Declared with space indentation unlike its neighbours, but it follows the same request pattern
  /// with an int-typed ID of 139.
  /// </summary>
  public class GetUserDungeonClearStatusRequest : RequestBase
  {
    public int category_type; // エリアIDではなくCategoryを指定

    public static int CommandID { get { return 139; } }
    public override int GetCommandID() { return CommandID; }
  }

  public class GetUserDungeonClearStatusResponse : ResponseBase
  {
    /// <summary>
    /// Returns plain integers rather than objects; the list starts empty when constructed.
    /// </summary>
    public List<int> questClearList = new List<int>();
  }

  public class GachaMasterRequest : RequestBase	//!< ガチャマスター取得
	{
		/// <summary>
		/// A byte-typed ID far below the quest range, showing the numbers here are not grouped by
		/// feature or declared in numeric order.
		/// </summary>
		public static byte CommandID { get { return 39; } }
		public override int GetCommandID() { return CommandID; }
	}
	public class GachaMasterResponse : ResponseBase
	{
		/// <summary>
		/// Holds one GachaOpenInfo instance, not a collection, despite the List suffix on the field
		/// name.
		/// </summary>
		public GachaOpenInfo	gachaOpenList = new GachaOpenInfo();
	}




	///交換アイテム交換リクエストID
	public class ExchangeItemRequest : RequestBase
	{
		/// <summary>
		/// The request carries the item to exchange and the quantity asked for; the reply returns
		/// its own exchange_number for the quantity actually exchanged.
		/// </summary>
		public int	exchange_prize_id;		//!<交換アイテムID
		public int	exchange_number;		//!<交換する数量
		
		/// <summary>
		/// Byte-typed; the exchange commands use 84, 85 and 88, all within the byte range.
		/// </summary>
		public static byte CommandID { get { return 84; } }
		public override int GetCommandID() { return CommandID; }
	}
	/// 交換アイテム交換レスポンス
	public class ExchangeItemResponse : ResponseBase
	{
		public int exchange_number;//!<引き換えた数量
		/// <summary>
		/// Received items come as a list of RecievedExchangeItemInfo, kept apart from the count
		/// above.
		/// </summary>
		public List<RecievedExchangeItemInfo> exchangeList = new List<RecievedExchangeItemInfo>();		//!<交換アイテムの獲得アイテム一覧
	}
	
	/// 交換アイテム詳細リクエストID
	public class GetExchangeItemListRequest : RequestBase
	{
		/// <summary>
		/// Selects which menu's items are listed; the menu entries themselves are fetched by
		/// GetExchangeItemCategoryListRequest.
		/// </summary>
		public int category_id;		//!<メニューID
		
		public static byte CommandID { get { return 85; } }
		public override int GetCommandID() { return CommandID; }
	}
	/// 交換アイテム詳細レスポンス
	public class GetExchangeItemListResponse : ResponseBase
	{
		/// <summary>
		/// The existing comment on this field starts with a single slash marker, unlike the others,
		/// but the field is declared like them.
		/// </summary>
		public List<ExchangeItemInfo> item_list = new List<ExchangeItemInfo>();		//<交換アイテム詳細一覧
	}

	/// 交換アイテムメニューリクエストリクエストID
	public class GetExchangeItemCategoryListRequest : RequestBase
	{
		/// <summary>
		/// Takes no parameters and returns the whole menu list in
		/// GetExchangeItemCategoryListResponse.
		/// </summary>
		public static byte CommandID { get { return 88; } }
		public override int GetCommandID() { return CommandID; }
	}
	/// 交換アイテムメニューリクエストレスポンス
	public class GetExchangeItemCategoryListResponse : ResponseBase
	{
		public List<ExchangeItemCategoryInfo> menu_list = new List<ExchangeItemCategoryInfo>();		//!<交換アイテムメニュー一覧
	}

	public class GetEquipmentExchangeListRequest : RequestBase	//!< 装備強化素材交換リストを取得
	{
		/// <summary>
		/// Int-typed ID 220, paired with EquipmentExchangeRequest's 221 below.
		/// </summary>
		public static int CommandID { get { return 220; } }
		public override int GetCommandID() { return CommandID; }
	}
	public class GetEquipmentExchangeListResponse : ResponseBase
	{
		public List<EquipmentExchangeItem> exchangeList = new List<EquipmentExchangeItem>();	//!<交換可能リスト
	}

	public class EquipmentExchangeRequest : RequestBase	//!< 装備強化素材の交換リクエスト
	{
		/// <summary>
		/// Names one exchange entry and sends the container IDs of the materials to spend; the
		/// material list starts empty, so entries must be added before sending.
		/// </summary>
		public int equipment_exchange_id;			//!<交換id
		public List<int> consume_container_id_list = new List<int>();	//!<消費する素材

		public static int CommandID { get { return 221; } }
		public override int GetCommandID() { return CommandID; }
	}
	public class EquipmentExchangeResponse : ResponseBase
	{
		/// <summary>
		/// The result comes back as one EquipmentExchangeResult object created at construction.
		/// </summary>
		public EquipmentExchangeResult equipment = new EquipmentExchangeResult();
	}
	///ここまで
	public class GetBannerDataRequest : RequestBase	//!<バナーデータを取得
	{
		/// <summary>
		/// Parameterless request; the banners come back in GetBannerDataResponse.bannerList.
		/// </summary>
		public static int CommandID { get { return 150; } }
		public override int GetCommandID() { return CommandID; }
	}
	public class GetBannerDataResponse : ResponseBase
	{
		public List<HomeBannerData> bannerList = new List<HomeBannerData>();		//!< バナーデータ
	}

	public class GetEnemyPickupDataRequest : RequestBase	//!<敵データを取得
	{
		/// <summary>
		/// Two ints select the enemies: the first picks how to look them up and the second supplies
		/// the ID for that lookup.
		/// </summary>
		public int argType;									//モンスター取得引数定数
		public int targetId;								//取得引数種別ごとの取得IDを指定
		public static int CommandID { get { return 151; } }
		public override int GetCommandID() { return CommandID; }
	}
	public class GetEnemyPickupDataResponse : ResponseBase
	{
		public List<EnemyPickupData> enemyPickupList = new List<EnemyPickupData>();		//!<敵リスト
	}

	public class GetUserFinalRecordeRequest : RequestBase	//!< 最終記録を取得
	{
		/// <summary>
		/// No parameters; the reply is a flat set of lifetime figures rather than a list.
		/// </summary>
		public static int CommandID { get { return 152; } }
		public override int GetCommandID() { return CommandID; }
	}
	public class GetUserFinalRecordeResponse : ResponseBase
	{
		/// <summary>
		/// Dates and months arrive as strings, while the two experience totals are long so they can
		/// exceed int's 2,147,483,647 ceiling.
		/// </summary>
		public string registerDateTime;								//!<アカウント登録日
		public int totalLoginDays;				//!<累計ログイン日数
		public long totalAbilityExp;				//!<累計アビリティ経験値
		public long totalJobExp;					//!<累計ジョブ経験値
		public int rankingEventRank;				//!<ランキングイベント最終順位
		public string rankingEventMont;			//!<ランキングイベント最終月
		public int unionRankingRank;				//!<ユニオンランキング最終順位
		public string unionRankingYearMont;		//!<ユニオンランキング最終月
	}
	
	public class MissionListRequest : RequestBase		//!< 進行中のミッション一覧を取得
	{
		/// <summary>
		/// The only parameter is an int kind; the reply returns missions plus a separate list of
		/// recommended mission IDs.
		/// </summary>
		public int mission_kind;
		public static byte CommandID { get { return 160; } }
		public override int GetCommandID() { return CommandID; }
	}
	public class MissionListResponse : ResponseBase
	{
		public List<MissionInfo> missionList = new List<MissionInfo>();		//!<取得ミッション情報一覧
		public List<int> recommendMissionIdList = new List<int>();				//!<推薦中のミッションIDリスト
	}

	public class MissionRewardRequest : RequestBase		//!< ミッションの達成報酬を受け取る
	{
		/// <summary>
		/// Several user_mission_id values can be claimed in one call; the list starts empty and
		/// uses PascalCase, unlike most fields in these classes.
		/// </summary>
		public List<int> UserMissionIdList = new List<int>();	//!<達成報酬を受け取る user_mission_id 配列

		public static byte CommandID { get { return 161; } }
		public override int GetCommandID() { return CommandID; }
	}
	public class MissionRewardResponse : ResponseBase
	{
		/// <summary>
		/// Gems are counted in an int while gil uses a long, so the gil total can exceed the int
		/// range.
		/// </summary>
		public int gem;						//!<ジェム数
		public long gil;						//!<ギル枚数
		public List<RewardMissionItemInfo> rewardList = new List<RewardMissionItemInfo>();	//!<アイテムリスト
	}
	
	public class GetHappyPowerDataRequest : RequestBase	//!<ハッピーパワー情報を取得
	{
		public static int CommandID { get { return 162; } }
		public override int GetCommandID() { return CommandID; }
	}
	public class GetHappyPowerDataResponse : ResponseBase
	{
		/// <summary>
		/// The three times are long values marked as UTC; the same trio returns in
		/// ExecuteHappyPowerResponse after the power is run.
		/// </summary>
		public long startDateTime;							    //!<開催開始日(UTC)
		public long endDateTime;							    //!<開催終了日(UTC)
		public long canInvocationDateTime;					//!<発動可能時刻(UTC)
		public int gemNumberPerMinute;						//!<1分間に増えるジェム
		/// <summary>
		/// An int used as a flag, where 1 marks a beginner.
		/// </summary>
		public int isBegginer;									//!<1:ビギナーフラグ
		public List<HappyPowerListData> happyPowerList = new List<HappyPowerListData>();	//!< ハッピーパワーリスト
	}

	public class ExecuteHappyPowerRequest : RequestBase	//!<ハッピーパワーを実行する
	{
		/// <summary>
		/// The gem amount to spend is the only parameter; the reply returns the gem count and the
		/// updated time window.
		/// </summary>
		public int	useGem;									//!<利用ジェム
		public static int CommandID { get { return 163; } }
		public override int GetCommandID() { return CommandID; }
	}
	public class ExecuteHappyPowerResponse : ResponseBase
	{
		public long startDateTime;							//!<開催開始日(UTC)
		public long endDateTime;							//!<開催終了日(UTC)
		public long canInvocationDateTime;					//!<発動可能時刻(UTC)
		public int useGemNumber;							//!<利用id
		public int gemNumber;								//!<ジェム個数
	}

	public class ExecReportRequest : RequestBase	//!<通報処理登録
	{
	  /// <summary>
	  /// The reported user's ID is a long, matching the long user IDs used by the group requests
	  /// below.
	  /// </summary>
	  public long reportedUserId;						//!<通報対象ユーザー
	  public int reportKindId;							//!<通報種別
	  public string reportMessage;						//!<通報メッセージ

		public static int CommandID { get { return 78; } }
		public override int GetCommandID() { return CommandID; }
	}
	public class ExecReportResponse : ResponseBase
	{
	}
	
	public class GetReportMasterRequest : RequestBase	//!<通報種別マスター取得
	{
		/// <summary>
		/// Parameterless request for the list of report kinds whose IDs fill reportKindId in
		/// ExecReportRequest.
		/// </summary>
		public static int CommandID { get { return 79; } }
		public override int GetCommandID() { return CommandID; }
	}
	public class GetReportMasterResponse : ResponseBase
	{
	  public List<ReportKindMasterData> reportKind = new List<ReportKindMasterData>();			//!<通報リスト種別
	}
	
	public class GetRestrictionMasterDataRequest : RequestBase	//!<規約メッセージマスター取得
	{
	  /// <summary>
	  /// Sends the client's OS kind as an int and its version as a string, so the version is not
	  /// parsed here.
	  /// </summary>
	  public int os_type;									//!<OS種別
	  public string version;								//!<App.Version

		public static int CommandID { get { return 170; } }
		public override int GetCommandID() { return CommandID; }
	}
	public class GetRestrictionMasterDataResponse : ResponseBase
	{
	  public List<RestrictionMasterData> restrictionList = new List<RestrictionMasterData>();			//!<規約リスト
	}
	
	public class GetNoticePopupDataRequest : RequestBase	//!<お知らせデータ取得
	{
	  /// <summary>
	  /// A single category ID selects which notices come back in the list.
	  /// </summary>
	  public int category_id;								//!<区分ID

		public static int CommandID { get { return 171; } }
		public override int GetCommandID() { return CommandID; }
	}
	public class GetNoticePopupDataResponse : ResponseBase
	{
	  public List<NoticePopupData> list = new List<NoticePopupData>();						//!<お知らせリスト
	}

	public class DataRewritingCheckRequest : RequestBase	//!<データ書換チェック用のリクエスト用クラス。（新クライアント用）
	{
		/// <summary>
		/// Parameterless; the reply carries two int flags.
		/// </summary>
		public static int CommandID { get { return 222; } }
		public override int GetCommandID() { return CommandID; }
	}
	
	public class DataRewritingCheckResponse : ResponseBase	//!<データ書き換えチェック用レスポンス（新クライアント用）
	{
	  /// <summary>
	  /// Both flags are ints; pass_init uses 0 for not done and 1 for done.
	  /// </summary>
	  public int data_rewriting;							//!<データ書換フラグ
	  public int pass_init;									//!<パスワード初期化済みかどうか（ 0:していない / 1:済み ）
	}

	
	
	//以下ユーザー
	public class RecoverUserStaminaRequest : RequestBase	//!< スタミナ回復リクエスト
	{
	  /// <summary>
	  /// Names the recovery item to use, and the reply returns a single stamina value.
	  /// </summary>
	  public int recovery_medicine_id;						//!<回復剤ID（stamina）

		public static int CommandID { get { return 241; } }
		public override int GetCommandID() { return CommandID; }
	}
	public class RecoverUserStaminaResponse : ResponseBase
	{
	  public int stamina;									//!<スタミナ
	}
	
	
	//以下バトル
	public class GetUserStatusOnBattleRequest : RequestBase	//!< バトルの前に現在の情報を取得
	{
		/// <summary>
		/// Parameterless request whose reply carries the user's full battle profile.
		/// </summary>
		public static int CommandID { get { return 138; } }
		public override int GetCommandID() { return CommandID; }
	}
	public class GetUserStatusOnBattleResponse : ResponseBase
	{
	  public string name;
	  public int main_job;        //メインジョブ
	  public int sub_job;         //サブジョブ
	  public int right_weapon_kind; //右手武器
	  public int left_weapon_kind;        //左手武器
	  /// <summary>
	  /// The trailing underscores let int_ compile, since int is a C# keyword, and the other stat
	  /// fields follow the same pattern.
	  /// </summary>
	  public int hp_;
	  public int tp_;
	  public int str_;
	  public int int_;
	  public int vit_;
	  public int mnd_;
	  public int agi_;
	  public int hit_;
	  public int dodge_;
	  public int cri_;
	  /// <summary>
	  /// Six element values and ten resistance values, all plain ints with no range enforced here.
	  /// </summary>
	  public int element_fire;      //属性火
	  public int element_ice;       //属性氷
	  public int element_wind;      //属性風
	  public int element_thunder;       //属性雷
	  public int element_light;     //属性光
	  public int element_dark;      //属性闇
	  public int resist_poison;     //ポイズン耐性
	  public int resist_blind;      //ブラインド耐性
	  public int resist_slow;       //スロー耐性
	  public int resist_paralysis;        //パラライズ耐性
	  public int resist_silence;        //サイレス耐性
	  public int resist_mute;       //バイオ耐性
	  public int resist_confusion;      //コンフュ耐性
	  public int resist_sleep;      //スリープ耐性
	  public int resist_petrification;        //ストーン耐性
	  public int resist_stun;       //調整値１拡張効果耐性
	  /// <summary>
	  /// Command abilities come back as objects, while passive abilities are bare int IDs; both
	  /// lists start empty.
	  /// </summary>
	  public List<BattleCommandAbility> command_ability = new List<BattleCommandAbility>();
	  public List<int> battle_passive_ability = new List<int>();
	}


	//以下装備
	public class GetCalculatedEquipmentStatusRequest : RequestBase	//!<装備明細情報取得リクエスト
	{
		/// <summary>
		/// userId is a long and equipmentId an int, so the two IDs cannot be swapped without a type
		/// change.
		/// </summary>
		public long	userId;			//!<ユーザーID（フレンドの装備情報等を見る場合利用）
		public int	equipmentId;	//!<個別ユーザー装備ID（装備ステータス取得で、"最大余剰SP"を上に出す仕様の場合には不要な項目、が、ステータスが隠蔽されている場合には必要な項目）

		public static int CommandID { get { return 206; } }
		public override int GetCommandID() { return CommandID; }
	}
	public class GetCalculatedEquipmentStatusResponse : ResponseBase
	{
	  /// <summary>
	  /// Main-job and auxiliary-job details come back in two separate lists of the same type.
	  /// </summary>
	  public List<CalculatedEquipmentStatus>     mainList       = new List<CalculatedEquipmentStatus>();		//!<基本パラメータ詳細（メインジョブ）
	  public List<CalculatedEquipmentStatus>     auxiliaryList  = new List<CalculatedEquipmentStatus>();		//!<基本パラメータ詳細（補助ジョブ）
	}

	

	// ---- コンテンツファインダー ----

	public class ContentsFinderHostQuestStartRequest : RequestBase	//!<ホスト参加済み募集の戦闘開始宣言（status を戦闘中に変更してもらう）
	{
	  public int user_finder_id;								//!< 1:ファインダープレイ/0:自分で募集 ※ファインダープレイだとポイントが均等配られるので注意

		/// <summary>
		/// The contents finder commands take the consecutive int IDs 248 to 255.
		/// </summary>
		public static int CommandID { get { return 248; } }
		public override int GetCommandID() { return CommandID; }
	}
	public class ContentsFinderHostQuestStartResponse : ResponseBase
	{
	}
	
	public class ContentsFinderGetRoomDataRequest : RequestBase	//!<メンバーから見て自分の参加、ホストとして参加中、出ている募集を投げる
	{
	  public int user_finder_id;								//!< 1:ファインダープレイ/0:自分で募集 ※ファインダープレイだとポイントが均等配られるので注意

		public static int CommandID { get { return 249; } }
		public override int GetCommandID() { return CommandID; }
	}
	public class ContentsFinderGetRoomDataResponse : ResponseBase
	{
	  public int status;														//!< 0:なし 1:ホストとして参加中 2:中途参加/和中募集(人数不足で締め切るか吟味) 3:クエスト準備完了 4:戦闘中
	  /// <summary>
	  /// The recruitment data is one Map148_whereabouts object, created at construction, read
	  /// alongside the status code above.
	  /// </summary>
	  public Map148_whereabouts whereabouts = new Map148_whereabouts();					//!< 募集データ
	}
	
	public class ContentsFinderRecruitmentNumberRequest : RequestBase	//!<現在募集中のデータ件数を取得
	{
		public static int CommandID { get { return 250; } }
		public override int GetCommandID() { return CommandID; }
	}
	public class ContentsFinderRecruitmentNumberResponse : ResponseBase
	{
	  /// <summary>
	  /// Returns only a count; the entries themselves come from
	  /// ContentsFinderRecruitmentMemberListRequest.
	  /// </summary>
	  public int recruitNumber;												//!<募集の表示件数
	}
	
	public class ContentsFinderRecruitmentQuestListRequest : RequestBase	//!<募集可能クエストリストを取得
	{
		public static int CommandID { get { return 251; } }
		public override int GetCommandID() { return CommandID; }
	}
	public class ContentsFinderRecruitmentQuestListResponse : ResponseBase
	{
	  /// <summary>
	  /// The quest list starts empty and holds Map149_questList entries.
	  /// </summary>
	  public List<Map149_questList> questList = new List<Map149_questList>();	//!<募集リスト
	}
	
	public class ContentsFinderRecruitmentMemberListRequest : RequestBase	//!<募集可能メンバーリストを取得
	{
	  /// <summary>
	  /// Combines the area and dungeon IDs with the finder flag, and the reply returns the count
	  /// plus the entries.
	  /// </summary>
	  public int world_area_id;												//!<world_area_id
	  public int world_dungeon_id;											//!<world_dungeon_id
	  public int user_finder_id;											//!< 1:ファインダープレイ/0:自分で募集

		public static int CommandID { get { return 252; } }
		public override int GetCommandID() { return CommandID; }
	}
	public class ContentsFinderRecruitmentMemberListResponse : ResponseBase
	{
	  public int recruitNumber;												//!<募集の表示件数
	  public List<RecrutmentData> recruitList = new List<RecrutmentData>();	//!<募集リスト
	}
	
	public class ContentsFinderJoinPartyRequest : RequestBase	//!<参加表明
	{
	  public int user_finder_id;											//!< 1:ファインダープレイ/0:自分で募集

		public static int CommandID { get { return 253; } }
		public override int GetCommandID() { return CommandID; }
	}
	public class ContentsFinderJoinPartyResponse : ResponseBase
	{
	}
	
	public class ContentsFinderRecruitmentPartyRequest : RequestBase		//!<パーティを募集
	{
	  public int world_dungeon_id;											//!<world_dungeon_id
	  public string description;											//!<説明
	  public int user_finder_id;											//!< 1:ファインダープレイ/0:自分で募集
	  /// <summary>
	  /// The job IDs wanted go in this list, which starts empty, next to a free-text description.
	  /// </summary>
	  public List<int> recruitJobIdList = new List<int>();					//!<募集ジョブ id リスト

		public static int CommandID { get { return 254; } }
		public override int GetCommandID() { return CommandID; }
	}
	public class ContentsFinderRecruitmentPartyResponse : ResponseBase
	{
	  /// <summary>
	  /// The reply repeats the finder flag in the same 1 or 0 form as the request.
	  /// </summary>
	  public int user_finder_id;											//!< 1:ファインダープレイ/0:自分で募集
	}
	
	public class ContentsFinderCancelRecruitmentPartyRequest : RequestBase	//!<募集締め切り通知
	{
	  public int user_finder_id;											//!< 1:ファインダープレイ/0:自分で募集

		public static int CommandID { get { return 255; } }
		/// <summary>
		/// 255 is the largest value a byte can hold, but this property is int-typed, so it is not
		/// bound by that limit.
		/// </summary>
		public override int GetCommandID() { return CommandID; }
	}
	public class ContentsFinderCancelRecruitmentPartyResponse : ResponseBase
	{
	}



	// ---- グループAPI ----
	public class GroupListRequest : RequestBase
	{
		/// <summary>
		/// page and cnt control paging, and the remaining fields act as search filters, including a
		/// min and max bound on the average.
		/// </summary>
		public int page;
		public int cnt;
		public int group_type;
		public string word;
		public int join;//GroupJoinTypeLimited
		public int mood;
		public int category;
		public int min_pt_ave;
		public int max_pt_ave;

		public static int CommandID { get { return 210; } }
		public override int GetCommandID() { return CommandID; }
	}
	public class GroupListResponse : ResponseBase
	{
		/// <summary>
		/// A separate count is returned alongside the summaries, so the count and the list can
		/// differ in size.
		/// </summary>
		public int hit_cnt;
		public List<GroupSummary> list = new List<GroupSummary>();
	}

	public class GroupCreateRequest : RequestBase
	{
		public string name;
		public int join;
		public int mood;
		public string info;
		/// <summary>
		/// Creation sends group_type like the other group calls, and the reply returns the new
		/// user_group_id and the creator's authority level.
		/// </summary>
		public int group_type;
		public int category;
		public int max_member_cnt;

		public static int CommandID { get { return 212; } }
		public override int GetCommandID() { return CommandID; }
	}

	public class GroupCreateResponse : ResponseBase
	{
		public int user_group_id;
		public string name;
		public int authority_level;
	}


	public class GroupDetailRequest : RequestBase
	{
		/// <summary>
		/// Most group calls identify their target by user_group_id together with group_type, so
		/// both must be set.
		/// </summary>
		public int user_group_id;
		public int group_type;

		public static int CommandID { get { return 211; } }
		public override int GetCommandID() { return CommandID; }
	}

	public class GroupDetailResponse : ResponseBase
	{
		public int user_group_id;
		public string name;
		public int join;//GroupJoinType
		public int mood;
		public int total_pow_ave;
		public int online_cnt;
		public int member_cnt;
		public int max_member_cnt;
		public int category;
		public string info;
		public string mission_url;
		public string ranking_url;
		/// <summary>
		/// The own_ fields describe the requesting user's relation to the group, not the group
		/// itself.
		/// </summary>
		public int own_join_type;//GroupJoinStatus
		public int own_authority_level;//GroupAuthority
		public int	own_invited_flag;
		public long	own_join_date_time;
		public int rank;
		public int rank_up;
		public string beginner_mission_url;

		/// <summary>
		/// The rank mission, leader and member list are created at construction, so they are never
		/// null before the reply fills them.
		/// </summary>
		public Map154_rank_mission rank_mission = new Map154_rank_mission();
		public Map155_leader leader = new Map155_leader();
		public List<GroupMember> member_list = new List<GroupMember>();
	}

	public class GroupDissolutionRequest : RequestBase
	{
		public int user_group_id;
		public int group_type;

		/// <summary>
		/// Dissolution uses 235 and join cancel 236, while most group commands fall between 210 and
		/// 219.
		/// </summary>
		public static int CommandID { get { return 235; } }
		public override int GetCommandID() { return CommandID; }
	}
	public class GroupDissolutionResponse : ResponseBase
	{
	}

	public class GroupWithdrawRequest : RequestBase
	{
		public int user_group_id;
		public int group_type;

		public static int CommandID { get { return 214; } }
		public override int GetCommandID() { return CommandID; }
	}

	public class GroupWithdrawResponse : ResponseBase
	{
		public int group_status;//通常団体は使わない。GroupStatus
		/// <summary>
		/// An int user ID, unlike the long user_id the group requests send.
		/// </summary>
		public int new_leader_user_id;//後継者がいない場合は0
	}

	public class GroupJoinRequest : RequestBase
	{
		public int user_group_id;
		public int group_type;

		public static int CommandID { get { return 213; } }
		public override int GetCommandID() { return CommandID; }
	}

	public class GroupJoinResponse : ResponseBase
	{
		/// <summary>
		/// A single int status is all the join call returns.
		/// </summary>
		public int status;
	}

	public class GroupJoinAllowRequest : RequestBase
	{
		public int user_group_id;
		/// <summary>
		/// Requests that act on another member pair the int group ID with that member's long
		/// user_id.
		/// </summary>
		public long user_id;
		public int group_type;

		public static int CommandID { get { return 216; } }
		public override int GetCommandID() { return CommandID; }
	}

	public class GroupJoinAllowResponse : ResponseBase
	{
	}


	public class GroupJoinDenyRequest : RequestBase
	{
		public int user_group_id;
		public long user_id;
		public int group_type;

		public static int CommandID { get { return 217; } }
		public override int GetCommandID() { return CommandID; }
	}

	public class GroupJoinDenyResponse : ResponseBase
	{
	}

	public class GroupChangeAuthorityRequest : RequestBase
	{
		public int user_group_id;
		public long user_id;
		/// <summary>
		/// Carries the new authority level for the member named by user_id.
		/// </summary>
		public int authority_level;
		public int group_type;

		public static int CommandID { get { return 215; } }
		public override int GetCommandID() { return CommandID; }
	}

	public class GroupChangeAuthorityResponse : ResponseBase
	{
	}

	public class GroupMemberKickRequest : RequestBase
	{
		public int user_group_id;
		public long user_id;
		public int group_type;

		public static int CommandID { get { return 218; } }
		public override int GetCommandID() { return CommandID; }
	}

	public class GroupMemberKickResponse : ResponseBase
	{
	}

	public class GroupJoinCancelRequest : RequestBase
	{
		public int user_group_id;
		public int group_type;

		public static int CommandID { get { return 236; } }
		public override int GetCommandID() { return CommandID; }
	}

	public class GroupJoinCancelResponse : ResponseBase
	{
	}

	public class GroupUpdateRequest : RequestBase
	{
		public int	user_group_id;
		public int	join;//GroupJoinType
		public int	mood;//GroupMood
		public int	category;//GroupCategory
		/// <summary>
		/// Every editable setting is sent in one request, so fields not meant to change still need
		/// their current values.
		/// </summary>
		public int	max_member_cnt;//自団体最大人数上限チェック
		public string	info;
		public string	name;
		public int group_type;

		public static int CommandID { get { return 219; } }
		public override int GetCommandID() { return CommandID; }
	}

	public class GroupUpdateResponse : ResponseBase
	{
	}

	public class BeginnerGroupJoinRequest : RequestBase
	{
		/// <summary>
		/// Takes no parameters and has no group ID, unlike the other group calls.
		/// </summary>
		public static int CommandID { get { return 220; } }
		public override int GetCommandID() { return CommandID; }
	}

	public class BeginnerGroupJoinResponse : ResponseBase
	{

	}

	public class BeginnerGroupWithdrawRequest : RequestBase
	{
		/// <summary>
		/// Also parameterless, with its reply adding nothing to the base type.
		/// </summary>
		public static int CommandID { get { return 221; } }
		public override int GetCommandID() { return CommandID; }
	}

	public class BeginnerGroupWithdrawResponse : ResponseBase
	{

	}

	public class GroupSolicitationDenyRequest : RequestBase
	{
		public int user_group_id;
		public int group_type;

		/// <summary>
		/// Declines an invitation to the group given by the ID and type pair.
		/// </summary>
		public static int CommandID { get { return 225; } }
		public override int GetCommandID() { return CommandID; }
	}

	public class GroupSolicitationDenyResponse : ResponseBase
	{

	}



	public class GroupApplicationRequest : RequestBase
	{
		public int group_type;
		/// <summary>
		/// type, page and cnt select and page the application lists, and the reply gives a separate
		/// maximum page count for each list.
		/// </summary>
		public int type;
		public int page;
		public int cnt;

		public static int CommandID { get { return 226; } }
		public override int GetCommandID() { return CommandID; }
	}

	public class GroupApplicationResponse : ResponseBase
	{
		public int invited_list_max_page;
		public int request_list_max_page;

		public List<GroupSummary> request_list = new List<GroupSummary>();
		public List<GroupSummary> invited_list = new List<GroupSummary>();
	}

	
	public class GroupMembersListRequest : RequestBase
	{
		public int user_group_id;
		public int group_type;

		public static int CommandID { get { return 237; } }
		public override int GetCommandID() { return CommandID; }
	}

	public class GroupMembersListResponse : ResponseBase
	{
		public int user_group_id;
		public int max_member_cnt;
		public int own_join_type;//GroupJoinStatus
		public int own_authority_level;//GroupAuthority
		/// <summary>
		/// Applicants and invited users come back in two lists of different types.
		/// </summary>
		public List<GroupApplicant> approval_list = new List<GroupApplicant>();
		public List<GroupInvited> invited_list = new List<GroupInvited>();
	}
	
	public class GroupSolicitateRequest : RequestBase
	{
		public int user_group_id;
		public long user_id;
		public int group_type;

		public static int CommandID { get { return 238; } }
		public override int GetCommandID() { return CommandID; }
	}

	public class GroupSolicitateResponse : ResponseBase
	{
		/// <summary>
		/// The invite is answered with a code string.
		/// </summary>
		public string invite_code;
	}


	public class GroupSolicitateCancelRequest : RequestBase
	{
		public int	user_group_id;
		public long user_id;
		public int	group_type;

		/// <summary>
		/// Cancels an invitation and takes the same fields as GroupSolicitateRequest.
		/// </summary>
		public static int CommandID { get { return 239; } }
		public override int GetCommandID() { return CommandID; }
	}

	public class GroupSolicitateCancelResponse : ResponseBase
	{
	}

	public class SetEquipmentAbilityRequest : RequestBase
	{
		/// <summary>
		/// Abilities are sent as two lists of different types, each empty until filled.
		/// </summary>
		public List<CommandListData>		commandList = new List<CommandListData>(); 		//!<コマンドリストID(実装、固定5枠だけど未定、フロントは練習としてまず1つしかつけれないように作っておく)
		public List<PassiveListData>		passiveList = new List<PassiveListData>();		//!<パッシブリストID(実装、固定3枠)

		public static int CommandID { get { return 201; } }
		public override int GetCommandID() { return CommandID; }
	}

	public class SetEquipmentAbilityResponse : ResponseBase
	{
	}

	public class ExecuteAbilityGetRequest : RequestBase
	{
		/// <summary>
		/// Parameterless; the reply lists learned abilities and a flag for whether more remain.
		/// </summary>
		public static int CommandID { get { return 202; } }
		public override int GetCommandID() { return CommandID; }
	}

	public class ExecuteAbilityGetResponse : ResponseBase
	{
	  public int remainingFlg;							//!<1:習得可能アビリティが残っている場合に1が設定される
	  public List<AbilityGetData> abilityList = new List<AbilityGetData>();			//!<習得したアビリティ一覧
	}


	public class QuestClearRequest : RequestBase		//!< クリア報酬リクエスト
	{
	  /// <summary>
	  /// Only the dungeon ID is sent, and the reply returns experience values plus a reward list.
	  /// </summary>
	  public int world_dungeon_id;						//!<world dungeon id

		public static int CommandID { get { return 232; } }
		public override int GetCommandID() { return CommandID; }
	}

	public class QuestClearResponse : ResponseBase	//!< クリア報酬レスポンス
	{
	  /// <summary>
	  /// Both are plain ints; jid carries a job experience value despite its short name.
	  /// </summary>
	  public int uexp;										//!<ユーザ経験値
	  public int jid;										//!<ユーザジョブ経験値

	  public List<QuestClearReward> reward = new List<QuestClearReward>(); //!<報酬一覧
	}



	public class SpecialEffectsRequest : RequestBase			//!<特殊効果取得をリクエスト
	{
		/// <summary>
		/// Parameterless request whose reply lists enhanced weapons and armour.
		/// </summary>
		public static int CommandID { get { return 127; } }
		public override int GetCommandID() { return CommandID; }
	}

	public class SpecialEffectsResponse : ResponseBase		//!<特殊効果を取得
	{
	  public List<EquipmentSpecialEffectData> enchantEquipmentList = new List<EquipmentSpecialEffectData>();	//!<強化済み武器・防具リスト
	}

	public class ExpendBonusListRequest : RequestBase		//!<消費ボーナスリストをリクエスト
	{
		/// <summary>
		/// Parameterless request whose reply lists fusion and sell bonus items.
		/// </summary>
		public static int CommandID { get { return 129; } }
		public override int GetCommandID() { return CommandID; }
	}

	public class ExpendBonusListResponse : ResponseBase	//!<消費ボーナスリスト
	{
	  public List<FusionSellBonusItemList> fusionSellBonusItemList = new List<FusionSellBonusItemList>();
	}

	public class FaithSetRequest : RequestBase
	{
		public int setno;					//!< EquipmentSetNumber.enum にて取得/設定
		public int slot;					//!< 設定対象/取得対象 1：左手 2：右手
		/// <summary>
		/// The only unsigned 64-bit field in these classes; the role ID selects among the values
		/// the comment lists.
		/// </summary>
		public ulong  ufid;						//!< 設備したい加護召喚の user_faith_id
		public int    roleId;						//!< 0: 通常設定 / 1: 調和 / 2: 破壊 / 3:慈愛 / 4:退廃 
		/// <summary>
		/// 261 exceeds the byte range, so this ID has to be int-typed.
		/// </summary>
		public static int CommandID { get { return 261; } }
		public override int GetCommandID() { return CommandID; }
	}

	public class FaithSetResponse : ResponseBase
	{
	}


	public class FaithSetInfoRequest : RequestBase
	{
		public int    setno;					//!< EquipmentSetNumber.enum にて取得/設定
		/// <summary>
		/// act groups the roles in pairs, 1 or 2, while cn sends the job's class name as a string.
		/// </summary>
		public int    act;						//!< 調和、破壊 : 1、慈愛、退廃 : 2 を指定

		public string cn;						//!< 職業のclass_name

		public static int CommandID { get { return 262; } }
		public override int GetCommandID() { return CommandID; }
	}

	/// <summary>
	/// Adds no fields, so the call's outcome is read only through the base type.
	/// </summary>
	public class FaithSetInfoResponse : ResponseBase
	{
	}
}
