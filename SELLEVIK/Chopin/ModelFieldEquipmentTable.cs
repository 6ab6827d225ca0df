using UnityEngine;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
/// <summary>
/// mドロ抽出対象外装備テーブルのためのクラスです
/// </summary>
public class ModelFieldEquipmentTable : CpMasterTable
{
	/// <summary>
	/// mドロ抽出対象外装備テーブルのためのクラスです
	/// </summary>
	[System.Serializable]
	[CpLuaClass("ModelFieldEquipmentData")]
	public class ModelFieldEquipmentData
	{
		/// <summary>
		/// mドロ抽出対象外装備IDのためのフィールドです
		/// mドロ抽出対象外装備ID
		/// </summary>
		[CpSerializeField(0, "0")]	// 「mドロ抽出対象外装備ID」
		public int model_field_equipment_id_;
		/// <summary>
		/// mドロ抽出対象外装備IDのためのプロパティです
		/// </summary>
		public int ModelFieldEquipmentId { get { return model_field_equipment_id_; } }
		
		/// <summary>
		/// 装備プレハブIDのためのフィールドです
		/// 装備プレハブID
		/// </summary>
		[CpSerializeField(1, "1")]	// 「装備プレハブID」
		public int equipment_prefab_id_;
		/// <summary>
		/// 装備プレハブIDのためのプロパティです
		/// </summary>
		public int EquipmentPrefabId { get { return equipment_prefab_id_; } }
		
		/// <summary>
		/// アセットバンドル名のためのフィールドです
		/// アセットバンドル名
		/// </summary>
		[CpSerializeField(2, "2")]	// 「アセットバンドル名」
		public string asset_bundle_name_ = string.Empty;
		/// <summary>
		/// アセットバンドル名のためのプロパティです
		/// </summary>
		public string AssetBundleName { get { return asset_bundle_name_; } }
		
		/// <summary>
		/// プレハブ名のためのフィールドです
		/// プレハブ名
		/// </summary>
		[CpSerializeField(3, "3")]	// 「プレハブ名」
		public string prefab_name_ = string.Empty;
		/// <summary>
		/// プレハブ名のためのプロパティです
		/// </summary>
		public string PrefabName { get { return prefab_name_; } }
		
		/// <summary>
		/// アセットバンドルのためのフィールドです
		/// アセットバンドル
		/// </summary>
		[CpSerializeField(4, "4")]	// 「アセットバンドル」
		public int asset_bundle_version_;
		/// <summary>
		/// アセットバンドルのためのプロパティです
		/// </summary>
		public int AssetBundleVersion { get { return asset_bundle_version_; } }
		
		/// <summary>
		/// 装備IDのためのフィールドです
		/// 装備ID
		/// </summary>
		[CpSerializeField(5, "5")]	// 「装備ID」
		public int equipment_id_;
		/// <summary>
		/// 装備IDのためのプロパティです
		/// </summary>
		public int EquipmentId { get { return equipment_id_; } }
		
		/// <summary>
		/// 対象種族のためのフィールドです
		/// 対象種族
		/// </summary>
		[CpSerializeField(6, "6")]	// 「対象種族」
		public int target_tribe_;
		/// <summary>
		/// 対象種族のためのプロパティです
		/// </summary>
		public int TargetTribe { get { return target_tribe_; } }
		
		/// <summary>
		/// 対象性別のためのフィールドです
		/// 対象性別
		/// </summary>
		[CpSerializeField(7, "7")]	// 「対象性別」
		public int target_gender_;
		/// <summary>
		/// 対象性別のためのプロパティです
		/// </summary>
		public int TargetGender { get { return target_gender_; } }
		
		/// <summary>
		/// 対象ポイントのためのフィールドです
		/// 対象ポイント
		/// </summary>
		[CpSerializeField(8, "8")]	// 「対象ポイント」
		public int target_point_;
		/// <summary>
		/// 対象ポイントのためのプロパティです
		/// </summary>
		public int TargetPoint { get { return target_point_; } }
		
		/// <summary>
		/// 作成日時のためのフィールドです
		/// 作成日時
		/// </summary>
		[CpSerializeField(9, "9")]	// 「作成日時」
		public long create_time_;
		/// <summary>
		/// 作成日時のためのプロパティです
		/// </summary>
		public long CreateTime { get { return create_time_; } }
		
		/// <summary>
		/// 作成ユーザのためのフィールドです
		/// 作成ユーザ
		/// </summary>
		[CpSerializeField(10, "10")]	// 「作成ユーザ」
		public string create_user_id_ = string.Empty;
		/// <summary>
		/// 作成ユーザのためのプロパティです
		/// </summary>
		public string CreateUserId { get { return create_user_id_; } }
		
		/// <summary>
		/// 更新日時のためのフィールドです
		/// 更新日時
		/// </summary>
		[CpSerializeField(11, "11")]	// 更新日時
		public long update_time_;
		/// <summary>
		/// 更新日時のためのプロパティです
		/// </summary>
		public long UpdateTime { get { return update_time_; } }
		
		/// <summary>
		/// 更新ユーザのためのフィールドです
		/// 更新ユーザ
		/// </summary>
		[CpSerializeField(12, "12")]	// 「更新ユーザ」
		public string update_user_id_ = string.Empty;
		/// <summary>
		/// 更新ユーザのためのプロパティです
		/// </summary>
		public string UpdateUserId { get { return update_user_id_; } }
		
		/// <summary>
		/// 削除フラグのためのフィールドです
		/// 削除フラグ
		/// </summary>
		[CpSerializeField(13, "13")]	// 「削除フラグ」
		public int delete_flg_;
		/// <summary>
		/// 削除フラグのためのプロパティです
		/// </summary>
		public int DeleteFlg { get { return delete_flg_; } }
		
	}

	// マスターデータを格納するリスト
	[SerializeField]
	protected List<ModelFieldEquipmentData> data_list;

	/// <summary>
	/// コンストラクタです
	/// </summary>
	public ModelFieldEquipmentTable()
	{
		// The list is created here so that AddData and GetAllData work on a fresh table before any
		// serialized rows are assigned; without it the first AddData would throw on a null list.
		data_list = new List<ModelFieldEquipmentData>();
	}
	/// <summary>
	/// マスターテーブル名を返します
	/// </summary>
	/// <returns>マスターテーブル名</returns>
	public virtual string GetMasterTableName()
	{
		// This name must match the master table these rows are read from; this table keeps
		// delete_flg_ as an int and the user ids as strings, unlike some sibling tables, so the
		// source columns must agree with that.
		return "model_field_equipment_m";
	}

	/// <summary>
	/// ModelFieldEquipmentTable上の全マスターデータを返します
	/// </summary>
	public List<ModelFieldEquipmentData> GetAllData
	{
		get
		{
			// The live list is returned rather than a copy, so callers that change it change the
			// table for every other reader.
			return data_list;
		}
	}

	/// <summary>
	/// マスターデータを追加します
	/// </summary>
	/// <param name="item">追加したい情報</param>
	public void AddData(ModelFieldEquipmentData item)
	{
		// Rows are appended without a null check and without looking for a repeated
		// model_field_equipment_id_, so duplicate ids are stored side by side.
		data_list.Add(item);
	}
	
}
}
