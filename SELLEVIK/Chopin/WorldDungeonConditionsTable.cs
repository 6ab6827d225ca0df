using System;
using System.Collections.Generic;
using System.CodeDom;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// WorldDungeonConditionsTableクラス.<BR />
	/// ワールドダンジョン開放条件マスタ情報モデル.
	/// </summary>
	public class WorldDungeonConditionsTable : CpMasterTable
	{
		#region Field [data]
		/// <summary>
		/// The list is protected, so it needs SerializeField for Unity to serialize it.
		/// </summary>
		[UnityEngine.SerializeField]
		protected List<WorldDungeonConditionsTable.WorldDungeonConditionsData> data_list;
		#endregion
		#region Constructor
		/// <summary>
		/// コンストラクタ.<BR />
		/// WorldDungeonConditionsTableクラスのインスタンスを初期化します.
		/// </summary>
		public WorldDungeonConditionsTable()
		{
			// Starts empty, so a newly constructed table returns an empty list rather than null.
			data_list = new List<WorldDungeonConditionsTable.WorldDungeonConditionsData>();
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
			return "world_dungeon_conditions_m";
		}
		#endregion
		#region Property
		/// <summary>
		/// 全件取得プロパティ.<BR />
		/// 全てのデータを取得します.
		/// </summary>
		public List<WorldDungeonConditionsTable.WorldDungeonConditionsData> GetAllData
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
		public void AddData(WorldDungeonConditionsTable.WorldDungeonConditionsData item)
		{
			// Appends without checking for a duplicate WorldDungeonConditionsId.
			data_list.Add(item);
		}
		#endregion
	#region Class [WorldDungeonConditionsData]
	/// <summary>
	/// WorldDungeonConditionsDataクラス.<BR />
	/// ワールドダンジョン開放条件マスタ情報WorldDungeonConditionsTableモデルのデータクラス.
	/// </summary>
		[Serializable]
		[CpLuaClass("WorldDungeonConditionsData")]
	public class WorldDungeonConditionsData
	{
				/// <summary>
				/// world_dungeon_conditions_id.<BR />
				/// ワールドダンジョン開放条件ID.
				/// </summary>
				[CpSerializeField(0, "0")]
				public int world_dungeon_conditions_id_;
						/// <summary>
				/// ワールドダンジョン開放条件ID取得プロパティ.
				/// </summary>
				public int WorldDungeonConditionsId
				{
					// The CpSerializeField indices in this class run 0 to 9 in declaration order;
					// keep them unique when adding or moving a column.
					get {return world_dungeon_conditions_id_;}
				}
				/// <summary>
				/// world_dungeon_id.<BR />
				/// ワールドダンジョンID.
				/// </summary>
				[CpSerializeField(1, "1")]
				public int world_dungeon_id_;
						/// <summary>
				/// ワールドダンジョンID取得プロパティ.
				/// </summary>
				public int WorldDungeonId
				{
					// Nothing in this class stops several rows from sharing one WorldDungeonId.
					get {return world_dungeon_id_;}
				}
				/// <summary>
				/// condition_type.<BR />
				/// 条件タイプ.
				/// </summary>
				[CpSerializeField(2, "2")]
				public int condition_type_;
						/// <summary>
				/// 条件タイプ取得プロパティ.
				/// </summary>
				public int ConditionType
				{
					get {return condition_type_;}
				}
				/// <summary>
				/// target_id.<BR />
				/// 対象ID.
				/// </summary>
				[CpSerializeField(3, "3")]
				public int target_id_;
						/// <summary>
				/// 対象ID取得プロパティ.
				/// </summary>
				public int TargetId
				{
					get {return target_id_;}
				}
				/// <summary>
				/// numerics.<BR />
				/// 数値.
				/// </summary>
				[CpSerializeField(4, "4")]
				public int numerics_;
						/// <summary>
				/// 数値取得プロパティ.
				/// </summary>
				public int Numerics
				{
					// Stored as int, like the other numeric columns of this row.
					get {return numerics_;}
				}
				/// <summary>
				/// create_time.<BR />
				/// 作成日時.
				/// </summary>
				[CpSerializeField(5, "5")]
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
				[CpSerializeField(6, "6")]
				public int create_user_id_;
						/// <summary>
				/// 作成者取得プロパティ.
				/// </summary>
				public int CreateUserId
				{
					// An int here, while WorldEventData stores the same column as a string.
					get {return create_user_id_;}
				}
				/// <summary>
				/// update_time.<BR />
				/// 更新日時.
				/// </summary>
				[CpSerializeField(7, "7")]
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
				[CpSerializeField(8, "8")]
				public int update_user_id_;
						/// <summary>
				/// 更新者取得プロパティ.
				/// </summary>
				public int UpdateUserId
				{
					// An int here, while WorldEventData stores the same column as a string.
					get {return update_user_id_;}
				}
				/// <summary>
				/// delete_flg.<BR />
				/// 削除フラグ.
				/// </summary>
				[CpSerializeField(9, "9")]
				public int delete_flg_;
						/// <summary>
				/// 削除フラグ取得プロパティ.
				/// </summary>
				public int DeleteFlg
				{
					// An int flag here; WorldEventData uses a bool for the same column, so filters
					// cannot be shared between them.
					get {return delete_flg_;}
				}
				/// <summary>
        /// コンストラクタ.<BR />
        /// WorldDungeonConditionsDataクラスのインスタンスを初期化します.
        /// </summary>
		public WorldDungeonConditionsData()
		{
		}
	}
	#endregion
	}
}
