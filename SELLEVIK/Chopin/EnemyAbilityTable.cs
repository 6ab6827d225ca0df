/*
 * Holds the rows of the enemy_ability_m master table as an in-memory list of EnemyAbilityData
 * records. Rows enter one at a time through AddData and are read back as the whole list through
 * GetAllData. No lookup by ID or group is done here, so callers filter the list themselves, for
 * example by EnemyAbilityGroup and Slot.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin	{
	/// <summary>
	/// 敵アビリティマスター
	///
	/// <para>クエスト進行時に使用する敵に設定するアビリティのマスターデータクラスです。</para>
	///
	///  @note 敵アビリティマスターです
	///
	/// </summary>
	public class EnemyAbilityTable : CpMasterTable {

		/// <summary>
		/// Unity serializes this field because of SerializeField. The constructor gives it an empty
		/// list so AddData works before any row is loaded.
		/// </summary>
		[SerializeField]
		protected List<EnemyAbilityData> data_list;

		public EnemyAbilityTable()
		{
			data_list = new List<EnemyAbilityData>();
		}

		public virtual string GetMasterTableName()
		{
			return "enemy_ability_m";
		}

		/// <summary>
		/// Returns the stored list itself, not a copy, so a caller that adds, removes or sorts
		/// entries changes what every later reader sees.
		/// </summary>
		public List<EnemyAbilityData> GetAllData
		{
			get { return data_list; }
		}

		public void AddData(EnemyAbilityData item)
		{
			// Appends in arrival order with no check for null or a repeated enemy_ability_id_, so
			// duplicates stay as separate entries.
			data_list.Add(item);
		}

		//------------------------------------------------------------
		// データクラス定義
		//------------------------------------------------------------
		/// <summary>
		/// 敵アビリティマスター.
		/// </summary>
		[Serializable]
		public class EnemyAbilityData
		{
			/// <summary>
			/// 敵アビリティID. <p>
			[CpSerializeField(0, "0")]
			public int enemy_ability_id_;
			/// <summary>
			/// 敵アビリティグループ.1は武器、2はレリックのグループ. <p>
			[CpSerializeField(1, "1")]
			public int enemy_ability_group_;
			/// <summary>
			/// アビリティ説明文.該当のアビリティの説明変数を登録. <p>
			[CpSerializeField(2, "2")]
			public int description_;
			/// <summary>
			/// スロットタイプ.武器なら1～3、レリックなら1～9. <p>
			[CpSerializeField(3, "3")]
			public int slot_;
			/// <summary>
			/// スロットに登録するアビリティのタイプID.ability_typeテーブルから取得する. <p>
			[CpSerializeField(4, "4")]
			public int ability_type_;
			/// <summary>
			/// スロットに登録するアビリティのID.武器アビリティは、武器アビリティID、レリックは、レリックアビリティIDを登録. <p>
			[CpSerializeField(5, "5")]
			public int ability_id_;
			/// <summary>
			/// 取得経験値.敵AIがアビリティを発動すると、1～2の間のランダムで経験値が1上昇します.必要経験値に達すると、レベルアップが発生します. <p>
			[CpSerializeField(6, "6")]
			public int experience_;
			/// <summary>
			/// 削除フラグ.無効/有効. <p>
			[CpSerializeField(7, "7")]
			public int delete_flg_;

			/// <summary>
			/// Each property below only reads its matching public field. The fields stay writable,
			/// so the properties do not make a row read-only.
			/// </summary>
			public int  EnemyAbilityId {get{return enemy_ability_id_;}}
			public int  EnemyAbilityGroup {get{return enemy_ability_group_;}}
			public int  Description {get{return description_;}}
			public int  Slot {get{return slot_;}}
			public int  AbilityType {get{return ability_type_;}}
			public int  AbilityId {get{return ability_id_;}}
			public int  Experience {get{return experience_;}}
			public int  DeleteFlg {get{return delete_flg_;}}
		}
	}
} // namespace SELLEVIK.Chopin
