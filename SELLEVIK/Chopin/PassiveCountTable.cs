using UnityEngine;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
/// <summary>
/// パッシブスキルカウント数テーブルのためのクラスです
/// </summary>
public class PassiveCountTable : CpMasterTable
{
	/// <summary>
	/// パッシブスキルカウント数テーブルのためのクラスです
	/// </summary>
	[System.Serializable]
	[CpLuaClass("PassiveCountData")]
	public class PassiveCountData
	{
		/// <summary>
		/// パッシブスキルカウント数IDのためのフィールドです
		/// パッシブスキルカウント数ID
		/// </summary>
		[CpSerializeField(0, "0")]	// 「パッシブスキルカウント数ID」
		public int passive_count_id_;
		/// <summary>
		/// パッシブスキルカウント数IDのためのプロパティです
		/// </summary>
		public int PassiveCountId { get { return passive_count_id_; } }
		
		/// <summary>
		/// 種類名のためのフィールドです
		/// 種類名
		/// </summary>
		[CpSerializeField(1, "1")]	// 「種類名」
		public string kind_name_ = string.Empty;
		/// <summary>
		/// 種類名のためのプロパティです
		/// </summary>
		public string KindName { get { return kind_name_; } }
		
		/// <summary>
		/// 種類IDのためのフィールドです
		/// 種類ID
		/// </summary>
		[CpSerializeField(2, "2")]	// 「種類ID」
		public int kind_id_;
		/// <summary>
		/// 種類IDのためのプロパティです
		/// </summary>
		public int KindId { get { return kind_id_; } }
		
		/// <summary>
		/// 作成日時のためのフィールドです
		/// 作成日時
		/// </summary>
		[CpSerializeField(3, "3")]	// 「作成日時」
		public long create_time_;
		/// <summary>
		/// 作成日時のためのプロパティです
		/// </summary>
		public long CreateTime { get { return create_time_; } }
		
		/// <summary>
		/// 作成ユーザIDのためのフィールドです
		/// 作成ユーザID
		/// </summary>
		[CpSerializeField(4, "4")]	// 「作成ユーザID」
		public int create_user_id_;
		/// <summary>
		/// 作成ユーザIDのためのプロパティです
		/// </summary>
		public int CreateUserId { get { return create_user_id_; } }
		
		/// <summary>
		/// 更新日時のためのフィールドです
		/// 更新日時
		/// </summary>
		[CpSerializeField(5, "5")]	// 「更新日時」
		public long update_time_;
		/// <summary>
		/// 更新日時のためのプロパティです
		/// </summary>
		public long UpdateTime { get { return update_time_; } }
		
		/// <summary>
		/// 更新ユーザIDのためのフィールドです
		/// 更新ユーザID
		/// </summary>
		[CpSerializeField(6, "6")]	// 「更新ユーザID」
		public int update_user_id_;
		/// <summary>
		/// 更新ユーザIDのためのプロパティです
		/// </summary>
		public int UpdateUserId { get { return update_user_id_; } }
		
		/// <summary>
		/// 削除フラグのためのフィールドです
		/// 削除フラグ
		/// </summary>
		[CpSerializeField(7, "7")]	// 「削除フラグ」
		public bool delete_flg_;
		/// <summary>
		/// 削除フラグのためのプロパティです
		/// </summary>
		public bool DeleteFlg { get { return delete_flg_; } }
		
	}

	// マスターデータを格納するリスト
	[SerializeField]
	protected List<PassiveCountData> data_list;

	/// <summary>
	/// コンストラクタです
	/// </summary>
	public PassiveCountTable()
	{
		// The list is created here so that AddData and GetAllData work on a fresh table before any
		// serialized rows are assigned.
		data_list = new List<PassiveCountData>();
	}
	/// <summary>
	/// マスターテーブル名を返します
	/// </summary>
	/// <returns>マスターテーブル名</returns>
	public virtual string GetMasterTableName()
	{
		// This name must match the master table these rows are read from; unlike some sibling
		// tables, the user ids here are ints, so the source columns must hold numbers.
		return "passive_count_m";
	}

	/// <summary>
	/// PassiveCountTable上の全マスターデータを返します
	/// </summary>
	public List<PassiveCountData> GetAllData
	{
		get
		{
			// The live list is returned, not a copy, so changes made by a caller affect every
			// reader.
			return data_list;
		}
	}

	/// <summary>
	/// マスターデータを追加します
	/// </summary>
	/// <param name="item">追加したい情報</param>
	public void AddData(PassiveCountData item)
	{
		// Rows are appended in call order, with no null check and no test for a repeated
		// passive_count_id_.
		data_list.Add(item);
	}
	
}
}
