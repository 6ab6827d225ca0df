/*
 * Holds the rows of the gacha_m master table in memory: the constructor starts an empty list,
 * AddData appends one GachaData row at a time, and GetAllData hands callers that same list. Each
 * GachaData row is a flat record of ids, image and button paths, a link, equipment ids for a
 * model, open and close times as long values, and ordering and type numbers. Every value is
 * exposed through a public field and a matching read-only property. The table neither sorts,
 * filters nor indexes rows, so any lookup by GachaId or check of DeleteFlg is left to whoever
 * reads the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class GachaTable : CpMasterTable {

		/// <summary>
		/// Unity serializes this list even though it is protected; it is the only store of rows,
		/// and AddData and GetAllData both work on it.
		/// </summary>
		[SerializeField]
		protected List<GachaData> data_list;
		/// <summary>
		/// Creating the list here means AddData never meets a null list on a freshly constructed
		/// table.
		/// </summary>
		public GachaTable() {
			data_list = new List<GachaData>(); 
		}

		/// <summary>
		/// Returns the same fixed table name on every call, whatever rows the table holds.
		/// </summary>
		public virtual string GetMasterTableName() {
			return "gacha_m";
		}

		/// <summary>
		/// Returns the live list, not a copy, so a caller that adds, removes or reorders items
		/// changes the table itself.
		/// </summary>
		public List<GachaData> GetAllData{get { return data_list;}}

		/// <summary>
		/// Appends without checks: a null item or a second row with the same GachaId is stored as
		/// given, so adding two rows with id 5 leaves GetAllData.Count at 2.
		/// </summary>
		public void AddData(GachaData item){
			data_list.Add(item);
		}


		/// <summary>
		/// Marked Serializable so Unity can store rows inside data_list; each field's
		/// CpSerializeField number matches its declaration order, 0 through 27, and uses that same
		/// number as its string key, so reordering fields breaks that match.
		/// </summary>
		[System.Serializable]
		[SELLEVIK.Chopin.Script.CpLuaClass("GachaData")]
		public class GachaData {
			[SELLEVIK.Chopin.Core.CpSerializeField(0, "0")]
			public int gacha_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(1, "1")]
			public string name_ = System.String.Empty;
			[SELLEVIK.Chopin.Core.CpSerializeField(2, "2")]
			public int equipment_group_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(3, "3")]
			public int job_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(4, "4")]
			public int picup_equipment_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(5, "5")]
			public int picup_ability_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(6, "6")]
			public string panel_bg_image_path_ = System.String.Empty;
			[SELLEVIK.Chopin.Core.CpSerializeField(7, "7")]
			public string panel_front_image_path_ = System.String.Empty;
			[SELLEVIK.Chopin.Core.CpSerializeField(8, "8")]
			public string panel_chara_image_path_ = System.String.Empty;
			[SELLEVIK.Chopin.Core.CpSerializeField(9, "9")]
			public string link_url_ = System.String.Empty;
			[SELLEVIK.Chopin.Core.CpSerializeField(10, "10")]
			public bool model_enable_;
			[SELLEVIK.Chopin.Core.CpSerializeField(11, "11")]
			public int main_weapon_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(12, "12")]
			public int shield_equip_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(13, "13")]
			public int head_equip_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(14, "14")]
			public int armor_equip_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(15, "15")]
			public int boots_equip_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(16, "16")]
			public int gantlet_equip_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(17, "17")]
			public int npc_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(18, "18")]
			public string thumb_path_ = System.String.Empty;
			[SELLEVIK.Chopin.Core.CpSerializeField(19, "19")]
			public string single_button_path_ = System.String.Empty;
			[SELLEVIK.Chopin.Core.CpSerializeField(20, "20")]
			public string multiple_button_path_ = System.String.Empty;
			/// <summary>
			/// Open and close times are plain long values, and this class does no conversion or
			/// range check on them.
			/// </summary>
			[SELLEVIK.Chopin.Core.CpSerializeField(21, "21")]
			public long open_date_time_;
			[SELLEVIK.Chopin.Core.CpSerializeField(22, "22")]
			public long close_date_time_;
			[SELLEVIK.Chopin.Core.CpSerializeField(23, "23")]
			public int gacha_page_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(24, "24")]
			public int display_order_;
			[SELLEVIK.Chopin.Core.CpSerializeField(25, "25")]
			public int play_type_;
			[SELLEVIK.Chopin.Core.CpSerializeField(26, "26")]
			public int spent_type_;
			[SELLEVIK.Chopin.Core.CpSerializeField(27, "27")]
			public int delete_flg_;

			/// <summary>
			/// String fields start as String.Empty, so a row made by this constructor returns empty
			/// strings rather than null until they are set.
			/// </summary>
			public GachaData() {
			}

			public int GachaId{get{return gacha_id_;}}
			public string Name{get{return name_;}}
			public int EquipmentGroupId{get{return equipment_group_id_;}}
			public int JobId{get{return job_id_;}}
			public int PicupEquipmentId{get{return picup_equipment_id_;}}
			public int PicupAbilityId{get{return picup_ability_id_;}}
			public string PanelBgImagePath{get{return panel_bg_image_path_;}}
			public string PanelFrontImagePath{get{return panel_front_image_path_;}}
			public string PanelCharaImagePath{get{return panel_chara_image_path_;}}
			public string LinkUrl{get{return link_url_;}}
			public bool ModelEnable{get{return model_enable_;}}
			public int MainWeaponId{get{return main_weapon_id_;}}
			public int ShieldEquipId{get{return shield_equip_id_;}}
			public int HeadEquipId{get{return head_equip_id_;}}
			public int ArmorEquipId{get{return armor_equip_id_;}}
			public int BootsEquipId{get{return boots_equip_id_;}}
			public int GantletEquipId{get{return gantlet_equip_id_;}}
			public int NpcId{get{return npc_id_;}}
			public string ThumbPath{get{return thumb_path_;}}
			public string SingleButtonPath{get{return single_button_path_;}}
			public string MultipleButtonPath{get{return multiple_button_path_;}}
			public long OpenDateTime{get{return open_date_time_;}}
			public long CloseDateTime{get{return close_date_time_;}}
			public int GachaPageId{get{return gacha_page_id_;}}
			public int DisplayOrder{get{return display_order_;}}
			public int PlayType{get{return play_type_;}}
			public int SpentType{get{return spent_type_;}}
			public int DeleteFlg{get{return delete_flg_;}}
		};
	};
};
