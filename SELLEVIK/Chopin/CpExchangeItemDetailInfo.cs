/*
 * Builds a display-ready record for one exchange-shop entry from a server exchange record and the
 * player's current holdings, then answers whether that entry can be exchanged. The three-argument
 * constructor first stores the flag list, user info and item container. It then copies ids and
 * counts, converts Unix-second times to local DateTime values, and adds each required material
 * through AddExchangeMaterialInfo. Finally it fills name, thumbnail, element, description and
 * owned counts by asset category, from master tables or the user's containers. The Check methods
 * only read those stored values afterwards, and each returns true when the exchange is blocked.
 */
namespace SELLEVIK.Chopin
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>交換アイテムの詳細情報</summary>
	public class CpExchangeItemDetailInfo
	{
		/// <summary>交換ID</summary>
		public int ExchangeId { get; set; }

		/// <summary>表示順序</summary>
		public int DisplayOrder { get; set; }

		/// <summary>種別</summary>
		public EnumDefine.ASSET_CATEGORY AssetCategory { get; set; }

		/// <summary>アセットID (種別に基づく)</summary>
		public int AssetId { get; set; }

		/// <summary>アセット数</summary>
		public long AssetNumber { get; set; }

		/// <summary>アイテム名</summary>
		public string ItemName { get; set; }

		/// <summary>新規フラグ</summary>
		public bool IsNewFlag { get; set; }

		/// <summary>サムネイルのパス</summary>
		public string ThumbPath { get; set; }

		/// <summary>属性</summary>
		public EnumDefine.Element Element { get; set; }

		/// <summary>開始日時</summary>
		public DateTime OpenDateTime { get; set; }

		/// <summary>交換受付期限</summary>
		public DateTime ExchangeableDeadline { get; set; }

		/// <summary>ユーザーが交換した数</summary>
		public int UserExchangeNumber { get; set; }

		/// <summary>交換可能な数 (上限)</summary>
		public int ExchangeableMaxNumber { get; set; }

		/// <summary>リセットの基準日</summary>
		public DateTime ResetReferenceDateTime { get; set; }

		/// <summary>リセット間隔</summary>
		public TimeSpan ResetIntervalTimeSpan { get; set; }

		/// <summary>アイテムの説明文</summary>
		public string ItemDescription { get; set; }

		/// <summary>交換素材リスト</summary>
		public List<ExchangeMaterialInfo> ExchangeMaterialList { get; set; }

		/// <summary>ユーザーの所有数 </summary>
		public long UserPossessionNumber { get; set; }

		/// <summary>ユーザーの所有数(最大)</summary>
		public long MaxPossessionNumber { get; set; }

		/// <summary>所持装備数</summary>
		public long EquipmentPossessionNumber { get; set; }

		/// <summary>装備ステータス</summary>
		public CpEquipmentStatusInfo EquipmentStatusInfo { get; set; }

		/// <summary>アイテムステータス</summary>
		public ItemStatusInfo ItemStatusInfo { get; set; }

		/// <summary>アビリティ情報</summary>
		public AbilityInfo AbilityInfo { get; set; }

		/// <summary>信者情報</summary>
		public FaithInfo FaithInfo { get; set; }

		/// <summary>アイテム情報 </summary>
		private ItemContainer item_container_;

		/// <summary>ユーザー情報 </summary>
		private CpUserInfo user_info_;

		/// <summary>交換新規フラグリスト</summary>
		private List<int> exchange_new_flag_list_;

		/// <summary> constructor </summary>
		public CpExchangeItemDetailInfo()
		{
			// Defaults make "unset" detectable. MinValue dates mean no start or no deadline, and a
			// zero TimeSpan means no reset. The sub-objects are created so they are never null,
			// even for categories the main constructor's switch does not handle.
			this.OpenDateTime				= DateTime.MinValue;
			this.ExchangeableDeadline		= DateTime.MinValue;
			this.ResetReferenceDateTime		= DateTime.MinValue;
			this.ResetIntervalTimeSpan		= TimeSpan.Zero;
			this.ItemDescription			= String.Empty;
			this.ExchangeMaterialList		= new List<ExchangeMaterialInfo>();

			this.EquipmentStatusInfo		= new CpEquipmentStatusInfo();
			this.ItemStatusInfo				= new ItemStatusInfo();
			this.AbilityInfo				= new AbilityInfo();
			this.FaithInfo					= new FaithInfo();
		}

		/// <summary> constructor </summary>
		/// <param name="exchange_item_info">交換情報</param>
		/// <param name="exchange_new_flag_list">交換NEWフラグリスト</param>
		/// <param name="user_info">ユーザー情報</param>
		public CpExchangeItemDetailInfo(ExchangeItemInfo exchange_item_info, List<int> exchange_new_flag_list, CpUserInfo user_info) : this()
		{
			this.exchange_new_flag_list_		= exchange_new_flag_list;
			this.user_info_						= user_info;
			this.item_container_				= this.user_info_.ItemContainer;

			// Only the EQUIP branch uses this container, for the total equipment count and the
			// per-id count.
			CpEquipmentContainer equip_container = this.user_info_.EquipmentContainer;

			this.ExchangeId						= exchange_item_info.exchange_prize_id;
			this.DisplayOrder					= exchange_item_info.display_order;
			this.AssetCategory					= (EnumDefine.ASSET_CATEGORY)exchange_item_info.acid;
			this.AssetId						= exchange_item_info.aid;
			this.AssetNumber					= exchange_item_info.num;
			// The entry is new unless its id is already in the supplied list; see
			// GetExchangeNewFlag.
			this.IsNewFlag						= this.GetExchangeNewFlag(exchange_item_info.exchange_prize_id);
			// A time of 0 or less leaves OpenDateTime at MinValue, which later code treats as "no
			// start time". A positive value is seconds added to the epoch and then shifted to the
			// device's local zone.
			if (exchange_item_info.open_date_time > 0)
			{
				this.OpenDateTime = CpGlobalTime.kUnixEpoch.AddSeconds(exchange_item_info.open_date_time).ToLocalTime();
			}
			// The same rule applies to the deadline. A close time of 0 or less keeps MinValue,
			// which CheckExchangeableDeadline reads as "never expires".
			if (exchange_item_info.close_date_time > 0)
			{
				this.ExchangeableDeadline			= CpGlobalTime.kUnixEpoch.AddSeconds(exchange_item_info.close_date_time).ToLocalTime();
			}
			this.UserExchangeNumber				= exchange_item_info.exchange_number;
			this.ExchangeableMaxNumber			= exchange_item_info.replaceable_number;
			// The reset reference is local midnight of the opening day. An opening at 15:30 local
			// gives 00:00 of that same day, with the time of day dropped.
			if (this.OpenDateTime != DateTime.MinValue)
			{
				this.ResetReferenceDateTime			= new DateTime(this.OpenDateTime.Year, this.OpenDateTime.Month, this.OpenDateTime.Day);
			}
			// The interval is counted in whole days. A reset_interval of 7 gives a 7-day TimeSpan,
			// and 0 or less keeps TimeSpan.Zero.
			if (exchange_item_info.reset_interval > 0)
			{
				this.ResetIntervalTimeSpan			= TimeSpan.FromDays(exchange_item_info.reset_interval);
			}
			this.ItemDescription				= String.Empty;

			// Each requirement becomes one ExchangeMaterialInfo in list order. Entries whose aid
			// is 0 or less are skipped inside AddExchangeMaterialInfo.
			exchange_item_info.require_list.ForEach(item => this.AddExchangeMaterialInfo(item.acid, item.aid, item.num));

			// These locals receive the out results of the TryGet calls below. The properties
			// themselves keep the constructor defaults unless a branch overwrites them.
			AbilityInfo ability_info 			= new AbilityInfo();
			ItemStatusInfo item_info 			= new ItemStatusInfo();

			// For a category not listed here, ItemName and ThumbPath stay null, Element keeps its
			// default, and both possession numbers stay 0.
			switch (this.AssetCategory)
			{
				case EnumDefine.ASSET_CATEGORY.EQUIP:
					this.EquipmentStatusInfo 		= new CpEquipmentStatusInfo(exchange_item_info.aid, (EnumDefine.Element)exchange_item_info.el);
					this.ItemName 					= this.EquipmentStatusInfo.EquipmentData.Name;
					this.ThumbPath 					= this.EquipmentStatusInfo.EquipmentData.ThumbPath;
					this.Element					= this.EquipmentStatusInfo.Element;
					this.ItemDescription			= this.EquipmentStatusInfo.Description;
					// UserPossessionNumber here is the size of the whole equipment container, not
					// the count of this item. The count for this equipment id goes to
					// EquipmentPossessionNumber. MaxPossessionNumber is left at 0, so
					// CheckMaxPossessionNumber returns false for equipment.
					this.UserPossessionNumber		= equip_container.EquipmentCount;
					this.EquipmentPossessionNumber	= equip_container.CountByEquipId(this.EquipmentStatusInfo.EquipmentId, false, false);
					break;

				case EnumDefine.ASSET_CATEGORY.MATERIA:
					MaterialTable.MaterialData material_data 		= MaterialTablePeer.GetByPk(exchange_item_info.aid);
					this.ItemName 									= material_data.Name;
					this.ThumbPath 									= material_data.ThumbPath;
					this.Element									= (EnumDefine.Element)material_data.ElementId;
					this.ItemDescription							= material_data.Description;
					// When the player holds none of this material, a fresh ItemStatusInfo for the
					// id and category supplies Count and MaxCount instead of the container's
					// entry.
					if (!item_container_.TryGetItem(exchange_item_info.aid, this.AssetCategory, out item_info))
					{
						item_info = new ItemStatusInfo(exchange_item_info.aid, this.AssetCategory);
					}
					this.UserPossessionNumber = item_info.Count;
					this.MaxPossessionNumber = item_info.MaxCount;
					break;

				case EnumDefine.ASSET_CATEGORY.MATERIA_EXCHANGE:
					ItemExchangeMaterialTable.ItemExchangeMaterialData item_exchange_material_data		= ItemExchangeMaterialTablePeer.GetByPk(exchange_item_info.aid);
					this.ItemName 													= item_exchange_material_data.Name;
					this.ThumbPath 													= item_exchange_material_data.ThumbPath;
					this.Element													= (EnumDefine.Element)item_exchange_material_data.ElementId;
					this.ItemDescription											= item_exchange_material_data.Description;
					// The same fallback applies as for MATERIA, keyed by the exchange-material id.
					if (!item_container_.TryGetItem(exchange_item_info.aid, this.AssetCategory, out item_info))
					{
						item_info = new ItemStatusInfo(exchange_item_info.aid, this.AssetCategory);
					}
					this.UserPossessionNumber = item_info.Count;
					this.MaxPossessionNumber = item_info.MaxCount;
					break;

				case EnumDefine.ASSET_CATEGORY.RECOVERY_MEDICINE:
					RecoveryMedicineTable.RecoveryMedicineData recovery_medicine_data 	= RecoveryMedicineTablePeer.GetDataByPrimarykey(exchange_item_info.aid);
					this.ItemName 									= recovery_medicine_data.Name;
					this.ThumbPath 									= recovery_medicine_data.ThumbPath;
					this.ItemDescription							= recovery_medicine_data.Description;
					if (!item_container_.TryGetItem(exchange_item_info.aid, this.AssetCategory, out item_info))
					{
						item_info.SetInfo(exchange_item_info.aid, ItemStatusInfo.kInitialCount, this.AssetCategory);
					}
					this.UserPossessionNumber = item_info.Count;
					this.MaxPossessionNumber = item_info.MaxCount;
					break;

				case EnumDefine.ASSET_CATEGORY.GACHA_TICKET:
					GachaTicketTable.GachaTicketData ticket_data 					= GachaTicketTablePeer.GetByPk(exchange_item_info.aid);
					this.ItemName 									= ticket_data.Name;
					this.ThumbPath 									= ticket_data.ThumbPath;
					this.ItemDescription							= ticket_data.Description;
					// Tickets follow the same lookup-or-fresh-instance pattern, so MaxCount comes
					// from whichever instance results.
					if (!item_container_.TryGetItem(exchange_item_info.aid, this.AssetCategory, out item_info))
					{
						item_info = new ItemStatusInfo(exchange_item_info.aid, this.AssetCategory);
					}
					this.UserPossessionNumber = item_info.Count;
					this.MaxPossessionNumber = item_info.MaxCount;
					break;

				// Currency amounts come straight from the user info. MaxPossessionNumber stays 0,
				// so no possession cap applies to gems.
				case EnumDefine.ASSET_CATEGORY.GEM:
					this.ItemName 								= CpItemIcon.GetItemName(this.AssetCategory, exchange_item_info.aid);
					this.ThumbPath 								= CpItemIcon.GetItemImagePath(this.AssetCategory, exchange_item_info.aid);
					this.ItemDescription						= CpItemIcon.GetItemName(this.AssetCategory, exchange_item_info.aid);
					this.UserPossessionNumber					= user_info.UserGem.Value;
					break;

				// Gil is read the same way as gems, with no possession cap checked.
				case EnumDefine.ASSET_CATEGORY.GIL:
					this.ItemName 								= CpItemIcon.GetItemName(this.AssetCategory, exchange_item_info.aid);
					this.ThumbPath 								= CpItemIcon.GetItemImagePath(this.AssetCategory, exchange_item_info.aid);
					this.ItemDescription						= CpItemIcon.GetItemName(this.AssetCategory, exchange_item_info.aid);
					this.UserPossessionNumber					= user_info.UserGil.Value;
					break;

				case EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY:
				case EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY:
					// An ability the player lacks is represented by a new AbilityInfo built with
					// kInvalidExp.
					if (!user_info_.AbilityContainer.TryGetAbility(exchange_item_info.aid, this.AssetCategory, out ability_info))
					{
						ability_info = new AbilityInfo(exchange_item_info.aid, this.AssetCategory, AbilityInfo.kInvalidExp);
					}
					this.AbilityInfo							= ability_info;
					this.ItemName 								= this.AbilityInfo.AbilityData.Name;
					this.ThumbPath 								= this.AbilityInfo.AbilityData.ThumbPath;
					this.Element								= this.AbilityInfo.AbilityData.Element;
					// For abilities the "possession number" is the ability's Exp value rather than
					// an item count.
					this.UserPossessionNumber					= this.AbilityInfo.Exp;
					break;

				case EnumDefine.ASSET_CATEGORY.FAITH:
					// Faith entries set no element, description or possession counts.
					// ItemDescription keeps String.Empty and the counts stay 0.
					this.FaithInfo								= new FaithInfo(exchange_item_info.aid);
					this.ItemName								= CpItemIcon.GetItemName(EnumDefine.ASSET_CATEGORY.FAITH, exchange_item_info.aid);
					this.ThumbPath								= this.FaithInfo.FaithData.ThumbPath;
					break;

				case EnumDefine.ASSET_CATEGORY.FAITH_LIMITBREAK:
					FaithLimitbreakTable.FaithLimitbreakData faith_limitbreak_data 	= FaithLimitbreakTablePeer.GetData(exchange_item_info.aid);
					this.ItemName 									= faith_limitbreak_data.Name;
					this.ThumbPath 									= faith_limitbreak_data.ThumbPath;
					this.ItemDescription							= faith_limitbreak_data.Description;
					// This is the same lookup-or-fresh-instance pattern as the material
					// categories.
					if (!item_container_.TryGetItem(exchange_item_info.aid, this.AssetCategory, out item_info))
					{
						item_info = new ItemStatusInfo(exchange_item_info.aid, this.AssetCategory);
					}
					this.UserPossessionNumber = item_info.Count;
					this.MaxPossessionNumber = item_info.MaxCount;
					break;
			}
		}

		/// <summary>交換可能期限確認</summary>
		/// <param name="server_date_time">現在日時(サーバ時間)</param>
		/// <returns>true:交換できない false:交換できる</returns>
		public bool CheckExchangeableDeadline(DateTime server_date_time)
		{
			// True means blocked. A MinValue deadline never blocks. Otherwise the comparison is
			// strict: a server time equal to the deadline still allows the exchange, and one tick
			// later does not.
			return this.ExchangeableDeadline != DateTime.MinValue && server_date_time > this.ExchangeableDeadline;
		}

		/// <summary>交換可能数量上限確認</summary>
		/// <returns>true:交換できない false:交換できる</returns>
		public bool CheckExchangeableMaxNumber()
		{
			// A max of 0 or less means unlimited. With a max of 3, a user count of 2 returns
			// false, while 3 or more returns true.
			return this.ExchangeableMaxNumber > 0 && this.UserExchangeNumber >= this.ExchangeableMaxNumber;
		}

		/// <summary>ユーザーの所有上限確認</summary>
		/// <returns>true:交換できない false:交換できる</returns>
		public bool CheckMaxPossessionNumber()
		{
			// This checks the cap against receiving one exchange's worth, AssetNumber.
			return this.CheckMaxPossessionNumber(this.AssetNumber);
		}

		/// <summary>ユーザーの所有上限確認</summary>
		/// <param name="exchange_number">交換数</param>
		/// <returns>true:交換できない false:交換できる</returns>
		public bool CheckMaxPossessionNumber(long exchange_number)
		{
			// Reaching the cap exactly counts as blocked. Owning 95 with a max of 100 and
			// receiving 5 gives 100 >= 100, which returns true. A MaxPossessionNumber of 0 or less
			// never blocks.
			return this.MaxPossessionNumber > 0 && this.UserPossessionNumber + exchange_number >= this.MaxPossessionNumber;
		}

		/// <summary>所持素材数確認</summary>
		/// <param name="exhange_count_number">交換する数</param>
		/// <returns>true:交換できない false:交換できる</returns>
		public bool CheckMaterialPossessionNumber(int exhange_count_number = 1)
		{
			// The loop returns true at the first material that falls short. An empty material list
			// returns false.
			foreach (var item in this.ExchangeMaterialList)
			{
				// The requirement scales with the number of exchanges. Requiring 10, exchanging 3
				// times and owning 25 gives 25 < 30, which returns true.
				if (item.UserPossessionNumber < (item.RequiredNumber * exhange_count_number))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>交換NEWフラグ取得</summary>
		/// <param name="exchange_id">交換ID</param>
		/// <returns>交換NEWフラグ Ｔｒｕｅ：NEW Ｆａｌｓｅ：なし</returns>
		private bool GetExchangeNewFlag(int exchange_id)
		{
			// NEWフラグリストが空だったり、要素数が無い場合はtrue
			if (this.exchange_new_flag_list_ == null || this.exchange_new_flag_list_.Count == 0)
			{
				return true;
			}

			int count = this.exchange_new_flag_list_.Count;
			for (int i = 0; i < count; i++)
			{
				if (exchange_id == this.exchange_new_flag_list_[i])
				{
					return false;
				}
			}
			return true;
		}
		/// <summary>交換素材情報追加</summary>
		/// <param name="item_type">アセット種類</param>
		/// <param name="item_id">アセットID</param>
		/// <param name="item_num">アセット数</param>
		private void AddExchangeMaterialInfo(int item_type, int item_id, long item_num)
		{
			// Requirements with an id of 0 or less are dropped, so the material list can be
			// shorter than require_list.
			if (item_id <= 0)
			{
				return;
			}

			// These defaults survive for categories without a case, and that material is still
			// added. Its thumbnail is empty, its element is INVALID and both counts are 0.
			ItemStatusInfo item_info 					= new ItemStatusInfo();
			EnumDefine.ASSET_CATEGORY asset_category_id = (EnumDefine.ASSET_CATEGORY)item_type;
			string thumb_path 							= string.Empty;
			EnumDefine.Element attribute				= EnumDefine.Element.INVALID;
			long user_possession_number					= 0;
			long max_possession_number					= 0;

			switch (asset_category_id)
			{
				case EnumDefine.ASSET_CATEGORY.MATERIA:

					MaterialTable.MaterialData material_data 		= MaterialTablePeer.GetByPk(item_id);
					thumb_path										= material_data.ThumbPath;
					attribute										= (EnumDefine.Element)material_data.ElementId;
					// GetItem is used here rather than TryGetItem, so the container itself decides
					// what a not-owned material returns.
					item_info 										= this.item_container_.GetItem(item_id, asset_category_id);
					user_possession_number							= item_info.Count;
					max_possession_number							= item_info.MaxCount;
					break;

				case EnumDefine.ASSET_CATEGORY.MATERIA_EXCHANGE:

					ItemExchangeMaterialTable.ItemExchangeMaterialData item_exchange_material_data 		= ItemExchangeMaterialTablePeer.GetByPk(item_id);
					thumb_path																			= item_exchange_material_data.ThumbPath;
					attribute																			= (EnumDefine.Element)item_exchange_material_data.ElementId;
					item_info 																			= this.item_container_.GetItem(item_id, asset_category_id);
					user_possession_number																= item_info.Count;
					max_possession_number																= item_info.MaxCount;
					break;

				case EnumDefine.ASSET_CATEGORY.RECOVERY_MEDICINE:

					// Recovery items set no element, so attribute stays INVALID.
					RecoveryMedicineTable.RecoveryMedicineData recovery_medicine_data 	= RecoveryMedicineTablePeer.GetDataByPrimarykey(item_id);
					thumb_path															= recovery_medicine_data.ThumbPath;
					item_info 															= this.item_container_.GetItem(item_id, asset_category_id);
					user_possession_number												= item_info.Count;
					max_possession_number												= item_info.MaxCount;
					break;

				case EnumDefine.ASSET_CATEGORY.GEM:
					// The image path is looked up by category alone, since the currency has no
					// per-id art here. Max stays 0, so the material's cap check never blocks.
					thumb_path															= CpItemIcon.GetItemImagePath(asset_category_id);
					user_possession_number												= this.user_info_.UserGem.Value;
					break;

				case EnumDefine.ASSET_CATEGORY.GIL:
					thumb_path															= CpItemIcon.GetItemImagePath(asset_category_id);
					user_possession_number												= this.user_info_.UserGil.Value;
					break;

				// The element is also left INVALID for this category.
				case EnumDefine.ASSET_CATEGORY.FAITH_LIMITBREAK:
					FaithLimitbreakTable.FaithLimitbreakData faith_limitbreak_data 		= FaithLimitbreakTablePeer.GetData(item_id);
					thumb_path															= faith_limitbreak_data.ThumbPath;
					item_info 															= this.item_container_.GetItem(item_id, asset_category_id);
					user_possession_number												= item_info.Count;
					max_possession_number												= item_info.MaxCount;
					break;
			}

			// Only category, id, element, counts and thumbnail are kept. item_num becomes
			// RequiredNumber and no name is stored.
			this.ExchangeMaterialList.Add(new ExchangeMaterialInfo(asset_category_id, item_id, attribute, item_num, user_possession_number, max_possession_number, thumb_path));
		}

		/// <summary>交換素材情報</summary>
		public class ExchangeMaterialInfo
		{
			/// <summary>
			/// constructor
			/// </summary>
			public ExchangeMaterialInfo()
			{
				// This gives an empty thumbnail path instead of null when the parameterless form
				// is used. All numbers stay 0.
				this.ThumbPath = string.Empty;
			}

			/// <summary>
			/// constructor
			/// </summary>
			/// <param name="asset_category_id">種別</param>
			/// <param name="asset_id">アセットID</param>
			/// <param name="attribute">属性</param>
			/// <param name="required_number">必要数</param>
			/// <param name="user_possession_number">ユーザーの所有数</param>
			/// <param name="max_possession_number">最大所有数</param>
			/// <param name="thumb_path">サムネイルのパス</param>
			public ExchangeMaterialInfo(EnumDefine.ASSET_CATEGORY asset_category_id, int asset_id, EnumDefine.Element attribute, long required_number, long user_possession_number, long max_possession_number, string thumb_path) : this()
			{
				this.AssetCategory 			= asset_category_id;
				this.AssetId 				= asset_id;
				this.Element 				= attribute;
				this.RequiredNumber 		= required_number;
				this.UserPossessionNumber 	= user_possession_number;
				this.MaxPossessionNumber 	= max_possession_number;
				this.ThumbPath 				= thumb_path;
			}

			/// <summary>種別</summary>
			public EnumDefine.ASSET_CATEGORY AssetCategory { get; set; }

			/// <summary>アセットID (種別に基づく)</summary>
			public int AssetId { get; set; }

			/// <summary>属性</summary>
			public EnumDefine.Element Element { get; set; }

			/// <summary>必要数</summary>
			public long RequiredNumber { get; set; }

			/// <summary>ユーザーの所有数 </summary>
			public long UserPossessionNumber { get; set; }

			/// <summary>ユーザーの所有数(最大)</summary>
			public long MaxPossessionNumber { get; set; }

			/// <summary>サムネイルのパス</summary>
			public string ThumbPath { get; set; }

			/// <summary>ユーザーの所有上限確認</summary>
			/// <param name="exchange_number">交換数</param>
			/// <returns>true:交換できない false:交換できる</returns>
			public bool CheckMaxPossessionNumber(long exchange_number)
			{
				// This follows the same rule as the outer CheckMaxPossessionNumber. A max of 0 or
				// less never blocks, and reaching the cap exactly does block.
				return this.MaxPossessionNumber > 0 && this.UserPossessionNumber + exchange_number >= this.MaxPossessionNumber;
			}
		}
	}
}
