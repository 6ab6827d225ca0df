/*
 * Holds the rows of the enemy_kind_m master table as a list of EnemyKindData, appended by AddData
 * and returned whole by GetAllData. Each row names an enemy kind and points to an item effect
 * group through killer_ailment_group_id_. Nothing in this class resolves that group or searches
 * rows by ID.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin	{
	/// <summary>
	/// 敵種類マスター
	///
	/// <para>クエスト進行時に使用する敵の種類データのマスターデータクラスです。</para>
	///
	///  @note 叙事詩用マスターです
	///
	/// </summary>
	public class EnemyKindTable : CpMasterTable {

		/// <summary>
		/// Unity-serialized and created empty by the constructor.
		/// </summary>
		[SerializeField]
		protected List<EnemyKindData> data_list;

		public EnemyKindTable()
		{
			data_list = new List<EnemyKindData>();
		}

		public virtual string GetMasterTableName()
		{
			return "enemy_kind_m";
		}

		public List<EnemyKindData> GetAllData
		{
			// Returns the stored list, not a copy, so changes through it affect all readers.
			get { return data_list; }
		}

		public void AddData(EnemyKindData item)
		{
			// Appends without any null or duplicate check.
			data_list.Add(item);
		}

		//------------------------------------------------------------
		// データクラス定義
		//------------------------------------------------------------
		/// <summary>
		/// 敵種類マスター.
		/// </summary>
		[Serializable]
		public class EnemyKindData
		{
			/// <summary>
			/// 敵の種類ID. <p>
			[CpSerializeField(0, "0")]
			public int enemy_kind_id_;
			/// <summary>
			/// 敵の種類名. <p>
			[CpSerializeField(1, "1")]
			public string enemy_kind_name_ = string.Empty;
			/// <summary>
			/// とどめ時に発動するアイテム効果グループ.アイテム効果データテーブルの「item_effect_group」に対して、検索を掛ける。何も埋まっていないときは、エラーが出ない。 <p>
			[CpSerializeField(2, "2")]
			public int killer_ailment_group_id_;
			/// <summary>
			/// 作成者の名称. <p>
			[CpSerializeField(3, "3")]
			public string create_user_id_ = string.Empty;
			/// <summary>
			/// 更新者の名称. <p>
			[CpSerializeField(4, "4")]
			public string update_user_id_ = string.Empty;
			/// <summary>
			/// 削除フラグ.無効/有効. <p>
			[CpSerializeField(5, "5")]
			public int delete_flg_;

			public int  EnemyKindId {get{return enemy_kind_id_;}}
			public string  EnemyKindName {get{return enemy_kind_name_;}}
			public int  KillerAilmentGroupId {get{return killer_ailment_group_id_;}}
			/// <summary>
			/// Unlike the chain battle rows, the creator and updater fields here are strings, not
			/// int IDs.
			/// </summary>
			public string  CreateUserId {get{return create_user_id_;}}
			public string  UpdateUserId {get{return update_user_id_;}}
			public int  DeleteFlg {get{return delete_flg_;}}
		}
	}
} // namespace SELLEVIK.Chopin
