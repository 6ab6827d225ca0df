/*
 * Wraps one gacha result behind a single set of accessors, so callers can read the id, category,
 * name and typed info without branching on the kind of prize. Each of the four public constructors
 * wraps its argument in a matching private subclass of GachaResultAbstract. The typed accessors
 * for every other kind return null. Only the equipment and ability constructors record a rarity;
 * faith and item results keep 0, which makes them a bronze ball and the lowest Rarity cast.
 */
namespace SELLEVIK.Chopin
{
	public class CpGachaResultInfo
	{
		/// <summary>
		/// Each subclass answers the whole contract and returns null for the info kinds it does not
		/// hold.
		/// </summary>
		private abstract class GachaResultAbstract
		{
			public abstract EnumDefine.ASSET_CATEGORY acid();
			public abstract int aid();
			public abstract string name();
			public abstract AbilityInfo ability();
			public abstract FaithInfo faith();
			public abstract CpEquipmentStatusInfo equipment();
			public abstract ItemStatusInfo item();
		}

		private class AbiGachaResultInfo : GachaResultAbstract
		{
			private AbilityInfo ability_;

			public AbiGachaResultInfo(AbilityInfo inf)
			{
				ability_ = inf;
			}
			/// <summary>
			/// The category comes from the ability data, so it can be COMMAND_ABILITY or
			/// PASSIVE_ABILITY.
			/// </summary>
			public override EnumDefine.ASSET_CATEGORY acid() { return ability_.AbilityData.AssetCategory; }
			public override int aid() { return ability_.AbilityId; }
			public override string name() { return ability_.AbilityData.Name; }
			public override AbilityInfo ability() { return ability_; }
			public override CpEquipmentStatusInfo equipment() { return null; }
			public override FaithInfo faith() { return null; }
			public override ItemStatusInfo item() { return null; }
		}
		private class EqGachaResultInfo : GachaResultAbstract
		{
			private CpEquipmentStatusInfo equip_;
			public EqGachaResultInfo(CpEquipmentStatusInfo inf)
			{
				equip_ = inf;
			}
			/// <summary>
			/// Equipment always reports EQUIP regardless of its data.
			/// </summary>
			public override EnumDefine.ASSET_CATEGORY acid() { return EnumDefine.ASSET_CATEGORY.EQUIP; }
			public override int aid() { return equip_.EquipmentId; }
			public override string name() { return equip_.EquipmentData.Name; }
			public override AbilityInfo ability() { return null; }
			public override CpEquipmentStatusInfo equipment() { return equip_; }
			public override FaithInfo faith() { return null; }
			public override ItemStatusInfo item() { return null; }
		}

		private class FaithResultInfo : GachaResultAbstract
		{
			private FaithInfo faith_;
			public FaithResultInfo(FaithInfo inf)
			{
				faith_ = inf;
			}
			public override EnumDefine.ASSET_CATEGORY acid() { return EnumDefine.ASSET_CATEGORY.FAITH; }
			public override int aid() { return faith_.FaithId; }
			public override string name() { return faith_.FaithData.Name; }
			public override FaithInfo faith() { return faith_; }
			public override CpEquipmentStatusInfo equipment() { return null; }
			public override AbilityInfo ability() { return null; }
			public override ItemStatusInfo item() { return null; }
		}

		private class ItemResultInfo : GachaResultAbstract
		{
			private ItemStatusInfo item_;
			public ItemResultInfo(ItemStatusInfo inf)
			{
				item_ = inf;
			}
			/// <summary>
			/// The category is whatever the wrapped item status carries, for example
			/// FAITH_LIMITBREAK.
			/// </summary>
			public override EnumDefine.ASSET_CATEGORY acid() { return item_.AssetCategory; }
			public override int aid() { return item_.ItemId; }
			/// <summary>
			/// Plain items have no name here and return an empty string.
			/// </summary>
			public override string name() { return string.Empty; }
			public override ItemStatusInfo item() { return item_; }
			public override FaithInfo faith() { return null; }
			public override CpEquipmentStatusInfo equipment() { return null; }
			public override AbilityInfo ability() { return null; }
		}

		/// <summary>
		/// Used only as the field's initial value; every constructor replaces it before returning.
		/// </summary>
		private class EmptyGachaResultInfo : GachaResultAbstract
		{
			public override EnumDefine.ASSET_CATEGORY acid() { return EnumDefine.ASSET_CATEGORY.INVALID;}
			public override int aid() { return 0; }
			public override string name() { return string.Empty; }
			public override AbilityInfo ability() { return null; }
			public override CpEquipmentStatusInfo equipment() { return null; }
			public override FaithInfo faith() { return null; }
			public override ItemStatusInfo item() { return null;  }
		}

		/// <summary>
		/// Defaults to 0 and is set only by the equipment and ability constructors.
		/// </summary>
		private int rarity_;
		private GachaResultAbstract result_ = new EmptyGachaResultInfo();
		public CpGachaResultInfo(CpEquipmentStatusInfo equip, bool is_new)
		{
			result_ = new EqGachaResultInfo(equip);
			// Rarity is read at construction, so a null equipment argument throws a
			// NullReferenceException here.
			rarity_ = result_.equipment().RarityId;
			IsNew = is_new;
		}

		public CpGachaResultInfo(AbilityInfo ability, bool is_new)
		{
			result_ = new AbiGachaResultInfo(ability);
			// Ability rarity comes from the ability's data row.
			rarity_ = result_.ability().AbilityData.RarityId;
			IsNew = is_new;
		}

		public CpGachaResultInfo(FaithInfo faith, bool is_new)
		{
			result_ = new FaithResultInfo(faith);
			IsNew = is_new;
		}

		public CpGachaResultInfo(ItemStatusInfo item, bool is_new)
		{
			result_ = new ItemResultInfo(item);
			IsNew = is_new;
		}

		public int ItemId { get { return result_.aid(); } }

		public EnumDefine.ASSET_CATEGORY ItemType { get { return result_.acid(); } }

		public string ItemName { get { return result_.name(); } }

		public bool IsNew { get; set; }

		/// <summary>
		/// エフェクトボールタイプを取得.
		/// </summary>
		/// <value>The type of the ball.</value>
		public EFFECT_BALL_TYPE BallType
		{
			get
			{
				// Thresholds on the raw value: 3 or less is bronze, 4 is silver, and anything
				// above is gold. For example, a faith result with 0 gets bronze and rarity 6 gets
				// gold.
				if (rarity_ <= 3)
				{
					return EFFECT_BALL_TYPE.BRONZE;
				}
				else if (rarity_ <= 4)
				{
					return EFFECT_BALL_TYPE.SILVER;
				}
				else
				{
					return EFFECT_BALL_TYPE.GOLD;
				}
			}
		}

		/// <summary>
		/// レアリティを取得.
		/// </summary>
		/// <value>The rarity.</value>
		public EnumDefine.RARITY Rarity
		{
			get
			{ 
				// A plain cast with no range check, so a value with no RARITY member passes
				// through unchanged.
				return (EnumDefine.RARITY)rarity_;
			}
		}

		public CpEquipmentStatusInfo EquipmentStatusInfo { get { return result_.equipment(); } }
		public AbilityInfo AbilityInfo { get { return result_.ability(); } }
		public FaithInfo FaithInfo { get { return result_.faith(); } }
		public ItemStatusInfo ItemInfo { get { return result_.item(); } }
		/// <summary>
		/// Ordered from lowest to highest tier, matching the thresholds in BallType.
		/// </summary>
		public enum EFFECT_BALL_TYPE
		{
			BRONZE,
			SILVER,
			GOLD
		}
	}
}
