/*
 * Holds the rows of the enemy_type_m master table as a list of EnemyTypeData, appended with
 * AddData and read whole through GetAllData. A row has the same shape as an enemy kind row, plus
 * creation and update times. That is an ID, a name, a killer_ailment_group_id_, creator and
 * updater names, and a delete flag.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin	{
	/// <summary>
	/// 敵タイプマスター
	///
	/// <para>クエスト進行時に使用する敵タイプのマスターデータクラスです。</para>
	///
	///  @note 叙事詩用マスターです
	///
	/// </summary>
	public class EnemyTypeTable : CpMasterTable {

		/// <summary>
		/// Unity-serialized and initialized empty in the constructor, so it is not null before
		/// loading.
		/// </summary>
		[SerializeField]
		protected List<EnemyTypeData> data_list;

		public EnemyTypeTable()
		{
			data_list = new List<EnemyTypeData>();
		}

		public virtual string GetMasterTableName()
		{
			// Returns a constant string naming the master table this class holds.
			return "enemy_type_m";
		}

		public List<EnemyTypeData> GetAllData
		{
			// Hands out the live list; sorting or editing it changes the table for every reader.
			get { return data_list; }
		}

		public void AddData(EnemyTypeData item)
		{
			// Rows are appended as given, so a repeated enemy_type_id_ stays as a second entry.
			data_list.Add(item);
		}

		//------------------------------------------------------------
		// データクラス定義
		//------------------------------------------------------------
		/// <summary>
		/// 敵タイプマスター.
		/// </summary>
		[Serializable]
		public class EnemyTypeData
		{
			/// <summary>
			/// 敵タイプID. <p>
			[CpSerializeField(0, "0")]
			public int enemy_type_id_;
			/// <summary>
			/// 敵のタイプ名. <p>
			[CpSerializeField(1, "1")]
			public string enemy_type_name_ = string.Empty;
			/// <summary>
			/// とどめ時に発動するアイテム効果グループ.アイテム効果データテーブルの「item_effect_group」に対して、検索を掛ける。何も埋まっていないときは、エラーが出ない。 <p>
			[CpSerializeField(2, "2")]
			public int killer_ailment_group_id_;
			/// <summary>
			/// 作成日時. <p>
			[CpSerializeField(3, "3")]
			public long create_time_;
			/// <summary>
			/// 作成者の名称. <p>
			[CpSerializeField(4, "4")]
			public string create_user_id_ = string.Empty;
			/// <summary>
			/// 更新日時. <p>
			[CpSerializeField(5, "5")]
			public long update_time_;
			/// <summary>
			/// 更新者の名称. <p>
			[CpSerializeField(6, "6")]
			public string update_user_id_ = string.Empty;
			/// <summary>
			/// 削除フラグ.無効/有効. <p>
			[CpSerializeField(7, "7")]
			public int delete_flg_;

			public int  EnemyTypeId {get{return enemy_type_id_;}}
			public string  EnemyTypeName {get{return enemy_type_name_;}}
			public int  KillerAilmentGroupId {get{return killer_ailment_group_id_;}}
			/// <summary>
			/// The times are long, while the user fields beside them are strings.
			/// </summary>
			public long  CreateTime {get{return create_time_;}}
			public string  CreateUserId {get{return create_user_id_;}}
			public long  UpdateTime {get{return update_time_;}}
			public string  UpdateUserId {get{return update_user_id_;}}
			public int  DeleteFlg {get{return delete_flg_;}}
		}
	}
} // namespace SELLEVIK.Chopin
