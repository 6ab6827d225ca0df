/*
 * Holds one user's profile as shown in follow lists and user detail. Most scalar properties read
 * and write straight through a private UserDetailUserList record, while flags, job info, group,
 * equipment and ability data live in separate fields. One Import overload takes a list row and
 * copies a subset of its fields into a new record. The other adopts a full detail record and also
 * fills the equipment and ability data. Both then call SetupParamater, which decodes the condition
 * bits, builds job info, recomputes rank from experience and picks the first guild and party.
 * Clone makes a new instance carrying a subset of these values.
 */
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	public class FollowerInfo
	{
		/// <summary>
		/// Single-bit masks that can be combined; SetupParamater tests the same values 1, 2, 4, 8
		/// and 16 as literals.
		/// </summary>
		public enum CONDITION_BIT
		{
			ONLINE    = 0x1,
			FOLLOW    = 0x2,
			FOLLOWER  = 0x4,
			SCOUT     = 0x8,
			BLACKLIST = 0x10,
		}

		public enum GIFT_STATUS
		{
			NOT_RECEIVED = 0,
		}

		public enum FOLLOWER_INFO_TYPE
		{
			NON = 0,
			FOLLOWER,
			JOINED,
			RECOMEND,
			BLACKLIST,
		}

		

		#region private member variables
		private bool is_online_;
		private bool is_blacklist_user_;
		private bool is_follow_user_;
		private bool is_follower_user_;
		private bool is_recommended_;
		private bool is_joined_;
		private bool is_scout_;
		private bool is_new_;
		private int now_quest_id_ = -1;
		private GroupInfo                 guild_;
		private GroupInfo                 party_;
		/// <summary>
		/// Equipment slots are value-type structs, so each Equipment_* getter returns a copy, and
		/// changes must go through the matching SetEquipment_* method.
		/// </summary>
		private EquipmentStruct           m, lw, h, a, g, b, s1, s2, s3, s4;
		private JobInfo                   main_job_info_;
		private JobInfo                   sub_job_info_;
		private List<AbilityStruct>       command_ability_list_;
		private List<AbilityStruct>       passive_ability_list_;
		#endregion

		#region public property
		public struct EquipmentStruct
		{
			public ulong            user_equipment_id;
			public int              equipment_id;
			public EnumDefine.Element element;
		}

		public struct AbilityStruct
		{
			public int                    slot;
			/// <summary>
			/// アビリティカテゴリーid
			/// </summary>
			public int                    acid;
			/// <summary>
			/// アビリティId
			/// </summary>
			public int                    aid;
			/// <summary>
			/// 取得済みポイント
			/// </summary>
			public long                   exp;
			/// <summary>
			/// 種別
			/// </summary>
			public EnumDefine.ASSET_CATEGORY type;
		}

		/// <summary>
		/// The constructor creates an empty record, so the pass-through properties work before any
		/// Import. Import(UserDetailUserList) stores the caller's object itself, so later setters
		/// on this instance write into that shared object.
		/// </summary>
		private UserDetailUserList UserDetailData{ get; set; }
			
		public long UserId{ get { return UserDetailData.user_id; } set { UserDetailData.user_id = value; } }
		public string UserName{ get { return UserDetailData.user_name; } set{ UserDetailData.user_name = value; } }
		public int UserRank{ get { return UserDetailData.user_rank; } set{ UserDetailData.user_rank = value; } }
		public int TotalPow{ get { return UserDetailData.total_pow; } set{ UserDetailData.total_pow = value; } }
		public int MainJobId{ get { return UserDetailData.main_job_id; } set{ UserDetailData.main_job_id = value; } }
		public int SubJobId{ get { return UserDetailData.sub_job_id; } set{ UserDetailData.sub_job_id = value; } }
		public JobInfo MainJobData { get { return main_job_info_; } }
		public JobInfo SubJobData { get { return sub_job_info_; } }

		/// <summary>
		/// メインジョブのレベル
		/// </summary>
		/// <value>The main job level.</value>	
		public int MainJobLevel { get {return main_job_info_.JobLevel.Value; } }
		/// <summary>
		/// サブジョブのレベル
		/// </summary>
		/// <value>The sub job level.</value>
		public int SubJobLevel { get {return sub_job_info_.JobLevel.Value; } }
		/// <summary>
		/// サブジョブのレベルの1/2
		/// </summary>
		/// <value>The level of the sub job half.</value>
		public int SubJobHalfLevel{ get{ return sub_job_info_.JobLevel.Value >> 1 > 1 ? sub_job_info_.JobLevel.Value >> 1 : 1; }}
		public long LastLoginDate{ get { return UserDetailData.last_login_date;	} set{ UserDetailData.last_login_date = value; } }
		public int NowQuestId{ get { return now_quest_id_; } set{ now_quest_id_ = value; } }
		public bool IsOnline	{ get{ return is_online_; }	set{ is_online_ = value; } }
		public bool IsBlacklistUser { get{ return is_blacklist_user_; }	set{ is_blacklist_user_ = value; } }
		public bool IsFollow 			{ get{ return is_follow_user_; } set{ is_follow_user_ = value; } }
		public bool IsFollower 			{ get{ return is_follower_user_; } set{ is_follower_user_ = value; } }
		public bool IsRecommended 	{ get{ return is_recommended_; } set{ is_recommended_ = value; } }
		public bool IsJoined 				{ get{ return is_joined_; } set{ is_joined_ = value; } }
		/// <summary>
		/// True only when both flags are set, which SetupParamater derives from bits 2 and 4;
		/// condition_status 6 makes this true.
		/// </summary>
		public bool IsMutalFollow 	{ get{ return IsFollow && IsFollower; } }
		public bool IsScout				 	{ get{ return is_scout_; } set{ is_scout_ = value; } }
		public bool IsNew					 	{ get{ return is_new_; } set{ is_new_ = value;} }
		public GroupInfo Guild 				{ get {	return guild_; } set {	guild_ = value;	} }
		public GroupInfo Party 				{ get {	return party_; } set {	party_ = value;	} }
		public int GiftStatus 				{ get {	return UserDetailData.gift_status; } set {	UserDetailData.gift_status = value; } }

		// Whereabouts(所在地)関連情報
		public int QuestStatusId			{ get {	return UserDetailData.whereabouts.quest_status_id; } 	private set {	UserDetailData.whereabouts.quest_status_id = value; } }
		public int BattleStatusId			{ get {	return UserDetailData.whereabouts.battle_status_id; }	private set {	UserDetailData.whereabouts.battle_status_id = value; } }
		public int ProgressId					{ get { return UserDetailData.whereabouts.progress_id; }				set { UserDetailData.whereabouts.progress_id = value; } }
		public int WorldAreaId				{ get { return UserDetailData.whereabouts.world_area_id; }			set { UserDetailData.whereabouts.world_area_id = value; } }
		public int WorldDungeonId			{ get { return UserDetailData.whereabouts.world_dungeon_id; }		set { UserDetailData.whereabouts.world_dungeon_id = value; } }
		public string Server { get { return UserDetailData.whereabouts.server; } set { UserDetailData.whereabouts.server = value; } }
		public string Lobby { get { return UserDetailData.whereabouts.lobby; } set { UserDetailData.whereabouts.lobby = value; } }
		public string Room { get { return UserDetailData.whereabouts.room; } set { UserDetailData.whereabouts.room = value; } }
		public int Actor { get { return UserDetailData.whereabouts.actor; } set { UserDetailData.whereabouts.actor = value; } }
		public string Session { get { return UserDetailData.whereabouts.session; } set { UserDetailData.whereabouts.session = value; } }
		public QuestRaidData QuestRaidData { get { return UserDetailData.whereabouts.raidList; } set { UserDetailData.whereabouts.raidList = value; } }

		// ギルド承認可否
		public bool InviteGuildApprove 		{ get{ return UserDetailData.invite_guild == 0 ? false : true; } }
		// パーティ承認可否
		public bool InvitePartyApprove 		{ get{ return UserDetailData.invite_party == 0 ? false : true; } }

		// ギルドビギナー班メンバー
		public bool IsBeginnerGuildMember 	{ get { return Guild.user_group_id == CpDefine.BEGINNER_USER_GROUP; } }
			
		/// <summary>
		/// メインジョブの経験値設定処理
		/// </summary>
		/// <param name="job_exp_">経験値</param>
		public void SetMainJobExp(int job_exp_)
		{
			// The call is skipped before SetupParamater has built the job info.
			if (main_job_info_ != null)
			{
				main_job_info_.SetExp(job_exp_);
			}
		}

		/// <summary>
		/// サブジョブの経験値設定処理
		/// </summary>
		/// <param name="job_exp_">経験値</param>
		public void SetSubJobExp(int job_exp_)
		{
			if (sub_job_info_ != null)
			{
				sub_job_info_.SetExp(job_exp_);
			}
		}

		#region Equipment

		public void SetEquipment_M(ulong user_equipment_id, int equipment_id, EnumDefine.Element element)
		{
			m.user_equipment_id = user_equipment_id;
			m.equipment_id      = equipment_id;
			m.element           = element;
		}
		public EquipmentStruct Equipment_M{ get{ return m;} }

		public void SetEquipment_LW(ulong user_equipment_id, int equipment_id, EnumDefine.Element element)
		{
			lw.user_equipment_id = user_equipment_id;
			lw.equipment_id      = equipment_id;
			lw.element           = element;
		}
		public EquipmentStruct Equipment_LW{ get{ return lw;} }

		public void SetEquipment_H(ulong user_equipment_id, int equipment_id, EnumDefine.Element element)
		{
			h.user_equipment_id = user_equipment_id;
			h.equipment_id      = equipment_id;
			h.element           = element;
		}
		public EquipmentStruct Equipment_H{ get{ return h;} }

		public void SetEquipment_A(ulong user_equipment_id, int equipment_id, EnumDefine.Element element)
		{
			a.user_equipment_id = user_equipment_id;
			a.equipment_id      = equipment_id;
			a.element           = element;
		}
		public EquipmentStruct Equipment_A{ get{ return a;} }

		public void SetEquipment_G(ulong user_equipment_id, int equipment_id, EnumDefine.Element element)
		{
			g.user_equipment_id = user_equipment_id;
			g.equipment_id      = equipment_id;
			g.element           = element;
		}
		public EquipmentStruct Equipment_G{ get{ return g;} }

		public void SetEquipment_B(ulong user_equipment_id, int equipment_id, EnumDefine.Element element)
		{
			b.user_equipment_id = user_equipment_id;
			b.equipment_id      = equipment_id;
			b.element           = element;
		}
		public EquipmentStruct Equipment_B{ get{ return b;} }

		public void SetEquipment_S1(ulong user_equipment_id, int equipment_id, EnumDefine.Element element)
		{
			s1.user_equipment_id = user_equipment_id;
			s1.equipment_id      = equipment_id;
			s1.element           = element;
		}
		public EquipmentStruct Equipment_S1{ get{ return s1;} }

		public void SetEquipment_S2(ulong user_equipment_id, int equipment_id, EnumDefine.Element element)
		{
			s2.user_equipment_id = user_equipment_id;
			s2.equipment_id      = equipment_id;
			s2.element           = element;
		}
		public EquipmentStruct Equipment_S2{ get{ return s2;} }

		public void SetEquipment_S3(ulong user_equipment_id, int equipment_id, EnumDefine.Element element)
		{
			s3.user_equipment_id = user_equipment_id;
			s3.equipment_id      = equipment_id;
			s3.element           = element;
		}
		public EquipmentStruct Equipment_S3{ get{ return s3;} }

		public void SetEquipment_S4(ulong user_equipment_id, int equipment_id, EnumDefine.Element element)
		{
			s4.user_equipment_id = user_equipment_id;
			s4.equipment_id      = equipment_id;
			s4.element           = element;
		}
		public EquipmentStruct Equipment_S4{ get{ return s4;} }
		#endregion

		/// <summary>
		/// フォローマーク名を取得
		/// </summary>
		/// <returns>The badge animation.</returns>
		public string FollowBadgeAnimation()
		{
			// Mutual follow is tested first because it implies both of the following flags;
			// otherwise the follow badge is returned, then the follower badge. IsScout picks the
			// "S_" variant, and null means no badge.
			if(IsMutalFollow == true)
			{
				return (IsScout == true) ? "UserBadgeS_MutualFollow" : "UserBadgeMutualFollow";
			}
			else if(IsFollow == true)
			{
				return (IsScout == true) ? "UserBadgeS_Follow" : "UserBadgeFollow";
			}
			else if(IsFollower == true)
			{
				return (IsScout == true) ? "UserBadgeS_Follower" : "UserBadgeFollower" ;
			}

			return null;
		}

		/// <summary>
		/// ユーザーの経験値からレベルを計算する
		/// </summary>
		/// <param name="u_exp_"></param>
		public void SetUserExp(long u_exp_)
		{
			// Overwrites user_rank with the level computed from experience, so after any Import
			// the rank copied from the response is replaced by this value.
			UserDetailData.user_rank = ExperienceTablePeer.CalcLevelByExp(
				EnumDefine.EXPERIENCE_TYPE.USER_RANK, u_exp_);
		}

		/// <summary>
		/// Both getters return the stored lists themselves, not copies; they stay null until
		/// Import(UserDetailUserList) has run SetupAbilityData.
		/// </summary>
		public List<AbilityStruct> GetCommandAbility
		{
			get { return command_ability_list_; }
		}
		public List<AbilityStruct> GetPassiveAbility
		{
			get { return passive_ability_list_; }
		}

		/// <summary>
		/// A list row has no equipment, ability or party data, so only the listed fields reach the
		/// new record. Guild comes from joined_guild, and new_flag above 0 marks the user as new.
		/// Returns this so the call can be chained.
		/// </summary>
		public FollowerInfo Import(ResponseUsersList response)
		{
			UserDetailData = new UserDetailUserList();
			UserDetailData.user_id          = response.user_id;
			UserDetailData.user_name        = response.user_name;
			UserDetailData.total_pow        = response.total_pow;
			UserDetailData.user_exp         = response.user_exp;
			UserDetailData.user_rank        = response.user_rank;
			UserDetailData.main_job_id      = response.main_job_id;
			UserDetailData.main_job_exp     = response.main_job_exp;
			UserDetailData.sub_job_id       = response.sub_job_id;
			UserDetailData.sub_job_exp      = response.sub_job_exp;
			UserDetailData.last_login_date  = response.last_login_date;
			UserDetailData.room             = response.room;
			UserDetailData.condition_status = response.condition_status;
			UserDetailData.guild_list       = response.joined_guild;
			UserDetailData.whereabouts.world_dungeon_id       = response.world_dungeon_id;

			IsNew = response.new_flag > 0;

			SetupParamater();

			return this;
		}


		/// <summary>
		/// Runs the same setup as a list row, then fills equipment slots and both ability lists
		/// from the detail record.
		/// </summary>
		public FollowerInfo Import(UserDetailUserList response)
		{
			UserDetailData = response;

			SetupParamater();
			SetupEquipmentData();
			SetupEquipmentData();
			SetupAbilityData();

			return this;
		}


		public void SetupParamater()
		{
			// Each bit maps to one flag: condition_status 9 gives IsOnline and IsScout, and 6
			// gives IsFollow and IsFollower.
			IsOnline          = (UserDetailData.condition_status &  1) == 0 ? false : true;
			IsFollow          = (UserDetailData.condition_status &  2) == 0 ? false : true;
			IsFollower        = (UserDetailData.condition_status &  4) == 0 ? false : true;
			IsScout           = (UserDetailData.condition_status &  8) == 0 ? false : true;
			IsBlacklistUser   = (UserDetailData.condition_status & 16) == 0 ? false : true;
			main_job_info_ = new JobInfo(UserDetailData.main_job_id, UserDetailData.main_job_exp, true);
			// A sub_job_id of 0 or below gets a default JobInfo, so SubJobData is never left null
			// after setup.
			if (UserDetailData.sub_job_id > 0)
			{
				sub_job_info_ = new JobInfo(UserDetailData.sub_job_id, UserDetailData.sub_job_exp, true);
			}
			else
			{
				sub_job_info_ = new JobInfo();
			}

			SetUserExp(UserDetailData.user_exp);

			SetupGuildData();
			SetupPartyData();
		}

		private void SetupGuildData()
		{
			// An empty or null list leaves guild_ as it was, which after construction is the
			// invalid-group placeholder.
			if (UserDetailData.guild_list != null && UserDetailData.guild_list.Count > 0)
			{
				guild_ = UserDetailData.guild_list[0];
			}
		}

		private void SetupPartyData()
		{
			// An empty or null list leaves party_ unchanged; a list-row Import never sets
			// party_list, so this keeps the earlier value.
			if (UserDetailData.party_list != null && UserDetailData.party_list.Count > 0)
			{
				party_ = UserDetailData.party_list[0];
			}
		}

		/// <summary>
		/// Copies each slot from equipmentInfo, converting the el value to EnumDefine.Element. The
		/// rw entry fills the M slot and lw fills the LW slot.
		/// </summary>
		private void SetupEquipmentData()
		{
			SetEquipment_A(UserDetailData.equipmentInfo.ae.ueid, 
				UserDetailData.equipmentInfo.ae.ei, (EnumDefine.Element) UserDetailData.equipmentInfo.ae.el);
			SetEquipment_H(UserDetailData.equipmentInfo.he.ueid, 
				UserDetailData.equipmentInfo.he.ei, (EnumDefine.Element) UserDetailData.equipmentInfo.he.el);
			SetEquipment_G(UserDetailData.equipmentInfo.ge.ueid, 
				UserDetailData.equipmentInfo.ge.ei, (EnumDefine.Element) UserDetailData.equipmentInfo.ge.el);
			SetEquipment_B(UserDetailData.equipmentInfo.be.ueid, 
				UserDetailData.equipmentInfo.be.ei, (EnumDefine.Element) UserDetailData.equipmentInfo.be.el);
			SetEquipment_M(UserDetailData.equipmentInfo.rw.ueid, 
				UserDetailData.equipmentInfo.rw.ei, (EnumDefine.Element) UserDetailData.equipmentInfo.rw.el);
			SetEquipment_LW(UserDetailData.equipmentInfo.lw.ueid, 
				UserDetailData.equipmentInfo.lw.ei, (EnumDefine.Element) UserDetailData.equipmentInfo.lw.el);
			SetEquipment_S1(UserDetailData.equipmentInfo.s1.ueid, 
				UserDetailData.equipmentInfo.s1.ei, (EnumDefine.Element) UserDetailData.equipmentInfo.s1.el);
			SetEquipment_S2(UserDetailData.equipmentInfo.s2.ueid, 
				UserDetailData.equipmentInfo.s2.ei, (EnumDefine.Element) UserDetailData.equipmentInfo.s2.el);
			SetEquipment_S3(UserDetailData.equipmentInfo.s3.ueid, 
				UserDetailData.equipmentInfo.s3.ei, (EnumDefine.Element) UserDetailData.equipmentInfo.s3.el);
			SetEquipment_S4(UserDetailData.equipmentInfo.s4.ueid, 
				UserDetailData.equipmentInfo.s4.ei, (EnumDefine.Element) UserDetailData.equipmentInfo.s4.el);
		}

		/// <summary>
		/// Reads exactly ten entries, indexes 0 to 9, from each of commandList and passiveList, so
		/// both must hold at least ten. Each entry's num is stored as exp, and type records which
		/// list the ability came from.
		/// </summary>
		private void SetupAbilityData()
		{
			// アビリティリストCreate
			command_ability_list_ = new List<AbilityStruct>(10);
			for (int i = 0; i < 10; i++)
			{
				AbilityStruct ability_struct = new AbilityStruct();
				ability_struct.slot = UserDetailData.abilityList.commandList[i].slot;
				ability_struct.acid = UserDetailData.abilityList.commandList[i].acid;
				ability_struct.aid  = UserDetailData.abilityList.commandList[i].aid;
				ability_struct.exp  = UserDetailData.abilityList.commandList[i].num;
				ability_struct.type = EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY;
				command_ability_list_.Add(ability_struct);
			}

			passive_ability_list_ = new List<AbilityStruct>(10);
			for (int i = 0; i < 10; i++)
			{
				AbilityStruct ability_struct = new AbilityStruct();
				ability_struct.slot = UserDetailData.abilityList.passiveList[i].slot;
				ability_struct.acid = UserDetailData.abilityList.passiveList[i].acid;
				ability_struct.aid  = UserDetailData.abilityList.passiveList[i].aid;
				ability_struct.exp  = UserDetailData.abilityList.passiveList[i].num;
				ability_struct.type = EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY;
				passive_ability_list_.Add(ability_struct);
			}
		}

		/// <summary>
		/// The object initializer runs after the constructor, so the clone gets its own fresh
		/// record before these setters write into it. Job info, SubJobId, ability lists, slots s1
		/// to s4, IsNew and whereabouts are not carried over, so MainJobLevel and SubJobLevel need
		/// setup on the clone before use.
		/// </summary>
		public FollowerInfo Clone()
		{
			return new FollowerInfo()
			{
				UserId           = this.UserId,
				UserName         = this.UserName,
				MainJobId        = this.MainJobId,
				TotalPow         = this.TotalPow,
				LastLoginDate    = this.LastLoginDate,
				UserRank         = this.UserRank,
				NowQuestId       = this.NowQuestId,
				IsOnline         = this.IsOnline,
				IsBlacklistUser  = this.IsBlacklistUser,
				IsFollow         = this.IsFollow,
				IsFollower       = this.IsFollower,
				IsScout          = this.IsScout,
				GiftStatus       = this.GiftStatus,
				IsRecommended    = this.IsRecommended,
				IsJoined         = this.IsJoined,
				// Component Class
				party_           = this.Party,
				guild_           = this.Guild,
				a                = this.a,
				m                = this.m,
				lw               = this.lw,
				h                = this.h,
				g                = this.g,
				b                = this.b,
			};
		}

		#endregion
		/// <summary>
		/// Starts with no job info or ability lists, and with a guild marked by
		/// CpDefine.INVALID_USER_GROUP until an Import supplies one.
		/// </summary>
		public FollowerInfo()
		{
			now_quest_id_       = -1;
			is_blacklist_user_  = false;
			is_follow_user_     = false;
			is_follower_user_   = false;
			is_recommended_     = false;
			is_joined_          = false;
			is_scout_           = false;
			UserDetailData      = new UserDetailUserList();
			guild_              = new GroupInfo();
			party_              = new GroupInfo();
			guild_.user_group_id = CpDefine.INVALID_USER_GROUP;
		}
	}
}
