/*
 * Keeps the rows of one master table in memory as a list of gacha event records. Each record
 * carries the event's name, type, a first-time value, open and close times, pickup ids, panel and
 * thumbnail image paths, a link, a model flag, six equipment slot ids, an NPC id and audit
 * columns. The constructor starts with an empty list. AddData appends rows in call order, and
 * GetAllData returns that same list object. GetMasterTableName supplies the fixed table name, and
 * every record field is tagged with a CpSerializeFieldAttribute index.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class GachaEventTable : CpMasterTable
	{
		/// <summary>
		/// Initialized in the constructor; SerializeField lets Unity serialize this protected list.
		/// </summary>
		[SerializeField]
		protected List<GachaEventData> data_list;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public GachaEventTable() : base()
		{
			data_list = new List<GachaEventData>();
		}

		/// <summary>
		/// 全データ取得.
		/// </summary>
		/// <returns>The all data.</returns>
		public List<GachaEventData> GetAllData
		{
			// Returns the live list, so callers that change it change the table.
			get {
				return data_list;
			}
		}

		/// <summary>
		/// データ追加.
		/// </summary>
		/// <param name="item">Item.</param>
		public void AddData(GachaEventData item)
		{
			// No check for a repeated GachaEventId or for a null item; the row is appended as is.
			data_list.Add(item);
		}

		/// <summary>
		/// マスターテーブル名取得.
		/// </summary>
		/// <returns>The master table name.</returns>
		public virtual string GetMasterTableName()
		{
			// A fixed literal returned unchanged on every call.
			return "gacha_event_m";
		}

		/// <summary>
		/// The string given to CpLuaClassAttribute matches the nested class name.
		/// </summary>
		[CpLuaClassAttribute("GachaEventData")]
		[Serializable]
		public class GachaEventData
		{
			/// <summary>
			/// コンストラクタ.
			/// </summary>
			public GachaEventData() : base()
			{
			}

			public int GachaEventId
			{
				get {
					return gacha_event_id_;
				}
			}
			/// <summary>
			/// Indices run from 0 here to 27 on delete_flg_ with no gaps and in declaration order.
			/// </summary>
			[CpSerializeFieldAttribute(0, "0")]
			public int gacha_event_id_;

			public string Name
			{
				get {
					return name_;
				}
			}
			/// <summary>
			/// Every string column in this record starts as an empty string, so an unset name or
			/// path reads as "" rather than null.
			/// </summary>
			[CpSerializeFieldAttribute(1, "1")]
			public string name_ = string.Empty;

			public int GachaEventType
			{
				get {
					return gacha_event_type_;
				}
			}
			[CpSerializeFieldAttribute(2, "2")]
			public int gacha_event_type_;

			public int FirstTime
			{
				get {
					return first_time_;
				}
			}
			[CpSerializeFieldAttribute(3, "3")]
			public int first_time_;

			/// <summary>
			/// Both OpenDateTime and CloseDateTime are 64-bit longs, and nothing here checks that
			/// the open value comes before the close value.
			/// </summary>
			public long OpenDateTime
			{
				get {
					return open_date_time_;
				}
			}
			[CpSerializeFieldAttribute(4, "4")]
			public long open_date_time_;

			public long CloseDateTime
			{
				get {
					return close_date_time_;
				}
			}
			[CpSerializeFieldAttribute(5, "5")]
			public long close_date_time_;

			/// <summary>
			/// The Picup spelling is part of both the property and field names, so references must
			/// use it as written.
			/// </summary>
			public int PicupEquipmentId
			{
				get {
					return picup_equipment_id_;
				}
			}
			[CpSerializeFieldAttribute(6, "6")]
			public int picup_equipment_id_;

			public int PicupAbilityId
			{
				get {
					return picup_ability_id_;
				}
			}
			[CpSerializeFieldAttribute(7, "7")]
			public int picup_ability_id_;

			public string PanelBgImagePath
			{
				get {
					return panel_bg_image_path_;
				}
			}
			[CpSerializeFieldAttribute(8, "8")]
			public string panel_bg_image_path_ = string.Empty;

			public string PanelFrontImagePath
			{
				get {
					return panel_front_image_path_;
				}
			}
			[CpSerializeFieldAttribute(9, "9")]
			public string panel_front_image_path_ = string.Empty;

			public string PanelCharaImagePath
			{
				get {
					return panel_chara_image_path_;
				}
			}
			[CpSerializeFieldAttribute(10, "10")]
			public string panel_chara_image_path_ = string.Empty;

			public string LinkUrl
			{
				get {
					return link_url_;
				}
			}
			/// <summary>
			/// Stored as a plain string; nothing here parses or validates it.
			/// </summary>
			[CpSerializeFieldAttribute(11, "11")]
			public string link_url_ = string.Empty;

			/// <summary>
			/// An int rather than a bool, so any integer value can be stored.
			/// </summary>
			public int ModelEnable
			{
				get {
					return model_enable_;
				}
			}
			[CpSerializeFieldAttribute(12, "12")]
			public int model_enable_;

			/// <summary>
			/// This and the five slot ids below it are independent ints, and nothing here enforces
			/// any relation between them.
			/// </summary>
			public int MainWeaponId
			{
				get {
					return main_weapon_id_;
				}
			}
			[CpSerializeFieldAttribute(13, "13")]
			public int main_weapon_id_;

			public int ShieldEquipId
			{
				get {
					return shield_equip_id_;
				}
			}
			[CpSerializeFieldAttribute(14, "14")]
			public int shield_equip_id_;

			public int HeadEquipId
			{
				get {
					return head_equip_id_;
				}
			}
			[CpSerializeFieldAttribute(15, "15")]
			public int head_equip_id_;

			public int ArmorEquipId
			{
				get {
					return armor_equip_id_;
				}
			}
			[CpSerializeFieldAttribute(16, "16")]
			public int armor_equip_id_;

			public int BootsEquipId
			{
				get {
					return boots_equip_id_;
				}
			}
			[CpSerializeFieldAttribute(17, "17")]
			public int boots_equip_id_;

			public int GantletEquipId
			{
				get {
					return gantlet_equip_id_;
				}
			}
			[CpSerializeFieldAttribute(18, "18")]
			public int gantlet_equip_id_;

			public int NpcId
			{
				get {
					return npc_id_;
				}
			}
			[CpSerializeFieldAttribute(19, "19")]
			public int npc_id_;

			public string ThumbPath
			{
				get {
					return thumb_path_;
				}
			}
			[CpSerializeFieldAttribute(20, "20")]
			public string thumb_path_ = string.Empty;

			public long CreateTime
			{
				get {
					return create_time_;
				}
			}
			[CpSerializeFieldAttribute(21, "21")]
			public long create_time_;

			public int CreateUserId
			{
				get {
					return create_user_id_;
				}
			}
			[CpSerializeFieldAttribute(22, "22")]
			public int create_user_id_;

			public long UpdateTime
			{
				get {
					return update_time_;
				}
			}
			[CpSerializeFieldAttribute(23, "23")]
			public long update_time_;

			public int UpdateUserId
			{
				get {
					return update_user_id_;
				}
			}
			[CpSerializeFieldAttribute(24, "24")]
			public int update_user_id_;

			public long DeleteTime
			{
				get {
					return delete_time_;
				}
			}
			[CpSerializeFieldAttribute(25, "25")]
			public long delete_time_;

			public string DeleteUserId
			{
				get {
					return delete_user_id_;
				}
			}
			/// <summary>
			/// A string, while the create and update user id columns are ints.
			/// </summary>
			[CpSerializeFieldAttribute(26, "26")]
			public string delete_user_id_ = string.Empty;

			public int DeleteFlg
			{
				get {
					return delete_flg_;
				}
			}
			[CpSerializeFieldAttribute(27, "27")]
			public int delete_flg_;

		}
	}
}
