using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin {
    /// <summary>
    /// アビリティ発動タイミング種別
    /// </summary>
    public class AbilityCommandTypeTable : CpMasterTable {
	    /// <summary>
		/// ability_command_type_mのデータリスト
		/// </summary>
		[SerializeField]
		protected List<AbilityCommandTypeData> data_list;
		
	    /// <summary>
	    /// Rows of ability_command_type_m, added one at a time by AddData; the list starts empty,
	    /// never null.
	    /// </summary>
	    public AbilityCommandTypeTable() {
			data_list = new List<AbilityCommandTypeData>();
	    }
        
		/// <summary>
		/// テーブル名取得
		/// </summary>
		/// <returns></returns>
 		public virtual string GetMasterTableName(){
			return "ability_command_type_m";
		}
		
		/// <summary>
		/// すべてのデータ取得
		/// </summary>
		/// <returns></returns>
		public List<AbilityCommandTypeData> GetAllData{
			get{
				// Returns the stored list itself, so callers that change it change the table.
				return this.data_list;
			}
		}
		
		/// <summary>
		/// データの追加
		/// </summary>
		/// <param name="item"></param>
		public void AddData(AbilityCommandTypeData item){
			// Appends without a duplicate ID check, so two rows may share a command type ID.
			this.data_list.Add(item);
		}

		/// <summary>
		/// テーブルのデータ1件分の構造体
		/// </summary>
		[System.Serializable]
		[CpLuaClassAttribute("AbilityCommandTypeData")]
		public class AbilityCommandTypeData {
			/// <summary>
			/// アビリティ発動タイミング種別ID
			/// </summary>
			[CpSerializeField(0, "0")]
			public int command_type_id_;
			
			/// <summary>
			/// 名称
			/// </summary>
			[CpSerializeField(1, "1")]
			public string name_                = string.Empty;
			
			/// <summary>
			/// 説明
			/// </summary>
			[CpSerializeField(2, "2")]
			public string description_         = string.Empty;
			
			/// <summary>
			/// 登録日時
			/// </summary>
			[CpSerializeField(3, "3")]
			public long create_time_;
			
			/// <summary>
			/// 登録者
			/// </summary>
			[CpSerializeField(4, "4")]
			public string create_user_id_      = string.Empty;
			
			/// <summary>
			/// 更新日時
			/// </summary>
			[CpSerializeField(5, "5")]
			public long update_time_;
			
			/// <summary>
			/// 更新者
			/// </summary>
			[CpSerializeField(6, "6")]
			public string update_user_id_      = string.Empty;
			
			/// <summary>
			/// 削除日時
			/// </summary>
			[CpSerializeField(7, "7")]
			public long delete_time_;
			
			/// <summary>
			/// 削除者
			/// </summary>
			[CpSerializeField(8, "8")]
			public string delete_user_id_      = string.Empty;
			
			/// <summary>
			/// 削除フラグ
			/// </summary>
			[CpSerializeField(9, "9")]
			public int delete_flg_;
			
			/// <summary>
			/// アビリティ発動タイミング種別ID取得
			/// </summary>
			/// <returns></returns>
			public int CommandTypeId{
				get{
					return this.command_type_id_;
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
			/// 説明取得
			/// </summary>
			/// <returns></returns>
			public string Description{
				get{
					return this.description_;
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
