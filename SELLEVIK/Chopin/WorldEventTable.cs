using System;
using System.Collections.Generic;
using System.CodeDom;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// WorldEventTableクラス.<BR />
	/// ワールドイベント基礎テーブルマスタ情報モデル.
	/// </summary>
	public class WorldEventTable : CpMasterTable
	{
		#region Field [data]
		/// <summary>
		/// The list is protected, so it needs SerializeField for Unity to serialize it.
		/// </summary>
		[UnityEngine.SerializeField]
		protected List<WorldEventTable.WorldEventData> data_list;
		#endregion
		#region Constructor
		/// <summary>
		/// コンストラクタ.<BR />
		/// WorldEventTableクラスのインスタンスを初期化します.
		/// </summary>
		public WorldEventTable()
		{
			// Starts empty, so a newly constructed table returns an empty list rather than null.
			data_list = new List<WorldEventTable.WorldEventData>();
		}
		#endregion
		#region Interface Method
		/// <summary>
		/// テーブル名取得i.<BR />
		/// このテーブルのテーブル名を返却します.
		/// </summary>
		/// <returns>テーブル名</returns>
		public virtual string GetMasterTableName()
		{
			// Virtual, so a subclass can report a different table name.
			return "world_event_m";
		}
		#endregion
		#region Property
		/// <summary>
		/// 全件取得プロパティ.<BR />
		/// 全てのデータを取得します.
		/// </summary>
		public List<WorldEventTable.WorldEventData> GetAllData
		{
			// Returns the live list, not a copy; changes made by a caller alter the table itself.
			get {return this.data_list;}
		}
		#endregion
		#region Method
		/// <summary>
		/// 挿入処理.<BR />
		/// データを挿入します.
		/// </summary>
		public void AddData(WorldEventTable.WorldEventData item)
		{
			// Appends without checking for a duplicate EventId.
			data_list.Add(item);
		}
		#endregion
	#region Class [WorldEventData]
	/// <summary>
	/// WorldEventDataクラス.<BR />
	/// ワールドイベント基礎テーブルマスタ情報WorldEventTableモデルのデータクラス.
	/// </summary>
		[Serializable]
		[CpLuaClass("WorldEventData")]
	public class WorldEventData
	{
				/// <summary>
				/// event_id.<BR />
				/// イベントID.
				/// </summary>
				[CpSerializeField(0, "0")]
				public int event_id_;
						/// <summary>
				/// イベントID取得プロパティ.
				/// </summary>
				public int EventId
				{
					get {return event_id_;}
				}
				/// <summary>
				/// event_name.<BR />
				/// イベント名.
				/// </summary>
				[CpSerializeField(1, "1")]
				public string event_name_ = string.Empty;
						/// <summary>
				/// イベント名取得プロパティ.
				/// </summary>
				public string EventName
				{
					// The field starts as an empty string, so a row built by the parameterless
					// constructor returns empty rather than null.
					get {return event_name_;}
				}
				/// <summary>
				/// rate_target.<BR />
				/// 発生率加算對象.
				/// </summary>
				[CpSerializeField(2, "2")]
				public int rate_target_;
						/// <summary>
				/// 発生率加算對象取得プロパティ.
				/// </summary>
				public int RateTarget
				{
					get {return rate_target_;}
				}
				/// <summary>
				/// rate.<BR />
				/// 発生率加算.
				/// </summary>
				[CpSerializeField(3, "3")]
				public float rate_;
						/// <summary>
				/// 発生率加算取得プロパティ.
				/// </summary>
				public float Rate
				{
					// The only float column in these tables.
					get {return rate_;}
				}
				/// <summary>
				/// create_time.<BR />
				/// 作成日時.
				/// </summary>
				[CpSerializeField(4, "4")]
				public long create_time_;
						/// <summary>
				/// 作成日時取得プロパティ.
				/// </summary>
				public long CreateTime
				{
					get {return create_time_;}
				}
				/// <summary>
				/// create_user_id.<BR />
				/// 作成者.
				/// </summary>
				[CpSerializeField(5, "5")]
				public string create_user_id_ = string.Empty;
						/// <summary>
				/// 作成者取得プロパティ.
				/// </summary>
				public string CreateUserId
				{
					// A string here, unlike the int user-id columns in the other tables.
					get {return create_user_id_;}
				}
				/// <summary>
				/// update_time.<BR />
				/// 更新日時.
				/// </summary>
				[CpSerializeField(6, "6")]
				public long update_time_;
						/// <summary>
				/// 更新日時取得プロパティ.
				/// </summary>
				public long UpdateTime
				{
					get {return update_time_;}
				}
				/// <summary>
				/// update_user_id.<BR />
				/// 更新者.
				/// </summary>
				[CpSerializeField(7, "7")]
				public string update_user_id_ = string.Empty;
						/// <summary>
				/// 更新者取得プロパティ.
				/// </summary>
				public string UpdateUserId
				{
					get {return update_user_id_;}
				}
				/// <summary>
				/// delete_flg.<BR />
				/// 削除フラグ.
				/// </summary>
				[CpSerializeField(8, "8")]
				public bool delete_flg_;
						/// <summary>
				/// 削除フラグ取得プロパティ.
				/// </summary>
				public bool DeleteFlg
				{
					// A bool, so a filter written as DeleteFlg == 0, as in the other peers, will
					// not compile against this row.
					get {return delete_flg_;}
				}
				/// <summary>
        /// コンストラクタ.<BR />
        /// WorldEventDataクラスのインスタンスを初期化します.
        /// </summary>
		public WorldEventData()
		{
		}
	}
	#endregion
	}
}
