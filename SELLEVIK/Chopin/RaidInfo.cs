/*
 * Holds one raid entry for the raid list and turns a server record into typed values. The
 * constructor fills every reference property with an empty object or a default, so readers can use
 * an instance before any data arrives. ImportReflection reads the record's public fields by name,
 * substitutes a default for each field that is absent, and passes all the values to Setup. Setup
 * looks up the table records, converts flags, epoch seconds and enum codes, and resolves the
 * arrival user against the local user. Clone is shallow, so copies share the HP property and the
 * table objects.
 */
using System;
using UnityEngine;
using UniRx;

namespace SELLEVIK.Chopin
{
public class RaidInfo
{
	/// <summary>
	/// Groups the server, lobby and room strings for the Photon connection. The setters are
	/// private, so the values are fixed once the object is built.
	/// </summary>
	public class PhotonConnectInfo
	{
		public PhotonConnectInfo ()
		{
			this.Server = string.Empty;
			this.Lobby = string.Empty;
			this.Room = string.Empty;
		}

		/// <summary>
		/// Chains to the parameterless constructor, which sets all three strings to empty, and then
		/// overwrites them. A null argument is therefore stored as null and is not replaced by an
		/// empty string.
		/// </summary>
		public PhotonConnectInfo ( string server, string lobby, string room ) : this()
		{
			this.Server = server;
			this.Lobby = lobby;
			this.Room = room;
		}

		public string Server	{ get; private set; }
		public string Lobby		{ get; private set; }
		public string Room		{ get; private set; }
	}

	/// <summary>
	/// Gives every property a usable starting value, such as empty table records, HP 0, close time
	/// DateTime.MinValue and empty connection strings, so the list can read an entry before Setup
	/// runs.
	/// </summary>
	public RaidInfo ()
	{
		this.RaidDetailData = new RaidDetailTable.RaidDetailData();
		this.WorldDungeonData = new WorldDungeonTable.WorldDungeonData();
		this.ReleaseType = EnumDefine.QUEST_RAID_RELEASE_TYPE.INVALID;
		this.EnemyCharacterData = new EnemyCharacterTable.EnemyCharacterData();
		// The ReactiveProperty is created only here. Setup writes to its Value and does not
		// replace it, so anything that subscribed before Setup still receives the imported HP.
		this.EnemyCurrentHp = new ReactiveProperty<long>( kInitialEnemyCurrentHp );
		this.EnemyCloseTime = DateTime.MinValue;
		this.ConnectInfo = new PhotonConnectInfo();
		this.ArrivalUserName = string.Empty;
		this.GuildMemberCnt = 0;
		this.IsRescueRequest = false;
	}

	public RaidDetailTable.RaidDetailData				RaidDetailData	{ get; private set; }	///< レイド詳細情報
	public bool								IsNew			{ get; private set; }	///< 新規かどうか
	public WorldDungeonTable.WorldDungeonData			WorldDungeonData	{ get; private set; }	///< 出現面のワールド情報
	public EnumDefine.QUEST_RAID_RELEASE_TYPE	ReleaseType		{ get; set; }			///< レイドの解禁状態のタイプ
	public int								UserRaidBossConditionId	{ get; private set; }	///< Bossゲーム後出現条件ID
	public EnemyCharacterTable.EnemyCharacterData		EnemyCharacterData	{ get; private set; }	///< 敵キャラ情報
	public static readonly int				kInitialEnemyCurrentHp = 0;	///< 敵のHP仮初期化値
	public ReactiveProperty<long>			EnemyCurrentHp	{ get; private set; }	///< 現在の敵のHP
	public DateTime							EnemyCloseTime	{ get; private set; }	///< 敵の出現期限を示すDateTimeクラス
	public EnumDefine.QUEST_RAID_ENEMY_CONDITION_TYPE	EnemyConditionType	{ get; private set; }	///< 敵出現条件タイプ
	public TimeSpan							EnemyElapsedTime	{ get; set; }			///< 敵出現までの経過時間
	public PhotonConnectInfo				ConnectInfo		{ get; private set; }	///< Photon接続情報
	public long								ArrivalUserId	{ get; private set; }	///< 出現させたユーザーのID
	public string							ArrivalUserName	{ get; private set; }	///< 出現させたユーザーの名前
	public bool								IsArrivalGuildMember	{ get; private set; }	///< 出現させたユーザーを含めてギルドメンバーか
	public bool								IsArrivalMyself	{ get; private set; }	///< 出現させたユーザーが自分か
	public static readonly int				kInvalidRaidDetailId = 0;	///< 不正なレイド詳細情報ID値
	public int								GuildMemberCnt	{ get; set; }			///< ギルドメンバー数
	public bool								IsRescueRequest	{ get; set; }			///< レスキュー要請済みか

