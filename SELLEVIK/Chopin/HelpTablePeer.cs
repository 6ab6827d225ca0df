/*
 * Maps help ids, given as ints or as KEY values, to help rows of the cached master data, and lists
 * the child rows of a parent help id. The KEY overloads only cast to int and call the int
 * versions, so a KEY's number must equal the HelpId stored in the table. GetData never returns
 * null and falls back to a new HelpData. GetByParrentId returns a list that is empty when no row
 * has that parent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// ヘルプテーブルピア.
	/// </summary>
	public static class HelpTablePeer
	{
		/// <summary>
		/// Each value is the HelpId it selects. Ids without a name, such as 27, 28 and 32 to 36,
		/// can still be reached through the int overloads.
		/// </summary>
		public enum KEY
		{
			INVALID					= 0, 	// This value is invalid.
			HELP_1					= 1,
			HELP_2					= 2,
			HELP_3					= 3,
			HELP_4					= 4,
			HELP_5					= 5,
			HELP_6					= 6,
			HELP_7					= 7,
			HELP_8					= 8,
			HELP_9					= 9,
			HELP_10					= 10,
			HELP_11					= 11,
			HELP_12					= 12,
			HELP_13					= 13,
			HELP_14					= 14,
			HELP_15					= 15,
			HELP_16					= 16,
			HELP_17					= 17,
			HELP_18					= 18,
			HELP_19					= 19,
			HELP_20					= 20,
			HELP_21					= 21,
			HELP_22					= 22,
			HELP_23					= 23,
			HELP_24					= 24,
			HELP_25					= 25,
			HELP_26					= 26,
			HELP_29					= 29,
			HELP_30					= 30,
			HELP_31					= 31,
			HELP_37					= 37,
			HELP_38					= 38,
			HELP_39					= 39,
			HELP_40					= 40,
			HELP_41					= 41,
			HELP_42					= 42,
			HELP_43					= 43,
			HELP_44					= 44,
			HELP_45					= 45,
			HELP_46					= 46,
			WHAT_IS_EQUIPMENT_47	= 47,   //装備とは
			WHAT_IS_AUXILIARY_EQUIPMENT_48 = 48,
			HELP_49					= 49,
			WHAT_IS_JOB_50			= 50,	//ジョブとは
			WHAT_IS_MAIN_SUB_JOB_51 = 51,//メイン/サブジョブとは
			HELP_52					= 52,
			WHAT_IS_STRENGTHENING_53= 53,	//強化
			WHAT_IS_EVOLUTION_54	= 54,	//進化
			WHAT_IS_MATERIA_55		= 55,	//マテリアとは
			WHAT_IS_CLOSET_56		= 56,   //クローゼットとは
			WHAT_IS_AVATAR_EQUIPMENT_57 = 57, //着せ替えとは
			HELP_58					= 58,
			HELP_59					= 59,
			HELP_60					= 60,
			HELP_61					= 61,
			HELP_62					= 62,
			WHAT_IS_EXCHANGE_63		= 63,	//交換所とは
			WHAT_IS_EXCHANGE_MATERIAL_64 = 64, //交換素材とは
			HELP_65					= 65,
			HELP_66					= 66,
			HELP_67					= 67,
			HELP_68					= 68,
			HELP_69					= 69,
			HELP_70					= 70,
			HELP_71					= 71,
			HELP_72					= 72,
			HELP_73					= 73,
			WHIAT_IS_MERIPO_74		= 74,	//メリポとは
			HELP_75					= 75,
			HELP_76					= 76,
			WHIAT_IS_STATUS_SYNC_77 = 77, //ステータス同調
			HELP_78					= 78,
			ABOUT_GACHA_EXP_79		= 79,	//ガチャの経験値について
			ABOUT_ABILITY_LIST_80	= 80, //能力リストについて
			HELP_81					= 81,
			HELP_82					= 82,
			HELP_83					= 83,
			HELP_84					= 84,
			HELP_85					= 85,
			HELP_89					= 89,
			HELP_90					= 90,
			WHAT_IS_FAITH_94		= 94,	//信仰とは
			WHAT_IS_GUILD_95		= 95,	//ギルドとは
			WHAT_IS_RAID            = 96,   //共闘とは
			WHAT_IS_SRARE_EXCHANGE	= 97,
			/// <summary>
			/// These share 50 and 51 with WHAT_IS_JOB_50 and WHAT_IS_MAIN_SUB_JOB_51, so either
			/// name selects the same help row.
			/// </summary>
			EQUIP_MAIN_JOB_50		= 50,
			EQUIP_SUPPORT_JOB_51	= 51,

		};

		/// <summary>
		/// ヘルプテーブルを取得する.
		/// </summary>
		/// <returns>The table.</returns>
		public static HelpTable GetTable()
		{
			return MasterDataPeer.GetMasterData().HelpTable;
		}
		/// <summary>
		/// ヘルプIDに対応するヘルプ検索情報を取得する.
		/// </summary>
		/// <returns>The search data.</returns>
		/// <param name="help_id">Help identifier.</param>
		public static HelpTable.HelpData GetData( int help_id )
		{
			// Takes the first row in table order whose HelpId matches; on a miss, the new HelpData
			// keeps callers free of null checks.
			return GetTable().GetAllData.Find( data => data.HelpId == help_id ) ?? new HelpTable.HelpData();
		}
		/// <summary>
		/// ヘルプIDに対応するヘルプ検索情報を取得する.
		/// </summary>
		/// <returns>The search data.</returns>
		/// <param name="help_key">Help key.</param>
		public static HelpTable.HelpData GetData( KEY help_key )
		{

			return GetData( (int)help_key );
		}
		/// <summary>
		/// ParrentHelpIdに紐付くヘルプ情報を取得する
		/// </summary>
		/// <returns>The by parrent identifier.</returns>
		/// <param name="parent_help_id">Parent help identifier.</param>
		public static List<HelpTable.HelpData> GetByParrentId( int parent_help_id )
		{
			// FindAll builds a new list, so the sort below does not reorder the table's own data.
			var list = GetTable().GetAllData.FindAll(data => data.ParentHelpId == parent_help_id);
			// Sorts by ascending SortWeight, so weights 30, 10 and 20 come back as 10, 20 and 30.
			// List.Sort is not stable, so rows with equal weight may come back in any order.
			list.Sort(( x, y ) => x.SortWeight - y.SortWeight);
			return list;
		}
		/// <summary>
		/// ParrentHelpIdに紐付くヘルプ情報を取得する
		/// </summary>
		/// <returns>The by parrent identifier.</returns>
		/// <param name="parent_help_key">Parent help key.</param>
		public static List<HelpTable.HelpData> GetByParrentId( KEY parent_help_key )
		{
			return GetByParrentId( (int)parent_help_key );
		}
	}
}
