/*
 * Keeps one player's account data in memory: plain fields, reactive values for name, experience,
 * level and currencies, containers for owned items, the follow, follower and black lists, and
 * guild and party info, plus a container of faith entries. SetUserSaveData fills it from a sync
 * response by turning each JSON string into a dictionary and passing it to the matching importer,
 * then InitializeUserInfo works out capacity limits from master tables and the current level.
 * Level is derived: a subscription recomputes UserLv whenever UserExp changes, so UserMaxLv must
 * be set before experience arrives. FaithContainer keys entries by a per-user id and returns a
 * blank placeholder instead of null when a lookup fails.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MiniJSON;
using UniRx;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// ユーザーデータをまとめて扱うクラス
	/// </summary>
	public sealed partial class CpUserInfo : CpSaveData
	{

		/// <summary>
		/// Starting level, used as UserLv's first value and as the fallback when the experience
		/// table gives a non-positive level.
		/// </summary>
		public static readonly int kInitialUserLevel = 1;
		/// <summary>
		/// Has no initializer, so it is 0 and new users start with zero experience.
		/// </summary>
		public static readonly int kInitialUserExp;

		/// <summary>情報</summary>
		[CpSerializeField(1, "id")]
		private long user_id_;

		/// <summary>
		/// Each CpSerializeField pairs a field with a number and a short key; these keys ('id',
		/// 'y', 'm', 'n', 'bedt', 'fn', 'ic', 'pu') differ from every key ImportFromJSON reads by
		/// hand.
		/// </summary>
		[CpSerializeField(3, "y")]
		private int user_birth_year_;

		[CpSerializeField(4, "m")]
		private int user_birth_month_;

		/// <summary>
		/// Extra equipment slots that RecalcMaxEquipmentCount adds on top of the table default.
		/// </summary>
		[CpSerializeField(8, "n")]
		private int user_equipment_possession_number_;
		[CpSerializeField(10, "bedt")]
		private long beginner_end_datetime_;
		/// <summary>
		/// Extra follow slots that RecalcMaxFollowCount adds to FollowListDefaultCount.
		/// </summary>
		[CpSerializeField(11, "fn")]
		private int user_follow_limit_number_;
		[CpSerializeField(2, "ic")]
		private string invite_code_ = string.Empty;

		/// <summary>
		/// ユーザーステータス
		/// </summary>
		public enum DALTALOR_USER_STATUS
		{
			NON = 0,
			NEW = 1,
			GUEST = 2,
			REGISTED = 3,
			PENALTY = 4,
		};

		/// <summary>
		/// Not serialized here; it stays NON (0) until assigned through UserStatus.
		/// </summary>
		private DALTALOR_USER_STATUS user_status_;
		private string user_uuid_ = string.Empty;							// 端末のユニークID

		private string venus_api_session_key_ = string.Empty;						// ゲートウェイセッションキー
		private string device_token_ = string.Empty;								// push通知のためのachievementサーバー用

		/// <summary>
		/// Defaults to 1, so push permission is on until an import or the setter changes it.
		/// </summary>
		[CpSerializeField(9, "pu")]
		private int is_permit_push_notification_ = 1;

		/// <summary>
		/// Index into CharacterList used by CurrentCharacter; it defaults to 0, so unless it is
		/// changed every character import goes to the first entry.
		/// </summary>
		private int current_character_index_;
		/// <summary>
		/// Raw count stored by the setter; the AuxiliaryEquipmentEquipableCount getter clamps it on
		/// read.
		/// </summary>
		private int auxiliary_equipment_able_count_;

		/// <summary>
		/// Null until SetUserSaveData or ClearGuildInfo assigns a fresh object; JoinedGuild treats
		/// null as not joined.
		/// </summary>
		private CpGroupInfo guild_;

		private CpGroupInfo party_;

		public long UserId
		{
			get { return user_id_; }
			// Besides storing the id, the setter copies its decimal string into SmartBeat and
			// GenericClientSettings; assigning user_id_ directly skips that copying.
			set
			{
				user_id_ = value;

				SmartBeat.SmartBeat.setUserId( UserId.ToString() );
				GenericClientSettings.UserID = UserId.ToString();
			}
		}

		public string UserUuid
		{
			get { return user_uuid_; }
			set { user_uuid_ = value; }
		}
		public string VenusApiSessionKey
		{
			get { return venus_api_session_key_; }
			// Every set also copies the key to GenericClientSettings.SessionKey; only this setter
			// keeps the two in step.
			set
			{
				venus_api_session_key_ = value;
				GenericClientSettings.SessionKey = venus_api_session_key_;
			}
		}

		public string DeviceToken
		{
			get { return device_token_; }
			set { device_token_ = value; }
		}

		public DALTALOR_USER_STATUS UserStatus
		{
			get { return user_status_; }
			set { user_status_ = value; }
		}
		/// <summary>ユーザー名</summary>
		public ReactiveProperty<string> UserName
		{
			get; private set;
		}
		/// <summary>ユーザー誕生年</summary>
		public int UserBirthYear
		{
			get
			{
				return user_birth_year_;
			}
			private set
			{
				user_birth_year_ = value;
			}
		}
		/// <summary>ユーザー誕生月</summary>
		public int UserBirthMonth
		{
			get
			{
				return user_birth_month_;
			}
			private set
			{
				user_birth_month_ = value;
			}
		}
		/// <summary>ユーザーの経験値</summary>
		public ReactiveProperty<long> UserExp
		{
			// Setting Value triggers the constructor's subscription, which recalculates UserLv.
			get; private set;
		}
		/// <summary>ユーザーのレベル</summary>
		public ReactiveProperty<int> UserLv
		{
			// Derived from UserExp by the subscription, so a value written here is replaced on the
			// next experience change.
			get; private set;
		}
		/// <summary>ユーザーレベル上限</summary>
		public int UserMaxLv
		{
			// Cap passed to the level calculation; 0 until SetUserSaveData reads it from the
			// constant table.
			get; private set;
		}
		/// <summary>所持gil</summary>
		public ReactiveProperty<long> UserGil
		{
			get; private set;
		}
		/// <summary>所持gem</summary>
		public ReactiveProperty<long> UserGem
		{
			get; private set;
		}

		/// <summary>
		/// These four are filled from the 'fot', 'fodc', 'foig' and 'foip' keys in ImportFromJSON
		/// and are 0 until then.
		/// </summary>
		public ReactiveProperty<int> FriendOnlyTerepo
		{
			get; private set;
		}
		public ReactiveProperty<int> FriendOnlyChat
		{
			get; private set;
		}
		public ReactiveProperty<int> FriendOnlyInviteGuild
		{
			get; private set;
		}
		public ReactiveProperty<int> FriendOnlyInviteParty
		{
			get; private set;
		}

		/// <summary>装備補助枠数</summary>
		public int UserEquipmentPossessionNumber
		{
			get
			{
				return user_equipment_possession_number_;
			}
			set
			{
				user_equipment_possession_number_ = value;
			}
		}

		/// <summary>フォロー：フォロワー上限数</summary>
		public int UserFollowLimitNumber
		{
			get
			{
				return user_follow_limit_number_;
			}
			set
			{
				user_follow_limit_number_ = value;
			}
		}

		/// <summary>プッシュ通知許可（1：許可、0：拒否）</summary>
		public int IsPermitPushNotification
		{
			get
			{
				return is_permit_push_notification_;
			}
			set
			{
				is_permit_push_notification_ = value;
			}
		}

		/// <summary>メリット　召喚ポイント</summary>
		public ReactiveProperty<int> UserMeritPoint
		{
			get; private set;
		}

		/// <summary>TP消費緩和</summary>
		public double TpCorrectionFactorMul
		{
			get; set;
		}
		public double TpCorrectionFactorAdd
		{
			get; set;
		}

		/// <summary>装備初期所持可能数</summary>
		public int EquipmentDefaultCount
		{
			get
			{
				// Read from the constant table on every access; nothing is cached.
				return (int)ConstantNumberTablePeer.GetValue( ConstantNumberTablePeer.KEY.EQUIPMENT_6 );
			}
		}
		/// <summary>最大装備所持可能数</summary>
		public int MaxEquipmentCount
		{
			// Only RecalcMaxEquipmentCount sets this; it is 0 until InitializeUserInfo runs, and
			// then CheckEquipmentOverflow returns true for any count of 0 or more.
			get; private set;
		}

		/// <summary>所持可能制限数：装備補助</summary>
		public int AuxiliaryEquipmentEquipableCount
		{
			get
			{
				// Example: with 7 stored and a limit of 5 the getter returns 5, while the stored 7
				// is kept.
				if( auxiliary_equipment_able_count_ > CpEquipmentInfo.AuxiliaryEquipmentLimitCount )
				{
					return CpEquipmentInfo.AuxiliaryEquipmentLimitCount;
				}
				return auxiliary_equipment_able_count_;
			}
			set
			{
				auxiliary_equipment_able_count_ = value;
			}
		}

		/// <summary>所持可能制限数：サブ武器</summary>
		public int SubWeaponEquipableCount
		{
			// Set only by RecalcSubWeaponEquipableCount.
			get; private set;
		}

		/// <summary>フォロー数初期最大値</summary>
		public int MaxFollowLimitCount
		{
			// Set only by RecalcMaxFollowCount; before that it is 0 and CanAddFollow returns
			// false.
			get; private set;
		}

		/// <summary>チュートリアル終了フラグ</summary>
		public bool IsFinishedTutorial
		{
			get; set;
		}
		/// <summary>チュートリアルステップ</summary>
		public int TutorialStepNo
		{
			get; set;
		}

		/// <summary>既存ユーザーフラグ</summary>
		public bool IsExistingUsers
		{
			get; set;
		}

		/// <summary>Photonサーバー番号</summary>
		public int PhotonServerNo
		{
			get; set;
		}

		/// <summary>Photonサーバー名</summary>
		public string PhotonServerName
		{
			get; set;
		}

		/// <summary>Photonサーバーid</summary>
		public string PhotonServerId
		{
			get; set;
		}

		/// <summary>ビギナー使用期限</summary>
		public long BeginnerEndDateTime
		{
			get { return beginner_end_datetime_; }
			set { beginner_end_datetime_ = value; }
		}

		/// <summary>現在のキャラクター</summary>
		public CpCharaSaveFormat CurrentCharacter
		{
			// Throws ArgumentOutOfRangeException if the index is outside CharacterList, and the
			// constructor fills the list up front so index 0 exists.
			get { return CharacterList[current_character_index_]; }
		}
		/// <summary> キャラクターリスト</summary>
		public List<CpCharaSaveFormat> CharacterList
		{
			get; private set;
		}

		/// <summary>フォロー数、初期所持可能数</summary>
		public int FollowListDefaultCount
		{
			get
			{
				return (int)ConstantNumberTablePeer.GetValue( ConstantNumberTablePeer.KEY.FOLLOW_USER_7 );
			}
		}
		/// <summary>フォロワー数、最大所持可能数</summary>
		public int FollowerListMaxCount
		{
			get
			{
				// Unlike follows, the follower limit has no per-user bonus; it comes straight from
				// the table.
				return (int)ConstantNumberTablePeer.GetValue( ConstantNumberTablePeer.KEY.FOLLOWER_USER_60 );
			}
		}

		/// <summary>ブラックリスト数、最大所持可能数</summary>
		public int BlackListMaxCount
		{
			get
			{
				return (int)ConstantNumberTablePeer.GetValue( ConstantNumberTablePeer.KEY.BLACK_USER_8 );
			}
		}

		/// <summary>フォロー情報配列</summary>
		public List<FollowerInfo> FollowList
		{
			get; private set;
		}

		/// <summary>フォロワー情報配列</summary>
		public List<FollowerInfo> FollowerList
		{
			get; private set;
		}

		/// <summary>プレーヤーのブラックリスト情報配列</summary>
		public List<FollowerInfo> BlackList
		{
			get; private set;
		}

		/// <summary>ログイン日数</summary>
		public int LoginDays
		{
			get; set;
		}

		/// <summary>スタミナ情報</summary>
		public StaminaInfo StaminaInfo
		{
			get; private set;
		}

		/// <summary>Stamina per nether beast type, as the quest APIs send it.</summary>
		public CpStaminaContainer StaminaContainer
		{
			get; private set;
		}

		/// <summary>Recovery medicines held.</summary>
		public CpRecoveryMedicineContainer RecoveryMedicineContainer
		{
			get; private set;
		}

		/// <summary>The code a friend enters to be counted as invited by this user.</summary>
		public string InviteCode
		{
			get { return invite_code_; }
			set { invite_code_ = value; }
		}

		/// <summary>TP now and at most, as the TP recovery popups show them.</summary>
		public int CurrentTp
		{
			get; set;
		}
		public int TotalTp
		{
			get; set;
		}

		/// <summary>The current character's total power.</summary>
		public int TotalPower
		{
			// Recomputed through CpStatusCalculator on every read, so it follows equipment changes
			// without a cache to refresh.
			get { return CpStatusCalculator.Instance.CalculateStatusParameter( this.CurrentCharacter ).TotalPower; }
		}

		/// <summary>クエスト進行状況</summary>
		public CpQuestProgress QuestProgress
		{
			get; private set;
		}

		/// <summary>装備品コンテナ</summary>
		public CpEquipmentContainer EquipmentContainer
		{
			get; private set;
		}

		/// <summary>アビリティコンテナ</summary>
		public AbilityContainer AbilityContainer
		{
			get; private set;
		}

		/// <summary>アイテムコンテナ</summary>
		public ItemContainer ItemContainer
		{
			get; private set;
		}

		/// <summary>装備クローゼットコンテナ</summary>
		public CpClosetContainer ClosetContainer
		{
			get; private set;
		}
		/// <summary>ゲームイベントフラグ</summary>
		public CpGameEventFlag GameEventFlag
		{
			get; private set;
		}
		/// <summary>ダンジョンのクリア情報のコンテナ</summary>
		public CpDungeonClearContainer DungeonClearContainer
		{
			get; private set;
		}

		/// <summary>信心のコンテナ</summary>
		public FaithContainer FaithContainer
		{
			get; private set;
		}

		/// <summary>信心クローゼットコンテナ</summary>
		public FaithSetContainer FaithSetContainer
		{
			get; private set;
		}

		/// <summary>ギルド情報</summary>
		public CpGroupInfo Guild
		{
			get
			{
				return guild_;
			}
			set
			{
				guild_ = value;
			}
		}
		/// <summary>パーティー情報</summary>
		public CpGroupInfo Party
		{
			get
			{
				return party_;
			}
			set
			{
				party_ = value;
			}
		}


		public int PartyAuthorityLevel
		{
			get; set;
		}
				
		public CpScheduleEvent.ServiceState ServiceState
		{
			get;
			set;
		}

		/// <summary>
		/// Creates every reactive value, container and list up front so importers and getters never
		/// meet null, and links experience to level before any data arrives.
		/// </summary>
		public CpUserInfo()
		{
			this.UserName = new ReactiveProperty<string>( string.Empty );
			this.UserExp = new ReactiveProperty<long>( kInitialUserExp );
			this.UserLv = new ReactiveProperty<int>( kInitialUserLevel );
			this.UserGil = new ReactiveProperty<long>();
			this.UserGem = new ReactiveProperty<long>();
			this.UserMeritPoint = new ReactiveProperty<int>();
			this.FriendOnlyTerepo = new ReactiveProperty<int>();
			this.FriendOnlyChat = new ReactiveProperty<int>();
			this.FriendOnlyInviteGuild = new ReactiveProperty<int>();
			this.FriendOnlyInviteParty = new ReactiveProperty<int>();

			// UniRx's ReactiveProperty pushes its current value on subscribe, so this runs at once
			// with exp 0 and UserMaxLv 0, and a non-positive result falls back to
			// kInitialUserLevel. After that, each new UserExp value recomputes UserLv with
			// UserMaxLv as the cap.
			this.UserExp.Subscribe( exp =>
			{
				var lv = ExperienceTablePeer.CalcLevelByExp( EnumDefine.EXPERIENCE_TYPE.USER_RANK, exp, this.UserMaxLv );
				this.UserLv.Value = lv > 0 ? lv : kInitialUserLevel;
			} );

			this.StaminaInfo = new StaminaInfo();
			this.StaminaContainer = new CpStaminaContainer();
			this.RecoveryMedicineContainer = new CpRecoveryMedicineContainer();

			this.QuestProgress = new CpQuestProgress();

			this.EquipmentContainer = new CpEquipmentContainer();

			this.AbilityContainer = new AbilityContainer();

			this.ItemContainer = new ItemContainer();

			this.GameEventFlag = new CpGameEventFlag();

			this.ClosetContainer = new CpClosetContainer();

			this.CharacterList = new List<CpCharaSaveFormat>();
			this.FollowList = new List<FollowerInfo>();
			this.FollowerList = new List<FollowerInfo>();
			this.BlackList = new List<FollowerInfo>();

			this.DungeonClearContainer = new CpDungeonClearContainer();

			this.FaithContainer = new FaithContainer();
			this.FaithSetContainer = new FaithSetContainer();

			// Fills CharacterList up to CpDefine.UserCharacterMaxCount entries named User_0,
			// User_1 and so on; the condition tests the list size and count only supplies the
			// suffix.
			for( int count = 0 ; this.CharacterList.Count < CpDefine.UserCharacterMaxCount ; count++ )
			{
				this.CharacterList.Add( new CpCharaSaveFormat( "User_" + count ) );
			}
		}

		/// <summary>
		/// Order matters: UserMaxLv is read first so the experience import yields a capped level,
		/// account fields come before per-character data, and InitializeUserInfo runs last because
		/// its recalculations read the imported level and slot bonuses. Any empty string in the
		/// response becomes an empty dictionary through DeserializeJson.
		/// </summary>
		public void SetUserSaveData( SaveDataSyncResponse response )
		{
			this.UserMaxLv = (int)ConstantNumberTablePeer.GetValue( ConstantNumberTablePeer.KEY.USER_RANK_MAX );

			ImportFromJSON( DeserializeJson( response.UserInfo ) );

			// All character sections go into CurrentCharacter only; the other CharacterList
			// entries keep their constructor defaults.
			this.CurrentCharacter.ImportCharacterInfo( DeserializeJson( response.CharacterInfo ) );

			this.CurrentCharacter.ImportCharacterEquipment( DeserializeJson( response.CharacterEquipment ) );

			this.CurrentCharacter.ImportAuxiliaryEquipment( DeserializeJson( response.CharacterAuxiliaryEquipment ) );

			this.CurrentCharacter.ImportAvatarEquipment( DeserializeJson( response.CharacterAvatarEquipment ) );
			
			this.CurrentCharacter.ImportJobContainer( DeserializeJson( response.CharacterJobContainer ) );

			this.CurrentCharacter.ImportCharacterJobInfo( DeserializeJson( response.CharacterJobInfo ) );

			this.CurrentCharacter.ImportCharacterAbility( DeserializeJson( response.CharacterAbility ) );

			this.CurrentCharacter.ImportCharacterFaith( DeserializeJson( response.CharacterFaith ) );

			this.EquipmentContainer.ImportFromJSON( DeserializeJson( response.EquipmentContainer ) );

			this.AbilityContainer.ImportFromJSON( DeserializeJson( response.AbilityContainer ) );

			this.ItemContainer.ImportFromJSON( DeserializeJson( response.ItemContainer ) );

			this.QuestProgress.ImportFromJSON( DeserializeJson( response.QuestProgress ) );

			this.ClosetContainer.ImportFromJSON( DeserializeJson( response.ClosetContainer ) );

			this.GameEventFlag.ImportFromJSON( DeserializeJson( response.GameEventFlag ) );

			this.FaithContainer.ImportFromJSON( DeserializeJson( response.FaithContainer ) );

			this.FaithSetContainer.ImportFromJSON( DeserializeJson( response.ClosetFaithContainer ) );

			// Quest clears are passed as response.questClearList directly, without the JSON step
			// the other sections use.
			DungeonClearContainer.ImportData( response.questClearList );

			// Guild and party are rebuilt on every sync, so references taken before this call
			// still point at the old objects.
			this.guild_ = new CpGroupInfo();
			this.guild_.ImportAutoPrimitive( DeserializeJson( response.Guild ) );
			this.party_ = new CpGroupInfo();
			this.party_.ImportAutoPrimitive( DeserializeJson( response.Party ) );

			InitializeUserInfo();
		}

		/// <summary>
		/// Recomputes the four derived limits and copies the user name to the current character;
		/// none of these update on their own, so call it again after level or slot bonuses change.
		/// </summary>
		public void InitializeUserInfo()
		{
			// The sub-weapon and auxiliary counts read UserLv, which must already reflect the
			// imported experience.
			this.RecalcSubWeaponEquipableCount();
			this.RecalcAuxiliaryEquipmentEquipableCount();
			this.RecalcMaxEquipmentCount();
			this.RecalcMaxFollowCount();

			this.CurrentCharacter.Name = this.UserName.Value;
		}

		/// <summary>
		/// json_dicからファイルプロパティの変数へ格納。
		/// </summary>
		/// <param name="json_dic">Json直列化戻し辞書</param>
		[CpLuaIgnoreBind]
		public override void ImportFromJSON( Dictionary<string, object> json_dic )
		{
			// Attribute-marked fields are handled first; the reactive values below are set by
			// hand, and setting their Value notifies subscribers. Each of these keys is optional,
			// and an absent key leaves the current value.
			ImportAutoPrimitive( json_dic );

			object value;
			if( json_dic.TryGetValue( "u", out value ) )				// ユーザネーム
			{
				this.UserName.Value = System.Convert.ToString( value );
			}
			if( json_dic.TryGetValue( "e", out value ) )				// 経験値
			{
				// Assigning experience here recalculates UserLv through the constructor's
				// subscription; Convert.ToInt64 accepts the long or double that MiniJSON produces
				// for numbers.
				this.UserExp.Value = System.Convert.ToInt64( value );
			}
			if( json_dic.TryGetValue( "gil", out value ) )				// 所持gil
			{
				this.UserGil.Value = System.Convert.ToInt64( value );
			}
			if( json_dic.TryGetValue( "gem", out value ) )				// 所持gem
			{
				this.UserGem.Value = System.Convert.ToInt64( value );
			}

			// Absent stamina keys leave 0, and SetInfo below runs anyway, so a dictionary without
			// them resets stamina to 0 of 0.
			int stamina = 0;
			if( json_dic.TryGetValue( "stamina", out value ) )			// スタミナ
			{
				// Convert.ToInt32 throws OverflowException for values outside the int range.
				stamina = System.Convert.ToInt32( value );
			}
			int max_stamina = 0;
			if( json_dic.TryGetValue( "maxStamina", out value ) )		// スタミナ最大値
			{
				max_stamina = System.Convert.ToInt32( value );
			}
			
			if( json_dic.TryGetValue( "meripo", out value ) )			// メリットポイント
			{
				this.UserMeritPoint.Value = System.Convert.ToInt32( value );
			}
			if( json_dic.TryGetValue( "fot", out value ) )				// テレポリスト
			{
				this.FriendOnlyTerepo.Value = System.Convert.ToInt32( value );
			}
			if( json_dic.TryGetValue( "fodc", out value ) )				// チャット通知
			{
				this.FriendOnlyChat.Value = System.Convert.ToInt32( value );
			}
			if( json_dic.TryGetValue( "foig", out value ) )				// ギルド通知
			{
				this.FriendOnlyInviteGuild.Value = System.Convert.ToInt32( value );
			}
			if( json_dic.TryGetValue( "foip", out value ) )				// パーティ通知
			{
				this.FriendOnlyInviteParty.Value = System.Convert.ToInt32( value );
			}

			this.StaminaInfo.SetInfo( stamina, max_stamina );
		}

		// フォロー情報配列初期化
		public void ImportFollowList( GetFollowerOrBlackUserResponse res )
		{
			if( res == null )
			{
				return;
			}

			// Rebuilds the list from the response with no capacity or duplicate check, unlike
			// AddFollow; a null response leaves the current list as it is.
			FollowList.Clear();

			// count is read once before the loop, and the response list is only read.
			for( int count = res.userList.Count, i = 0 ; i < count ; i++ )
			{
				var follow = new FollowerInfo();
				follow.Import( res.userList[i] );
				FollowList.Add( follow );
			}
		}
		public void ImportFollowerList( GetFollowerOrBlackUserResponse res )
		{
			if( res == null )
			{
				return;
			}

			// Same rebuild as ImportFollowList, into FollowerList.
			FollowerList.Clear();

			for( int count = res.userList.Count, i = 0 ; i < count ; i++ )
			{
				var follow = new FollowerInfo();
				follow.Import( res.userList[i] );
				FollowerList.Add( follow );
			}
		}
		public void ImportBlackList( GetFollowerOrBlackUserResponse res )
		{
			if( res == null )
			{
				return;
			}

			// Same rebuild, into BlackList.
			BlackList.Clear();

			for( int count = res.userList.Count, i = 0 ; i < count ; i++ )
			{
				var follow = new FollowerInfo();
				follow.Import( res.userList[i] );
				BlackList.Add( follow );
			}
		}

		/// <summary>
		/// 年齢の取得。
		/// </summary>
		/// <returns>年齢</returns>
		public int GetUserAge( CpServerTimeUpdater server_time )
		{
			// Passes the stored birth fields; while they are still 0, the DateTime built in the
			// overload throws ArgumentOutOfRangeException.
			return GetUserAge( server_time, this.UserBirthYear, this.UserBirthMonth );
		}

		/// <summary>
		/// 誕生日の登録。
		/// 月は 1〜12 で設定する。
		/// </summary>
		/// <param name="birth_year">誕生年</param>
		/// <param name="birth_month">誕生月</param>
		public void RegisterUserBirth( int birth_year, int birth_month )
		{
			// Stored as given with no range check; GetUserAge needs a month from 1 to 12 and a
			// year DateTime accepts.
			this.UserBirthYear = birth_year;
			this.UserBirthMonth = birth_month;
		}

		/// <summary>
		/// プレイヤーのフォロー追加の可否。
		/// </summary>
		/// <returns>可： True、不可： False</returns>
		public bool CanAddFollow()
		{
			// Example: a table default of 7 and a bonus of 3 give a limit of 10, so a follow is
			// allowed while the list holds 9 or fewer.
			return ( this.FollowList.Count < this.MaxFollowLimitCount );
		}

		/// <summary>
		/// プレイヤーのフォロワー追加の可否。
		/// </summary>
		/// <returns>可： True、不可： False</returns>
		public bool CanAddFollower()
		{
			return ( this.FollowerList.Count < this.FollowerListMaxCount );
		}

		/// <summary>
		/// プレイヤーのブラックリスト追加の可否。
		/// </summary>
		/// <returns>可： True、不可： False</returns>
		public bool CanAddBlackList()
		{
			return ( this.BlackList.Count < this.BlackListMaxCount );
		}

		/// <summary>
		/// プレイヤーのフォロー追加。
		/// </summary>
		/// <param name="follow_info">フォロー情報</param>
		public void AddFollow( FollowerInfo follow_info )
		{
			// The flag is written on the passed object first, so it ends up true even when the
			// list is full or already holds that user and nothing is added.
			follow_info.IsFollow = true;
			if( this.CanAddFollow() )
			{
				// Entries are matched by UserId, not by reference, so a second object for the same
				// user is ignored.
				foreach( var follow in this.FollowList )
				{
					if( follow.UserId == follow_info.UserId )
					{
						return;
					}
				}
				this.FollowList.Add( follow_info );
			}
		}
		/// <summary>
		/// プレイヤーのフォロー削除。
		/// </summary>
		/// <param name="follow_info">フォロー情報</param>
		public void RemoveFollow( FollowerInfo follow_info )
		{
			follow_info.IsFollow = false;
			// Removing inside foreach works only because of the break right after it, since going
			// on with the enumeration after Remove would throw InvalidOperationException; at most
			// the first entry with that UserId is removed.
			foreach( var follow in this.FollowList )
			{
				if( follow.UserId == follow_info.UserId )
				{
					this.FollowList.Remove( follow );
					break;
				}
			}
		}

		/// <summary>
		/// プレイヤーのフォロワー追加。
		/// </summary>
		/// <param name="follower_info">フォロワー情報</param>
		public void AddFollower( FollowerInfo follower_info )
		{
			// Same flow as AddFollow, with FollowerListMaxCount as the cap.
			follower_info.IsFollower = true;
			if( this.CanAddFollower() )
			{
				foreach( var follower in this.FollowerList )
				{
					if( follower.UserId == follower_info.UserId )
					{
						return;
					}
				}
				this.FollowerList.Add( follower_info );
			}
		}
		/// <summary>
		/// プレイヤーのフォロワー削除。
		/// </summary>
		/// <param name="follower_info">フォロワー情報</param>
		public void RemoveFollower( FollowerInfo follower_info )
		{
			follower_info.IsFollower = false;
			// Same pattern as RemoveFollow, on FollowerList.
			foreach( var follower in this.FollowerList )
			{
				if( follower.UserId == follower_info.UserId )
				{
					this.FollowerList.Remove( follower );
					break;
				}
			}
		}

		/// <summary>
		/// プレイヤーのブラックリスト追加。
		/// </summary>
		/// <param name="black_info">フォロー情報</param>
		public void AddBlackList( FollowerInfo black_info )
		{
			// Same flow as AddFollow, with BlackListMaxCount as the cap.
			black_info.IsBlacklistUser = true;
			if( this.CanAddBlackList() )
			{
				foreach( var black in this.BlackList )
				{
					if( black.UserId == black_info.UserId )
					{
						return;
					}
				}
				this.BlackList.Add( black_info );
			}
		}
		/// <summary>
		/// プレイヤーのブラックリスト削除。
		/// </summary>
		/// <param name="black_info">フォロー情報</param>
		public void RemoveBlackList( FollowerInfo black_info )
		{
			black_info.IsBlacklistUser = false;
			// Same pattern as RemoveFollow, on BlackList.
			foreach( var black in this.BlackList )
			{
				if( black.UserId == black_info.UserId )
				{
					this.BlackList.Remove( black );
					break;
				}
			}
		}

		/// <summary>
		/// 装備品所持数を再計算
		/// </summary>
		public void RecalcMaxEquipmentCount()
		{
			// Example: a table default of 100 plus 20 bonus slots gives 120; run it again after
			// UserEquipmentPossessionNumber changes.
			this.MaxEquipmentCount = this.EquipmentDefaultCount + this.UserEquipmentPossessionNumber;
		}

		/// <summary>
		/// 装備品所持数を再計算
		/// </summary>
		public void RecalcAuxiliaryEquipmentEquipableCount()
		{
			// Takes every enhance entry of this type unlocked at the current level or below and
			// sums their AssetNum; entries of 1 and 2 give 3, which the property getter may then
			// clamp.
			var user_enhance_info_list = MasterDataPeer.GetMasterData().GetUserEnhanceInfoAtUserRankOrLess( (int)EnumDefine.USER_ENHANCE_TYPE.EQUIPMENT_SEPCIAL, this.UserLv.Value );
			int count = user_enhance_info_list.Sum( score => score.AssetNum );

			this.AuxiliaryEquipmentEquipableCount = count; 
		}

		/// <summary>
		/// サブ武器所持数を再計算
		/// </summary>
		public void RecalcSubWeaponEquipableCount()
		{
			var user_enhance_info_list = MasterDataPeer.GetMasterData().GetUserEnhanceInfoAtUserRankOrLess( (int)EnumDefine.USER_ENHANCE_TYPE.SUBWEAPON_ADD_DEPOT, this.UserLv.Value );
			// Same sum for the sub-weapon depot type; no clamp is applied to this count.
			int count = user_enhance_info_list.Sum( score => score.AssetNum );

			this.SubWeaponEquipableCount = count;
		}

		public void RecalcMaxFollowCount()
		{
			// Table default plus the per-user bonus stored in user_follow_limit_number_.
			this.MaxFollowLimitCount = this.FollowListDefaultCount + this.UserFollowLimitNumber;
		}

		/// <summary>
		/// 装備品の最大数を超過しているかを判定
		/// </summary>
		public bool CheckEquipmentOverflow( int now_equipment )
		{
			// A count equal to the limit already counts as overflow: with a limit of 120, 120
			// returns true and 119 returns false.
			if( now_equipment >= this.MaxEquipmentCount )
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// 指定されたレベルの上昇に必要な累計経験値を取得
		/// </summary>
		/// <param name="next_level">次のレベル</param>
		/// <returns>ターゲットのレベルになるために必要な累計経験値</returns>
		public static int GetNeedExpAtLevel( int next_level )
		{
			// Difference of two cumulative totals: if level 4 needs 300 in total and level 5 needs
			// 450, this returns 150.
			int current_lv_exp = GetExpAtLevel( next_level - 1 );
			int next_lv_exp = GetExpAtLevel( next_level );

			return ( next_lv_exp - current_lv_exp );
		}

		/// <summary>
		/// 指定されたレベルになるために必要な累計経験値を取得
		/// </summary>
		/// <param name="level">レベル</param>
		/// <returns>ターゲットのレベルになるために必要な累計経験値</returns>
		public static int GetExpAtLevel( int level )
		{
			return ExperienceTablePeer.CalcExpByLevel( EnumDefine.EXPERIENCE_TYPE.USER_RANK, level );
		}

		/// <summary>
		/// 年齢の取得。
		/// </summary>
		/// <param name="year">誕生年</param>
		/// <param name="month">誕生月</param>
		/// <returns>年齢</returns>
		int GetUserAge( CpServerTimeUpdater server_time, int year, int month )
		{
			// Age is measured from the first day of the birth month.
			DateTime base_date = new DateTime( year, month, 1 );

			// Convert.ToInt32 rounds the total days to an int, then integer division by 365
			// truncates, so FloorToInt already gets a whole number; 7304.6 days rounds to 7305,
			// and 7305 / 365 gives 20.
			int age = Mathf.FloorToInt( Convert.ToInt32( ( server_time.GetServerDateTime() - base_date ).TotalDays ) / 365 );
			return age;
		}

		/// <summary>
		/// ギルドに所属しているかを判定
		/// </summary>
		public bool JoinedGuild()
		{
			// A null guild or a negative group id counts as not joined; an id of 0 counts as
			// joined.
			if( this.guild_ == null )
			{
				return false;
			}
			else
			{
				if( this.guild_.user_group_id < 0 )
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// パーティーに所属しているかを判定
		/// </summary>
		public bool JoinedParty()
		{
			// Stricter than JoinedGuild: the party group id must be positive, so 0 counts as not
			// joined.
			if( this.party_ == null )
			{
				return false;
			}
			else
			{
				if( this.party_.user_group_id <= 0 )
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// ギルド情報初期化
		/// </summary>
		public void ClearGuildInfo()
		{
			// Replaces rather than nulls, so Guild stays non-null afterwards.
			this.guild_ = new CpGroupInfo();
		}

		/// <summary>
		/// パーティー情報初期化
		/// </summary>
		public void ClearPartyInfo()
		{
			this.party_ = new CpGroupInfo();
		}

		/// <summary>
		/// 引数で渡した装備品をプレイヤーの保持するすべてのClosetContainerから削除する。
		/// </summary>
		public void RemoveEquipmentsFromAllContainers( List<CpEquipmentStatusInfo> esi_list )
		{
			// Every closet drops each listed equipment before EquipmentContainer removes the whole
			// list, so no closet keeps an id that the container no longer has.
			foreach( CpEquipmentStatusInfo esi in esi_list )
			{
				foreach( CpClosetInfo closet in this.ClosetContainer.List )
				{
					if( closet.IsContainsUserEquipmentId( esi.UserEquipmentId ) )
					{
						closet.RemoveEquipment( esi.UserEquipmentId );
					}
				}
            }

			this.EquipmentContainer.RemoveEquipments( esi_list );
        }
		
		/// <summary>
		/// Same as the overload above; the values serve as user equipment ids for the closet checks
		/// and go unchanged to EquipmentContainer.
		/// </summary>
		public void RemoveEquipmentsFromAllContainers( List<ulong> container_indices )
		{
			foreach( ulong container_index in container_indices )
			{
				foreach( CpClosetInfo closet in this.ClosetContainer.List )
				{
					if( closet.IsContainsUserEquipmentId( container_index ) )
					{
						closet.RemoveEquipment( container_index );
					}
				}
            }

			this.EquipmentContainer.RemoveEquipments( container_indices );
        }

		/// <summary>
		/// 職業変更画面が解放済みの状態かどうか
		/// </summary>
		/// <returns>解放済み</returns>
		public bool UnlockJobSelect()
		{
			// ローカルユーザーの中の人がTutorialをクリアしていないなら、
			// 強制的に変更画面を表示する。
			if( this.IsFinishedTutorial )
			{
				// Once the tutorial is finished, the screen opens only from the level stored under
				// JOB_123 in the constant table.
				return this.UserLv.Value >= (int)ConstantNumberTablePeer.GetValue( ConstantNumberTablePeer.KEY.JOB_123 );
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// 職業が設定可能かどうか
		/// </summary>
		/// <returns>設定可能</returns>
		public bool UnlockJobSelect( int job_id )
		{
			// ローカルユーザーの中の人がTutorialをクリアしていないなら、
			// 強制的に変更画面を表示する。
			if( this.IsFinishedTutorial )
			{
				// With that level reached, the job must be learned in the current character's job
				// container; below it, only the current main job is allowed.
				if( this.UserLv.Value >= (int)ConstantNumberTablePeer.GetValue( ConstantNumberTablePeer.KEY.JOB_123 ) )
				{
					// 習得済みかどうか
					return this.CurrentCharacter.JobContainer.GetJob( job_id ).IsAvailable;
				}
				else
				{
					// レベルが足りない場合は初期職になる。
					return ( job_id == this.CurrentCharacter.MainJob.JobId );
				}
			}
			else
			{
				return ( job_id == this.CurrentCharacter.MainJob.JobId );
			}
		}

		/// <summary>
		/// JSONをデシリアライズ。
		/// </summary>
		public static Dictionary<string, object> DeserializeJson( string json )
		{
			// Null or empty input gives a new empty dictionary, so importers can call TryGetValue
			// without a null check.
			if( string.IsNullOrEmpty( json ) )
			{
				return new Dictionary<string, object>();
			}

			// A top-level JSON array or scalar fails this cast with InvalidCastException.
			return (Dictionary<string, object>)Json.Deserialize( json );
		}
	}

	/// <summary>
	/// ユーザーが所持する信心のコンテナ
	/// </summary>
	public class FaithContainer : CpSaveData
	{
		/// <summary>信心情報</summary>
		public List<FaithInfo> List
		{
			get;
			private set;
		}

		public FaithContainer()
		{
			this.List = new List<FaithInfo>();
		}

		public override void ImportFromJSON( Dictionary<string, object> json_dic )
		{
			// Clearing first means an absent 'list' key leaves the container empty instead of
			// keeping old entries.
			this.List.Clear();

			object value;
			if( json_dic.TryGetValue( "list", out value ) )
			{
				// Each element must deserialize to a JSON object; any other type fails the cast.
				var array = (List<object>)value;
				array.ForEach( item =>
				{
					var faith = new FaithInfo();
					faith.ImportFromJSON( (Dictionary<string, object>)item );
					this.List.Add( faith );
				} );
			}
		}

		/// <summary>
		/// 信心を追加
		/// </summary>
		public void AddFaith( ulong user_faith_id, int faith_id, int limit_break_level, long exp )
		{
			this.AddFaith( new FaithInfo( user_faith_id, faith_id, limit_break_level, exp ) );
		}

		/// <summary>
		/// 信心を追加
		/// </summary>
		public void AddFaith( ulong user_faith_id, int faith_id, long exp )
		{
			// Omitted limit break level and experience fall back to FaithInfo's initial constants.
			this.AddFaith( user_faith_id, faith_id, FaithInfo.kInitialLimitBreakLevel, exp );
		}

		/// <summary>
		/// 信心を追加
		/// </summary>
		public void AddFaith( ulong user_faith_id, int faith_id )
		{
			this.AddFaith( user_faith_id, faith_id, FaithInfo.kInitialLimitBreakLevel, FaithInfo.kInitialExp );
		}

		/// <summary>
		/// 信心を追加
		/// </summary>
		public void AddFaith( FaithInfo faith_info )
		{
			// 既に持っている場合は、削除する
			FaithInfo tmp;
			// Replacing by UserFaithId keeps one entry per id, but the replacement is appended, so
			// it moves to the end of the list.
			if( this.TryGetFaith( faith_info.UserFaithId, out tmp ) )
			{
				this.RemoveFaith( tmp );
			}

			this.List.Add( faith_info );
		}

		/// <summary>
		/// 信心を削除。
		/// </summary>
		public void RemoveFaith( ulong user_faith_id )
		{
			// An unknown id gives a blank placeholder that is not in the list, so Remove finds
			// nothing and the list is unchanged.
			this.RemoveFaith( this.GetFaith( user_faith_id ) );
		}

		/// <summary>
		/// 信心を削除
		/// </summary>
		public void RemoveFaith( FaithInfo faith_info )
		{
			this.List.Remove( faith_info );
		}

		/// <summary>
		/// 信心を取得
		/// </summary>
		public FaithInfo GetFaith( ulong user_faith_id )
		{
			// Returns a new blank FaithInfo instead of null when nothing matches; callers tell it
			// apart with IsValid.
			return this.List.Find( (FaithInfo info) =>
			{
				return ( info.UserFaithId == user_faith_id );
			} ) ?? new FaithInfo();
		}

		/// <summary>
		/// 信心を取得
		/// </summary>
		public FaithInfo GetFaith( int faith_id )
		{
			// The first entry with this master faith id wins, since several held faiths can share
			// one FaithId.
			return this.List.Find( (FaithInfo info) =>
			{
				return ( info.FaithId == faith_id );
			} ) ?? new FaithInfo();
		}

		/// <summary>
		/// 信心を取得
		/// </summary>
		public bool TryGetFaith( ulong user_faith_id, out FaithInfo faith_info )
		{
			faith_info = this.GetFaith( user_faith_id );
			return faith_info.IsValid();
		}

		/// <summary>
		/// 信心を取得
		/// </summary>
		public bool TryGetFaith( int faith_id, out FaithInfo faith_info )
		{
			faith_info = this.GetFaith( faith_id );
			return faith_info.IsValid();
		}

		/// <summary>
		/// 信心を所持しているかどうかを判定
		/// </summary>
		public bool IsContains( ulong user_faith_id )
		{
			return this.GetFaith( user_faith_id ).IsValid();
		}

		/// <summary>
		/// 信心を所持しているかどうかを判定
		/// </summary>
		public bool IsContains( int faith_id )
		{
			return this.GetFaith( faith_id ).IsValid();
		}

		/// <summary>
		/// 指定した信心IDの信心リストを取得
		/// </summary>
		public List<FaithInfo> GetFaiths( ICollection<ulong> user_faith_ids )
		{
			return this.List.FindAll( (FaithInfo info) =>
			{
				return ( user_faith_ids.Contains( info.UserFaithId ) );
			} );
		}

		/// <summary>
		/// 指定した信心IDの信心リストを取得
		/// </summary>
		public List<FaithInfo> GetFaiths( ICollection<int> faith_ids )
		{
			return this.List.FindAll( (FaithInfo info) =>
			{
				return ( faith_ids.Contains( info.FaithId ) );
			} );
		}

		/// <summary>
		/// 信心を所持している場合は限界突破レベルを設定。
		/// </summary>
		public void SetFaithLimitBreakLevel( ulong user_faith_id, int limit_break_level )
		{
			// For an unknown id the value lands on a throwaway placeholder, so the call has no
			// effect.
			this.GetFaith( user_faith_id ).LimitBreakLevel.Value = limit_break_level;
		}

		/// <summary>
		/// 信心を所持している場合は経験値を設定。
		/// </summary>
		public void SetFaithExp( ulong user_faith_id, long exp )
		{
			this.GetFaith( user_faith_id ).Exp.Value = exp;
		}

		/// <summary>
		/// コピー。
		/// </summary>
		public FaithContainer Clone()
		{
			// MemberwiseClone copies the fields, then List gets its own list object; the FaithInfo
			// entries stay shared, so editing one through the clone changes the original too,
			// while adding or removing entries does not.
			var obj = (FaithContainer)this.MemberwiseClone();
			obj.List = new List<FaithInfo>( this.List );
			return obj;
		}
	}
}
