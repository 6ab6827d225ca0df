/*
 * Describes one owned or previewed item, with experience and limit break rank held as reactive
 * properties. Every constructor ends in the parameterless one, which subscribes to both. Each
 * later change marks the status stale and works the level out again. The Status getter rebuilds
 * the status from the equipment and element tables on its next read. Many read-only properties
 * look the master row up by EquipmentId on every call. The material checks compare table
 * requirements with the user's items, gil and equipment, and Clone returns a copy with its own
 * reactive properties and collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UniRx;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// One item the user owns: its id, master data, experience and the level it gives, limit break
	/// rank, plus points and abilities, and the status computed from them and the equipment tables.
	/// </summary>
	public class CpEquipmentStatusInfo : CpSaveData
	{
		/// <summary>Scale of an auxiliary item's status by rarity id.</summary>
		public static readonly double[] auxiliary_rarity_revise = { 1d, 1d, 1d, 1d, 1d, 1d, 1d, 1d };

		public ulong UserEquipmentId { get; set; }
		public int EquipmentId { get; set; }
		/// <summary>
		/// The setters are private so that Clone can give the copy fresh instances, which its own
		/// FollowExp subscriptions then watch.
		/// </summary>
		public ReactiveProperty<int> LimitBreakRank { get; private set; } = new ReactiveProperty<int>( 0 );
		public ReactiveProperty<int> Exp { get; private set; } = new ReactiveProperty<int>( 0 );
		/// <summary>
		/// Written only by CalculateLevel and RecalculateAllParameter. It reads 1 until one of them
		/// runs.
		/// </summary>
		public ReactiveProperty<int> Level { get; private set; } = new ReactiveProperty<int>( 1 );
		public bool IsEquiped { get; set; }
		public bool IsFavorite { get; set; }
		public bool Favorite { get { return IsFavorite; } }
		public bool Deleted { get; set; }
		public int GetRoute { get; set; }
		public ulong GetTimestamp { get; set; }
		public int EquipmentCharaIndex { get; set; }
		/// <summary>
		/// Setting Element runs SetAttribute, so Attribute takes the same numeric value at once.
		/// </summary>
		public EnumDefine.Element Element { get { return element_; } set { element_ = value; SetAttribute(); } }
		EnumDefine.Element element_;
		public bool IsInCloset { get; set; }
		public bool IsInAvatar { get; set; }
		public bool IsInAuxiliary { get; set; }
		/// <summary>
		/// Cleared by ImportFromJSON and by each later change of experience or limit break. The
		/// Status getter reads it to decide whether to rebuild.
		/// </summary>
		public bool IsCalculated { get; private set; }
		public CpEquipmentIntensificationPoint PlusPoint { get; private set; } = new CpEquipmentIntensificationPoint();
		/// <summary>Ability status id of each of the kAbilitySlotCount slots (a1..a5); 0 where a slot is empty.</summary>
		public List<int> AbilityStatusIdList { get; private set; } = new List<int>( new int[ kAbilitySlotCount ] );
		public const int kAbilitySlotCount = 5;
		/// <summary>The status, worked out again from the tables when the experience or limit break changed.</summary>
		public CharacterStatus Status
		{
			// Reading Status can rebuild it, which also rewrites Level.Value. So a plain read such
			// as Hp can change the level.
			get { if( !IsCalculated ) { RecalculateAllParameter(); } return status_; }
			private set { status_ = value; }
		}
		CharacterStatus status_ = new CharacterStatus();

		/// <summary>
		/// The row is looked up on every read. If GetByPk returns null, every property below that
		/// dereferences it throws.
		/// </summary>
		public EquipmentTable.EquipmentData EquipmentData { get { return EquipmentTablePeer.GetByPk( EquipmentId ); } }
		public EquipmentElementTable.EquipmentElementData ElementData
		{
			// The resistance row depends on both the item's element group and its current Element.
			get { return EquipmentElementTablePeer.GetElementData( EquipmentData.EquipmentElementGroup, Element ); }
		}
		public EnumDefine.ASSET_CATEGORY AssetCategory { get { return EnumDefine.ASSET_CATEGORY.EQUIP; } }
		public EnumDefine.EQUIPMENT_KIND EquipmentKind { get { return (EnumDefine.EQUIPMENT_KIND)EquipmentData.EquipmentKind; } }
		public EnumDefine.EQUIPMENT_KIND_JOB EquipmentKindJob
		{
			get
			{
				var kind = EquipmentKindTablePeer.GetByPk( EquipmentData.EquipmentType );
				// Gives INVALID when the equipment type has no kind row, instead of throwing.
				return kind == null ? EnumDefine.EQUIPMENT_KIND_JOB.INVALID : (EnumDefine.EQUIPMENT_KIND_JOB)kind.EquipmentKindJob;
			}
		}
		/// <summary>
		/// Reads the same EquipmentKind column as EquipmentKind, cast to the position enum.
		/// </summary>
		public EnumDefine.EQUIPMENT_KIND_POS EquipmentKindPos { get { return (EnumDefine.EQUIPMENT_KIND_POS)EquipmentData.EquipmentKind; } }
		public int RarityId { get { return EquipmentData.RarityId; } }
		public int ModelType { get { return EquipmentData.ModelType; } }
		public string Name { get { return EquipmentData.Name; } }
		public string Description { get { return EquipmentData.Description; } }
		public string ThumbnailPath { get { return EquipmentData.ThumbPath; } }
		public bool IsSpecial { get { return EquipmentData.SpentType != 0; } }
		public bool IsSpecialRoute { get { return GetRoute == 1 || GetRoute == 6; } }

		/// <summary>
		/// The cap depends on rarity and the current limit break rank, so raising LimitBreakRank
		/// raises the ceiling that CalculateLevel clamps to.
		/// </summary>
		public int MaxLevel { get { return EquipmentLimitbreakLvTablePeer.CalculateMaxLevel( RarityId, LimitBreakRank.Value ); } }
		public int LevelMax { get { return MaxLevel; } }
		public bool IsLevelMax { get { return Level.Value >= MaxLevel; } }
		/// <summary>
		/// The experience that reaches the cap; RecalculateLvMaxParameter sets Exp to it.
		/// </summary>
		public int MaxExp { get { return GetExpByLevel( MaxLevel ); } }
		public int MaxLimitBrakeRank { get { return EquipmentLimitbreakTablePeer.GetMaxLimitbreak( RarityId, Element ); } }
		public bool IsLimitBrakeRankMax { get { return LimitBreakRank.Value >= MaxLimitBrakeRank; } }

		/// <summary>Order in which the item was picked in a selection list; -1 when not picked.</summary>
		public int SelectedIndex { get; set; } = -1;
		public int BeforeSelectedIndex { get; set; } = -1;
		public EnumDefine.ATTRIBUTE Attribute { get; private set; }
		public CpSortAndFilterInfo.SORT_TYPE SortType1 { get; set; }
		/// <summary>Ability lottery candidates of the evolution slots.</summary>
		public List<int> LotAbilityStatisIds1 { get; set; } = new List<int>();
		public List<int> LotAbilityStatisIds2 { get; set; } = new List<int>();
		/// <summary>Set by CheckMaterialsForAbilityComposition.</summary>
		public bool IsAvailableAbilityCompositeMaterial { get; private set; }

		/// <summary>
		/// Only the first slot counts here and in AbilityId.
		/// </summary>
		public int AbilityStatusId { get { return AbilityStatusIdList[0]; } }
		public int AbilityId
		{
			get
			{
				// The first slot's id is looked up only when it is positive. An empty slot, or an
				// id with no row, gives 0.
				var status = AbilityStatusId > 0 ? CpAbilityTableAccessor.GetAbilityStatusInfoAtAbilityId( AbilityStatusId ) : null;
				return status == null ? 0 : status.AbilityId;
			}
		}

		/// <summary>
		/// Each stat getter goes through Status, so the first read after a change triggers a full
		/// rebuild.
		/// </summary>
		public int Hp { get { return Status.Hp; } }
		public int Str { get { return Status.Str; } }
		public int Int { get { return Status.Int; } }
		public int Vit { get { return Status.Vit; } }
		public int Mnd { get { return Status.Mnd; } }
		public int Agi { get { return Status.Agi; } }
		public int Hit { get { return Status.Hit; } }
		public int Dodge { get { return Status.Dodge; } }
		public int Cri { get { return Status.Cri; } }
		public int ResistFire { get { return Status.ResistFire; } }
		public int ResistIce { get { return Status.ResistIce; } }
		public int ResistWind { get { return Status.ResistWind; } }
		public int ResistThunder { get { return Status.ResistThunder; } }
		public int ResistLight { get { return Status.ResistLight; } }
		public int ResistDark { get { return Status.ResistDark; } }
		public int Total { get { return Status.TotalPower; } }

		/// <summary>The value the list sorts by under SortType1.</summary>
		public long SortType1Value
		{
			get
			{
				switch( SortType1 )
				{
					case CpSortAndFilterInfo.SORT_TYPE.LEVEL: return Level.Value;
					case CpSortAndFilterInfo.SORT_TYPE.CRI: return Cri;
					case CpSortAndFilterInfo.SORT_TYPE.INT: return Int;
					case CpSortAndFilterInfo.SORT_TYPE.HIT: return Hit;
					// The ulong timestamp is cast to long for sorting.
					case CpSortAndFilterInfo.SORT_TYPE.NEW: return (long)GetTimestamp;
					case CpSortAndFilterInfo.SORT_TYPE.RARITY: return RarityId;
					case CpSortAndFilterInfo.SORT_TYPE.STR: return Str;
					case CpSortAndFilterInfo.SORT_TYPE.MND: return Mnd;
					case CpSortAndFilterInfo.SORT_TYPE.DODGE: return Dodge;
					case CpSortAndFilterInfo.SORT_TYPE.TYPE: return EquipmentData.EquipmentType;
					case CpSortAndFilterInfo.SORT_TYPE.HP: return Hp;
					case CpSortAndFilterInfo.SORT_TYPE.VIT: return Vit;
					case CpSortAndFilterInfo.SORT_TYPE.AGI: return Agi;
					// Counts filled ability slots; for example, [12, 0, 7, 0, 0] gives 2.
					case CpSortAndFilterInfo.SORT_TYPE.SKILL: return AbilityStatusIdList.Count( id => id > 0 );
					case CpSortAndFilterInfo.SORT_TYPE.FIRE: return ResistFire;
					case CpSortAndFilterInfo.SORT_TYPE.WIND: return ResistWind;
					case CpSortAndFilterInfo.SORT_TYPE.THUNDER: return ResistThunder;
					case CpSortAndFilterInfo.SORT_TYPE.ICE: return ResistIce;
					case CpSortAndFilterInfo.SORT_TYPE.LIGHT: return ResistLight;
					case CpSortAndFilterInfo.SORT_TYPE.DARK: return ResistDark;
					// Sort types not listed all sort as 0.
					default: return 0;
				}
			}
		}

		/// <summary>Can be used up as a material: not a favourite, not worn, not held in the closet, avatar or auxiliary slots.</summary>
		public bool CanSelectMaterial { get { return !IsFavorite && !IsEquiped && !IsInCloset && !IsInAvatar && !IsInAuxiliary; } }

		/// <summary>Set by CheckMaterialsForLimitbreak.</summary>
		public bool HaveMaterialsForLimitbreak { get; private set; }

		/// <summary>Keeps whether the user owns what the limit break to the next rank needs.</summary>
		public void CheckMaterialsForLimitbreak( ItemContainer items )
		{
			// At the maximum rank no row is looked up. Otherwise the row for the next rank is
			// used, so rank 2 looks up rank 3.
			var d = IsLimitBrakeRankMax ? null : EquipmentLimitbreakTablePeer.GetByRarityAndElement( RarityId, Element, LimitBreakRank.Value + 1 );
			// A missing row makes the result false, since nothing can be checked.
			HaveMaterialsForLimitbreak = d != null && HasAssets( items, new[] { d.AssetCategoryId1, d.AssetCategoryId2, d.AssetCategoryId3, d.AssetCategoryId4, d.AssetCategoryId5 },
				new[] { d.AssetId1, d.AssetId2, d.AssetId3, d.AssetId4, d.AssetId5 }, new[] { d.AssetNumber1, d.AssetNumber2, d.AssetNumber3, d.AssetNumber4, d.AssetNumber5 } );
		}

		/// <summary>The item can evolve and the user owns what its evolution needs.</summary>
		public bool HaveMaterialsForEvolution
		{
			get
			{
				var d = EquipmentEvolutionTablePeer.GetEvolutionData( EquipmentId );
				var game_main = CpGameMain.GetInstance();
				// Unlike the two Check methods, this reads the user's own item container and
				// yields false when the game main or its user is absent.
				return d != null && game_main != null && game_main.UserInfo != null && HasAssets( game_main.UserInfo.ItemContainer, new[] { d.ItemType1, d.ItemType2, d.ItemType3, d.ItemType4, d.ItemType5 },
					new[] { d.ItemId1, d.ItemId2, d.ItemId3, d.ItemId4, d.ItemId5 }, new[] { d.ItemNum1, d.ItemNum2, d.ItemNum3, d.ItemNum4, d.ItemNum5 } );
			}
		}

		/// <summary>Items from the container; gil and equipment from the user, when the game runs.</summary>
		bool HasAssets( ItemContainer items, int[] categories, int[] ids, int[] numbers )
		{
			var game_main = CpGameMain.GetInstance();
			var user = game_main == null ? null : game_main.UserInfo;
			for( int i = 0; i < categories.Length; i++ )
			{
				// Category 0 marks an unused requirement slot. If all five are 0, the check
				// passes.
				if( categories[i] == 0 ) { continue; }
				var category = (EnumDefine.ASSET_CATEGORY)categories[i];
				long owned;
				// Gil and equipment are counted from the user only while the game main and user
				// exist. Otherwise every category, these two included, is counted in the given
				// container.
				if( user != null && category == EnumDefine.ASSET_CATEGORY.GIL ) { owned = user.UserGil.Value; }
				else if( user != null && category == EnumDefine.ASSET_CATEGORY.EQUIP ) { owned = user.EquipmentContainer.CountByEquipId( ids[i], true, true, this ); }
				else { owned = items.CountByItemId( ids[i], category ); }
				// Stops at the first shortfall; for example, needing 3 while owning 2 returns
				// false.
				if( owned < numbers[i] ) { return false; }
			}
			return true;
		}

		/// <summary>
		/// Chains through the (id, element) constructor to the parameterless one, so the
		/// subscriptions exist before any value is set.
		/// </summary>
		public CpEquipmentStatusInfo( int equipment_id ) : this( equipment_id, EnumDefine.Element.INVALID ) { }

		public CpEquipmentStatusInfo( ulong user_equipment_id, int equipment_id, EnumDefine.Element element ) : this( equipment_id, element )
		{
			UserEquipmentId = user_equipment_id;
		}

		public CpEquipmentStatusInfo( ulong user_equipment_id, int equipment_id, EnumDefine.Element element, int limit_break, int exp )
			: this( user_equipment_id, equipment_id, element )
		{
			// Each assignment fires the FollowExp subscriptions, so the level is read from the
			// table here and Status is marked stale.
			LimitBreakRank.Value = limit_break;
			Exp.Value = exp;
		}

		/// <summary>An item not owned (previews): its abilities, at the given level when above 0.</summary>
		public CpEquipmentStatusInfo( int equipment_id, int level, List<int> ability_status_ids ) : this( equipment_id )
		{
			// Copies at most kAbilitySlotCount ids. A shorter list leaves the remaining slots at
			// 0, and extra ids are ignored.
			for( int i = 0; i < ability_status_ids.Count && i < kAbilitySlotCount; i++ ) { AbilityStatusIdList[i] = ability_status_ids[i]; }
			// A level above 0 becomes the experience it needs, which sets Level through the
			// subscription. At 0, Exp stays at its initial value.
			if( level > 0 ) { Exp.Value = GetExpByLevel( level ); }
		}

		public void SetAttribute()
		{
			Attribute = (EnumDefine.ATTRIBUTE)Element;
		}

		/// <summary>Level from the experience, capped by the limit break.</summary>
		public void CalculateLevel()
		{
			// Needs the equipment row, since MaxLevel reads the rarity.
			Level.Value = ExperienceTablePeer.CalcLevelByExp( EnumDefine.EXPERIENCE_TYPE.EQUIPMENT_LEVEL, Exp.Value, MaxLevel );
		}

		/// <summary>
		/// Keeps whether this item, as material, has an ability to hand on and the user owns the
		/// items the inheritance of its attribute and rarity needs.
		/// </summary>
		public void CheckMaterialsForAbilityComposition( ItemContainer items )
		{
			// Runs first so that the table lookup uses the Attribute of the current Element.
			SetAttribute();
			var d = AbilityInheritanceTablePeer.GetByParam( (int)Attribute, RarityId );
			// The item only qualifies with an ability in the first slot and an inheritance row for
			// its attribute and rarity.
			IsAvailableAbilityCompositeMaterial = AbilityStatusId > 0 && d != null
				&& HasAssets( items, new[] { d.ItemType1, d.ItemType2, d.ItemType3, d.ItemType4, d.ItemType5 },
					new[] { d.ItemId1, d.ItemId2, d.ItemId3, d.ItemId4, d.ItemId5 }, new[] { d.ItemNum1, d.ItemNum2, d.ItemNum3, d.ItemNum4, d.ItemNum5 } );
		}

		/// <summary>Reads a server record (public fields named as in the JSON: ci or ueid, ei, e or exp, lb, f, ec, ts, p*, a1..a5).</summary>
		public CpEquipmentStatusInfo ImportReflection<T>( T record )
		{
			// A null record leaves the object unchanged.
			if( record == null ) { return this; }
			var json = new Dictionary<string, object>();
			// Only public fields are read; properties of the record are ignored.
			foreach( var field in record.GetType().GetFields() ) { json[field.Name] = field.GetValue( record ); }
			object obj;
			// The alternate names are copied to the keys ImportFromJSON reads. When both "ci" and
			// "ueid" exist, "ueid" wins; the same holds for "exp" over "e".
			if( json.TryGetValue( "ueid", out obj ) ) { json["ci"] = obj; }
			if( json.TryGetValue( "exp", out obj ) ) { json["e"] = obj; }
			ImportFromJSON( json );
			return this;
		}

		public CpEquipmentStatusInfo()
		{
			// Every other constructor reaches this one, so each instance subscribes exactly once.
			FollowExp();
		}

		/// <summary>The level and status follow the experience and limit break.</summary>
		void FollowExp()
		{
			// Skip(1) drops the current value that a ReactiveProperty pushes on subscribe. Without
			// it, CalculateLevel would run here, before EquipmentId is set.
			Exp.Skip( 1 ).Subscribe( _ => { IsCalculated = false; CalculateLevel(); } );
			LimitBreakRank.Skip( 1 ).Subscribe( _ => { IsCalculated = false; CalculateLevel(); } );
		}

		/// <summary>
		/// EquipmentId is assigned before Element because SetAttribute and later lookups need the
		/// row id.
		/// </summary>
		public CpEquipmentStatusInfo( int equipment_id, EnumDefine.Element element ) : this() { EquipmentId = equipment_id; Element = element; }

		/// <summary>
		/// Setting Exp fires the subscription, and the status is rebuilt at once. Returns this so
		/// that calls can chain.
		/// </summary>
		public CpEquipmentStatusInfo RecalculateLvMaxParameter() { Exp.Value = MaxExp; RecalculateAllParameter(); return this; }

		public bool IsValid()
		{
			return UserEquipmentId != CpEquipmentInfoBase.kNotSetUserEquipmentId && EquipmentId > 0;
		}

		/// <summary>Experience needed to reach the given level.</summary>
		public int GetExpByLevel( int level )
		{
			// Assumes the table has a row for the level; a missing row throws.
			return ExperienceTablePeer.GetDataByLevel( EnumDefine.EXPERIENCE_TYPE.EQUIPMENT_LEVEL, level ).ExperienceNum;
		}

		[CpLuaIgnoreBind]
		public override void ImportFromJSON( Dictionary<string, object> json_dic )
		{
			object obj;
			if( json_dic.TryGetValue( "ci", out obj ) ) { UserEquipmentId = Convert.ToUInt64( obj ); }
			if( json_dic.TryGetValue( "ei", out obj ) ) { EquipmentId = Convert.ToInt32( obj ); }
			// "id" sets the Deleted flag.
			if( json_dic.TryGetValue( "id", out obj ) ) { Deleted = Convert.ToBoolean( obj ); }
			// Experience and limit break go through their reactive properties, so each changed
			// value recomputes the level.
			if( json_dic.TryGetValue( "e", out obj ) ) { Exp.Value = Convert.ToInt32( obj ); }
			if( json_dic.TryGetValue( "lb", out obj ) ) { LimitBreakRank.Value = Convert.ToInt32( obj ); }
			if( json_dic.TryGetValue( "ts", out obj ) ) { GetTimestamp = Convert.ToUInt64( obj ); }
			if( json_dic.TryGetValue( "ec", out obj ) ) { EquipmentCharaIndex = Convert.ToInt32( obj ); }
			if( json_dic.TryGetValue( "f", out obj ) ) { IsFavorite = Convert.ToBoolean( obj ); }
			// Plus points are read from the same dictionary.
			PlusPoint.ImportFromJSON( json_dic );
			var slots = new[] { "a1", "a2", "a3", "a4", "a5" };
			for( int i = 0; i < kAbilitySlotCount; i++ )
			{
				// Unlike the fields above, a missing slot key resets that slot to 0 instead of
				// keeping the old id.
				AbilityStatusIdList[i] = json_dic.TryGetValue( slots[i], out obj ) ? Convert.ToInt32( obj ) : 0;
			}
			// Marked stale even when neither experience nor limit break changed, because plus
			// points and abilities may have.
			IsCalculated = false;
		}

		/// <summary>
		/// Level from experience (capped by the limit break), then the status: the table's minimum
		/// at level 1 rising to its maximum at the parameter level, plus the strengthening points.
		/// </summary>
		public void RecalculateAllParameter()
		{
			var data = EquipmentData;
			Level.Value = ExperienceTablePeer.CalcLevelByExp( EnumDefine.EXPERIENCE_TYPE.EQUIPMENT_LEVEL, Exp.Value, MaxLevel );
			// The span is at least 1, so a ParameterLevel of 1 or less still divides safely.
			int span = Math.Max( 1, data.ParameterLevel - 1 );
			// The step is clamped to 0..span. For example, with ParameterLevel 50 the span is 49;
			// level 1 gives step 0 and the minimum, and level 60 gives step 49 and the maximum.
			int step = Math.Min( span, Math.Max( 0, Level.Value - 1 ) );
			// Integer division truncates. With MinStr 10, MaxStr 108 and step 24 of 49, the result
			// is 10 + 98 * 24 / 49 = 58.
			Func<int, int, int> lerp = ( min, max ) => min + ( max - min ) * step / span;
			// Looked up once for all six resistances; resistances get no plus points.
			var element = ElementData;
			Status = new CharacterStatus
			{
				Hp = lerp( data.MinHp, data.MaxHp ) + PlusPoint.PlusHP,
				Str = lerp( data.MinStr, data.MaxStr ) + PlusPoint.PlusStr,
				Int = lerp( data.MinInt, data.MaxInt ) + PlusPoint.PlusInt,
				Vit = lerp( data.MinVit, data.MaxVit ) + PlusPoint.PlusVit,
				Mnd = lerp( data.MinMnd, data.MaxMnd ) + PlusPoint.PlusMnd,
				Agi = lerp( data.MinAgi, data.MaxAgi ) + PlusPoint.PlusAgi,
				Hit = lerp( data.MinHit, data.MaxHit ) + PlusPoint.PlusHit,
				Dodge = lerp( data.MinDodge, data.MaxDodge ) + PlusPoint.PlusDodge,
				Cri = lerp( data.MinCri, data.MaxCri ) + PlusPoint.PlusCri,
				ResistFire = lerp( element.min_fire_, element.max_fire_ ),
				ResistIce = lerp( element.min_ice_, element.max_ice_ ),
				ResistWind = lerp( element.min_wind_, element.max_wind_ ),
				ResistThunder = lerp( element.min_thunder_, element.max_thunder_ ),
				ResistLight = lerp( element.min_light_, element.max_light_ ),
				ResistDark = lerp( element.min_dark_, element.max_dark_ ),
			};
			// Set only after Status is assigned, so later reads skip the rebuild.
			IsCalculated = true;
		}

		public CpEquipmentStatusInfo Clone()
		{
			// MemberwiseClone shares reference-typed members, so those used by levelling and
			// status are replaced below.
			var clone = (CpEquipmentStatusInfo)MemberwiseClone();
			clone.LimitBreakRank = new ReactiveProperty<int>( LimitBreakRank.Value );
			clone.Exp = new ReactiveProperty<int>( Exp.Value );
			clone.Level = new ReactiveProperty<int>( Level.Value );
			// Subscribes the clone's own properties. The original's subscriptions only update the
			// original.
			clone.FollowExp();
			clone.PlusPoint = new CpEquipmentIntensificationPoint();
			clone.PlusPoint.Import( PlusPoint );
			clone.AbilityStatusIdList = new List<int>( AbilityStatusIdList );
			// Copies the field directly instead of the getter, so no rebuild happens. IsCalculated
			// was already copied, so the clone is as stale or fresh as the original.
			clone.Status = status_.Clone();
			return clone;
		}
	}
}
