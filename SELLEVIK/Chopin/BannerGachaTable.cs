/*
 * Stores the rows of the master table named by GetMasterTableName, each a BannerGachaData record.
 * The records are filled one by one through AddData and read back as the live list from
 * GetAllData. The table adds no lookup, date filter or delete filter of its own. Each record pairs
 * public serialized fields with read-only properties that return them unchanged.
 */
using System.Collections.Generic;


namespace SELLEVIK.Chopin
{
	[System.Serializable]
	public class BannerGachaTable : CpMasterTable
	{
		[System.Serializable]
		public class BannerGachaData
		{
			/// <summary>
			/// The attribute indexes run 0 to 27 in declaration order, each with the matching
			/// number as its string key.
			/// </summary>
			[Core.CpSerializeField(0, "0")] public int banner_gacha_id_;
			/// <summary>
			/// gacha_id_ is a string while banner_gacha_id_ is an int. The two keys are therefore
			/// separate values, and nothing here links one to the other.
			/// </summary>
			[Core.CpSerializeField(1, "1")] public string gacha_id_ = string.Empty;
			[Core.CpSerializeField(2, "2")] public int event_flag_;
			[Core.CpSerializeField(3, "3")] public string name_ = string.Empty;
			/// <summary>
			/// The open and close times are raw longs. The table never compares them, so a record
			/// outside its window, or one whose close time comes before its open time, is still
			/// returned.
			/// </summary>
			[Core.CpSerializeField(4, "4")] public long open_date_time_;
			[Core.CpSerializeField(5, "5")] public long close_date_time_;
			/// <summary>
			/// All path, link and text columns default to string.Empty. An unfilled record
			/// therefore gives empty strings, never null, to whatever loads an image or shows a
			/// label from them.
			/// </summary>
			[Core.CpSerializeField(6, "6")] public string panel_bg_image_path_ = string.Empty;
			[Core.CpSerializeField(7, "7")] public string panel_front_image_path_ = string.Empty;
			[Core.CpSerializeField(8, "8")] public string panel_chara_image_path_ = string.Empty;
			[Core.CpSerializeField(9, "9")] public string link_url_ = string.Empty;
			[Core.CpSerializeField(10, "10")] public string btn_text_ = string.Empty;
			/// <summary>
			/// model_enable_ is an int rather than a bool. The six equipment ids and npc_id_ after
			/// it are plain ints that this class never validates.
			/// </summary>
			[Core.CpSerializeField(11, "11")] public int model_enable_;
			[Core.CpSerializeField(12, "12")] public int main_weapon_id_;
			[Core.CpSerializeField(13, "13")] public int shield_equip_id_;
			[Core.CpSerializeField(14, "14")] public int head_equip_id_;
			[Core.CpSerializeField(15, "15")] public int armor_equip_id_;
			[Core.CpSerializeField(16, "16")] public int boots_equip_id_;
			[Core.CpSerializeField(17, "17")] public int gantlet_equip_id_;
			[Core.CpSerializeField(18, "18")] public int npc_id_;
			[Core.CpSerializeField(19, "19")] public string thumb_path_ = string.Empty;
			[Core.CpSerializeField(20, "20")] public string thumb_text_ = string.Empty;
			/// <summary>
			/// Audit columns hold time and user pairs for create, update and delete. Only the user
			/// strings get a non-null default.
			/// </summary>
			[Core.CpSerializeField(21, "21")] public long create_time_;
			[Core.CpSerializeField(22, "22")] public string create_user_id_ = string.Empty;
			[Core.CpSerializeField(23, "23")] public long update_time_;
			[Core.CpSerializeField(24, "24")] public string update_user_id_ = string.Empty;
			[Core.CpSerializeField(25, "25")] public long delete_time_;
			[Core.CpSerializeField(26, "26")] public string delete_user_id_ = string.Empty;
			/// <summary>
			/// delete_flg_ is not used to filter anything in this class.
			/// </summary>
			[Core.CpSerializeField(27, "27")] public int delete_flg_;

