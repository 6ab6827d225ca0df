/*
 * Turns one asset (an ability, equipment, faith or exchange-shop entry) into a flat record of
 * level, max level, rarity, element, usable job IDs and equipped or set flags for sorting and
 * filtering. Every specialised constructor first chains to the unique-id constructor, which fills
 * the three info properties with empty objects so none is null. The specialised constructor then
 * overwrites the one it uses and reads the user's current character to set the flags. The
 * exchange-item constructor also derives the next reset time, the deadline and the exchangeable
 * state from a supplied server time.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	//ソートキー情報
	public class SortAndFilterKeyInfo
	{
		/// <summary>
		/// For exchange entries this holds ExchangeId cast to ulong.
		/// </summary>
		public ulong						UniqueId			{ get; private set; }		//ユニークID
		/// <summary>
		/// Set to the master table id (AbilityId, EquipmentId or FaithId). For exchange entries it
		/// is set to DisplayOrder instead.
		/// </summary>
		public int							RecodeId			{ get; private set; }		//個別実績取得に使用するId
		public EnumDefine.ASSET_CATEGORY	AssetCategory		{ get; private set; }		//資産タイプ
		public AbilityInfo					AbilityInfo			{ get; private set; }		//アビリティ情報		※自身で作成時をのぞき、無効
		public CpEquipmentStatusInfo		EquipmentStatusInfo	{ get; private set; }		//装備情報				※自身で作成時をのぞき、無効
		public FaithInfo					FaithInfo			{ get; private set; }		//信心情報				※自身で作成時をのぞき、無効
		public int							Level				{ get; private set; }		//レベル
		public int							MaxLevel			{ get; private set; }		//限界突破最大レベル
		public EnumDefine.RARITY			Rarity				{ get; private set; }		//レアリティ
		public EnumDefine.Element			Element				{ get; private set; }		//属性
		/// <summary>
		/// Starts empty. The ability constructor assigns AbilityInfo.EquippedJobIds itself, so the
		/// key shares that list rather than copying it. The faith paths add one job to this initial
		/// list.
		/// </summary>
		public List<int>					JobIds				{ get; private set; } = new List<int>();	//使用可能な職、複数存在する可能性がある
		public bool							IsEquipped			{ get; private set; }		//装備の有無
		public bool							IsSettedFaith		{ get; private set; }		//装備信心設定中の有無
		/// <summary>
		/// Stays MaxValue unless the exchange-item constructor finds a reset interval and a
		/// reference time.
		/// </summary>
		public DateTime						ExchangeResetTime	{ get; private set; } = DateTime.MaxValue;	//アイテム交換所、リセット時間
		public DateTime						ExchangeableDeadline{ get; private set; } = DateTime.MaxValue;	//アイテム交換所、有効期限
		/// <summary>
		/// Only the exchange-item constructor assigns this, so it is INVALID for ability, equipment
		/// and faith keys.
		/// </summary>
		public SortAndFilterInfo.EXCHANGEABLE_FILTER Exchangeable		{ get; private set; }	//アイテム交換可不可能情報

		//汎用コンストラクタ
		public SortAndFilterKeyInfo(ulong unique_id) {
			UniqueId								= unique_id;
			EquipmentStatusInfo						= new CpEquipmentStatusInfo();
			AbilityInfo								= new AbilityInfo();
			FaithInfo								= new FaithInfo();
		}

		//アビリティコンストラクタ
		public SortAndFilterKeyInfo(AbilityInfo ability_info, CpUserInfo user_info) : this(ability_info.UserAbilityId) {
			AbilityInfo								= ability_info;
			RecodeId								= AbilityInfo.AbilityData.AbilityId;
			AssetCategory							= AbilityInfo.AssetCategory;
			Level									= AbilityInfo.Level;
			MaxLevel								= AbilityInfo.MaxLevel;
			Rarity									= (EnumDefine.RARITY)AbilityInfo.AbilityData.RarityId;
			Element									= AbilityInfo.AbilityData.Element;
			JobIds									= AbilityInfo.EquippedJobIds;
			IsEquipped								= user_info.CurrentCharacter.AbilityContainer.IsContainsCommandAbility(AbilityInfo.UserAbilityId) || user_info.CurrentCharacter.AbilityContainer.IsContainsPassiveAbility(AbilityInfo.UserAbilityId);
		}

		//装備コンストラクタ
		public SortAndFilterKeyInfo(CpEquipmentStatusInfo equipment_status_info, CpUserInfo user_info) : this(equipment_status_info.UserEquipmentId) {
			EquipmentStatusInfo						= equipment_status_info;
			RecodeId								= EquipmentStatusInfo.EquipmentData.EquipmentId;
			AssetCategory							= EquipmentStatusInfo.AssetCategory;
			Level									= EquipmentStatusInfo.Level.Value;
			MaxLevel								= EquipmentStatusInfo.MaxLevel;
			Rarity									= (EnumDefine.RARITY)EquipmentStatusInfo.RarityId;
			Element									= EquipmentStatusInfo.Element;
			JobIds									= EquipmentInstallTablePeer.GetJobIdsByInstallGroup(EquipmentStatusInfo.EquipmentData.EquipmentInstallGroup);
			IsEquipped								= user_info.CurrentCharacter.IsContainsUserEquipmentId(EquipmentStatusInfo.UserEquipmentId);
		}

		//信心コンストラクタ
		public SortAndFilterKeyInfo(FaithInfo faith_info, CpUserInfo user_info) : this(faith_info.UserFaithId) {
			FaithInfo								= faith_info;
			RecodeId								= FaithInfo.FaithData.FaithId;
			AssetCategory							= FaithInfo.AssetCategory;
			Level									= FaithInfo.Level.Value;
			MaxLevel								= FaithInfo.MaxLevel;
			JobIds.Add(FaithInfo.JobData.JobId);
			IsSettedFaith							= user_info.FaithSetContainer.GetFaithSetInfo(user_info.CurrentCharacter.CurrentFaithSetNo.Value).IsContainsUserFaithId(FaithInfo.UserFaithId);
		}

		//交換アイテムコンストラクタ
		public SortAndFilterKeyInfo(CpExchangeItemDetailInfo exchange_item_detail_info, CpUserInfo user_info, DateTime server_date_time) : this((ulong)exchange_item_detail_info.ExchangeId) {
			RecodeId								= exchange_item_detail_info.DisplayOrder;
			AssetCategory							= exchange_item_detail_info.AssetCategory;
			switch(exchange_item_detail_info.AssetCategory) {
				case EnumDefine.ASSET_CATEGORY.EQUIP:
					EquipmentStatusInfo				= exchange_item_detail_info.EquipmentStatusInfo;
					Level							= EquipmentStatusInfo.Level.Value;
					MaxLevel						= EquipmentStatusInfo.MaxLevel;
					Rarity							= (EnumDefine.RARITY)EquipmentStatusInfo.RarityId;
					Element							= EquipmentStatusInfo.Element;
					JobIds							= EquipmentInstallTablePeer.GetJobIdsByInstallGroup(EquipmentStatusInfo.EquipmentData.EquipmentInstallGroup);
					// The exchange entry's equipment is not the user's own instance, so IsEquipped
					// is true if any owned equipment with the same EquipmentId is on the current
					// character.
					IsEquipped						= user_info.EquipmentContainer.GetEquipment(EquipmentStatusInfo.EquipmentId).Any(equipment_status_info => { return user_info.CurrentCharacter.IsContainsUserEquipmentId(equipment_status_info.UserEquipmentId); });
					break;
				
				case EnumDefine.ASSET_CATEGORY.FAITH:
					FaithInfo						= exchange_item_detail_info.FaithInfo;
					Level							= FaithInfo.Level.Value;
					MaxLevel						= FaithInfo.MaxLevel;
					JobIds.Add(FaithInfo.JobData.JobId);
					// Matches by FaithId instead of user faith id, so any owned copy of the same
					// faith in the active set counts as set.
					List<ulong> set_user_faith_ids = user_info.FaithSetContainer.GetFaithSetInfo(user_info.CurrentCharacter.CurrentFaithSetNo.Value).GetSettedUserFaithIds();
					List<FaithInfo> set_faiths = user_info.FaithContainer.GetFaiths(set_user_faith_ids);
					IsSettedFaith					= set_faiths.Any(faith_info => { return faith_info.FaithId == FaithInfo.FaithId; });
					break;

				case EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY:
				case EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY:
					AbilityInfo						= exchange_item_detail_info.AbilityInfo;
					Level							= AbilityInfo.Level;
					MaxLevel						= AbilityInfo.MaxLevel;
					Rarity							= (EnumDefine.RARITY)AbilityInfo.AbilityData.RarityId;
					Element							= AbilityInfo.AbilityData.Element;
					JobIds							= AbilityInfo.EquippedJobIds;
					AbilityInfo ability_info		= null;
					// If the user owns no ability with this AbilityId and category, IsEquipped
					// stays false.
					if (user_info.AbilityContainer.TryGetAbility(AbilityInfo.AbilityId, AbilityInfo.AssetCategory, out ability_info)) {
						IsEquipped				  = user_info.CurrentCharacter.AbilityContainer.IsContainsCommandAbility(ability_info.UserAbilityId) || user_info.CurrentCharacter.AbilityContainer.IsContainsPassiveAbility(ability_info.UserAbilityId);
					}
					break;

				case EnumDefine.ASSET_CATEGORY.MATERIA:
					// Materials set only rarity and element, taken from the material table row.
					// Level, MaxLevel and JobIds keep their defaults.
					MaterialTable.MaterialData data = MaterialTablePeer.GetByPk(exchange_item_detail_info.AssetId);
					Rarity							= (EnumDefine.RARITY)data.RarityId;
					Element							= (EnumDefine.Element)data.ElementId;
					break;
			}

			//リセット日時の計算
			if (exchange_item_detail_info.ResetIntervalTimeSpan != TimeSpan.Zero) {
				if (exchange_item_detail_info.ResetReferenceDateTime > DateTime.MinValue) {
					TimeSpan diff_time_span		= server_date_time - exchange_item_detail_info.ResetReferenceDateTime;
					// This gives the time left until the next multiple of the interval after the
					// reference time. Example: interval 24h, reference day0 10:00, server day2
					// 13:00 gives diff 51h, 51 mod 24 = 3h, remain 21h, reset day3 10:00. If diff
					// is an exact multiple, the remainder is 0 and the reset lands a full interval
					// later.
					TimeSpan remain_time_span	= TimeSpan.FromTicks(exchange_item_detail_info.ResetIntervalTimeSpan.Ticks - diff_time_span.Ticks % exchange_item_detail_info.ResetIntervalTimeSpan.Ticks);
					ExchangeResetTime			= server_date_time.Add(remain_time_span);
				} else {
					ExchangeResetTime			= DateTime.MaxValue;
				}
			}

			//有効期限
			ExchangeableDeadline				= exchange_item_detail_info.ExchangeableDeadline > DateTime.MinValue ? exchange_item_detail_info.ExchangeableDeadline : DateTime.MaxValue;

			//交換不可(表示上は選択、交換ボタンで不可を表示)
			Exchangeable						= SortAndFilterInfo.EXCHANGEABLE_FILTER.EXCHANGEABLE;
			// If any one of the four Check calls returns true, the entry is marked not
			// exchangeable. The material check is given 1 as its argument.
			if (exchange_item_detail_info.CheckExchangeableDeadline(server_date_time) || exchange_item_detail_info.CheckExchangeableMaxNumber() || exchange_item_detail_info.CheckMaterialPossessionNumber(1) || exchange_item_detail_info.CheckMaxPossessionNumber()) {
				Exchangeable					= SortAndFilterInfo.EXCHANGEABLE_FILTER.NOT_EXCHANGEABLE;
			}
		}

		/// <summary>
		/// The chained constructor builds three empty info objects. The initializer replaces them
		/// with clones of this key's infos and copies JobIds into a new list, so the clone shares
		/// neither.
		/// </summary>
		public SortAndFilterKeyInfo Clone() {
			return new SortAndFilterKeyInfo(UniqueId) {
				AssetCategory						= AssetCategory,
				RecodeId							= RecodeId,
				AbilityInfo							= AbilityInfo.Clone(),
				EquipmentStatusInfo					= EquipmentStatusInfo.Clone(),
				FaithInfo							= FaithInfo.Clone(),
				Level								= Level,
				MaxLevel							= MaxLevel,
				Rarity								= Rarity,
				Element								= Element,
				JobIds								= new List<int>(JobIds),
				IsEquipped							= IsEquipped,
				IsSettedFaith						= IsSettedFaith,
				ExchangeResetTime					= ExchangeResetTime,
				ExchangeableDeadline				= ExchangeableDeadline,
				Exchangeable						= Exchangeable};
		}
	}
}
