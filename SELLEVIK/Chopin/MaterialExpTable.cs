using UnityEngine;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
/// <summary>
/// バトルタワー素材経験値獲得量テーブルのためのクラスです
/// </summary>
public class MaterialExpTable : CpMasterTable
{
	/// <summary>
	/// バトルタワー素材経験値獲得量テーブルのためのクラスです
	/// </summary>
	[System.Serializable]
	[CpLuaClass("MaterialExpData")]
	public class MaterialExpData
	{
		/// <summary>
		/// バトルタワー素材経験値獲得量IDのためのフィールドです
		/// バトルタワー素材経験値獲得量ID
		/// </summary>
		[CpSerializeField(0, "0")]	// 「バトルタワー素材経験値獲得量ID」
		public int material_exp_id_;
		/// <summary>
		/// バトルタワー素材経験値獲得量IDのためのプロパティです
		/// </summary>
		public int MaterialExpId { get { return material_exp_id_; } }
		
		/// <summary>
		/// バトルタワー素材経験値獲得量名のためのフィールドです
		/// バトルタワー素材経験値獲得量名
		/// </summary>
		[CpSerializeField(1, "1")]	// 「バトルタワー素材経験値獲得量名」
		public string material_exp_name_ = string.Empty;
		/// <summary>
		/// バトルタワー素材経験値獲得量名のためのプロパティです
		/// </summary>
		public string MaterialExpName { get { return material_exp_name_; } }
		
		/// <summary>
		/// 属性種別IDのためのフィールドです
		/// 属性種別ID
		/// </summary>
		[CpSerializeField(2, "2")]	// 「属性種別ID」
		public int erementar_kind_id_;
		/// <summary>
		/// 属性種別IDのためのプロパティです
		/// </summary>
		public int ErementarKindId { get { return erementar_kind_id_; } }
		
		/// <summary>
		/// 素材獲得経験値のためのフィールドです
		/// 素材獲得経験値
		/// </summary>
		[CpSerializeField(3, "3")]	// 「素材獲得経験値」
		public int value_;
		/// <summary>
		/// 素材獲得経験値のためのプロパティです
		/// </summary>
		public int Value { get { return value_; } }
		
		/// <summary>
		/// 公開開始日時のためのフィールドです
		/// 公開開始日時
		/// </summary>
		[CpSerializeField(4, "4")]	// 「公開開始日時」
		public long open_time_;
		/// <summary>
		/// 公開開始日時のためのプロパティです
		/// </summary>
		public long OpenTime { get { return open_time_; } }
		
		/// <summary>
		/// 公開終了日時のためのフィールドです
		/// 公開終了日時
		/// </summary>
		[CpSerializeField(5, "5")]	// 「公開終了日時」
		public long close_time_;
		/// <summary>
		/// 公開終了日時のためのプロパティです
		/// </summary>
		public long CloseTime { get { return close_time_; } }
		
		/// <summary>
		/// 作成日時のためのフィールドです
		/// 作成日時
		/// </summary>
		[CpSerializeField(6, "6")]	// 「作成日時」
		public long create_time_;
		/// <summary>
		/// 作成日時のためのプロパティです
		/// </summary>
		public long CreateTime { get { return create_time_; } }
		
		/// <summary>
		/// 作成ユーザIDのためのフィールドです
		/// 作成ユーザID
		/// </summary>
		[CpSerializeField(7, "7")]	// 「作成ユーザID」
		public int create_user_id_;
		/// <summary>
		/// 作成ユーザIDのためのプロパティです
		/// </summary>
		public int CreateUserId { get { return create_user_id_; } }
		
		/// <summary>
		/// 更新日時のためのフィールドです
		/// 更新日時
		/// </summary>
		[CpSerializeField(8, "8")]	// 更新日時
		public long update_time_;
		/// <summary>
		/// 更新日時のためのプロパティです
		/// </summary>
		public long UpdateTime { get { return update_time_; } }
		
		/// <summary>
		/// 更新ユーザIDのためのフィールドです
		/// 更新ユーザID
		/// </summary>
		[CpSerializeField(9, "9")]	// 「更新ユーザID」
		public int update_user_id_;
		/// <summary>
		/// 更新ユーザIDのためのプロパティです
		/// </summary>
		public int UpdateUserId { get { return update_user_id_; } }
		
		/// <summary>
		/// 削除フラグのためのフィールドです
		/// 削除フラグ
		/// </summary>
		[CpSerializeField(10, "10")]	// 「削除フラグ」
		public bool delete_flg_;
		/// <summary>
		/// 削除フラグのためのプロパティです
		/// </summary>
		public bool DeleteFlg { get { return delete_flg_; } }
		
	}

	// マスターデータを格納するリスト
	[SerializeField]
	protected List<MaterialExpData> data_list;

	/// <summary>
	/// コンストラクタです
	/// </summary>
	public MaterialExpTable()
	{
		// The list is created here so that AddData and GetAllData work on a fresh table before any
		// serialized rows are assigned; a null list would make AddData throw.
		data_list = new List<MaterialExpData>();
	}
	/// <summary>
	/// マスターテーブル名を返します
	/// </summary>
	/// <returns>マスターテーブル名</returns>
	public virtual string GetMasterTableName()
	{
		// This name must match the master table the rows come from; renaming it breaks the link
		// between this class and its source data.
		return "material_exp_m";
	}

	/// <summary>
	/// MaterialExpTable上の全マスターデータを返します
	/// </summary>
	public List<MaterialExpData> GetAllData
	{
		get
		{
			// The live list is returned, not a copy, so callers that add, remove or reorder
			// entries change the table itself.
			return data_list;
		}
	}

	/// <summary>
	/// マスターデータを追加します
	/// </summary>
	/// <param name="item">追加したい情報</param>
	public void AddData(MaterialExpData item)
	{
		// Rows are appended in call order with no check for a null item or a repeated
		// material_exp_id_, so duplicates are kept side by side.
		data_list.Add(item);
	}
	
}
}
