/*
 * Stores purchase detail master rows as a list of PurchaseDetailData. Each row links a purchase id
 * to an asset category and asset, with paid and free counts, a post-process asset and its count,
 * audit times and users, and an int deletion flag. The constructor creates the empty list, AddData
 * appends, GetAllData returns the same list, and GetMasterTableName supplies "purchase_detail_m".
 */
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	public class PurchaseDetailTable : CpMasterTable
	{
		#region CpTableDataDefine
		/// <summary>
		/// Field indices run 0 to 15 with matching string keys. Defaults are 0 and string.Empty.
		/// </summary>
		[System.Serializable]
		[CpLuaClass("PurchaseDetailData")]
		public class PurchaseDetailData
		{
			//購入明細ID
			[CpSerializeField(0, "0")]  public int					purchase_detail_id_ = default(int);
			//購入ID
			[CpSerializeField(1, "1")]  public int					purchase_id_ = default(int);
			//アセットカテゴリーID
			[CpSerializeField(2, "2")]  public int					asset_category_id_ = default(int);
			//アセットID
			[CpSerializeField(3, "3")]  public int					asset_id_ = default(int);
			//課金数
			[CpSerializeField(4, "4")]  public int					pay_number_ = default(int);
			//無償数
			[CpSerializeField(5, "5")]  public int					free_number_ = default(int);
			//後処理アセットカテゴリーID
			[CpSerializeField(6, "6")]  public int					post_asset_category_id_ = default(int);
			//後処理アセットID
			[CpSerializeField(7, "7")]  public int					post_asset_id_ = default(int);
			//後処理数
			[CpSerializeField(8, "8")]  public int					post_asset_number_ = default(int);
			//作成日時
			[CpSerializeField(9, "9")]  public long					create_time_ = default(long);
			//作成者
			[CpSerializeField(10, "10")]  public string					create_user_id_ = string.Empty;
			//更新日時
			[CpSerializeField(11, "11")]  public long					update_time_ = default(long);
			//更新者
			[CpSerializeField(12, "12")]  public string					update_user_id_ = string.Empty;
			//削除日時
			[CpSerializeField(13, "13")]  public long					delete_time_ = default(long);
			//削除者
			[CpSerializeField(14, "14")]  public string					delete_user_id_ = string.Empty;
			//削除フラグ
			[CpSerializeField(15, "15")]  public int					delete_flg_ = default(int);

			//購入明細ID
			public int PurchaseDetailId
			{
				get { return purchase_detail_id_; }
			}
			//購入ID
			public int PurchaseId
			{
				// purchase_id_ is a plain int, and this class does no lookup in PurchaseTable.
				// Several detail rows may carry the same value, since AddData does not check.
				get { return purchase_id_; }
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
			//課金数
			public int PayNumber
			{
				// Paid and free amounts are kept in separate fields. Nothing here sums them or
				// checks that either is non-negative.
				get { return pay_number_; }
			}
			//無償数
			public int FreeNumber
			{
				get { return free_number_; }
			}
			//後処理アセットカテゴリーID
			public int PostAssetCategoryId
			{
				get { return post_asset_category_id_; }
			}
			//後処理アセットID
			public int PostAssetId
			{
				get { return post_asset_id_; }
			}
			//後処理数
			public int PostAssetNumber
			{
				get { return post_asset_number_; }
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
				// DeleteFlg is an int, and rows with it set still appear in GetAllData.
				get { return delete_flg_; }
			}
		}

		#endregion

		#region Member variable
		[SerializeField]
		protected List<PurchaseDetailData>		data_list;
		#endregion

		//初期化する
		public PurchaseDetailTable()
		{
			// The list exists from construction, so GetAllData returns an empty list rather than
			// null before any AddData.
			data_list = new List<PurchaseDetailData>();
		}

		//MasterTableTableの識別名を返す
		public virtual string GetMasterTableName()
		{
			return "purchase_detail_m";
		}

		public List<PurchaseDetailData> GetAllData
		{
			// Returns the table's own list, not a copy.
			get { return data_list; }	
		}
	
		// Table要素を一つ追加する
		public void AddData(PurchaseDetailData item)
		{
			// Appends with no null or duplicate check.
			data_list.Add(item);
		}
	}
}
