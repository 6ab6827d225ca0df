using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin {
    /// <summary>
    /// アビリティカテゴリ
    /// </summary>
    public class AbilityCategoryTable : CpMasterTable {
	    /// <summary>
		/// ability_category_mのデータリスト
		/// </summary>
		[SerializeField]
		protected List<AbilityCategoryData> data_list;
		
	    /// <summary>
	    /// Rows of ability_category_m, added one at a time by AddData; the list starts empty, never
	    /// null.
	    /// </summary>
	    public AbilityCategoryTable() {
			data_list = new List<AbilityCategoryData>();
	    }
        
		/// <summary>
		/// テーブル名取得
		/// </summary>
		/// <returns></returns>
 		public virtual string GetMasterTableName(){
			return "ability_category_m";
		}
		
		/// <summary>
		/// すべてのデータ取得
		/// </summary>
		/// <returns></returns>
		public List<AbilityCategoryData> GetAllData{
			get{
				// Returns the stored list itself, so callers that change it change the table.
				return this.data_list;
			}
		}
		
		/// <summary>
		/// データの追加
		/// </summary>
		/// <param name="item"></param>
		public void AddData(AbilityCategoryData item){
			// Appends without a duplicate ID check, so two rows may share a category ID.
			this.data_list.Add(item);
		}

		/// <summary>
		/// テーブルのデータ1件分の構造体
		/// </summary>
		[System.Serializable]
		[CpLuaClassAttribute("AbilityCategoryData")]
		public class AbilityCategoryData {
			/// <summary>
			/// アビリティカテゴリID
			/// </summary>
			[CpSerializeField(0, "0")]
			public int ability_category_id_;
			
			/// <summary>
			/// 種類名
			/// </summary>
			[CpSerializeField(1, "1")]
			public string kind_name_           = string.Empty;
			
			/// <summary>
			/// 種類ID
			/// </summary>
			[CpSerializeField(2, "2")]
			public int kind_id_;
			
			/// <summary>
			/// 登録日時
			/// </summary>
			[CpSerializeField(3, "3")]
			public long create_time_;
			
			/// <summary>
			/// 登録者
			/// </summary>
			[CpSerializeField(4, "4")]
			public int create_user_id_;
			
			/// <summary>
			/// 更新日時
			/// </summary>
			[CpSerializeField(5, "5")]
			public long update_time_;
			
			/// <summary>
			/// 更新者
			/// </summary>
			[CpSerializeField(6, "6")]
			public int update_user_id_;
			
			/// <summary>
			/// 削除フラグ
			/// </summary>
			[CpSerializeField(7, "7")]
			public int delete_flg_;
			
			/// <summary>
			/// アビリティカテゴリID取得
			/// </summary>
			/// <returns></returns>
			public int AbilityCategoryId{
				get{
					return this.ability_category_id_;
				}
			}
			
			/// <summary>
			/// 種類名取得
			/// </summary>
			/// <returns></returns>
			public string KindName{
				get{
					return this.kind_name_;
				}
			}
			
			/// <summary>
			/// 種類ID取得
			/// </summary>
			/// <returns></returns>
			public int KindId{
				get{
					return this.kind_id_;
				}
			}
			
			/// <summary>
			/// 登録日時取得
			/// </summary>
			/// <returns></returns>
			public long CreateTime{
				get{
					return this.create_time_;
				}
			}
			
			/// <summary>
			/// 登録者取得
			/// </summary>
			/// <returns></returns>
			public int CreateUserId{
				get{
					return this.create_user_id_;
				}
			}
			
			/// <summary>
			/// 更新日時取得
			/// </summary>
			/// <returns></returns>
			public long UpdateTime{
				get{
					return this.update_time_;
				}
			}
			
			/// <summary>
			/// 更新者取得
			/// </summary>
			/// <returns></returns>
			public int UpdateUserId{
				get{
					return this.update_user_id_;
				}
			}
			
			/// <summary>
			/// 削除フラグ
			/// </summary>
			/// <returns></returns>
			public int DeleteFlg{
				get{
					return this.delete_flg_;
				}
			}
		}
    }
}
