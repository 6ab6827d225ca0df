/*
 * Turns ability, equipment, faith and exchange-item lists into SortAndFilterKeyInfo rows, then
 * filters and sorts them by a SortAndFilterInfo. ExecSortAndFilter filters first, so the sort
 * compares only the rows that remain. Both steps change the passed list in place and return that
 * same list. The filter applies each non-empty filter set in turn. The sort compares one chosen
 * key, breaks ties through equipment type, prefab id, ability kind rank and record id, and then
 * sets the direction from the order type.
 */
using System.Linq;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	public static class SortAndFilterUtil
	{
		public static List<SortAndFilterKeyInfo> ExecSortAndFilter( SortAndFilterInfo info, List<SortAndFilterKeyInfo> key_info_list )
		{
			// The caller's list is modified; pass a copy to keep the original order and contents.
			return ExecSort( info, ExecFilter( info, key_info_list ) );
		}

		public static List<SortAndFilterKeyInfo> ExecSort( SortAndFilterInfo info, List<SortAndFilterKeyInfo> key_info_list )
		{
			// List.Sort is not stable, so the tie-breakers below decide the order of rows whose
			// chosen key matches.
			key_info_list.Sort( delegate( SortAndFilterKeyInfo x, SortAndFilterKeyInfo y )
			{
				// Both values start at 0, so a SORT_TYPE missing from the switch makes every key
				// equal and leaves the order to the tie-breakers.
				var value_x = (ulong)0;
				var value_y = (ulong)0;

				switch ( info.SortType )
				{
					// NON and GET_DATE both order by UniqueId.
					case SortAndFilterInfo.SORT_TYPE.NON:
						value_x = x.UniqueId;
						value_y = y.UniqueId;
						break;
					case SortAndFilterInfo.SORT_TYPE.GET_DATE:
						value_x = x.UniqueId;
						value_y = y.UniqueId;
						break;
					case SortAndFilterInfo.SORT_TYPE.RECORD_DATE:
						// Values are cast to ulong in an unchecked context, so a negative value
						// would wrap to a very large number and compare above all positive ones.
						value_x = (ulong)x.RecodeId;
						value_y = (ulong)y.RecodeId;
						break;
					case SortAndFilterInfo.SORT_TYPE.LEVEL:
						value_x = (ulong)x.Level;
						value_y = (ulong)y.Level;
						break;
					case SortAndFilterInfo.SORT_TYPE.MAX_LEVEL:
						value_x = (ulong)x.MaxLevel;
						value_y = (ulong)y.MaxLevel;
						break;
					case SortAndFilterInfo.SORT_TYPE.RARITY:
						value_x = (ulong)x.Rarity;
						value_y = (ulong)y.Rarity;
						break;
					case SortAndFilterInfo.SORT_TYPE.EQUIPPED:
						// Convert.ToUInt64 maps true to 1 and false to 0, so in descending order
						// equipped rows come first.
						value_x = System.Convert.ToUInt64( x.IsEquipped );
						value_y = System.Convert.ToUInt64( y.IsEquipped );
						break;
					case SortAndFilterInfo.SORT_TYPE.HP:
						value_x = (ulong)x.EquipmentStatusInfo.Status.Hp;
						value_y = (ulong)y.EquipmentStatusInfo.Status.Hp;
						break;
					case SortAndFilterInfo.SORT_TYPE.STR:
						value_x = (ulong)x.EquipmentStatusInfo.Status.Str;
						value_y = (ulong)y.EquipmentStatusInfo.Status.Str;
						break;
					case SortAndFilterInfo.SORT_TYPE.INT:
						value_x = (ulong)x.EquipmentStatusInfo.Status.Int;
						value_y = (ulong)y.EquipmentStatusInfo.Status.Int;
						break;
					case SortAndFilterInfo.SORT_TYPE.VIT:
						value_x = (ulong)x.EquipmentStatusInfo.Status.Vit;
						value_y = (ulong)y.EquipmentStatusInfo.Status.Vit;
						break;
					case SortAndFilterInfo.SORT_TYPE.MND:
						value_x = (ulong)x.EquipmentStatusInfo.Status.Mnd;
						value_y = (ulong)y.EquipmentStatusInfo.Status.Mnd;
						break;
					case SortAndFilterInfo.SORT_TYPE.AGI:
						value_x = (ulong)x.EquipmentStatusInfo.Status.Agi;
						value_y = (ulong)y.EquipmentStatusInfo.Status.Agi;
						break;
					case SortAndFilterInfo.SORT_TYPE.HIT:
						value_x = (ulong)x.EquipmentStatusInfo.Status.Hit;
						value_y = (ulong)y.EquipmentStatusInfo.Status.Hit;
						break;
					case SortAndFilterInfo.SORT_TYPE.DODGE:
						value_x = (ulong)x.EquipmentStatusInfo.Status.Dodge;
						value_y = (ulong)y.EquipmentStatusInfo.Status.Dodge;
						break;
					case SortAndFilterInfo.SORT_TYPE.CRI:
						value_x = (ulong)x.EquipmentStatusInfo.Status.Cri;
						value_y = (ulong)y.EquipmentStatusInfo.Status.Cri;
						break;
					case SortAndFilterInfo.SORT_TYPE.FIRE:
						value_x = (ulong)x.EquipmentStatusInfo.Status.ResistFire;
						value_y = (ulong)y.EquipmentStatusInfo.Status.ResistFire;
						break;
					case SortAndFilterInfo.SORT_TYPE.WIND:
						value_x = (ulong)x.EquipmentStatusInfo.Status.ResistWind;
						value_y = (ulong)y.EquipmentStatusInfo.Status.ResistWind;
						break;
					case SortAndFilterInfo.SORT_TYPE.THUNDER:
						value_x = (ulong)x.EquipmentStatusInfo.Status.ResistThunder;
						value_y = (ulong)y.EquipmentStatusInfo.Status.ResistThunder;
						break;
					case SortAndFilterInfo.SORT_TYPE.ICE:
						value_x = (ulong)x.EquipmentStatusInfo.Status.ResistIce;
						value_y = (ulong)y.EquipmentStatusInfo.Status.ResistIce;
						break;
					case SortAndFilterInfo.SORT_TYPE.LIGHT:
						value_x = (ulong)x.EquipmentStatusInfo.Status.ResistLight;
						value_y = (ulong)y.EquipmentStatusInfo.Status.ResistLight;
						break;
					case SortAndFilterInfo.SORT_TYPE.DARK:
						value_x = (ulong)x.EquipmentStatusInfo.Status.ResistDark;
						value_y = (ulong)y.EquipmentStatusInfo.Status.ResistDark;
						break;
					case SortAndFilterInfo.SORT_TYPE.IL:
						value_x = (ulong)x.EquipmentStatusInfo.EquipmentData.ParameterLevel;
						value_y = (ulong)y.EquipmentStatusInfo.EquipmentData.ParameterLevel;
						break;
					case SortAndFilterInfo.SORT_TYPE.RESET_DATE:
						// DateTime ticks are never negative, so comparing them as ulong keeps time
						// order.
						value_x = (ulong)x.ExchangeResetTime.Ticks;
						value_y = (ulong)y.ExchangeResetTime.Ticks;
						break;
					case SortAndFilterInfo.SORT_TYPE.DEADLINE:
						value_x = (ulong)x.ExchangeableDeadline.Ticks;
						value_y = (ulong)y.ExchangeableDeadline.Ticks;
						break;
					case SortAndFilterInfo.SORT_TYPE.SETTED_FAITH:
                        value_x = System.Convert.ToUInt64(x.IsSettedFaith);
                        value_y = System.Convert.ToUInt64(y.IsSettedFaith);
                        break;
				}

				// Each later key is consulted only while the earlier ones are equal. Record id
				// comes last, so rows still tied there compare as 0.
				if ( value_x == value_y )
				{
					value_x = (ulong)x.EquipmentStatusInfo.EquipmentData.EquipmentType;
					value_y = (ulong)y.EquipmentStatusInfo.EquipmentData.EquipmentType;
				}

				if ( value_x == value_y )
				{
					value_x = (ulong)x.EquipmentStatusInfo.EquipmentData.EquipmentPrefabId;
					value_y = (ulong)y.EquipmentStatusInfo.EquipmentData.EquipmentPrefabId;
				}

				if ( value_x == value_y )
				{
					// Ability kinds are compared by rank from GetAbilityKindSortValue, not by
					// their enum values.
					value_x = (ulong)GetAbilityKindSortValue( (EnumDefine.ABILITY_KIND)x.AbilityInfo.AbilityData.AbilityKind );
					value_y = (ulong)GetAbilityKindSortValue( (EnumDefine.ABILITY_KIND)y.AbilityInfo.AbilityData.AbilityKind );
				}

				if ( value_x == value_y )
				{
					value_x = (ulong)x.RecodeId;
					value_y = (ulong)y.RecodeId;
				}

				// A larger value gives -1 and sorts first. For example, x=5 and y=3 gives -1, so x
				// precedes y.
				var result = value_x > value_y ? -1 : value_x < value_y ? 1 : 0;

				// DESC keeps the sign; any other order type flips it. With the same x=5 and y=3,
				// the result becomes 1 and y comes first (ascending).
				return result * ( info.OrderType == SortAndFilterInfo.ORDER_TYPE.DESC ? 1 : -1 );
			} );

			return key_info_list;
		}

		public static List<SortAndFilterKeyInfo> ExecFilter( SortAndFilterInfo info, List<SortAndFilterKeyInfo> key_info_list )
		{
			// An empty filter set means no filtering on that key; a non-empty set keeps only rows
			// whose value is in it.
			if ( info.ElementFilters.Count > 0 )
			{
				key_info_list.RemoveAll( key_info => !info.ElementFilters.Contains( key_info.Element ) );
			}

			if ( info.JobFilters.Count > 0 )
			{
				key_info_list.RemoveAll( key_info =>
				{
					// Rows with no job ids always survive the job filter. Rows sharing at least
					// one id with JobFilters survive too, and all others are removed.
					if ( key_info.JobIds.Count <= 0 )
					{
						return false;
					}

					if ( key_info.JobIds.Any( job_id => info.JobFilters.Contains( job_id ) ) )
					{
						return false;
					}

					return true;
				} );
			}

			if ( info.EquipmentTypeFilters.Count > 0 )
			{
				// The stored equipment type is cast to the enum before the lookup. The same
				// pattern holds for the position filter below.
				key_info_list.RemoveAll( key_info => !info.EquipmentTypeFilters.Contains( (EnumDefine.EQUIPMENT_TYPE)key_info.EquipmentStatusInfo.EquipmentData.EquipmentType ) );
			}

			if ( info.EquipmentPositionFilters.Count > 0 )
			{
				key_info_list.RemoveAll( key_info => !info.EquipmentPositionFilters.Contains( (EnumDefine.EQUIPMENT_POS)key_info.EquipmentStatusInfo.EquipmentData.EquipmentPosition ) );
			}
			
			if ( info.AbilityTypeFilters.Count > 0 )
			{
				key_info_list.RemoveAll( key_info => !info.AbilityTypeFilters.Contains( EnumDefine.ConvertToAbilityType( key_info.AbilityInfo.AbilityData.AssetCategory ) ) );
			}
			
			if ( info.AbilityRangeTypeFilters.Count > 0 )
			{
				key_info_list.RemoveAll( key_info =>
				{
					// Range filtering applies only to command abilities; rows of any other asset
					// category are kept.
					if ( key_info.AbilityInfo.AbilityData.AssetCategory != EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY )
					{
						return false;
					}

					return !info.AbilityRangeTypeFilters.Contains( (EnumDefine.ABILITY_RANGE_TYPE)key_info.AbilityInfo.AbilityData.TargetType );
				} );
			}

			if ( info.AbilityCommandAttackActionTypeFilters.Count > 0 )
			{
				key_info_list.RemoveAll( key_info =>
				{
					// As with the range filter, only command abilities can be removed by their
					// attack action type.
					if ( key_info.AbilityInfo.AbilityData.AssetCategory != EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY )
					{
						return false;
					}

					return !info.AbilityCommandAttackActionTypeFilters.Contains( (EnumDefine.ABILITY_COMMAND_ATTACK_ACTION_TYPE)key_info.AbilityInfo.AbilityData.AttackActionType );
				} );
			}
			
			if ( info.ExchangeableFilters.Count > 0 )
			{
				key_info_list.RemoveAll( key_info => !info.ExchangeableFilters.Contains( key_info.Exchangeable ) );
			}

			if ( info.FaithTypeFilters.Count > 0 )
			{
				// The faith type id is read through FaithInfo on every remaining row, so this
				// filter expects rows built from faith data.
				key_info_list.RemoveAll( key_info => !info.FaithTypeFilters.Contains( key_info.FaithInfo.FaithTypeData.FaithTypeId ) );
			}

			return key_info_list;
		}

		/// <summary>
		/// Each overload builds exactly one row per input item, in the same order, using the
		/// matching SortAndFilterKeyInfo constructor.
		/// </summary>
		public static List<SortAndFilterKeyInfo> ConvertToSortAndFilterKeyInfoList( List<AbilityInfo> ability_list, CpUserInfo user_info )
		{
			return ability_list.Select( ability_info => new SortAndFilterKeyInfo( ability_info, user_info ) ).ToList();
		}

		public static List<SortAndFilterKeyInfo> ConvertToSortAndFilterKeyInfoList( List<CpEquipmentStatusInfo> equipment_status_info_list, CpUserInfo user_info )
		{
			return equipment_status_info_list.Select( equipment_status_info => new SortAndFilterKeyInfo( equipment_status_info, user_info ) ).ToList();
		}

		public static List<SortAndFilterKeyInfo> ConvertToSortAndFilterKeyInfoList( List<FaithInfo> faith_info_list, CpUserInfo user_info )
		{
			return faith_info_list.Select( faith_info => new SortAndFilterKeyInfo( faith_info, user_info ) ).ToList();
		}

		/// <summary>
		/// The server time is passed to each row, which takes it into its constructor.
		/// </summary>
		public static List<SortAndFilterKeyInfo> ConvertToSortAndFilterKeyInfoList( List<CpExchangeItemDetailInfo> exchange_item_detail_info_list, CpUserInfo user_info, System.DateTime server_date_time )
		{
			return exchange_item_detail_info_list.Select( exchange_item_detail_info => new SortAndFilterKeyInfo( exchange_item_detail_info, user_info, server_date_time ) ).ToList();
		}

		private static int GetAbilityKindSortValue( EnumDefine.ABILITY_KIND ability_kind )
		{
			// The ranks count down from the number of ABILITY_KIND values. For example, with 6
			// kinds, JOB gets 6, HIGH_RARITY 5, NORMAL 4, PASSIVE_FOR_ALL 3 and ATTACK 2.
			var ability_kind_value_list = EnumDefine.ConvertToEnumList<EnumDefine.ABILITY_KIND>();

			switch ( ability_kind )
			{
				case EnumDefine.ABILITY_KIND.JOB:
					return ability_kind_value_list.Count;

				case EnumDefine.ABILITY_KIND.HIGH_RARITY:
					return ability_kind_value_list.Count - 1;

				case EnumDefine.ABILITY_KIND.NORMAL:
					return ability_kind_value_list.Count - 2;

				case EnumDefine.ABILITY_KIND.PASSIVE_FOR_ALL:
					return ability_kind_value_list.Count - 3;

				case EnumDefine.ABILITY_KIND.ATTACK:
					return ability_kind_value_list.Count - 4;
			}

			// Any other kind ranks 0, below the five listed ones, so it comes last among ties in
			// descending order.
			return 0;
		}
	}
}
