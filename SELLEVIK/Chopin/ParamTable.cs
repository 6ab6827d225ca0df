using UnityEngine;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
/// <summary>
/// パラメータ表テーブルのためのクラスです
/// </summary>
public class ParamTable : CpMasterTable
{
	/// <summary>
	/// パラメータ表テーブルのためのクラスです
	/// </summary>
	[System.Serializable]
	[CpLuaClass("ParamData")]
	public class ParamData
	{
		/// <summary>
		/// パラメータ表IDのためのフィールドです
		/// パラメータ表ID
		/// </summary>
		[CpSerializeField(0, "0")]	// 「パラメータ表ID」
		public int param_id_;
		/// <summary>
		/// パラメータ表IDのためのプロパティです
		/// </summary>
		public int ParamId { get { return param_id_; } }
		
		/// <summary>
		/// 種類ネームのためのフィールドです
		/// 種類ネーム
		/// </summary>
		[CpSerializeField(1, "1")]	// 「種類ネーム」
		public string kind_name_ = string.Empty;
		/// <summary>
		/// 種類ネームのためのプロパティです
		/// </summary>
		public string KindName { get { return kind_name_; } }
		
		/// <summary>
		/// パラメータ表プログラム名のためのフィールドです
		/// パラメータ表プログラム名
		/// </summary>
		[CpSerializeField(2, "2")]	// 「パラメータ表プログラム名」
		public string param_program_name_ = string.Empty;
		/// <summary>
		/// パラメータ表プログラム名のためのプロパティです
		/// </summary>
		public string ParamProgramName { get { return param_program_name_; } }
		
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
		/// 作成ユーザのためのフィールドです
		/// 作成ユーザ
		/// </summary>
		[CpSerializeField(4, "4")]	// 「作成ユーザ」
		public string create_user_id_ = string.Empty;
		/// <summary>
		/// 作成ユーザのためのプロパティです
		/// </summary>
		public string CreateUserId { get { return create_user_id_; } }
		
		/// <summary>
		/// 更新日時のためのフィールドです
		/// 更新日時
		/// </summary>
		[CpSerializeField(5, "5")]	// 更新日時
		public long update_time_;
		/// <summary>
		/// 更新日時のためのプロパティです
		/// </summary>
		public long UpdateTime { get { return update_time_; } }
		
		/// <summary>
		/// 更新ユーザのためのフィールドです
		/// 更新ユーザ
		/// </summary>
		[CpSerializeField(6, "6")]	// 「更新ユーザ」
		public string update_user_id_ = string.Empty;
		/// <summary>
		/// 更新ユーザのためのプロパティです
		/// </summary>
		public string UpdateUserId { get { return update_user_id_; } }
		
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
	protected List<ParamData> data_list;

	/// <summary>
	/// コンストラクタです
	/// </summary>
	public ParamTable()
	{
		// The list is created here so that AddData and GetAllData work on a fresh table before any
		// serialized rows are assigned.
		data_list = new List<ParamData>();
	}
	/// <summary>
	/// マスターテーブル名を返します
	/// </summary>
	/// <returns>マスターテーブル名</returns>
	public virtual string GetMasterTableName()
	{
		// This name must match the master table these rows are read from; the user ids here are
		// strings while delete_flg_ is a bool, and the source columns must match those types.
		return "param_m";
	}

	/// <summary>
	/// ParamTable上の全マスターデータを返します
	/// </summary>
	public List<ParamData> GetAllData
	{
		get
		{
			// The live list is returned, so a caller's change to it is a change to the table.
			return data_list;
		}
	}

	/// <summary>
	/// マスターデータを追加します
	/// </summary>
	/// <param name="item">追加したい情報</param>
	public void AddData(ParamData item)
	{
		// Rows are appended with no null check and no test for a repeated param_id_.
		data_list.Add(item);
	}
	
}
}
