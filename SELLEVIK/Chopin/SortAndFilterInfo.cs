/*
 * Holds one list screen's sort key, sort direction and nine filter lists, one per filter category.
 * The constructor creates every list once and then calls Reset, so a new instance starts with
 * SORT_TYPE.NON, descending order and all filters empty. Callers change the filters through the
 * Add, Remove and Reset method for each category. Clone gives the copy its own new lists, so
 * editing the copy leaves the source untouched.
 */
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	//ソート情報
	public class SortAndFilterInfo
	{
		//ソートタイプ
		public enum SORT_TYPE
		{
			/// <summary>
			/// Reset falls back to NON. Only NON has an explicit value, so each later member takes
			/// the previous value plus one: LEVEL is 1, RARITY is 2, and so on. Inserting or
			/// reordering members therefore shifts the numeric value of every member after that
			/// point.
			/// </summary>
			NON	 			= 0,
			LEVEL,								//レベル
			RARITY,								//レアリティ
			EQUIPPED,							//装備の有無（未使用「装備の有無が先にくる」）
			GET_DATE,							//入手順
			HP,									//HP
			STR,								//STR
			INT,								//INT
			VIT,								//VIT
			MND,								//MND
			AGI,								//AGI
			HIT,								//HIT
			DODGE,								//DODGE
			CRI,								//CRI
			FIRE,								//火
			ICE,								//氷
			WIND,								//風
			THUNDER,							//雷
			LIGHT,								//光
			DARK,								//闇
			IL,									//イリーガル
			RECORD_DATE,						//獲得順（日付）
			RESET_DATE,							//交換アイテムリセット日順
			DEADLINE,							//交換所有効期限順
			SETTED_FAITH,						//装備信心設定中
			MAX_LEVEL,							//限界突破最大
		}

		//オーダータイプ	わざわざ定義するのは、外部ゲームKeyと絡むから
		public enum ORDER_TYPE
		{
			ASC						= 0,        //昇順
			/// <summary>
			/// DESC is the direction Reset selects, so a fresh or reset instance sorts descending.
			/// </summary>
			DESC					= 1,		//降順
		}

		//フィルタータイプ
		public enum FILTER_TYPE
		{
			/// <summary>
			/// Each member matches one of the nine filter lists declared below, in the same order
			/// as those lists and as the ResetFilter calls.
			/// </summary>
			JOB	= 0,							//JOB
			EQUIPMENT_POSITION,					//装備部位
			EXCHANGEABLE,						//交換可能
			ELEMENT,							//属性
			EQUIPMENT_TYPE,						//装備タイプ
			ABILITY_TYPE,						//能力タイプ
			ABILITY_RANGE_TYPE,					//射程タイプ
			ABILITY_COMMAND_ATTACK_ACTION_TYPE,	//消費アクションタイプ
			FAITH_TYPE,							//信心属性
		}

		//交換可能フィルター	わざわざ定義するのは、外部ゲームKeyと絡むから
		public enum EXCHANGEABLE_FILTER
		{
			/// <summary>
			/// INVALID is the zero value, so it is what an unassigned field of this type holds.
			/// SortAndFilterKeyInfo sets its Exchangeable property only in the exchange-item
			/// constructor, so keys built any other way report INVALID.
			/// </summary>
			INVALID = 0,
			EXCHANGEABLE = 1,
			NOT_EXCHANGEABLE = 2,
		}

		//ソートタイプ
		public SORT_TYPE SortType{ get; set; }
		
		//オーダータイプ
		public ORDER_TYPE OrderType{ get; set; }

		/// <summary>
		/// The private setters mean only the constructor and Clone can replace a list instance.
		/// Code outside the class can still change a list's contents through the returned
		/// reference.
		/// </summary>
		public List<EnumDefine.Element>												ElementFilters								{ get; private set; }
		public List<int>															JobFilters									{ get; private set; }
		public List<EnumDefine.EQUIPMENT_TYPE>										EquipmentTypeFilters						{ get; private set; }
		public List<EnumDefine.EQUIPMENT_POS>										EquipmentPositionFilters					{ get; private set; }
		public List<EnumDefine.ABILITY_TYPE>										AbilityTypeFilters							{ get; private set; }
		public List<EnumDefine.ABILITY_RANGE_TYPE>									AbilityRangeTypeFilters						{ get; private set; }
		public List<EnumDefine.ABILITY_COMMAND_ATTACK_ACTION_TYPE>					AbilityCommandAttackActionTypeFilters		{ get; private set; }
		public List<EXCHANGEABLE_FILTER>											ExchangeableFilters							{ get; private set; }
		/// <summary>
		/// Holds plain ints, apart from JobFilters. AddFaithTypeFilter and RemoveFaithTypeFilter
		/// write here even though their parameter is named job_id.
		/// </summary>
		public List<int>															FaithTypeFilters							{ get; private set; }

		/// <summary>
		/// The lists must exist before Reset runs, because Reset calls Clear on each one through
		/// ResetFilter. Calling Reset earlier would throw a NullReferenceException.
		/// </summary>
		public SortAndFilterInfo() 
		{
			ElementFilters								= new List<EnumDefine.Element>();
			JobFilters									= new List<int>();
			EquipmentTypeFilters						= new List<EnumDefine.EQUIPMENT_TYPE>();
			EquipmentPositionFilters					= new List<EnumDefine.EQUIPMENT_POS>();
			AbilityTypeFilters							= new List<EnumDefine.ABILITY_TYPE>();
			AbilityRangeTypeFilters						= new List<EnumDefine.ABILITY_RANGE_TYPE>();
			AbilityCommandAttackActionTypeFilters		= new List<EnumDefine.ABILITY_COMMAND_ATTACK_ACTION_TYPE>();
			ExchangeableFilters							= new List<EXCHANGEABLE_FILTER>();
			FaithTypeFilters							= new List<int>();

			Reset();
		}

		//複製
		public SortAndFilterInfo Clone() {
			// The constructor runs first and builds fresh lists. The initializer then overwrites
			// the sort fields and replaces each list with a copy of this instance's list. Every
			// element is an enum or an int, so the two instances share no state afterwards.
			return new SortAndFilterInfo() {
				SortType									= SortType,
				OrderType									= OrderType,
				ElementFilters								= new List<EnumDefine.Element>(ElementFilters),
				JobFilters									= new List<int>(JobFilters),
				EquipmentTypeFilters						= new List<EnumDefine.EQUIPMENT_TYPE>(EquipmentTypeFilters),
				EquipmentPositionFilters					= new List<EnumDefine.EQUIPMENT_POS>(EquipmentPositionFilters),
				AbilityTypeFilters							= new List<EnumDefine.ABILITY_TYPE>(AbilityTypeFilters),
				AbilityRangeTypeFilters						= new List<EnumDefine.ABILITY_RANGE_TYPE>(AbilityRangeTypeFilters),
				AbilityCommandAttackActionTypeFilters		= new List<EnumDefine.ABILITY_COMMAND_ATTACK_ACTION_TYPE>(AbilityCommandAttackActionTypeFilters),
				ExchangeableFilters							= new List<EXCHANGEABLE_FILTER>(ExchangeableFilters),
				FaithTypeFilters							= new List<int>(FaithTypeFilters),
			};
		}

		/// <summary>
		/// Restores sort and order as well as filters. Use ResetFilter alone to clear the filters
		/// but keep the current sort and direction.
		/// </summary>
		public void Reset() {
			SortType	= SORT_TYPE.NON;
			OrderType	= ORDER_TYPE.DESC;

			ResetFilter();
		}

		//フィルターをリセット
		public void ResetFilter()
		{
			// Each filter list has its own reset call here. A newly added list needs a matching
			// call, or Reset will leave its entries in place.
			ResetElementFilter();
			ResetJobIdFilter();
			ResetEquipmentTypeFilter();
			ResetEquipmentPositionFilter();
			ResetAbilityTypeFilter();
			ResetAbilityRangeTypeFilter();
			ResetAbilityCommandAttackActionTypeFilter();
			ResetExchangeableFilter();
			ResetFaithTypeFilter();
		}

		//属性フィルター　追加
		public void AddElementFilter(EnumDefine.Element element)
		{
			ElementFilters.TryAdd(element);
		}

		//属性フィルター　除去
		public void RemoveElementFilter(EnumDefine.Element element)
		{
			// List.Remove drops only the first matching entry and does nothing if the value is
			// absent. The same applies to every Remove method in this class.
			ElementFilters.Remove(element);
		}

		//属性フィルター　リセット
		public void ResetElementFilter()
		{
			// Clear empties the existing list rather than replacing it. A reference to
			// ElementFilters taken earlier therefore sees the empty list.
			ElementFilters.Clear();
		}

		//職フィルター　追加
		public void AddJobIdFilter(int job_id)
		{
			JobFilters.TryAdd(job_id);
		}

		//職フィルター　除去
		public void RemoveJobIdFilter(int job_id)
		{
			JobFilters.Remove(job_id);
		}

		//職フィルター　リセット
		public void ResetJobIdFilter()
		{
			JobFilters.Clear();
		}

		//装備タイプフィルター　追加
		public void AddEquipmentTypeFilter(EnumDefine.EQUIPMENT_TYPE equipment_type)
		{
			EquipmentTypeFilters.TryAdd(equipment_type);
		}

		//装備タイプフィルター　除去
		public void RemoveEquipmentTypeFilter(EnumDefine.EQUIPMENT_TYPE equipment_type)
		{
			EquipmentTypeFilters.Remove(equipment_type);
		}

		//装備タイプフィルター　リセット
		public void ResetEquipmentTypeFilter()
		{
			EquipmentTypeFilters.Clear();
		}

		//装備部位フィルター　追加
		public void AddEquipmentPositionFilter(EnumDefine.EQUIPMENT_POS equipment_position)
		{
			EquipmentPositionFilters.TryAdd(equipment_position);
		}

		//装備部位フィルター　除去
		public void RemoveEquipmentPositionFilter(EnumDefine.EQUIPMENT_POS equipment_position)
		{
			EquipmentPositionFilters.Remove(equipment_position);
		}

		//装備部位フィルター　リセット
		public void ResetEquipmentPositionFilter()
		{
			EquipmentPositionFilters.Clear();
		}

		//能力タイプフィルター　追加
		public void AddAbilityTypeFilter(EnumDefine.ABILITY_TYPE ability_type)
		{
			AbilityTypeFilters.TryAdd(ability_type);
		}

		//能力タイプフィルター　除去
		public void RemoveAbilityTypeFilter(EnumDefine.ABILITY_TYPE ability_type)
		{
			AbilityTypeFilters.Remove(ability_type);
		}

		//能力タイプフィルター　リセット
		public void ResetAbilityTypeFilter()
		{
			AbilityTypeFilters.Clear();
		}

		//射程タイプフィルター　追加
		public void AddAbilityRangeTypeFilter(EnumDefine.ABILITY_RANGE_TYPE ability_range_type)
		{
			AbilityRangeTypeFilters.TryAdd(ability_range_type);
		}

		//射程タイプフィルター　除去
		public void RemoveAbilityRangeTypeFilter(EnumDefine.ABILITY_RANGE_TYPE ability_range_type)
		{
			AbilityRangeTypeFilters.Remove(ability_range_type);
		}

		//射程タイプフィルター　リセット
		public void ResetAbilityRangeTypeFilter()
		{
			AbilityRangeTypeFilters.Clear();
		}

		//消費アクションタイプフィルター　追加
		public void AddAbilityCommandAttackActionTypeFilter(EnumDefine.ABILITY_COMMAND_ATTACK_ACTION_TYPE ability_command_attack_action_type)
		{
			AbilityCommandAttackActionTypeFilters.TryAdd(ability_command_attack_action_type);
		}

		//消費アクションタイプフィルター　除去
		public void RemoveAbilityCommandAttackActionTypeFilter(EnumDefine.ABILITY_COMMAND_ATTACK_ACTION_TYPE ability_command_attack_action_type)
		{
			AbilityCommandAttackActionTypeFilters.Remove(ability_command_attack_action_type);
		}

		//消費アクションタイプフィルター　リセット
		public void ResetAbilityCommandAttackActionTypeFilter()
		{
			AbilityCommandAttackActionTypeFilters.Clear();
		}

		//交換可能フィルター　追加
		public void AddExchangeableFilter(EXCHANGEABLE_FILTER filter)
		{
			ExchangeableFilters.TryAdd(filter);
		}

		//交換可能フィルター　除去
		public void RemoveExchangeableFilter(EXCHANGEABLE_FILTER filter)
		{
			ExchangeableFilters.Remove(filter);
		}

		//交換可能フィルター　リセット
		public void ResetExchangeableFilter()
		{
			ExchangeableFilters.Clear();
		}

		//信心属性フィルター　追加
		public void AddFaithTypeFilter(int job_id)
		{
			FaithTypeFilters.TryAdd(job_id);
		}

		//信心属性フィルター　除去
		public void RemoveFaithTypeFilter(int job_id)
		{
			FaithTypeFilters.Remove(job_id);
		}

		//信心属性フィルター　リセット
		public void ResetFaithTypeFilter()
		{
			FaithTypeFilters.Clear();
		}
	}
}
