/*
 * Holds the player's locally kept preferences: sort and filter settings for many list screens,
 * chat template messages, in-battle auto settings, game configuration and two auto-mode switches.
 * Each field carries a CpSerializeField attribute with an index and a short name. CpSaveData's
 * reflection code uses such a name as the JSON key in place of the field name and looks fields up
 * by it on import. The constructor gives every reference field a fresh object, with the
 * SortAndFilterInfo settings starting at SortType GET_DATE. Each property simply reads or replaces
 * one field.
 */
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;
using UnityEngine;
using System.Collections.Generic;



namespace SELLEVIK.Chopin
{
	public class CpLocalData
	{
		/// <summary>
		/// CpSaveData's lookup keeps only the first field it finds for a given name, so a new
		/// setting needs a name that no other field here uses.
		/// </summary>
		[CpSerializeField(0, "v0")]
		/// <summary>
		/// キャプター編成画面でのソート条件
		/// </summary>
		SortAndFilterInfo stor_st_1;

		[CpSerializeField(1, "v1")]
		/// <summary>
		/// キャプター選択画面でのソート条件
		/// </summary>
		SortAndFilterInfo stor_st_2;

		[CpSerializeField(2, "v2")]
		/// <summary>
		/// イベント倉庫でのソート条件
		/// </summary>
		SortAndFilterInfo stor_ev;

		[CpSerializeField(3, "v3")]
		/// <summary>
		/// ロストポイント倉庫でのソート条件
		/// </summary>
		SortAndFilterInfo stor_sell;


		[CpSerializeField(5, "v5")]
		/// <summary>
		/// メイン装備選択画面のソート条件、鑑定では情報与えられないので注意
		/// </summary>
		SortAndFilterInfo sort_equip_select_;

		[CpSerializeField(6, "v6")]
		/// <summary>
		/// チャットに関する定型文
		/// </summary>
		List<string> chat_template_message_;

		[CpSerializeField(7, "v7")]
		/// <summary>
		/// バトル内オートに関する設定情報
		/// </summary>
		CpAutoSelectInfo auto_select_info_;

		[CpSerializeField(8, "v8")]
		/// <summary>
		/// ゲーム音量設定など
		/// </summary>
		CpGameConfiguration game_configration_;

		[CpSerializeField(12, "v12")]
		/// <summary>
		/// コマンド選択時の能力選択時のソート設定
		/// </summary>
		SortAndFilterInfo command_ability_sort;

		[CpSerializeField(13, "v13")]
		/// <summary>
		/// コマンド選択時のパッシブ選択時のソート設定
		/// </summary>
		SortAndFilterInfo passive_ability_sort;

		[CpSerializeField(14, "v14")]
		/// <summary>
		/// 能力習得のFilter
		/// </summary>
		SortAndFilterInfo abilitylist_sort;

		/// <summary>
		/// Not assigned in the constructor, so it starts as false.
		/// </summary>
		[CpSerializeField(15, "v15")]
		/// <summary>
		/// 地上で会話後にオートになっているかの設定
		/// </summary>
		bool field_automode;

		/// <summary>
		/// Not assigned in the constructor, so it starts at the enum's zero value.
		/// </summary>
		[CpSerializeField(16, "v16")]
		/// <summary>
		/// バトル内オートの挙動設定
		/// </summary>
		EnumDefine.AUTO_BATTLE_TYPE battle_automode;

		[CpSerializeField(17, "v17")]
		/// <summary>
		/// コマンド選択時の能力－－設定
		/// </summary>
		SortAndFilterInfo faith_set_select_sort;
		
		[CpSerializeField(18, "v18")]
		/// <summary>
		/// LB選択時のソート設定
		/// </summary>
		SortAndFilterInfo faith_lb_select_sort;

		[CpSerializeField(19, "v19")]
		/// <summary>
		/// 補助機メイン装備選択画面のソート条件、鑑定では情報与えられないので注意
		/// </summary>
		SortAndFilterInfo sort_auxiliary_equip_select_;

		[CpSerializeField(20, "v20")]
		/// <summary>
		/// 専用武器ソート
		/// </summary>
		SortAndFilterInfo sort_avatar_equip_select_;

		/// <summary>
		/// The CpSortAndFilterInfo fields from here on are built with their default constructor
		/// instead of being given a GET_DATE sort type.
		/// </summary>
		[CpSerializeField(21, "v21")]
		/// <summary>
		/// 装備一覧のソート条件
		/// </summary>
		CpSortAndFilterInfo sort_eq_list_;

		[CpSerializeField(22, "v22")]
		/// <summary>
		/// 能力合成のベース選択のソート条件
		/// </summary>
		CpSortAndFilterInfo sort_ac_base_;

		[CpSerializeField(23, "v23")]
		/// <summary>
		/// 能力合成の素材選択のソート条件
		/// </summary>
		CpSortAndFilterInfo sort_ac_material_;

		[CpSerializeField(24, "v24")]
		/// <summary>
		/// S-rare exchange material selection sort settings
		/// </summary>
		CpSortAndFilterInfo sort_srare_exchange_;

