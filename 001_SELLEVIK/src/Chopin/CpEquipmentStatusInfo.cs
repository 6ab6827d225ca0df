using System;
using System.Collections.Generic;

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
		public ReactiveProperty<int> LimitBreakRank { get; private set; } = new ReactiveProperty<int>( 0 );
		public ReactiveProperty<int> Exp { get; private set; } = new ReactiveProperty<int>( 0 );
		public ReactiveProperty<int> Level { get; private set; } = new ReactiveProperty<int>( 1 );
		public bool IsEquiped { get; set; }
		public bool IsFavorite { get; set; }
		public bool Favorite { get { return IsFavorite; } }
		public bool Deleted { get; set; }
		public int GetRoute { get; set; }
		public ulong GetTimestamp { get; set; }
		public int EquipmentCharaIndex { get; set; }
		public EnumDefine.Element Element { get; set; }
		public bool IsInCloset { get; set; }
		public bool IsInAvatar { get; set; }
		public bool IsInAuxiliary { get; set; }
		public bool IsCalculated { get; private set; }
		public CpEquipmentIntensificationPoint PlusPoint { get; private set; } = new CpEquipmentIntensificationPoint();
		public List<int> AbilityStatusIdList { get; private set; } = new List<int>();
		public CharacterStatus Status { get; private set; } = new CharacterStatus();

		public EquipmentTable.EquipmentData EquipmentData { get { return EquipmentTablePeer.GetByPk( EquipmentId ); } }
		public EquipmentElementTable.EquipmentElementData ElementData
		{
			get { return EquipmentElementTablePeer.GetElementData( EquipmentData.EquipmentElementGroup, Element ); }
		}
		public EnumDefine.ASSET_CATEGORY AssetCategory { get { return EnumDefine.ASSET_CATEGORY.EQUIP; } }
		public int EquipmentKind { get { return EquipmentData.EquipmentKind; } }
		public EnumDefine.EQUIPMENT_KIND_POS EquipmentKindPos { get { return (EnumDefine.EQUIPMENT_KIND_POS)EquipmentData.EquipmentKind; } }
		public int RarityId { get { return EquipmentData.RarityId; } }
		public int ModelType { get { return EquipmentData.ModelType; } }
		public string Name { get { return EquipmentData.Name; } }
		public string Description { get { return EquipmentData.Description; } }
		public string ThumbnailPath { get { return EquipmentData.ThumbPath; } }
		public bool IsSpecial { get { return EquipmentData.SpentType != 0; } }
		public bool IsSpecialRoute { get { return GetRoute == 1 || GetRoute == 6; } }

		public int MaxLevel { get { return EquipmentLimitbreakLvTablePeer.CalculateMaxLevel( RarityId, LimitBreakRank.Value ); } }
		public int LevelMax { get { return MaxLevel; } }
		public bool IsLevelMax { get { return Level.Value >= MaxLevel; } }
		public int MaxExp { get { return GetExpByLevel( MaxLevel ); } }
		public int MaxLimitBrakeRank { get { return EquipmentLimitbreakTablePeer.GetMaxLimitbreak( RarityId, Element ); } }
		public bool IsLimitBrakeRankMax { get { return LimitBreakRank.Value >= MaxLimitBrakeRank; } }

		public CpEquipmentStatusInfo()
		{
			Exp.Subscribe( _ => IsCalculated = false );
			LimitBreakRank.Subscribe( _ => IsCalculated = false );
		}

		public CpEquipmentStatusInfo( int equipment_id, EnumDefine.Element element ) : this() { EquipmentId = equipment_id; Element = element; }

		public CpEquipmentStatusInfo RecalculateLvMaxParameter() { Exp.Value = MaxExp; RecalculateAllParameter(); return this; }

		public bool IsValid()
		{
			return UserEquipmentId != CpEquipmentInfoBase.kNotSetUserEquipmentId && EquipmentId > 0;
		}

		/// <summary>Experience needed to reach the given level.</summary>
		public int GetExpByLevel( int level )
		{
			return ExperienceTablePeer.GetDataByLevel( EnumDefine.EXPERIENCE_TYPE.EQUIPMENT_LEVEL, level ).ExperienceNum;
		}

		[CpLuaIgnoreBind]
		public override void ImportFromJSON( Dictionary<string, object> json_dic )
		{
			object obj;
			if( json_dic.TryGetValue( "ci", out obj ) ) { UserEquipmentId = Convert.ToUInt64( obj ); }
			if( json_dic.TryGetValue( "ei", out obj ) ) { EquipmentId = Convert.ToInt32( obj ); }
			if( json_dic.TryGetValue( "id", out obj ) ) { Deleted = Convert.ToBoolean( obj ); }
			if( json_dic.TryGetValue( "e", out obj ) ) { Exp.Value = Convert.ToInt32( obj ); }
			if( json_dic.TryGetValue( "lb", out obj ) ) { LimitBreakRank.Value = Convert.ToInt32( obj ); }
			if( json_dic.TryGetValue( "ts", out obj ) ) { GetTimestamp = Convert.ToUInt64( obj ); }
			if( json_dic.TryGetValue( "ec", out obj ) ) { EquipmentCharaIndex = Convert.ToInt32( obj ); }
			if( json_dic.TryGetValue( "f", out obj ) ) { IsFavorite = Convert.ToBoolean( obj ); }
			PlusPoint.ImportFromJSON( json_dic );
			AbilityStatusIdList.Clear();
			foreach( var key in new[] { "a1", "a2", "a3", "a4", "a5" } )
			{
				if( json_dic.TryGetValue( key, out obj ) && Convert.ToInt32( obj ) > 0 ) { AbilityStatusIdList.Add( Convert.ToInt32( obj ) ); }
			}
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
			int span = Math.Max( 1, data.ParameterLevel - 1 );
			int step = Math.Min( span, Math.Max( 0, Level.Value - 1 ) );
			Func<int, int, int> lerp = ( min, max ) => min + ( max - min ) * step / span;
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
			IsCalculated = true;
		}

		public CpEquipmentStatusInfo Clone()
		{
			var clone = (CpEquipmentStatusInfo)MemberwiseClone();
			clone.LimitBreakRank = new ReactiveProperty<int>( LimitBreakRank.Value );
			clone.Exp = new ReactiveProperty<int>( Exp.Value );
			clone.Level = new ReactiveProperty<int>( Level.Value );
			clone.PlusPoint = new CpEquipmentIntensificationPoint();
			clone.PlusPoint.Import( PlusPoint );
			clone.AbilityStatusIdList = new List<int>( AbilityStatusIdList );
			clone.Status = Status.Clone();
			return clone;
		}
	}
}
