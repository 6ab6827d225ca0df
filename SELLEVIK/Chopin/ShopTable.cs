/*
 * Stores shop master rows as a list of ShopData. Each row names an asset category, asset and
 * amount, a first-time-free flag, an effect type with three int parameters, open and close times,
 * a description, and audit and deletion fields. The constructor makes the empty list, AddData
 * appends, GetAllData returns that same list, and GetMasterTableName supplies "shop_m".
 */
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	public class ShopTable : CpMasterTable
	{
		#region CpTableDataDefine
		/// <summary>
		/// Field indices run 0 to 19 with matching string keys. Defaults are 0 and string.Empty.
		/// </summary>
		[System.Serializable]
		[CpLuaClass("ShopData")]
		public class ShopData
		{
			//ショップID
			[CpSerializeField(0, "0")]  public int					shop_id_ = default(int);
			//ショップ名
			[CpSerializeField(1, "1")]  public string				name_ = string.Empty;
			//アセットカテゴリーID
			[CpSerializeField(2, "2")]  public int					asset_category_id_ = default(int);
			//アセットID
			[CpSerializeField(3, "3")]  public int					asset_id_ = default(int);
			//アセット数
			[CpSerializeField(4, "4")]  public int					asset_number_ = default(int);
			//初回無料フラグ
			[CpSerializeField(5, "5")]  public int					first_time_is_free_ = default(int);
			//効果タイプ
			[CpSerializeField(6, "6")]  public int					function_type_ = default(int);
			//効果パラメータ1
			[CpSerializeField(7, "7")]  public int					function_parameter1_ = default(int);
			//効果パラメータ2
			[CpSerializeField(8, "8")]  public int					function_parameter2_ = default(int);
			//効果パラメータ3
			[CpSerializeField(9, "9")]  public int					function_parameter3_ = default(int);
			//公開日時
			[CpSerializeField(10, "10")]  public long					open_date_time_ = default(long);
			//終了日時
			[CpSerializeField(11, "11")]  public long					close_date_time_ = default(long);
			//説明
			[CpSerializeField(12, "12")]  public string				description_ = string.Empty;
			//作成日時
			[CpSerializeField(13, "13")]  public long					create_time_ = default(long);
			//作成者
			[CpSerializeField(14, "14")]  public string					create_user_id_ = string.Empty;
			//更新日時
			[CpSerializeField(15, "15")]  public long					update_time_ = default(long);
			//更新者
			[CpSerializeField(16, "16")]  public string					update_user_id_ = string.Empty;
			//削除日時
			[CpSerializeField(17, "17")]  public long					delete_time_ = default(long);
			//削除者
			[CpSerializeField(18, "18")]  public string					delete_user_id_ = string.Empty;
			//削除フラグ
			[CpSerializeField(19, "19")]  public int					delete_flg_ = default(int);

			//ショップID
			public int ShopId
			{
				get { return shop_id_; }
			}
			//ショップ名
			public string Name
			{
				get { return name_; }
			}
			//アセットカテゴリーID
			public int AssetCategoryId
			{
				get { return asset_category_id_; }
			}
			//アセットID
			public int AssetId
			{
				get { return asset_id_; }
			}
			//アセット数
			public int AssetNumber
			{
				get { return asset_number_; }
			}
			//初回無料フラグ
			public int FirstTimeIsFree
			{
				// FirstTimeIsFree is an int rather than a bool, and this class keeps no record of
				// whether a first purchase has happened.
				get { return first_time_is_free_; }
			}
			//効果タイプ
			public int FunctionType
			{
				// The effect type and its three parameters are returned as stored. Nothing here
				// checks which parameters a given type uses.
				get { return function_type_; }
			}
			//効果パラメータ1
			public int FunctionParameter1
			{
				get { return function_parameter1_; }
			}
			//効果パラメータ2
			public int FunctionParameter2
			{
				get { return function_parameter2_; }
			}
			//効果パラメータ3
			public int FunctionParameter3
			{
				get { return function_parameter3_; }
			}
			//公開日時
			public long OpenDateTime
			{
				// Open and close times are returned unchanged, and this class neither compares
				// them nor filters rows by them.
				get { return open_date_time_; }
			}
			//終了日時
			public long CloseDateTime
			{
				get { return close_date_time_; }
			}
			//説明
			public string Description
			{
				get { return description_; }
			}
			//作成日時
			public long CreateTime
			{
				get { return create_time_; }
			}
			//作成者
			public string CreateUserId
			{
				get { return create_user_id_; }
			}
			//更新日時
			public long UpdateTime
			{
				get { return update_time_; }
			}
			//更新者
			public string UpdateUserId
			{
				get { return update_user_id_; }
			}
			//削除日時
			public long DeleteTime
			{
				get { return delete_time_; }
			}
			//削除者
			public string DeleteUserId
			{
				get { return delete_user_id_; }
			}
			//削除フラグ
			public int DeleteFlg
			{
				// Rows with DeleteFlg set are still returned by GetAllData.
				get { return delete_flg_; }
			}
		}

		#endregion

		#region Member variable
		[SerializeField]
		protected List<ShopData>		data_list;
		#endregion

		//初期化する
		public ShopTable()
		{
			// Starting with an empty list means GetAllData returns an empty list, not null, after
			// construction.
			data_list = new List<ShopData>();
		}

		//MasterTableTableの識別名を返す
		public virtual string GetMasterTableName()
		{
			return "shop_m";
		}

		public List<ShopData> GetAllData
		{
			// This is the table's own list, not a copy, so callers that modify it modify the
			// table.
			get { return data_list; }	
		}
	
		// Table要素を一つ追加する
		public void AddData(ShopData item)
		{
			// Appends without null or duplicate shop_id_ checks, keeping insertion order.
			data_list.Add(item);
		}
	}
}