		public CpLocalData()
		{
			// Each screen gets its own SortAndFilterInfo, so a sort chosen on one screen is stored
			// apart from the others.
			stor_st_1 = new SortAndFilterInfo { SortType = SortAndFilterInfo.SORT_TYPE.GET_DATE };
			stor_st_2 = new SortAndFilterInfo { SortType = SortAndFilterInfo.SORT_TYPE.GET_DATE };
			stor_ev = new SortAndFilterInfo { SortType = SortAndFilterInfo.SORT_TYPE.GET_DATE };
			stor_sell = new SortAndFilterInfo { SortType = SortAndFilterInfo.SORT_TYPE.GET_DATE };

			sort_equip_select_ = new SortAndFilterInfo {SortType = SortAndFilterInfo.SORT_TYPE.GET_DATE };
			sort_auxiliary_equip_select_ = new SortAndFilterInfo { SortType = SortAndFilterInfo.SORT_TYPE.GET_DATE };
			sort_avatar_equip_select_ = new SortAndFilterInfo { SortType = SortAndFilterInfo.SORT_TYPE.GET_DATE };
			// Starts as an empty list rather than null, so callers can add templates straight
			// away.
			chat_template_message_ = new List<string>();
			auto_select_info_ = new CpAutoSelectInfo();
			game_configration_ = new CpGameConfiguration();
			command_ability_sort = new SortAndFilterInfo { SortType = SortAndFilterInfo.SORT_TYPE.GET_DATE };
			passive_ability_sort = new SortAndFilterInfo { SortType = SortAndFilterInfo.SORT_TYPE.GET_DATE };
			abilitylist_sort = new SortAndFilterInfo { SortType = SortAndFilterInfo.SORT_TYPE.GET_DATE };
			faith_set_select_sort = new SortAndFilterInfo { SortType = SortAndFilterInfo.SORT_TYPE.GET_DATE };
			faith_lb_select_sort = new SortAndFilterInfo { SortType = SortAndFilterInfo.SORT_TYPE.GET_DATE };
			// These keep whatever defaults CpSortAndFilterInfo's own constructor sets.
			sort_eq_list_ = new CpSortAndFilterInfo();
			sort_ac_base_ = new CpSortAndFilterInfo();
			sort_ac_material_ = new CpSortAndFilterInfo();
			sort_srare_exchange_ = new CpSortAndFilterInfo();
		}


		#region Property
		/// <summary>
		/// Like every property here, the setter stores the given value without any check, replacing
		/// the default built in the constructor.
		/// </summary>
		public SortAndFilterInfo SortSt1
		{
			get { return stor_st_1; }
			set { stor_st_1 = value; }
		}
		public SortAndFilterInfo SortSt2
		{
			get { return stor_st_2; }
			set { stor_st_2 = value; }
		}
		public SortAndFilterInfo SortEv
		{
			get { return stor_ev; }
			set { stor_ev = value; }
		}
		public SortAndFilterInfo SortSell
		{
			get { return stor_sell; }
			set { stor_sell = value; }
		}
		public SortAndFilterInfo SortEquipSelect
		{
			get { return sort_equip_select_; }
			set { sort_equip_select_ = value; }
		}
		public SortAndFilterInfo SortAuxiliaryEquipSelect
		{
			get { return sort_auxiliary_equip_select_; }
			set { sort_auxiliary_equip_select_ = value; }
		}
		public SortAndFilterInfo SortAvatarEquipSelect
		{
			get { return sort_avatar_equip_select_; }
			set { sort_avatar_equip_select_ = value; }
		}
		/// <summary>
		/// The getter hands out the live list, so adding to it changes this object, while assigning
		/// null replaces the empty list built in the constructor.
		/// </summary>
		public List<string> ChatTemplateMessage
		{
			get { return chat_template_message_; }
			set { chat_template_message_ = value; }
		}
		public CpAutoSelectInfo AutoSelectInfo
		{
			get { return auto_select_info_; }
			set { auto_select_info_ = value; }
		}
		public CpGameConfiguration GameConfigration
		{
			get { return game_configration_; }
			set { game_configration_ = value; }
		}
		public SortAndFilterInfo CommandAbilitySortAndFilterInfo
		{
			get { return command_ability_sort; }
			set { command_ability_sort = value; }
		}
		public SortAndFilterInfo PassiveAbilitySortAndFilterInfo
		{
			get { return passive_ability_sort; }
			set { passive_ability_sort = value; }
		}
		public SortAndFilterInfo AbilityListSortAndFilterInfo
		{
			get { return abilitylist_sort; }
			set { abilitylist_sort = value; }
		}
		/// <summary>
		/// FieldAutoMode and BattleAutoMode are value types, so reading one gives a copy and a
		/// change has to go through the setter.
		/// </summary>
		public bool FieldAutoMode
		{
			get { return field_automode; }
			set { field_automode = value; }
		}
		public EnumDefine.AUTO_BATTLE_TYPE BattleAutoMode
		{
			get { return battle_automode; }
			set { battle_automode = value; }
		}
		public SortAndFilterInfo FaithSetSelectSort
		{
			get { return faith_set_select_sort; }
			set { faith_set_select_sort = value; }
		}
		public SortAndFilterInfo FaithLbSelectSort
		{
			get { return faith_lb_select_sort; }
			set { faith_lb_select_sort = value; }
		}
		/// <summary>
		/// From here on the properties expose CpSortAndFilterInfo rather than SortAndFilterInfo, so
		/// a value from one group can't be assigned to the other.
		/// </summary>
		public CpSortAndFilterInfo SortEqList
		{
			get { return sort_eq_list_; }
			set { sort_eq_list_ = value; }
		}
		public CpSortAndFilterInfo SortAcBase
		{
			get { return sort_ac_base_; }
			set { sort_ac_base_ = value; }
		}
		public CpSortAndFilterInfo SortAcMaterial
		{
			get { return sort_ac_material_; }
			set { sort_ac_material_ = value; }
		}
		public CpSortAndFilterInfo SortSRareExchange
		{
			get { return sort_srare_exchange_; }
			set { sort_srare_exchange_ = value; }
		}



		#endregion


	}
}
