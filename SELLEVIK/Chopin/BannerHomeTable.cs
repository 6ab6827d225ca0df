/*
 * Holds the rows of one master table as a list of BannerHomeData records with twenty columns.
 * These cover display settings, an action and scene with one parameter, an image path, and
 * creation, update and deletion stamps. AddData appends rows in call order. GetAllData returns
 * that same list, so any sorting or filtering a caller does on it changes the table's contents.
 * Nothing in this class sorts by display order, compares the open and close times, or skips rows
 * by delete flag, so rows come back exactly as they were added.
 */
using System;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	////////////////////////////////////////////////////////////////////
	// バナーｍ
	////////////////////////////////////////////////////////////////////
	public class BannerHomeTable : CpMasterTable
	{
		/// <summary>
		/// The constructor sets this to an empty list; Unity serialization can also fill it.
		/// </summary>
		[UnityEngine.SerializeField]
		protected System.Collections.Generic.List<BannerHomeData> data_list;

		[Serializable, CpLuaClass ("BannerHomeData")]
		public class BannerHomeData
		{
			/// <summary>
			/// The serialize indices run from 0 to 19 in declaration order, each repeated as a
			/// string.
			/// </summary>
			[CpSerializeField(0, "0")]
			public int banner_home_id_;
			[CpSerializeField(1, "1")]
			public string name_ = string.Empty;
			[CpSerializeField(2, "2")]
			public int os_type_;
			/// <summary>
			/// Both times are long values returned unchanged, and their units are not converted
			/// here.
			/// </summary>
			[CpSerializeField(3, "3")]
			public long open_date_time_;
			[CpSerializeField(4, "4")]
			public long close_date_time_;
			/// <summary>
			/// This is stored only; ordering rows by it is left to callers.
			/// </summary>
			[CpSerializeField(5, "5")]
			public int display_order_;
			[CpSerializeField(6, "6")]
			public int banner_indication_type_;
			[CpSerializeField(7, "7")]
			public int banner_indication_id_;
			[CpSerializeField(8, "8")]
			public int action_type_;
			[CpSerializeField(9, "9")]
			public int action_id_;
			/// <summary>
			/// Scene name, scene parameter and image path default to empty strings instead of null.
			/// </summary>
			[CpSerializeField(10, "10")]
			public string scene_name_ = string.Empty;
			[CpSerializeField(11, "11")]
			public string scene_param1_ = string.Empty;
			[CpSerializeField(12, "12")]
			public string img_path_ = string.Empty;
			[CpSerializeField(13, "13")]
			public long create_time_;
			[CpSerializeField(14, "14")]
			public int create_user_id_;
			[CpSerializeField(15, "15")]
			public long update_time_;
			[CpSerializeField(16, "16")]
			public int update_user_id_;
			[CpSerializeField(17, "17")]
			public long delete_time_;
			[CpSerializeField(18, "18")]
			public int delete_user_id_;
			/// <summary>
			/// This is an int flag whose value is passed through untouched.
			/// </summary>
			[CpSerializeField(19, "19")]
			public int delete_flg_;

			public int BannerHomeId { get { return banner_home_id_;} }
			public string Name { get { return name_;} }
			public int OsType { get { return os_type_;} }
			public long OpenDateTime { get { return open_date_time_;} }
			public long CloseDateTime { get { return close_date_time_;} }
			public int DisplayOrder { get { return display_order_;} }
			public int BannerIndicationType { get { return banner_indication_type_;} }
			public int BannerIndicationId { get { return banner_indication_id_;} }
			public int ActionType { get { return action_type_;} }
			public int ActionId { get { return action_id_;} }
			public string SceneName { get { return scene_name_;} }
			public string SceneParam1 { get { return scene_param1_;} }
			public string ImgPath { get { return img_path_;} }
			public long CreateTime { get { return create_time_;} }
			public int CreateUserId { get { return create_user_id_;} }
			public long UpdateTime { get { return update_time_;} }
			public int UpdateUserId { get { return update_user_id_;} }
			public long DeleteTime { get { return delete_time_;} }
			public int DeleteUserId { get { return delete_user_id_;} }
			public int DeleteFlg { get { return delete_flg_;} }
		}


		public BannerHomeTable ()
		{
			data_list = new System.Collections.Generic.List<BannerHomeData> ();
		}

		public virtual string GetMasterTableName ()
		{
			return "banner_home_m";
		}

		public System.Collections.Generic.List<BannerHomeData> GetAllData
		{
			get
			{
				return data_list;
			}
		}

		/// <summary>
		/// The row is appended as given, with no check on banner_home_id_ or null.
		/// </summary>
		public void AddData(BannerHomeData item)
		{
			data_list.Add(item);
		}
	}
}
