/*
 * Holds the rows of one master table in a Unity ScriptableObject as an array of
 * AbilityRangeKindData records. AddData appends one row at a time by resizing the array.
 * GetAllData returns that same array. Stored OLE Automation dates are exposed as whole seconds
 * since 1970-01-01.
 */
using System;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	////////////////////////////////////////////////////////////////////
	// 範囲アビリティ種別マスタ
	////////////////////////////////////////////////////////////////////
	public class AbilityRangeKindTable : UnityEngine.ScriptableObject
	{
		/// <summary>
		/// Starting from an empty array keeps the first AddData call from failing on a null field.
		/// </summary>
		[UnityEngine.SerializeField]
		protected AbilityRangeKindData[] data_list = new AbilityRangeKindData[0];

		[Serializable, CpLuaClass ("AbilityRangeKindData")]
		public class AbilityRangeKindData
		{
			public int ability_range_kind_id_;
			public string kind_name_ = string.Empty;
			public int kind_id_;
			public double create_time_;
			public int create_user_id_;
			public double update_time_;
			public int update_user_id_;
			public bool delete_flg_;

			public int AbilityRangeKindId { get { return ability_range_kind_id_;} }
			public string KindName { get { return kind_name_;} }
			public int KindId { get { return kind_id_;} }
			/// <summary>
			/// The day count is measured from 1899-12-30. For example, 25570.0 becomes 1970-01-02
			/// and gives 86400, and the cast to long truncates any fractional second. UpdateTime
			/// below works the same way.
			/// </summary>
			public long CreateTime { get { var span = (DateTime.FromOADate(create_time_) - new DateTime(1970,1,1)); return (long)span.TotalSeconds;} }
			public int CreateUserId { get { return create_user_id_;} }
			public long UpdateTime { get { var span = (DateTime.FromOADate(update_time_) - new DateTime(1970,1,1)); return (long)span.TotalSeconds;} }
			public int UpdateUserId { get { return update_user_id_;} }
			public bool DeleteFlg { get { return delete_flg_;} }
		}


		public AbilityRangeKindTable ()
		{
		}

		public virtual string GetMasterTableName ()
		{
			return "ability_range_kind_m";
		}

		public AbilityRangeKindData[] GetAllData
		{
			get
			{
				return data_list;
			}
		}

		/// <summary>
		/// After this call, data_list is a new array object, so references taken from GetAllData
		/// before the call keep the old length.
		/// </summary>
		public void AddData(AbilityRangeKindData item)
		{
			Array.Resize(ref data_list, data_list.Length+1);
			data_list[ data_list.Length-1 ] = item;
		}
	}
}
