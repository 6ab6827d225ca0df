/*
 * Stores the rows of one master table as a Unity ScriptableObject holding a plain array of
 * AbilityKindData records. AddData grows that array by one slot per call. The record's CreateTime
 * and UpdateTime getters turn stored OLE Automation dates into whole seconds since 1970-01-01.
 */
using System;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	////////////////////////////////////////////////////////////////////
	// アビリティ分類マスタ
	////////////////////////////////////////////////////////////////////
	public class AbilityKindTable : UnityEngine.ScriptableObject
	{
		[UnityEngine.SerializeField]
		protected AbilityKindData[] data_list = new AbilityKindData[0];

		[Serializable, CpLuaClass ("AbilityKindData")]
		public class AbilityKindData
		{
			public int ability_kind_id_;
			public string kind_name_ = string.Empty;
			public int kind_id_;
			public double create_time_;
			public int create_user_id_;
			public double update_time_;
			public int update_user_id_;
			public bool delete_flg_;

			public int AbilityKindId { get { return ability_kind_id_;} }
			public string KindName { get { return kind_name_;} }
			public int KindId { get { return kind_id_;} }
			/// <summary>
			/// FromOADate counts days from 1899-12-30, so a stored 25570.5 is 1970-01-02 12:00 and
			/// yields 129600, while the default 0.0 yields -2209161600. No time zone shift is
			/// applied, and the cast drops any fractional second.
			/// </summary>
			public long CreateTime { get { var span = (DateTime.FromOADate(create_time_) - new DateTime(1970,1,1)); return (long)span.TotalSeconds;} }
			public int CreateUserId { get { return create_user_id_;} }
			public long UpdateTime { get { var span = (DateTime.FromOADate(update_time_) - new DateTime(1970,1,1)); return (long)span.TotalSeconds;} }
			public int UpdateUserId { get { return update_user_id_;} }
			public bool DeleteFlg { get { return delete_flg_;} }
		}


		public AbilityKindTable ()
		{
		}

		public virtual string GetMasterTableName ()
		{
			return "ability_kind_m";
		}

		public AbilityKindData[] GetAllData
		{
			get
			{
				return data_list;
			}
		}

		public void AddData(AbilityKindData item)
		{
			// Array.Resize makes a new array and copies the old rows into it, so n calls copy
			// O(n²) elements in all, and an array fetched earlier through GetAllData does not show
			// the new row.
			Array.Resize(ref data_list, data_list.Length+1);
			data_list[ data_list.Length-1 ] = item;
		}
	}
}
