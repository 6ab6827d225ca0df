using UnityEngine;
using System.Collections.Generic;
using System;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin	{
	/// <summary>
	/// 敵討伐特別マスター
	///
	/// <para>クエスト進行時に使用する敵討伐特別に設定するのマスターデータクラスです。</para>
	///
	///  @note 叙事詩用マスターです
	///
	/// </summary>
	public class EnemyPickupTable : CpMasterTable {

		/// <summary>
		/// Rows are held in the order they were serialized or added.
		/// </summary>
		[SerializeField]
		protected List<EnemyPickupData> data_list;

		/// <summary>
		/// The list starts empty so that an unloaded table yields an empty list, never null.
		/// </summary>
		public EnemyPickupTable()
		{
			data_list = new List<EnemyPickupData>();
		}

		/// <summary>
		/// The returned name is the lookup key for this table; renaming it breaks lookups under the
		/// old name.
		/// </summary>
		public virtual string GetMasterTableName()
		{
			return "enemy_pickup_m";
		}

		/// <summary>
		/// Returns the shared list, not a copy; edits made through it change the table.
		/// </summary>
		public List<EnemyPickupData> GetAllData
		{
			get { return data_list; }
		}

		/// <summary>
		/// No duplicate check on the pickup id or on the enemy character id.
		/// </summary>
		public void AddData(EnemyPickupData item)
		{
			data_list.Add(item);
		}

		//------------------------------------------------------------
		// データクラス定義
		//------------------------------------------------------------
		/// <summary>
		/// 敵討伐特別マスター.
		/// </summary>
		[Serializable]
		public class EnemyPickupData
		{
			/// <summary>
			/// 敵討伐特別ID. <p>
			[CpSerializeField(0, "0")]
			public int enemy_pickup_id_;
			/// <summary>
			/// 依頼ID. <p>
			[CpSerializeField(1, "1")]
			public int world_dungeon_id_;
			/// <summary>
			/// 依頼名. <p>
			[CpSerializeField(2, "2")]
			public string title_ = string.Empty;
			/// <summary>
			/// 依頼 詳細. <p>
			[CpSerializeField(3, "3")]
			public string quest_title_ = string.Empty;
			/// <summary>
			/// 説明文. <p>
			[CpSerializeField(4, "4")]
			public string description_ = string.Empty;
			/// <summary>
			/// 敵キャラID. <p>
			[CpSerializeField(5, "5")]
			public int enemy_character_id_;
			/// <summary>
			/// 表示タイプ. <p>
			[CpSerializeField(6, "6")]
			public int display_type_;
			/// <summary>
			/// ピックアップ敵モデル　X軸の移動値. <p>
			[CpSerializeField(7, "7")]
			public float pickup_enemy_model_pos_x_;
			/// <summary>
			/// ピックアップ敵モデル　Y軸の移動値. <p>
			[CpSerializeField(8, "8")]
			public float pickup_enemy_model_pos_y_;
			/// <summary>
			/// ピックアップ敵モデル　Z軸の移動値. <p>
			[CpSerializeField(9, "9")]
			public float pickup_enemy_model_pos_z_;
			/// <summary>
			/// ピックアップ敵モデル　拡大率. <p>
			[CpSerializeField(10, "10")]
			public float pickup_enemy_model_scale_;
			/// <summary>
			/// ピックアップ敵モデル　X軸の回転. <p>
			[CpSerializeField(11, "11")]
			public float pickup_enemy_model_rotate_x_;
			/// <summary>
			/// ピックアップ敵モデル　Y軸の回転. <p>
			[CpSerializeField(12, "12")]
			public float pickup_enemy_model_rotate_y_;
			/// <summary>
			/// ピックアップ敵モデル　Z軸の回転. <p>
			[CpSerializeField(13, "13")]
			public float pickup_enemy_model_rotate_z_;
			/// <summary>
			/// サムネイル画像 パス. <p>
			[CpSerializeField(14, "14")]
			public string thumbnail_img_path_ = string.Empty;
			/// <summary>
			/// 報酬画像 パス. <p>
			[CpSerializeField(15, "15")]
			public string reward_img_path_ = string.Empty;
			/// <summary>
			/// 報酬画像 説明文. <p>
			[CpSerializeField(16, "16")]
			public string reward_img_description_ = string.Empty;
			/// <summary>
			/// 作成日時. <p>
			[CpSerializeField(17, "17")]
			public long create_time_;
			/// <summary>
			/// 作成者ID. <p>
			[CpSerializeField(18, "18")]
			public int create_user_id_;
			/// <summary>
			/// 更新日時. <p>
			[CpSerializeField(19, "19")]
			public long update_time_;
			/// <summary>
			/// 更新者ID. <p>
			[CpSerializeField(20, "20")]
			public int update_user_id_;
			/// <summary>
			/// 削除フラグ.無効/有効. <p>
			[CpSerializeField(21, "21")]
			public int delete_flg_;

			public int  EnemyPickupId {get{return enemy_pickup_id_;}}
			/// <summary>
			/// The quest id is kept under the world dungeon field name; the stored value is
			/// returned as is.
			/// </summary>
			public int  WorldDungeonId {get{return world_dungeon_id_;}}
			public string  Title {get{return title_;}}
			public string  QuestTitle {get{return quest_title_;}}
			public string  Description {get{return description_;}}
			/// <summary>
			/// This is meant to match an id in the enemy character table; nothing here checks that
			/// it does.
			/// </summary>
			public int  EnemyCharacterId {get{return enemy_character_id_;}}
			public int  DisplayType {get{return display_type_;}}
			/// <summary>
			/// Position, scale and rotation are raw floats applied to the featured enemy model; a
			/// scale of 0 is not guarded against here.
			/// </summary>
			public float  PickupEnemyModelPosX {get{return pickup_enemy_model_pos_x_;}}
			public float  PickupEnemyModelPosY {get{return pickup_enemy_model_pos_y_;}}
			public float  PickupEnemyModelPosZ {get{return pickup_enemy_model_pos_z_;}}
			public float  PickupEnemyModelScale {get{return pickup_enemy_model_scale_;}}
			public float  PickupEnemyModelRotateX {get{return pickup_enemy_model_rotate_x_;}}
			public float  PickupEnemyModelRotateY {get{return pickup_enemy_model_rotate_y_;}}
			public float  PickupEnemyModelRotateZ {get{return pickup_enemy_model_rotate_z_;}}
			/// <summary>
			/// The image paths default to string.Empty, so a missing path reads as empty, not null.
			/// </summary>
			public string  ThumbnailImgPath {get{return thumbnail_img_path_;}}
			public string  RewardImgPath {get{return reward_img_path_;}}
			public string  RewardImgDescription {get{return reward_img_description_;}}
			/// <summary>
			/// Timestamps are stored as long with no conversion here.
			/// </summary>
			public long  CreateTime {get{return create_time_;}}
			public int  CreateUserId {get{return create_user_id_;}}
			public long  UpdateTime {get{return update_time_;}}
			public int  UpdateUserId {get{return update_user_id_;}}
			public int  DeleteFlg {get{return delete_flg_;}}
		}
	}
} // namespace SELLEVIK.Chopin
