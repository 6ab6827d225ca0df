using UnityEngine;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
/// <summary>
/// mドロ詳細種別テーブルのためのクラスです
/// </summary>
public class ModelTribeDetailTypeTable : CpMasterTable
{
	/// <summary>
	/// mドロ詳細種別テーブルのためのクラスです
	/// </summary>
	[System.Serializable]
	[CpLuaClass("ModelTribeDetailTypeData")]
	public class ModelTribeDetailTypeData
	{
		/// <summary>
		/// mドロ詳細種別IDのためのフィールドです
		/// mドロ詳細種別ID
		/// </summary>
		[CpSerializeField(0, "0")]	// 「mドロ詳細種別ID」
		public int model_tribe_detail_id_;
		/// <summary>
		/// mドロ詳細種別IDのためのプロパティです
		/// </summary>
		public int ModelTribeDetailId { get { return model_tribe_detail_id_; } }
		
		/// <summary>
		/// 種別名のためのフィールドです
		/// 種別名
		/// </summary>
		[CpSerializeField(1, "1")]	// 「種別名」
		public string type_name_ = string.Empty;
		/// <summary>
		/// 種別名のためのプロパティです
		/// </summary>
		public string TypeName { get { return type_name_; } }
		
		/// <summary>
		/// 作成日時のためのフィールドです
		/// 作成日時
		/// </summary>
		[CpSerializeField(2, "2")]	// 「作成日時」
		public long create_time_;
		/// <summary>
		/// 作成日時のためのプロパティです
		/// </summary>
		public long CreateTime { get { return create_time_; } }
		
		/// <summary>
		/// 作成ユーザのためのフィールドです
		/// 作成ユーザ
		/// </summary>
		[CpSerializeField(3, "3")]	// 「作成ユーザ」
		public string create_user_id_ = string.Empty;
		/// <summary>
		/// 作成ユーザのためのプロパティです
		/// </summary>
		public string CreateUserId { get { return create_user_id_; } }
		
		/// <summary>
		/// 更新日時のためのフィールドです
		/// 更新日時
		/// </summary>
		[CpSerializeField(4, "4")]	// 更新日時
		public long update_time_;
		/// <summary>
		/// 更新日時のためのプロパティです
		/// </summary>
		public long UpdateTime { get { return update_time_; } }
		
		/// <summary>
		/// 更新ユーザのためのフィールドです
		/// 更新ユーザ
		/// </summary>
		[CpSerializeField(5, "5")]	// 「更新ユーザ」
		public string update_user_id_ = string.Empty;
		/// <summary>
		/// 更新ユーザのためのプロパティです
		/// </summary>
		public string UpdateUserId { get { return update_user_id_; } }
		
		/// <summary>
		/// 削除フラグのためのフィールドです
		/// 削除フラグ
		/// </summary>
		[CpSerializeField(6, "6")]	// 「削除フラグ」
		public bool delete_flg_;
		/// <summary>
		/// 削除フラグのためのプロパティです
		/// </summary>
		public bool DeleteFlg { get { return delete_flg_; } }
		
	}

	// マスターデータを格納するリスト
	[SerializeField]
	protected List<ModelTribeDetailTypeData> data_list;

	/// <summary>
	/// コンストラクタです
	/// </summary>
	public ModelTribeDetailTypeTable()
	{
		// The list is created here so that AddData and GetAllData work on a fresh table before any
		// serialized rows are assigned.
		data_list = new List<ModelTribeDetailTypeData>();
	}
	/// <summary>
	/// マスターテーブル名を返します
	/// </summary>
	/// <returns>マスターテーブル名</returns>
	public virtual string GetMasterTableName()
	{
		// This name must match the master table these rows are read from.
		return "model_tribe_detail_type_m";
	}

	/// <summary>
	/// ModelTribeDetailTypeTable上の全マスターデータを返します
	/// </summary>
	public List<ModelTribeDetailTypeData> GetAllData
	{
		get
		{
			// The live list is returned, so any change by a caller is a change to the table.
			return data_list;
		}
	}

	/// <summary>
	/// マスターデータを追加します
	/// </summary>
	/// <param name="item">追加したい情報</param>
	public void AddData(ModelTribeDetailTypeData item)
	{
		// Rows are appended in call order, with no null check and no test for a repeated
		// model_tribe_detail_id_.
		data_list.Add(item);
	}
	
}
}
