using System;
using System.Collections.Generic;
using System.CodeDom;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// UserExperienceTableクラス.<BR />
	/// ユーザ経験値情報モデル.
	/// </summary>
	public class UserExperienceTable : CpMasterTable
	{
		#region Field [data]
		/// <summary>
		/// The list is protected, so it needs SerializeField for Unity to serialize it.
		/// </summary>
		[UnityEngine.SerializeField]
		protected List<UserExperienceTable.UserExperienceData> data_list;
		#endregion
		#region Constructor
		/// <summary>
		/// コンストラクタ.<BR />
		/// UserExperienceTableクラスのインスタンスを初期化します.
		/// </summary>
		public UserExperienceTable()
		{
			// Starts empty, so a newly constructed table returns an empty list rather than null.
			data_list = new List<UserExperienceTable.UserExperienceData>();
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
			return "user_experience_m";
		}
		#endregion
		#region Property
		/// <summary>
		/// 全件取得プロパティ.<BR />
		/// 全てのデータを取得します.
		/// </summary>
		public List<UserExperienceTable.UserExperienceData> GetAllData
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
		public void AddData(UserExperienceTable.UserExperienceData item)
		{
			// Appends without checking for duplicate ids or ordering; CalcLevelByExp depends on
			// rows arriving in ascending ExperienceNum order.
			data_list.Add(item);
		}
		#endregion
	#region Class [UserExperienceData]
	/// <summary>
	/// UserExperienceDataクラス.<BR />
	/// ユーザ経験値情報UserExperienceTableモデルのデータクラス.
	/// </summary>
		[Serializable]
		[CpLuaClass("UserExperienceData")]
	public class UserExperienceData
	{
				/// <summary>
				/// user_experience_id.<BR />
				/// ユーザ経験値ID.
				/// </summary>
				[CpSerializeField(0, "0")]
				public int user_experience_id_;
						/// <summary>
				/// ユーザ経験値ID取得プロパティ.
				/// </summary>
				public int UserExperienceId
				{
					get {return user_experience_id_;}
				}
				/// <summary>
				/// level.<BR />
				/// レベル.
				/// </summary>
				[CpSerializeField(1, "1")]
				public int level_;
						/// <summary>
				/// レベル取得プロパティ.
				/// </summary>
				public int Level
				{
					// GetByLevel returns the first live row carrying this level.
					get {return level_;}
				}
				/// <summary>
				/// experience_num.<BR />
				/// 獲得経験値.
				/// </summary>
				[CpSerializeField(2, "2")]
				public int experience_num_;
						/// <summary>
				/// 獲得経験値取得プロパティ.
				/// </summary>
				public int ExperienceNum
				{
					// CalcLevelByExp treats this as the cumulative experience needed to reach
					// Level.
					get {return experience_num_;}
				}
				/// <summary>
				/// create_time.<BR />
				/// 作成日時.
				/// </summary>
				[CpSerializeField(3, "3")]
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
				[CpSerializeField(4, "4")]
				public int create_user_id_;
						/// <summary>
				/// 作成者取得プロパティ.
				/// </summary>
				public int CreateUserId
				{
					get {return create_user_id_;}
				}
				/// <summary>
				/// update_time.<BR />
				/// 更新日時.
				/// </summary>
				[CpSerializeField(5, "5")]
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
				[CpSerializeField(6, "6")]
				public int update_user_id_;
						/// <summary>
				/// 更新者取得プロパティ.
				/// </summary>
				public int UpdateUserId
				{
					get {return update_user_id_;}
				}
				/// <summary>
				/// delete_flg.<BR />
				/// 削除フラグ.
				/// </summary>
				[CpSerializeField(7, "7")]
				public int delete_flg_;
						/// <summary>
				/// 削除フラグ取得プロパティ.
				/// </summary>
				public int DeleteFlg
				{
					// An int flag: GetByPk and GetByLevel keep only 0, while CalcLevelByExp skips
					// only 1.
					get {return delete_flg_;}
				}
				/// <summary>
        /// コンストラクタ.<BR />
        /// UserExperienceDataクラスのインスタンスを初期化します.
        /// </summary>
		public UserExperienceData()
		{
		}
	}
	#endregion
	}
}
