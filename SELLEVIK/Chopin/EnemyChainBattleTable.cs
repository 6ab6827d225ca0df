/*
 * Holds the rows of the enemy_chain_battle_m master table as a list of EnemyChainBattleData
 * records, filled through AddData and read back whole through GetAllData. Each row ties a chain
 * group and a battle_order_ position to an enemy party group and two image paths. The list keeps
 * only the order in which rows were added, so callers must arrange the battles of one group by
 * BattleOrder themselves.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin	{
	/// <summary>
	/// 敵討伐連投マスター
	///
	/// <para>クエスト進行時に使用する敵討伐連投に設定するのマスターデータクラスです。</para>
	///
	///  @note 叙事詩用マスターです
	///
	/// </summary>
	public class EnemyChainBattleTable : CpMasterTable {

		/// <summary>
		/// Serialized by Unity and created empty in the constructor, so it is not null before rows
		/// are loaded.
		/// </summary>
		[SerializeField]
		protected List<EnemyChainBattleData> data_list;

		public EnemyChainBattleTable()
		{
			data_list = new List<EnemyChainBattleData>();
		}

		public virtual string GetMasterTableName()
		{
			// Returns a constant string naming the master table this class holds.
			return "enemy_chain_battle_m";
		}

		public List<EnemyChainBattleData> GetAllData
		{
			// Exposes the live list, so changes made through it are shared with every other
			// reader.
			get { return data_list; }
		}

		public void AddData(EnemyChainBattleData item)
		{
			// Rows are appended as given, with no null, duplicate or ordering check.
			data_list.Add(item);
		}

		//------------------------------------------------------------
		// データクラス定義
		//------------------------------------------------------------
		/// <summary>
		/// 敵討伐連投マスター.
		/// </summary>
		[Serializable]
		public class EnemyChainBattleData
		{
			/// <summary>
			/// 敵討伐連投ID. <p>
			[CpSerializeField(0, "0")]
			public int enemy_chain_battle_id_;
			/// <summary>
			/// 敵討伐連投章グループ. <p>
			[CpSerializeField(1, "1")]
			public int enemy_chain_battle_group_;
			/// <summary>
			/// バトルの進行順. <p>
			[CpSerializeField(2, "2")]
			public int battle_order_;
			/// <summary>
			/// パーティーグループID. <p>
			[CpSerializeField(3, "3")]
			public int world_enemy_party_group_;
			/// <summary>
			/// バトル名.バトル名画像を指定するためのパスを決めている（89～9までのすでに実装されている敵nmはこれが空のはず。空の場合は、改めて決定後設定する）. <p>
			[CpSerializeField(4, "4")]
			public string wave_sprite_pass_ = string.Empty;
			/// <summary>
			/// 敵サムネイル画像パス. <p>
			[CpSerializeField(5, "5")]
			public string enemey_thumbnail_img_path_ = string.Empty;
			/// <summary>
			/// 作成日時. <p>
			[CpSerializeField(6, "6")]
			public long create_time_;
			/// <summary>
			/// 作成者ID. <p>
			[CpSerializeField(7, "7")]
			public int create_user_id_;
			/// <summary>
			/// 更新日時. <p>
			[CpSerializeField(8, "8")]
			public long update_time_;
			/// <summary>
			/// 更新者ID. <p>
			[CpSerializeField(9, "9")]
			public int update_user_id_;
			/// <summary>
			/// 削除フラグ.無効/有効. <p>
			[CpSerializeField(10, "10")]
			public int delete_flg_;

			public int  EnemyChainBattleId {get{return enemy_chain_battle_id_;}}
			public int  EnemyChainBattleGroup {get{return enemy_chain_battle_group_;}}
			public int  BattleOrder {get{return battle_order_;}}
			public int  WorldEnemyPartyGroup {get{return world_enemy_party_group_;}}
			/// <summary>
			/// Both string fields default to string.Empty, so an unset path reads as empty rather
			/// than null.
			/// </summary>
			public string  WaveSpritePass {get{return wave_sprite_pass_;}}
			public string  EnemeyThumbnailImgPath {get{return enemey_thumbnail_img_path_;}}
			/// <summary>
			/// CreateTime and UpdateTime are long values, while the creator and updater IDs are
			/// int.
			/// </summary>
			public long  CreateTime {get{return create_time_;}}
			public int  CreateUserId {get{return create_user_id_;}}
			public long  UpdateTime {get{return update_time_;}}
			public int  UpdateUserId {get{return update_user_id_;}}
			public int  DeleteFlg {get{return delete_flg_;}}
		}
	}
} // namespace SELLEVIK.Chopin