			/// <summary>
			/// BannerGachaId
			/// </summary>
			public int BannerGachaId { get { return banner_gacha_id_;} }
			/// <summary>
			/// GachaId
			/// </summary>
			public string GachaId { get { return gacha_id_;} }
			/// <summary>
			/// EventFlag
			/// </summary>
			public int EventFlag { get { return event_flag_;} }
			/// <summary>
			/// Name
			/// </summary>
			public string Name { get { return name_;} }
			/// <summary>
			/// OpendateTimeJST
			/// </summary>
			public long OpenDateTime { get { return open_date_time_;} }
			/// <summary>
			/// CloseDateTimeJST
			/// </summary>
			public long CloseDateTime { get { return close_date_time_;} }
			/// <summary>
			/// PanelBgImagePath
			/// </summary>
			public string PanelBgImagePath { get { return panel_bg_image_path_;} }
			/// <summary>
			/// PanelFrontImagePath
			/// </summary>
			public string PanelFrontImagePath { get { return panel_front_image_path_;} }
			/// <summary>
			/// PanelCharaImagePath
			/// </summary>
			public string PanelCharaImagePath { get { return panel_chara_image_path_;} }
			/// <summary>
			/// LinkUrl
			/// </summary>
			public string LinkUrl { get { return link_url_;} }
			/// <summary>
			/// BtnText
			/// </summary>
			public string BtnText { get { return btn_text_;} }
			/// <summary>
			/// ModelEnable
			/// </summary>
			public int ModelEnable { get { return model_enable_;} }
			/// <summary>
			/// MainWeaponId
			/// </summary>
			public int MainWeaponId { get { return main_weapon_id_;} }
			/// <summary>
			/// ShieldEquipId
			/// </summary>
			public int ShieldEquipId { get { return shield_equip_id_;} }
			/// <summary>
			/// HeadEquipId
			/// </summary>
			public int HeadEquipId { get { return head_equip_id_;} }
			/// <summary>
			/// ArmorEquipId
			/// </summary>
			public int ArmorEquipId { get { return armor_equip_id_;} }
			/// <summary>
			/// BootsEquipId
			/// </summary>
			public int BootsEquipId { get { return boots_equip_id_;} }
			/// <summary>
			/// GantletEquipId
			/// </summary>
			public int GantletEquipId { get { return gantlet_equip_id_;} }
			/// <summary>
			/// NpcId
			/// </summary>
			public int NpcId { get { return npc_id_;} }
			/// <summary>
			/// ThumbPath
			/// </summary>
			public string ThumbPath { get { return thumb_path_;} }
			/// <summary>
			/// ThumbText
			/// </summary>
			public string ThumbText { get { return thumb_text_;} }
			/// <summary>
			/// CreateTimeJST
			/// </summary>
			public long CreateTime { get { return create_time_;} }
			/// <summary>
			/// CreateUserId
			/// </summary>
			public string CreateUserId { get { return create_user_id_;} }
			/// <summary>
			/// UpdateTimeJST
			/// </summary>
			public long UpdateTime { get { return update_time_;} }
			/// <summary>
			/// UpdateUserId
			/// </summary>
			public string UpdateUserId { get { return update_user_id_;} }
			/// <summary>
			/// DeleteTimeJST
			/// </summary>
			public long DeleteTime { get { return delete_time_;} }
			/// <summary>
			/// DeleteUserId
			/// </summary>
			public string DeleteUserId { get { return delete_user_id_;} }
			/// <summary>
			/// DeleteFlg
			/// </summary>
			public int DeleteFlg { get { return delete_flg_;} }
		}

		[UnityEngine.SerializeField] protected List<BannerGachaData> data_list;

		public BannerGachaTable ()
		{
			// Creating the list here means AddData needs no null check. It also means GetAllData
			// yields an empty list before loading.
			this.data_list = new List<BannerGachaData>();
		}

		public virtual string GetMasterTableName()
		{
			return "banner_gacha_m";
		}



		/// <summary>
		/// Callers share this exact list, so any change they make through it is a change to the
		/// table.
		/// </summary>
		public List<BannerGachaData> GetAllData
		{
			get { return this.data_list; }
		}

		public void AddData(BannerGachaData item)
		{
			// Appends with no duplicate or null check, keeping the order in which records arrive.
			this.data_list.Add(item);
		}
	}
}