	public RaidInfo ImportReflection ( object import_info, CpUserInfo user_info )
	{
		// A null record leaves the instance as the constructor or an earlier Setup left it.
		if( import_info == null ) return this;

		var type = import_info.GetType();
		System.Reflection.FieldInfo field;

		// Type.GetField with just a name finds only public fields. A missing field takes the
		// fallback value, but a field with a different type throws InvalidCastException on
		// unboxing, because an int field cannot be unboxed as long.
		field = type.GetField( "raidDetailId" );
		int raid_detail_id = field != null ? (int)field.GetValue( import_info ) : RaidInfo.kInvalidRaidDetailId;

		field = type.GetField( "newFlg" );
		int new_flg = field != null ? (int)field.GetValue( import_info ) : 0;

		field = type.GetField( "userRaidBossConditionId" );
		int user_raid_boss_condition_id = field != null ? (int)field.GetValue( import_info ) : 0;

		field = type.GetField( "enemyCharacterId" );
		int enemy_character_id = field != null ? (int)field.GetValue( import_info ) : 0;

		field = type.GetField( "lastHp" );
		// lastHp, bossCloseTime, arrivalUserId and elapsedTime are unboxed as long, so the source
		// fields must be declared long. The other numeric fields must be int.
		long last_hp = field != null ? (long)field.GetValue( import_info ) : 0;

		field = type.GetField( "bossCloseTime" );
		long boss_close_time = field != null ? (long)field.GetValue( import_info ) : 0;

		field = type.GetField( "bossConditionType" );
		int boss_condition_type = field != null ? (int)field.GetValue( import_info ) : 0;

		field = type.GetField( "server" );
		string server = field != null ? (string)field.GetValue( import_info ) : string.Empty;

		field = type.GetField( "lobby" );
		string lobby = field != null ? (string)field.GetValue( import_info ) : string.Empty;

		field = type.GetField( "room" );
		string room = field != null ? (string)field.GetValue( import_info ) : string.Empty;

		field = type.GetField( "arrivalUserId" );
		long arrival_user_id = field != null ? (long)field.GetValue( import_info ) : 0;

		field = type.GetField( "arrivalUserName" );
		string arrival_user_name = field != null ? (string)field.GetValue( import_info ) : string.Empty;
		
		field = type.GetField( "guildMemberFlg" );
		int guild_member_flg = field != null ? (int)field.GetValue( import_info ) : 0;

		field = type.GetField( "recruitmentType" );
		int recruitment_type = field != null ? (int)field.GetValue( import_info ) : 0;

		field = type.GetField( "elapsedTime" );
		long elapsed_time = field != null ? (long)field.GetValue( import_info ) : 0;

		field = type.GetField( "guildMemberCnt" );
		int guild_member_cnt = field != null ? (int)field.GetValue( import_info ) : 0;

		// The arguments go to Setup in its parameter order, which ends with user_info. Setup reads
		// user_info.UserId, so user_info must not be null.
		return this.Setup ( raid_detail_id, new_flg, user_raid_boss_condition_id, enemy_character_id, last_hp, boss_close_time,
			boss_condition_type, server, lobby, room, arrival_user_id, arrival_user_name, guild_member_flg, recruitment_type,
			elapsed_time, guild_member_cnt, user_info );
	}

	public RaidInfo Setup( int raid_detail_id, int new_flg, int user_raid_boss_condition_id, int enemy_character_id, long last_hp, long boss_close_time,
		int boss_condition_type, string server, string lobby, string room, long arrival_user_id, string arrival_user_name, int guild_member_flg, int recruitment_type, long elapsed_time, int guild_member_cnt, CpUserInfo user_info )
	{
		// The world dungeon is found through the detail record's ArrivalWorldDungeonId, so the
		// detail must be looked up first.
		this.RaidDetailData = RaidDetailTablePeer.GetData( raid_detail_id );
		this.WorldDungeonData = MasterDataPeer.GetMasterData().GetWorldDungeonData( this.RaidDetailData.ArrivalWorldDungeonId );
		// Only the value 1 counts as true; 0, 2 and any other value give false. The same rule
		// applies to guild_member_flg.
		this.IsNew = new_flg == 1;
		this.ReleaseType = (EnumDefine.QUEST_RAID_RELEASE_TYPE)recruitment_type;
		this.UserRaidBossConditionId = user_raid_boss_condition_id;

		EnemyCharacterTable.EnemyCharacterData enemy_character_data = null;
		// EnemyCharacterData is replaced only when the lookup succeeds. On failure it keeps its
		// previous value, either the empty record from the constructor or the enemy from an
		// earlier Setup.
		if( CpEnemyDataAccessor.GetEnemy( enemy_character_id, out enemy_character_data ) )
		{
			this.EnemyCharacterData = enemy_character_data;
		}
		this.EnemyCurrentHp.Value = last_hp;
		// The value is a count of seconds added to CpGlobalTime.kUnixEpoch and then converted to
		// local time; for example, 3600 gives one hour after that epoch. A value of 0 or below
		// means no close time and gives DateTime.MinValue.
		this.EnemyCloseTime = boss_close_time > 0 ? CpGlobalTime.kUnixEpoch.AddSeconds(boss_close_time).ToLocalTime() : DateTime.MinValue;
		this.EnemyConditionType = (EnumDefine.QUEST_RAID_ENEMY_CONDITION_TYPE)boss_condition_type;
		// Read as seconds; for example, 90 becomes a TimeSpan of 1 minute 30 seconds.
		this.EnemyElapsedTime = TimeSpan.FromSeconds( elapsed_time );

		this.GuildMemberCnt = guild_member_cnt;
		this.ConnectInfo = new PhotonConnectInfo( server, lobby, room );

		this.ArrivalUserId = arrival_user_id;
		this.ArrivalUserName = arrival_user_name;
		this.IsArrivalGuildMember = guild_member_flg == 1;
		// True when the local user's id equals the arrival user id.
		this.IsArrivalMyself = user_info.UserId == this.ArrivalUserId;

		return this;
	}

	/// <summary>
	/// MemberwiseClone copies only references, so the clone shares EnemyCurrentHp, ConnectInfo and
	/// the table records. Setting EnemyCurrentHp.Value on either copy changes both, but assigning a
	/// property on one does not affect the other.
	/// </summary>
	public RaidInfo Clone ()
	{
		// 浅いコピー
		return (RaidInfo)this.MemberwiseClone ();
	}
	
	/// <summary>
	/// An entry is valid only when its detail id is greater than kInvalidRaidDetailId (0). An id of
	/// 0 or below counts as invalid.
	/// </summary>
	public bool IsValid()
	{
		return this.RaidDetailData.RaidDetailId > RaidInfo.kInvalidRaidDetailId;
	}
}
}
