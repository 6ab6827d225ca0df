/*
 * Holds the rows of the enemy_character_m master table, one EnemyCharacterData per enemy, filled
 * by AddData and returned whole by GetAllData. Each row carries the following: base stats and
 * their max_* counterparts; element and status resistances; drop and treasure-box settings; IDs
 * pointing to an AI, an ability group, a kind and a type; and five ability slots, each paired with
 * a value. Several properties are second names for the same field. Code reading Level or Lv, and
 * Fire or ResistFire, therefore always sees one shared value.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin	{
	/// <summary>
	/// 敵キャラマスター
	///
	/// <para>クエスト進行時に使用する敵キャラに設定するのマスターデータクラスです。</para>
	///
	///  @note 叙事詩用マスターです
	///
	/// </summary>
	public class EnemyCharacterTable : CpMasterTable {

		/// <summary>
		/// Unity-serialized and initialized empty by the constructor, so AddData can run before any
		/// load.
		/// </summary>
		[SerializeField]
		protected List<EnemyCharacterData> data_list;

		public EnemyCharacterTable()
		{
			data_list = new List<EnemyCharacterData>();
		}

		public virtual string GetMasterTableName()
		{
			// Returns a constant string naming the master table this class holds.
			return "enemy_character_m";
		}

		public List<EnemyCharacterData> GetAllData
		{
			// Returns the list itself rather than a copy, so every caller shares and can change
			// the stored rows.
			get { return data_list; }
		}

		public void AddData(EnemyCharacterData item)
		{
			// Appends without checking for null or a repeated enemy_character_id_, so the same ID
			// can appear twice.
			data_list.Add(item);
		}

		//------------------------------------------------------------
		// データクラス定義
		//------------------------------------------------------------
		/// <summary>
		/// 敵キャラマスター.
		/// </summary>
		[Serializable]
		public class EnemyCharacterData
		{
			/// <summary>
			/// 敵キャラID. <p>
			[CpSerializeField(0, "0")]
			public int enemy_character_id_;
			/// <summary>
			/// モデルのID. <p>
			[CpSerializeField(1, "1")]
			public int enemy_model_;
			/// <summary>
			/// 名前. <p>
			[CpSerializeField(2, "2")]
			public string name_ = string.Empty;
			/// <summary>
			/// 属性ID.0:なし、1:炎、2:氷、3:風、4:雷、5:光、6:闇.  <p>
			[CpSerializeField(3, "3")]
			public int element_id_;
			/// <summary>
			/// 敵の種類.スキルや、アクションが対象とする敵. <p>
			[CpSerializeField(4, "4")]
			public int enemy_kind_;
			/// <summary>
			/// 敵タイプ.イスマンとか. <p>
			[CpSerializeField(5, "5")]
			public int enemy_type_;
			/// <summary>
			/// ボス専用フラグ. <p>
			[CpSerializeField(6, "6")]
			public int boss_flg_;
			/// <summary>
			/// NM専用フラグ. <p>
			[CpSerializeField(7, "7")]
			public int nm_flg_;
			/// <summary>
			/// 死亡モーションがあるか. <p>
			[CpSerializeField(8, "8")]
			public int dead_flg_;
			/// <summary>
			/// 敵の基本レベル.0~5は無効、1行上のレベルを使う。 <p>
			[CpSerializeField(9, "9")]
			public int level_;
			/// <summary>
			/// 撃破時ドロップJOB獲得度. <p>
			[CpSerializeField(10, "10")]
			public int drop_job_exp_;
			/// <summary>
			/// 撃破時ドロップグラン. <p>
			[CpSerializeField(11, "11")]
			public int drop_in_game_currency_;
			/// <summary>
			/// 宝箱抽選グループ. <p>
			[CpSerializeField(12, "12")]
			public int treasurebox_lot_group_;
			/// <summary>
			/// 宝箱ドロップ確率. <p>
			[CpSerializeField(13, "13")]
			public float treasurebox_drop_probability_;
			/// <summary>
			/// 戦場を徘徊するNMの場合に使用される徘徊モデルデータのパス名. <p>
			[CpSerializeField(14, "14")]
			public string prefab_name_ = string.Empty;
			/// <summary>
			/// HP値. <p>
			[CpSerializeField(15, "15")]
			public long hp_;
			/// <summary>
			/// STR. <p>
			[CpSerializeField(16, "16")]
			public int str_;
			/// <summary>
			/// INT. <p>
			[CpSerializeField(17, "17")]
			public int int_;
			/// <summary>
			/// VIT. <p>
			[CpSerializeField(18, "18")]
			public int vit_;
			/// <summary>
			/// MND. <p>
			[CpSerializeField(19, "19")]
			public int mnd_;
			/// <summary>
			/// AGI. <p>
			[CpSerializeField(20, "20")]
			public int agi_;
			/// <summary>
			/// HIT. <p>
			[CpSerializeField(21, "21")]
			public int hit_;
			/// <summary>
			/// DODGE. <p>
			[CpSerializeField(22, "22")]
			public int dodge_;
			/// <summary>
			/// CRI 確率はスキルで確定するのでAGIは参照しない. <p>
			[CpSerializeField(23, "23")]
			public int cri_;
			/// <summary>
			/// 火属性耐性. <p>
			[CpSerializeField(24, "24")]
			public int fire_;
			/// <summary>
			/// 氷属性耐性. <p>
			[CpSerializeField(25, "25")]
			public int ice_;
			/// <summary>
			/// 風属性耐性. <p>
			[CpSerializeField(26, "26")]
			public int wind_;
			/// <summary>
			/// 雷属性耐性. <p>
			[CpSerializeField(27, "27")]
			public int thunder_;
			/// <summary>
			/// 光属性耐性. <p>
			[CpSerializeField(28, "28")]
			public int light_;
			/// <summary>
			/// 闇属性耐性. <p>
			[CpSerializeField(29, "29")]
			public int dark_;
			/// <summary>
			/// 毒耐性. <p>
			[CpSerializeField(30, "30")]
			public int resist_poison_;
			/// <summary>
			/// 盲目耐性. <p>
			[CpSerializeField(31, "31")]
			public int resist_blind_;
			/// <summary>
			/// 鈍足耐性. <p>
			[CpSerializeField(32, "32")]
			public int resist_slow_;
			/// <summary>
			/// 麻痺耐性. <p>
			[CpSerializeField(33, "33")]
			public int resist_paralysis_;
			/// <summary>
			/// 沈黙耐性. <p>
			[CpSerializeField(34, "34")]
			public int resist_silence_;
			/// <summary>
			/// 魔法沈黙耐性. <p>
			[CpSerializeField(35, "35")]
			public int resist_mute_;
			/// <summary>
			/// 魅了耐性. <p>
			[CpSerializeField(36, "36")]
			public int resist_confusion_;
			/// <summary>
			/// 睡眠耐性. <p>
			[CpSerializeField(37, "37")]
			public int resist_sleep_;
			/// <summary>
			/// 石化耐性. <p>
			[CpSerializeField(38, "38")]
			public int resist_petrification_;
			/// <summary>
			/// スタン耐性. <p>
			[CpSerializeField(39, "39")]
			public int resist_stun_;
			/// <summary>
			/// 敵を操作するAIのID.ai_idテーブルから取得する. <p>
			[CpSerializeField(40, "40")]
			public int ai_id_;
			/// <summary>
			/// 敵アビリティグループ.敵のアビリティのグループIDを登録. <p>
			[CpSerializeField(41, "41")]
			public int enemy_ability_group_;
			/// <summary>
			/// 削除フラグ. <p>
			[CpSerializeField(42, "42")]
			public int delete_flg_;
			/// <summary>
			/// These fields continue the attribute index sequence straight on from delete_flg_ at
			/// 42, running 43 through 61 without gaps. max_hp_ is int while hp_ is long, so a base
			/// HP above int.MaxValue (2147483647) fits here, but the same maximum HP does not.
			/// </summary>
			[CpSerializeField(43, "43")]
			public int max_hp_;
			[CpSerializeField(44, "44")]
			public int max_str_;
			[CpSerializeField(45, "45")]
			public int max_vit_;
			[CpSerializeField(46, "46")]
			public int max_int_;
			[CpSerializeField(47, "47")]
			public int max_mnd_;
			[CpSerializeField(48, "48")]
			public int max_agi_;
			[CpSerializeField(49, "49")]
			public int max_hit_;
			[CpSerializeField(50, "50")]
			public int max_dodge_;
			[CpSerializeField(51, "51")]
			public int max_cri_;
			/// <summary>
			/// The five ability IDs at indexes 52 to 56 pair by their digit with the five values at
			/// 57 to 61. For example, ability_id1_ (52) goes with ability_id1_value_ (57), and
			/// ability_id5_ (56) goes with ability_id5_value_ (61).
			/// </summary>
			[CpSerializeField(52, "52")]
			public int ability_id1_;
			[CpSerializeField(53, "53")]
			public int ability_id2_;
			[CpSerializeField(54, "54")]
			public int ability_id3_;
			[CpSerializeField(55, "55")]
			public int ability_id4_;
			[CpSerializeField(56, "56")]
			public int ability_id5_;
			[CpSerializeField(57, "57")]
			public int ability_id1_value_;
			[CpSerializeField(58, "58")]
			public int ability_id2_value_;
			[CpSerializeField(59, "59")]
			public int ability_id3_value_;
			[CpSerializeField(60, "60")]
			public int ability_id4_value_;
			[CpSerializeField(61, "61")]
			public int ability_id5_value_;

			/// <summary>
			/// Every property from here to the end returns its field unchanged. None validates,
			/// clamps or converts the value.
			/// </summary>
			public int  EnemyCharacterId {get{return enemy_character_id_;}}
			public int  EnemyModel {get{return enemy_model_;}}
			public string  Name {get{return name_;}}
			public int  ElementId {get{return element_id_;}}
			public int  EnemyKind {get{return enemy_kind_;}}
			public int  EnemyType {get{return enemy_type_;}}
			/// <summary>
			/// BossFlg, NmFlg and DeadFlg are plain ints, not bools. This class gives no meaning to
			/// particular values, so the comparisons live with the callers.
			/// </summary>
			public int  BossFlg {get{return boss_flg_;}}
			public int  NmFlg {get{return nm_flg_;}}
			public int  DeadFlg {get{return dead_flg_;}}
			public int  Level {get{return level_;}}
			public int  DropJobExp {get{return drop_job_exp_;}}
			public int  DropInGameCurrency {get{return drop_in_game_currency_;}}
			public int  TreasureboxLotGroup {get{return treasurebox_lot_group_;}}
			/// <summary>
			/// The only float property of the row; the other numeric properties are int or long.
			/// </summary>
			public float  TreasureboxDropProbability {get{return treasurebox_drop_probability_;}}
			public string  PrefabName {get{return prefab_name_;}}
			/// <summary>
			/// Hp returns long while MaxHp below returns int, so code mixing the two should widen
			/// MaxHp rather than narrow Hp.
			/// </summary>
			public long  Hp {get{return hp_;}}
			public int  Str {get{return str_;}}
			public int  Int {get{return int_;}}
			public int  Vit {get{return vit_;}}
			public int  Mnd {get{return mnd_;}}
			public int  Agi {get{return agi_;}}
			public int  Hit {get{return hit_;}}
			public int  Dodge {get{return dodge_;}}
			public int  Cri {get{return cri_;}}
			public int  Fire {get{return fire_;}}
			public int  Ice {get{return ice_;}}
			public int  Wind {get{return wind_;}}
			public int  Thunder {get{return thunder_;}}
			public int  Light {get{return light_;}}
			public int  Dark {get{return dark_;}}
			public int  ResistPoison {get{return resist_poison_;}}
			public int  ResistBlind {get{return resist_blind_;}}
			public int  ResistSlow {get{return resist_slow_;}}
			public int  ResistParalysis {get{return resist_paralysis_;}}
			public int  ResistSilence {get{return resist_silence_;}}
			public int  ResistMute {get{return resist_mute_;}}
			public int  ResistConfusion {get{return resist_confusion_;}}
			public int  ResistSleep {get{return resist_sleep_;}}
			public int  ResistPetrification {get{return resist_petrification_;}}
			public int  ResistStun {get{return resist_stun_;}}
			public int  AiId {get{return ai_id_;}}
			/// <summary>
			/// Returns a group ID under the same field name as the group column of
			/// EnemyAbilityTable rows. Matching the two is left to callers.
			/// </summary>
			public int  EnemyAbilityGroup {get{return enemy_ability_group_;}}
			public int  DeleteFlg {get{return delete_flg_;}}
			/// <summary>
			/// Each Max property pairs by name with a base stat property above: MaxHp with Hp,
			/// MaxStr with Str, and so on through MaxCri with Cri.
			/// </summary>
			public int MaxHp { get { return max_hp_; } }
			public int MaxStr { get { return max_str_; } }
			public int MaxVit { get { return max_vit_; } }
			public int MaxInt { get { return max_int_; } }
			public int MaxMnd { get { return max_mnd_; } }
			public int MaxAgi { get { return max_agi_; } }
			public int MaxHit { get { return max_hit_; } }
			public int MaxDodge { get { return max_dodge_; } }
			public int MaxCri { get { return max_cri_; } }
			/// <summary>
			/// AbilityIdN and AbilityIdNValue share the digit N, so slot 3 is read as AbilityId3
			/// together with AbilityId3Value.
			/// </summary>
			public int AbilityId1 { get { return ability_id1_; } }
			public int AbilityId2 { get { return ability_id2_; } }
			public int AbilityId3 { get { return ability_id3_; } }
			public int AbilityId4 { get { return ability_id4_; } }
			public int AbilityId5 { get { return ability_id5_; } }
			public int AbilityId1Value { get { return ability_id1_value_; } }
			public int AbilityId2Value { get { return ability_id2_value_; } }
			public int AbilityId3Value { get { return ability_id3_value_; } }
			public int AbilityId4Value { get { return ability_id4_value_; } }
			public int AbilityId5Value { get { return ability_id5_value_; } }
			/// <summary>
			/// Lv reads level_, the same field as Level, so the two always return the same number.
			/// </summary>
			public int Lv { get { return level_; } }
			/// <summary>
			/// ElementKindId is another name for ElementId; both read element_id_.
			/// </summary>
			public int ElementKindId { get { return element_id_; } }
			/// <summary>
			/// ResistFire through ResistDark read fire_ through dark_, the same fields as Fire
			/// through Dark. Setting fire_ changes both Fire and ResistFire.
			/// </summary>
			public int ResistFire { get { return fire_; } }
			public int ResistIce { get { return ice_; } }
			public int ResistWind { get { return wind_; } }
			public int ResistThunder { get { return thunder_; } }
			public int ResistLight { get { return light_; } }
			public int ResistDark { get { return dark_; } }
		}
	}
} // namespace SELLEVIK.Chopin
