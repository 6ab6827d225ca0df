/*
 * Holds the rows of the gacha_theme_m master table: the constructor creates an empty list, AddData
 * appends GachaThemeData rows, and GetAllData exposes that same list. Each row ties a theme id to
 * a gacha id and carries a name, a description, a lot count, an asset category, id and price, and
 * play limits. It also holds validity times kept as strings, a button path, and audit columns for
 * creation, update and deletion. Rows keep their insertion order and are never filtered, so rows
 * with DeleteFlg set stay in the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public partial class GachaThemeTable : CpMasterTable {

		/// <summary>
		/// Unity serializes this list, and it is the single store that AddData fills and GetAllData
		/// returns.
		/// </summary>
		[SerializeField]
		protected List<GachaThemeData> data_list;
		public GachaThemeTable() {
			data_list = new List<GachaThemeData>(); 
		}

		public virtual string GetMasterTableName() {
			return "gacha_theme_m";
		}

		/// <summary>
		/// Hands out the stored list itself, so changes made through it alter the table.
		/// </summary>
		public List<GachaThemeData> GetAllData{get { return data_list;}}

		/// <summary>
		/// Adds rows as given, including nulls and repeated GachaThemeId values.
		/// </summary>
		public void AddData(GachaThemeData item){
			data_list.Add(item);
		}


		/// <summary>
		/// CpSerializeField numbers follow declaration order from 0 to 20, and each uses the same
		/// number as its string key.
		/// </summary>
		[System.Serializable]
		[SELLEVIK.Chopin.Script.CpLuaClass("GachaThemeData")]
		public class GachaThemeData {
			[SELLEVIK.Chopin.Core.CpSerializeField(0, "0")]
			public int gacha_theme_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(1, "1")]
			public int gacha_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(2, "2")]
			public string name_ = System.String.Empty;
			[SELLEVIK.Chopin.Core.CpSerializeField(3, "3")]
			public string description_ = System.String.Empty;
			[SELLEVIK.Chopin.Core.CpSerializeField(4, "4")]
			public int lot_times_;
			[SELLEVIK.Chopin.Core.CpSerializeField(5, "5")]
			public int asset_category_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(6, "6")]
			public int asset_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(7, "7")]
			public int asset_price_;
			[SELLEVIK.Chopin.Core.CpSerializeField(8, "8")]
			public int apology_rarity_;
			[SELLEVIK.Chopin.Core.CpSerializeField(9, "9")]
			public int play_mode_;
			[SELLEVIK.Chopin.Core.CpSerializeField(10, "10")]
			public int can_play_times_;
			/// <summary>
			/// Validity times are strings, unlike the long create, update and delete times below,
			/// and nothing here parses or compares them.
			/// </summary>
			[SELLEVIK.Chopin.Core.CpSerializeField(11, "11")]
			public string valid_open_time_ = System.String.Empty;
			[SELLEVIK.Chopin.Core.CpSerializeField(12, "12")]
			public string valid_close_time_ = System.String.Empty;
			[SELLEVIK.Chopin.Core.CpSerializeField(13, "13")]
			public string button_path_ = System.String.Empty;
			[SELLEVIK.Chopin.Core.CpSerializeField(14, "14")]
			public long create_time_;
			[SELLEVIK.Chopin.Core.CpSerializeField(15, "15")]
			public int create_user_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(16, "16")]
			public long update_time_;
			[SELLEVIK.Chopin.Core.CpSerializeField(17, "17")]
			public int update_user_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(18, "18")]
			public long delete_time_;
			[SELLEVIK.Chopin.Core.CpSerializeField(19, "19")]
			public int delete_user_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(20, "20")]
			public int delete_flg_;

			/// <summary>
			/// String fields start as String.Empty, so a new row reads empty text rather than null.
			/// </summary>
			public GachaThemeData() {
			}

			public int GachaThemeId{get{return gacha_theme_id_;}}
			public int GachaId{get{return gacha_id_;}}
			public string Name{get{return name_;}}
			public string Description{get{return description_;}}
			public int LotTimes{get{return lot_times_;}}
			public int AssetCategoryId{get{return asset_category_id_;}}
			public int AssetId{get{return asset_id_;}}
			public int AssetPrice{get{return asset_price_;}}
			public int ApologyRarity{get{return apology_rarity_;}}
			public int PlayMode{get{return play_mode_;}}
			public int CanPlayTimes{get{return can_play_times_;}}
			public string ValidOpenTime{get{return valid_open_time_;}}
			public string ValidCloseTime{get{return valid_close_time_;}}
			public string ButtonPath{get{return button_path_;}}
			public long CreateTime{get{return create_time_;}}
			public int CreateUserId{get{return create_user_id_;}}
			public long UpdateTime{get{return update_time_;}}
			public int UpdateUserId{get{return update_user_id_;}}
			public long DeleteTime{get{return delete_time_;}}
			public int DeleteUserId{get{return delete_user_id_;}}
			public int DeleteFlg{get{return delete_flg_;}}
		};
	};
};
