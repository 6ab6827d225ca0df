/*
 * Keeps the rows of one master table in a Unity ScriptableObject as an array of
 * AbilityPassiveRangeKindData records. Rows are appended one at a time by AddData, and GetAllData
 * hands back the live array. The creation and update times are stored as OLE Automation day counts
 * and are read back as whole seconds since 1970-01-01.
 */
using System;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	////////////////////////////////////////////////////////////////////
	// パッシブ範囲アビリティ種別マスタ
	////////////////////////////////////////////////////////////////////
	public class AbilityPassiveRangeKindTable : UnityEngine.ScriptableObject
	{
		/// <summary>
		/// The empty-array initializer lets AddData read Length safely before any row has been
		/// added.
		/// </summary>
		[UnityEngine.SerializeField]
		protected AbilityPassiveRangeKindData[] data_list = new AbilityPassiveRangeKindData[0];

		[Serializable, CpLuaClass ("AbilityPassiveRangeKindData")]
		public class AbilityPassiveRangeKindData
		{
			public int ability_passive_range_kind_id_;
			public string kind_name_ = string.Empty;
			public int kind_id_;
			public double create_time_;
			public int create_user_id_;
			public double update_time_;
			public int update_user_id_;
			public bool delete_flg_;

			public int AbilityPassiveRangeKindId { get { return ability_passive_range_kind_id_;} }
			public string KindName { get { return kind_name_;} }
			public int KindId { get { return kind_id_;} }
			/// <summary>
			/// With 25569.0 stored, FromOADate gives 1970-01-01 00:00 and the result is 0. A stored
			/// 25569.25 gives 21600, and the default 0.0 gives -2209161600. The conversion uses no
			/// time zone.
			/// </summary>
			public long CreateTime { get { var span = (DateTime.FromOADate(create_time_) - new DateTime(1970,1,1)); return (long)span.TotalSeconds;} }
			public int CreateUserId { get { return create_user_id_;} }
			public long UpdateTime { get { var span = (DateTime.FromOADate(update_time_) - new DateTime(1970,1,1)); return (long)span.TotalSeconds;} }
			public int UpdateUserId { get { return update_user_id_;} }
			public bool DeleteFlg { get { return delete_flg_;} }
		}


		public AbilityPassiveRangeKindTable ()
		{
		}

		public virtual string GetMasterTableName ()
		{
			return "ability_passive_range_kind_m";
		}

		public AbilityPassiveRangeKindData[] GetAllData
		{
			get
			{
				return data_list;
			}
		}

		/// <summary>
		/// Each call allocates an array one longer than before and copies every existing row into
		/// it, and no duplicate check is made.
		/// </summary>
		public void AddData(AbilityPassiveRangeKindData item)
		{
			Array.Resize(ref data_list, data_list.Length+1);
			data_list[ data_list.Length-1 ] = item;
		}
	}
}
