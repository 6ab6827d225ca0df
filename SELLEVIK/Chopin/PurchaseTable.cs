/*
 * Stores purchasable product rows as a list of PurchaseData. Each row holds an id, OS type,
 * product type, title and title colour, a store product id string, tier numbers, priority, display
 * type, open and close times, a sales limit, description, image paths, a post-process flag, and
 * audit and deletion fields. The constructor creates the empty list, AddData appends, GetAllData
 * returns that same list, and GetMasterTableName supplies "purchase_m".
 */
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	public class PurchaseTable : CpMasterTable
	{
		#region CpTableDataDefine
		/// <summary>
		/// Field indices run 0 to 23 with matching string keys. Strings start as string.Empty and
		/// numbers as 0.
		/// </summary>
		[System.Serializable]
		[CpLuaClass("PurchaseData")]
		public class PurchaseData
		{
			//購入ID
			[CpSerializeField(0, "0")]  public int					purchase_id_ = default(int);
			//OS Type
			[CpSerializeField(1, "1")]  public int					os_type_ = default(int);
			//商品種別
			[CpSerializeField(2, "2")]  public int					product_type_ = default(int);
			//商品名
			[CpSerializeField(3, "3")]  public string				product_title_ = string.Empty;
			//タイトルカラー
			[CpSerializeField(4, "4")]  public string				title_color_ = string.Empty;
			//商品ID
			[CpSerializeField(5, "5")]  public string				product_id_ = string.Empty;
			//小売ティアマイナー
			[CpSerializeField(6, "6")]  public int					tier_ver_ = default(int);
			//小売ティア
			[CpSerializeField(7, "7")]  public int					tier_ = default(int);
			//優先度
			[CpSerializeField(8, "8")]  public int					priority_ = default(int);
			//表示タイプ
			[CpSerializeField(9, "9")]  public int					display_type_ = default(int);
			//公開日時
			[CpSerializeField(10, "10")]  public long					open_date_time_ = default(long);
			//終了日時
			[CpSerializeField(11, "11")]  public long					close_date_time_ = default(long);
			//販売数上限
			[CpSerializeField(12, "12")]  public int					limit_count_ = default(int);
			//説明
			[CpSerializeField(13, "13")]  public string				description_ = string.Empty;
			//サムネイル画像
			[CpSerializeField(14, "14")]  public string				thumbnail_path_ = string.Empty;
			//画像
			[CpSerializeField(15, "15")]  public string				image_path_ = string.Empty;
			//後処理フラグ
			[CpSerializeField(16, "16")]  public int					post_process_flag_ = default(int);
			//作成日時
			[CpSerializeField(17, "17")]  public long					create_time_ = default(long);
			//作成者
			[CpSerializeField(18, "18")]  public string					create_user_id_ = string.Empty;
			//更新日時
			[CpSerializeField(19, "19")]  public long					update_time_ = default(long);
			//更新者
			[CpSerializeField(20, "20")]  public string					update_user_id_ = string.Empty;
			//削除日時
			[CpSerializeField(21, "21")]  public long					delete_time_ = default(long);
			//削除者
			[CpSerializeField(22, "22")]  public string					delete_user_id_ = string.Empty;
			//削除フラグ
			[CpSerializeField(23, "23")]  public int					delete_flg_ = default(int);

			//購入ID
			public int PurchaseId
			{
				get { return purchase_id_; }
			}
			//OS Type
			public int OsType
			{
				// OsType is an int, and this class doesn't filter rows by it, so rows for every OS
				// value sit together in data_list.
				get { return os_type_; }
			}
			//商品種別
			public int ProductType
			{
				get { return product_type_; }
			}
			//商品名
			public string ProductTitle
			{
				get { return product_title_; }
			}
			//タイトルカラー
			public string TitleColor
			{
				get { return title_color_; }
			}
			//商品ID
			public string ProductId
			{
				// ProductId is a string while PurchaseId is an int, and this class keeps the two
				// side by side without converting either.
				get { return product_id_; }
			}
			//小売ティアマイナー
			public int TierVer
			{
				get { return tier_ver_; }
			}
			//小売ティア
			public int Tier
			{
				get { return tier_; }
			}
			//優先度
			public int Priority
			{
				get { return priority_; }
			}
			//表示タイプ
			public int DisplayType
			{
				get { return display_type_; }
			}
			//公開日時
			public long OpenDateTime
			{
				// Open and close times are longs stored as given. Nothing in this class compares
				// them with each other or with the current time.
				get { return open_date_time_; }
			}
			//終了日時
			public long CloseDateTime
			{
				get { return close_date_time_; }
			}
			//販売数上限
			public int LimitCount
			{
				// LimitCount is only stored, and this class keeps no sold count to compare it
				// with.
				get { return limit_count_; }
			}
			//説明
			public string Description
			{
				get { return description_; }
			}
			//サムネイル画像
			public string ThumbnailPath
			{
				get { return thumbnail_path_; }
			}
			//画像
			public string ImagePath
			{
				get { return image_path_; }
			}
			//後処理フラグ
			public int PostProcessFlag
			{
				get { return post_process_flag_; }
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
				// Rows with DeleteFlg set stay in data_list and are returned by GetAllData.
				get { return delete_flg_; }
			}
		}

		#endregion

		#region Member variable
		[SerializeField]
		protected List<PurchaseData>		data_list;
		#endregion

		//初期化する
		public PurchaseTable()
		{
			// The empty list from construction means GetAllData returns an empty list rather than
			// null before any AddData.
			data_list = new List<PurchaseData>();
		}

		//MasterTableTableの識別名を返す
		public virtual string GetMasterTableName()
		{
			return "purchase_m";
		}

		public List<PurchaseData> GetAllData
		{
			// This is the live list, not a copy, so changes made through it change the table.
			get { return data_list; }	
		}
	
		// Table要素を一つ追加する
		public void AddData(PurchaseData item)
		{
			// Appends with no null or duplicate purchase_id_ check. Rows keep insertion order, and
			// priority_ has no effect on that order.
			data_list.Add(item);
		}
	}
}
