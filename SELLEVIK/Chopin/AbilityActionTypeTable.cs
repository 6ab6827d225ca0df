using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin {
    /// <summary>
    /// アビリティ内容タイプ
    /// </summary>
    public class AbilityActionTypeTable : CpMasterTable {
	    /// <summary>
		/// ability_action_type_mのデータリスト
		/// </summary>
		[SerializeField]
		protected List<AbilityActionTypeData> data_list;
		
	    /// <summary>
	    /// Rows of ability_action_type_m, added one at a time by AddData; the list starts empty,
	    /// never null.
	    /// </summary>
	    public AbilityActionTypeTable() {
			data_list = new List<AbilityActionTypeData>();
	    }
        
		/// <summary>
		/// テーブル名取得
		/// </summary>
		/// <returns></returns>
 		public virtual string GetMasterTableName(){
			return "ability_action_type_m";
		}
		
		/// <summary>
		/// すべてのデータ取得
		/// </summary>
		/// <returns></returns>
		public List<AbilityActionTypeData> GetAllData{
			get{
				// Returns the stored list itself, so callers that change it change the table.
				return this.data_list;
			}
		}
		
		/// <summary>
		/// データの追加
		/// </summary>
		/// <param name="item"></param>
		public void AddData(AbilityActionTypeData item){
			// Appends without checking for duplicate IDs, so two rows may share an action type ID
			// and lookups must choose one.
			this.data_list.Add(item);
		}

		/// <summary>
		/// テーブルのデータ1件分の構造体
		/// </summary>
		[System.Serializable]
		[CpLuaClassAttribute("AbilityActionTypeData")]
		public class AbilityActionTypeData {
			/// <summary>
			/// アビリティ内容タイプID
			/// </summary>
			[CpSerializeField(0, "0")]
			public int action_type_id_;
			
			/// <summary>
			/// 名称
			/// </summary>
			[CpSerializeField(1, "1")]
			public string name_                = string.Empty;
			
			/// <summary>
			/// 登録日時
			/// </summary>
			[CpSerializeField(2, "2")]
			public long create_time_;
			
			/// <summary>
			/// 登録者
			/// </summary>
			[CpSerializeField(3, "3")]
			public string create_user_id_      = string.Empty;
			
			/// <summary>
			/// 更新日時
			/// </summary>
			[CpSerializeField(4, "4")]
			public long update_time_;
			
			/// <summary>
			/// 更新者
			/// </summary>
			[CpSerializeField(5, "5")]
			public string update_user_id_      = string.Empty;
			
			/// <summary>
			/// 削除日時
			/// </summary>
			[CpSerializeField(6, "6")]
			public long delete_time_;
			
			/// <summary>
			/// 削除者
			/// </summary>
			[CpSerializeField(7, "7")]
			public string delete_user_id_      = string.Empty;
			
			/// <summary>
			/// 削除フラグ
			/// </summary>
			[CpSerializeField(8, "8")]
			public int delete_flg_;
			
			/// <summary>
			/// アビリティ内容タイプID取得
			/// </summary>
			/// <returns></returns>
			public int ActionTypeId{
				get{
					return this.action_type_id_;
				}
			}
			
			/// <summary>
			/// 名称取得
			/// </summary>
			/// <returns></returns>
			public string Name{
				get{
					return this.name_;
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
			public string CreateUserId{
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
			public string UpdateUserId{
				get{
					return this.update_user_id_;
				}
			}
			
			/// <summary>
			/// 削除日時取得
			/// </summary>
			/// <returns></returns>
			public long DeleteTime{
				get{
					return this.delete_time_;
				}
			}
			
			/// <summary>
			/// 削除者取得
			/// </summary>
			/// <returns></returns>
			public string DeleteUserId{
				get{
					return this.delete_user_id_;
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
