/*
 * Holds the rows of the event_equipment_enchant_m master table in memory as a list of serializable
 * row objects. Each EventEquipmentEnchantData row keeps its 48 columns in public fields, and each
 * field reads through a get-only property. The fields carry CpSerializeFieldAttribute indices 0
 * through 47, numbered in declaration order. The constructor creates an empty list, AddData
 * appends rows in call order, and GetAllData returns that same list object, so rows added later
 * show up in a list a caller fetched earlier. GetMasterTableName supplies the fixed table name
 * string.
 */
namespace SELLEVIK.Chopin
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// イベント装備強化テーブル
    /// </summary>
    public class EventEquipmentEnchantTable : CpMasterTable
    { 
        #region エクスポートクラス
        /// <summary>
        /// イベント装備強化テーブル
        /// </summary>
        [System.SerializableAttribute()]
        public class EventEquipmentEnchantData
        {
            /// <summary>イベント装備強化ID</summary>
            [Core.CpSerializeFieldAttribute(0, "0")]
            public int event_equipment_enchant_id_;

            /// <summary>イベント装備強化ID</summary>
            public int EventEquipmentEnchantId
            {
                // The property only reads the public field, so code that assigns
                // event_equipment_enchant_id_ directly changes what this returns. Nothing in the
                // table checks that IDs are unique, so two rows added with the same ID both stay
                // in the list.
                get { return this.event_equipment_enchant_id_; }
            }

            /// <summary>装備ID</summary>
            [Core.CpSerializeFieldAttribute(1, "1")]
            public int equipment_id_;

            /// <summary>装備ID</summary>
            public int EquipmentId
            {
                // Equipment is referenced by a bare int that this class never looks up, so a value
                // with no matching equipment row is stored and returned unchanged.
                get { return this.equipment_id_; }
            }

            /// <summary>開放日時</summary>
            [Core.CpSerializeFieldAttribute(2, "2")]
            public long open_date_time_;

            /// <summary>開放日時</summary>
            public long OpenDateTime
            {
                // Open and close times are 64-bit longs, wide enough for values beyond the int
                // range. No code here compares them, so a row whose close time is earlier than its
                // open time is kept exactly as loaded.
                get { return this.open_date_time_; }
            }

            /// <summary>終了日時</summary>
            [Core.CpSerializeFieldAttribute(3, "3")]
            public long close_date_time_;

            /// <summary>終了日時</summary>
            public long CloseDateTime
            {
                // A default-constructed row reads 0 here and for OpenDateTime, since long fields
                // start at zero when nothing fills them.
                get { return this.close_date_time_; }
            }

            /// <summary>装備設置場所</summary>
            [Core.CpSerializeFieldAttribute(4, "4")]
            public int equipment_install_location_;

            /// <summary>装備設置場所</summary>
            public int EquipmentInstallLocation
            {
                // The install location is a plain int code with no enum in this class, so any int,
                // including a negative one, is accepted and returned as is.
                get { return this.equipment_install_location_; }
            }

            /// <summary>
            /// ワールドエリアID
            /// </summary>
            [Core.CpSerializeFieldAttribute(5, "5")]
            public int world_area_id_;

            /// <summary>
            /// ワールドエリアID
            /// </summary>
            public int WorldAreaId
            {
                // The area ID and the dungeon ID below are independent columns; nothing here ties
                // a dungeon to its area.
                get { return this.world_area_id_; }
            }

            /// <summary>ワールドダンジョンID</summary>
            [Core.CpSerializeFieldAttribute(6, "6")]
            public int world_dungeon_id_;

            /// <summary>ワールドダンジョンID</summary>
            public int WorldDungeonId
            {
                // Stored as int in this row, whereas EventStatusSyncData keeps its world dungeon
                // ID as a string, so matching rows of the two tables needs a conversion, for
                // example 12 against "12".
                get { return this.world_dungeon_id_; }
            }

            /// <summary>敵キャラクターID</summary>
            [Core.CpSerializeFieldAttribute(7, "7")]
            public int enemy_character_id_;

            /// <summary>敵キャラクターID</summary>
            public int EnemyCharacterId
            {
                // The enemy character is a bare int reference like the other ID columns; an
                // unfilled row reads 0.
                get { return this.enemy_character_id_; }
            }

            /// <summary>ジョブ経験値のドロップ率</summary>
            [Core.CpSerializeFieldAttribute(8, "8")]
            public float drop_job_exp_;

            /// <summary>ジョブ経験値のドロップ率</summary>
            public float DropJobExp
            {
                // The drop and point columns from here through RankingPoint are float, which holds
                // about seven significant decimal digits. A value such as 0.1 is stored
                // approximately, so comparing two of these with == can fail where a small
                // tolerance would not.
                get { return this.drop_job_exp_; }
            }

            /// <summary>ゲーム内通貨ドロップ率</summary>
            [Core.CpSerializeFieldAttribute(9, "9")]
            public float drop_in_game_currency_;

            /// <summary>ゲーム内通貨ドロップ率</summary>
            public float DropInGameCurrency
            {
                get { return this.drop_in_game_currency_; }
            }

            /// <summary>宝箱ドロップ率</summary>
            [Core.CpSerializeFieldAttribute(10, "10")]
            public float drop_treasurebox_;

            /// <summary>宝箱ドロップ率</summary>
            public float DropTreasurebox
            {
                get { return this.drop_treasurebox_; }
            }

            /// <summary>レア宝箱ドロップ率</summary>
            [Core.CpSerializeFieldAttribute(11, "11")]
            public float drop_rare_treasurebox_;

            /// <summary>レア宝箱ドロップ率</summary>
            public float DropRareTreasurebox
            {
                // The rare treasure box rate sits in its own column next to the ordinary treasure
                // box rate; the two are read independently, and this class neither sums nor
                // normalizes them.
                get { return this.drop_rare_treasurebox_; }
            }

            /// <summary>不定の敵出現率</summary>
            [Core.CpSerializeFieldAttribute(12, "12")]
            public float drop_nm_enemy_;

            /// <summary>不定の敵出現率</summary>
            public float DropNmEnemy
            {
                // This is read as a plain float like the drop rates above. Nothing here clamps it,
                // so values above 1 or below 0 are kept as loaded.
                get { return this.drop_nm_enemy_; }
            }

            /// <summary>ランキングポイント倍</summary>
            [Core.CpSerializeFieldAttribute(13, "13")]
            public float ranking_point_;

            /// <summary>ランキングポイント倍</summary>
            public float RankingPoint
            {
                get { return this.ranking_point_; }
            }

            /// <summary>HP</summary>
            [Core.CpSerializeFieldAttribute(14, "14")]
            public float hp_;

            /// <summary>HP</summary>
            public float Hp
            {
                // HP through CRI are float in this row, while the same-named stats in
                // EventStatusSyncData are int. Code moving values between the two types must
                // convert, and a value like 1.5 here loses its fraction when cast to int, giving
                // 1.
                get { return this.hp_; }
            }

            /// <summary>STR</summary>
            [Core.CpSerializeFieldAttribute(15, "15")]
            public float str_;

            /// <summary>STR</summary>
            public float Str
            {
                get { return this.str_; }
            }

            /// <summary>INT</summary>
            [Core.CpSerializeFieldAttribute(16, "16")]
            public float int_;

            /// <summary>INT</summary>
            public float Int
            {
                get { return this.int_; }
            }

            /// <summary>VIT</summary>
            [Core.CpSerializeFieldAttribute(17, "17")]
            public float vit_;

            /// <summary>VIT</summary>
            public float Vit
            {
                get { return this.vit_; }
            }

            /// <summary>MND</summary>
            [Core.CpSerializeFieldAttribute(18, "18")]
            public float mnd_;

            /// <summary>MND</summary>
            public float Mnd
            {
                get { return this.mnd_; }
            }

            /// <summary>AGI</summary>
            [Core.CpSerializeFieldAttribute(19, "19")]
            public float agi_;

            /// <summary>AGI</summary>
            public float Agi
            {
                get { return this.agi_; }
            }

            /// <summary>HIT</summary>
            [Core.CpSerializeFieldAttribute(20, "20")]
            public float hit_;

            /// <summary>HIT</summary>
            public float Hit
            {
                get { return this.hit_; }
            }

            /// <summary>DDGE</summary>
            [Core.CpSerializeFieldAttribute(21, "21")]
            public float dodge_;

            /// <summary>DDGE</summary>
            public float Dodge
            {
                get { return this.dodge_; }
            }

            /// <summary>CRI</summary>
            [Core.CpSerializeFieldAttribute(22, "22")]
            public float cri_;

            /// <summary>CRI</summary>
            public float Cri
            {
                get { return this.cri_; }
            }

            /// <summary>ElementFire</summary>
            [Core.CpSerializeFieldAttribute(23, "23")]
            public float element_fire_;

            /// <summary>ElementFire</summary>
            public float ElementFire
            {
                // The six element columns from ElementFire to ElementDark share one float layout,
                // each with its own serialize index from 23 to 28 in declaration order.
                get { return this.element_fire_; }
            }

            /// <summary>ElementIce</summary>
            [Core.CpSerializeFieldAttribute(24, "24")]
            public float element_ice_;

            /// <summary>ElementIce</summary>
            public float ElementIce
            {
                get { return this.element_ice_; }
            }

            /// <summary>ElementWind</summary>
            [Core.CpSerializeFieldAttribute(25, "25")]
            public float element_wind_;

            /// <summary>ElementWind</summary>
            public float ElementWind
            {
                get { return this.element_wind_; }
            }

            /// <summary>ElementThunder</summary>
            [Core.CpSerializeFieldAttribute(26, "26")]
            public float element_thunder_;

            /// <summary>ElementThunder</summary>
            public float ElementThunder
            {
                get { return this.element_thunder_; }
            }

            /// <summary>ElementLight</summary>
            [Core.CpSerializeFieldAttribute(27, "27")]
            public float element_light_;

            /// <summary>ElementLight</summary>
            public float ElementLight
            {
                get { return this.element_light_; }
            }

            /// <summary>ElementDark</summary>
            [Core.CpSerializeFieldAttribute(28, "28")]
            public float element_dark_;

            /// <summary>ElementDark</summary>
            public float ElementDark
            {
                get { return this.element_dark_; }
            }

            /// <summary>ResistPoison</summary>
            [Core.CpSerializeFieldAttribute(29, "29")]
            public float resist_poison_;

            /// <summary>ResistPoison</summary>
            public float ResistPoison
            {
                // The ten resistance columns, indices 29 to 38, are floats like the element
                // columns above; an unfilled row reads 0f in each.
                get { return this.resist_poison_; }
            }

            /// <summary>ResistBlind</summary>
            [Core.CpSerializeFieldAttribute(30, "30")]
            public float resist_blind_;

            /// <summary>ResistBlind</summary>
            public float ResistBlind
            {
                get { return this.resist_blind_; }
            }

            /// <summary>ResistSlow</summary>
            [Core.CpSerializeFieldAttribute(31, "31")]
            public float resist_slow_;

            /// <summary>ResistSlow</summary>
            public float ResistSlow
            {
                get { return this.resist_slow_; }
            }

            /// <summary>ResistParalysis</summary>
            [Core.CpSerializeFieldAttribute(32, "32")]
            public float resist_paralysis_;

            /// <summary>ResistParalysis</summary>
            public float ResistParalysis
            {
                get { return this.resist_paralysis_; }
            }

            /// <summary>ResistSilence</summary>
            [Core.CpSerializeFieldAttribute(33, "33")]
            public float resist_silence_;

            /// <summary>ResistSilence</summary>
            public float ResistSilence
            {
                get { return this.resist_silence_; }
            }

            /// <summary>ResistMute</summary>
            [Core.CpSerializeFieldAttribute(34, "34")]
            public float resist_mute_;

            /// <summary>ResistMute</summary>
            public float ResistMute
            {
                get { return this.resist_mute_; }
            }

            /// <summary>ResistConfusion</summary>
            [Core.CpSerializeFieldAttribute(35, "35")]
            public float resist_confusion_;

            /// <summary>ResistConfusion</summary>
            public float ResistConfusion
            {
                get { return this.resist_confusion_; }
            }

            /// <summary>ResistSleep</summary>
            [Core.CpSerializeFieldAttribute(36, "36")]
            public float resist_sleep_;

            /// <summary>ResistSleep</summary>
            public float ResistSleep
            {
                get { return this.resist_sleep_; }
            }

            /// <summary>ResistPetrification</summary>
            [Core.CpSerializeFieldAttribute(37, "37")]
            public float resist_petrification_;

            /// <summary>ResistPetrification</summary>
            public float ResistPetrification
            {
                get { return this.resist_petrification_; }
            }

            /// <summary>ResistStun</summary>
            [Core.CpSerializeFieldAttribute(38, "38")]
            public float resist_stun_;

            /// <summary>ResistStun</summary>
            public float ResistStun
            {
                get { return this.resist_stun_; }
            }

            /// <summary>AbilityStatusId1</summary>
            [Core.CpSerializeFieldAttribute(39, "39")]
            public int ability_status_id1_;

            /// <summary>AbilityStatusId1</summary>
            public int AbilityStatusId1
            {
                // Ability statuses are held in two fixed slots rather than a list, so a row can
                // name at most two; a third would need a new field and serialize index.
                get { return this.ability_status_id1_; }
            }

            /// <summary>AbilityStatusId2</summary>
            [Core.CpSerializeFieldAttribute(40, "40")]
            public int ability_status_id2_;

            /// <summary>AbilityStatusId2</summary>
            public int AbilityStatusId2
            {
                get { return this.ability_status_id2_; }
            }

            /// <summary>作成日時</summary>
            [Core.CpSerializeFieldAttribute(41, "41")]
            public long create_time_;

            /// <summary>作成日時</summary>
            public long CreateTime
            {
                // The audit columns begin here. In this row the times are long and the user IDs
                // are strings, while InitialEquipmentData stores its user IDs as int.
                get { return this.create_time_; }
            }

            /// <summary>作成ユーザーID</summary>
            [Core.CpSerializeFieldAttribute(42, "42")]
            public string create_user_id_ = string.Empty;

            /// <summary>作成ユーザーID</summary>
            public string CreateUserId
            {
                // String columns start as string.Empty, so a freshly built row returns an empty
                // string rather than null.
                get { return this.create_user_id_; }
            }

            /// <summary>更新日時</summary>
            [Core.CpSerializeFieldAttribute(43, "43")]
            public long update_time_;

            /// <summary>更新日時</summary>
            public long UpdateTime
            {
                // The update time is its own column; nothing here compares it with CreateTime.
                get { return this.update_time_; }
            }

            /// <summary>更新ユーザーID</summary>
            [Core.CpSerializeFieldAttribute(44, "44")]
            public string update_user_id_ = string.Empty;

            /// <summary>更新ユーザーID</summary>
            public string UpdateUserId
            {
                get { return this.update_user_id_; }
            }

            /// <summary>削除日時</summary>
            [Core.CpSerializeFieldAttribute(45, "45")]
            public long delete_time_;

            /// <summary>削除日時</summary>
            public long DeleteTime
            {
                get { return this.delete_time_; }
            }

            /// <summary>削除ユーザーID</summary>
            [Core.CpSerializeFieldAttribute(46, "46")]
            public string delete_user_id_ = string.Empty;

            /// <summary>削除ユーザーID</summary>
            public string DeleteUserId
            {
                get { return this.delete_user_id_; }
            }

            /// <summary>削除フラグ</summary>
            [Core.CpSerializeFieldAttribute(47, "47")]
            public int delete_flg_;

            /// <summary>削除フラグ</summary>
            public int DeleteFlg
            {
                // AddData and GetAllData never read this flag, so rows marked deleted are still
                // appended and still returned; any filtering on it has to happen in the caller.
                get { return this.delete_flg_; }
            }
        }
        #endregion

        #region クラス変数
        /// <summary>
        /// Marks this protected list for Unity serialization even though it is not public.
        /// Subclasses can also reach it directly, bypassing AddData.
        /// </summary>
        [SerializeField]
        protected List<EventEquipmentEnchantData> data_list;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// Allocating the list here lets AddData and GetAllData work on a fresh table without a
        /// null check; a new table reports a count of 0.
        /// </summary>
        public EventEquipmentEnchantTable()
        {
            data_list = new List<EventEquipmentEnchantData>();
        }
        #endregion

        #region listのgetter
        /// <summary>
        /// Returns a fixed string. The method is virtual, so a subclass may override it to report a
        /// different table name.
        /// </summary>
        public virtual string GetMasterTableName()
        {
            return "event_equipment_enchant_m";
        }

        /// <summary>
        /// Hands out the live list rather than a copy, so a caller that adds, removes or sorts
        /// entries through it changes the table itself.
        /// </summary>
        public List<EventEquipmentEnchantData> GetAllData
        {
            get { return data_list; }
        }
        #endregion

        #region addメソッド
        /// <summary>
        /// Appends at the end with no check for null, duplicate IDs or the delete flag. After
        /// adding rows A then B, GetAllData lists A at index 0 and B at index 1.
        /// </summary>
        public void AddData(EventEquipmentEnchantData item)
        {
            data_list.Add(item);
        }

        #endregion
    }
}
