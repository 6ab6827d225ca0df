/*
 * Holds the rows of the event_status_sync_m master table as a list of serializable
 * EventStatusSyncData records. Each record stores 33 columns in public fields tagged with
 * CpSerializeFieldAttribute indices 0 through 32 and exposes them through get-only properties. Its
 * stat, element and resistance columns are all int. The constructor creates the list empty,
 * AddData appends the rows callers pass in call order, and GetAllData returns that same list
 * instance. GetMasterTableName gives the fixed table name.
 */
namespace SELLEVIK.Chopin
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// イベントステータス書き換えテーブル
    /// </summary>
    public class EventStatusSyncTable : CpMasterTable
    { 
        #region エクスポートクラス
        /// <summary>
        /// イベントステータス書き換えテーブル
        /// </summary>
        [System.SerializableAttribute()]
        public class EventStatusSyncData
        {
            /// <summary>イベントステータス書き換えID</summary>
            [Core.CpSerializeFieldAttribute(0, "0")]
            public int event_status_sync_id_;

            /// <summary>イベントステータス書き換えID</summary>
            public int EventStatusSyncId
            {
                // Nothing in the table checks this ID against other rows. Adding two rows with the
                // same ID keeps both, and a caller searching by ID gets whichever match its search
                // reaches first.
                get { return this.event_status_sync_id_; }
            }

            /// <summary>ワールドダンジョンID</summary>
            [Core.CpSerializeFieldAttribute(1, "1")]
            public string world_dungeon_id_ = string.Empty;

            /// <summary>ワールドダンジョンID</summary>
            public string WorldDungeonId
            {
                // The dungeon ID is text here, defaulting to string.Empty, while
                // EventEquipmentEnchantData stores it as int. Matching "12" against 12 needs a
                // parse or ToString, and a string comparison treats "012" and "12" as different.
                get { return this.world_dungeon_id_; }
            }

            /// <summary>ジョブID</summary>
            [Core.CpSerializeFieldAttribute(2, "2")]
            public int job_id_;

            /// <summary>ジョブID</summary>
            public int JobId
            {
                // The job ID is a bare int that pairs with the dungeon ID above; nothing here
                // prevents two rows with the same dungeon and job.
                get { return this.job_id_; }
            }

            /// <summary>HP</summary>
            [Core.CpSerializeFieldAttribute(3, "3")]
            public int hp_;

            /// <summary>HP</summary>
            public int Hp
            {
                // The stat columns from Hp to Cri are int, so they hold whole numbers only, and a
                // value such as 1.5 cannot be represented, unlike the float stats in
                // EventEquipmentEnchantData. Integer arithmetic on them truncates; for example, 7
                // / 2 gives 3.
                get { return this.hp_; }
            }

            /// <summary>STR</summary>
            [Core.CpSerializeFieldAttribute(4, "4")]
            public int str_;

            /// <summary>STR</summary>
            public int Str
            {
                get { return this.str_; }
            }

            /// <summary>INT</summary>
            [Core.CpSerializeFieldAttribute(5, "5")]
            public int int_;

            /// <summary>INT</summary>
            public int Int
            {
                // The INT stat is exposed as a property named Int. That is a legal identifier
                // because C# keywords are case-sensitive and only lowercase int is reserved.
                get { return this.int_; }
            }

            /// <summary>VIT</summary>
            [Core.CpSerializeFieldAttribute(6, "6")]
            public int vit_;

            /// <summary>VIT</summary>
            public int Vit
            {
                get { return this.vit_; }
            }

            /// <summary>MND</summary>
            [Core.CpSerializeFieldAttribute(7, "7")]
            public int mnd_;

            /// <summary>MND</summary>
            public int Mnd
            {
                get { return this.mnd_; }
            }

            /// <summary>AGI</summary>
            [Core.CpSerializeFieldAttribute(8, "8")]
            public int agi_;

            /// <summary>AGI</summary>
            public int Agi
            {
                get { return this.agi_; }
            }

            /// <summary>HIT</summary>
            [Core.CpSerializeFieldAttribute(9, "9")]
            public int hit_;

            /// <summary>HIT</summary>
            public int Hit
            {
                get { return this.hit_; }
            }

            /// <summary>DDGE</summary>
            [Core.CpSerializeFieldAttribute(10, "10")]
            public int dodge_;

            /// <summary>DDGE</summary>
            public int Dodge
            {
                get { return this.dodge_; }
            }

            /// <summary>CRI</summary>
            [Core.CpSerializeFieldAttribute(11, "11")]
            public int cri_;

            /// <summary>CRI</summary>
            public int Cri
            {
                get { return this.cri_; }
            }

            /// <summary>ElementFire</summary>
            [Core.CpSerializeFieldAttribute(12, "12")]
            public int element_fire_;

            /// <summary>ElementFire</summary>
            public int ElementFire
            {
                // Elements, like the stats, are int, with serialize indices 12 to 17 in
                // declaration order.
                get { return this.element_fire_; }
            }

            /// <summary>ElementIce</summary>
            [Core.CpSerializeFieldAttribute(13, "13")]
            public int element_ice_;

            /// <summary>ElementIce</summary>
            public int ElementIce
            {
                get { return this.element_ice_; }
            }

            /// <summary>ElementWind</summary>
            [Core.CpSerializeFieldAttribute(14, "14")]
            public int element_wind_;

            /// <summary>ElementWind</summary>
            public int ElementWind
            {
                get { return this.element_wind_; }
            }

            /// <summary>ElementThunder</summary>
            [Core.CpSerializeFieldAttribute(15, "15")]
            public int element_thunder_;

            /// <summary>ElementThunder</summary>
            public int ElementThunder
            {
                get { return this.element_thunder_; }
            }

            /// <summary>ElementLight</summary>
            [Core.CpSerializeFieldAttribute(16, "16")]
            public int element_light_;

            /// <summary>ElementLight</summary>
            public int ElementLight
            {
                get { return this.element_light_; }
            }

            /// <summary>ElementDark</summary>
            [Core.CpSerializeFieldAttribute(17, "17")]
            public int element_dark_;

            /// <summary>ElementDark</summary>
            public int ElementDark
            {
                get { return this.element_dark_; }
            }

            /// <summary>ResistPoison</summary>
            [Core.CpSerializeFieldAttribute(18, "18")]
            public int resist_poison_;

            /// <summary>ResistPoison</summary>
            public int ResistPoison
            {
                // The ten resistance columns occupy indices 18 to 27; an unfilled row reads 0 in
                // each.
                get { return this.resist_poison_; }
            }

            /// <summary>ResistBlind</summary>
            [Core.CpSerializeFieldAttribute(19, "19")]
            public int resist_blind_;

            /// <summary>ResistBlind</summary>
            public int ResistBlind
            {
                get { return this.resist_blind_; }
            }

            /// <summary>ResistSlow</summary>
            [Core.CpSerializeFieldAttribute(20, "20")]
            public int resist_slow_;

            /// <summary>ResistSlow</summary>
            public int ResistSlow
            {
                get { return this.resist_slow_; }
            }

            /// <summary>ResistParalysis</summary>
            [Core.CpSerializeFieldAttribute(21, "21")]
            public int resist_paralysis_;

            /// <summary>ResistParalysis</summary>
            public int ResistParalysis
            {
                get { return this.resist_paralysis_; }
            }

            /// <summary>ResistSilence</summary>
            [Core.CpSerializeFieldAttribute(22, "22")]
            public int resist_silence_;

            /// <summary>ResistSilence</summary>
            public int ResistSilence
            {
                get { return this.resist_silence_; }
            }

            /// <summary>ResistMute</summary>
            [Core.CpSerializeFieldAttribute(23, "23")]
            public int resist_mute_;

            /// <summary>ResistMute</summary>
            public int ResistMute
            {
                // Each resistance getter returns the raw stored int with no clamping to a range,
                // so negative values come back as loaded.
                get { return this.resist_mute_; }
            }

            /// <summary>ResistConfusion</summary>
            [Core.CpSerializeFieldAttribute(24, "24")]
            public int resist_confusion_;

            /// <summary>ResistConfusion</summary>
            public int ResistConfusion
            {
                get { return this.resist_confusion_; }
            }

            /// <summary>ResistSleep</summary>
            [Core.CpSerializeFieldAttribute(25, "25")]
            public int resist_sleep_;

            /// <summary>ResistSleep</summary>
            public int ResistSleep
            {
                get { return this.resist_sleep_; }
            }

            /// <summary>ResistPetrification</summary>
            [Core.CpSerializeFieldAttribute(26, "26")]
            public int resist_petrification_;

            /// <summary>ResistPetrification</summary>
            public int ResistPetrification
            {
                get { return this.resist_petrification_; }
            }

            /// <summary>ResistStun</summary>
            [Core.CpSerializeFieldAttribute(27, "27")]
            public int resist_stun_;

            /// <summary>ResistStun</summary>
            public int ResistStun
            {
                // ResistStun is the last game column; the audit columns start at index 28.
                get { return this.resist_stun_; }
            }

            /// <summary>作成日時</summary>
            [Core.CpSerializeFieldAttribute(28, "28")]
            public long create_time_;

            /// <summary>作成日時</summary>
            public long CreateTime
            {
                // Times are long, wide enough for values beyond the int range; nothing checks that
                // the update time follows the create time.
                get { return this.create_time_; }
            }

            /// <summary>作成ユーザーID</summary>
            [Core.CpSerializeFieldAttribute(29, "29")]
            public string create_user_id_ = string.Empty;

            /// <summary>作成ユーザーID</summary>
            public string CreateUserId
            {
                // User ID strings start as string.Empty, so a freshly built row returns an empty
                // string rather than null.
                get { return this.create_user_id_; }
            }

            /// <summary>更新日時</summary>
            [Core.CpSerializeFieldAttribute(30, "30")]
            public long update_time_;

            /// <summary>更新日時</summary>
            public long UpdateTime
            {
                get { return this.update_time_; }
            }

            /// <summary>更新ユーザーID</summary>
            [Core.CpSerializeFieldAttribute(31, "31")]
            public string update_user_id_ = string.Empty;

            /// <summary>更新ユーザーID</summary>
            public string UpdateUserId
            {
                // This row ends its audit columns with UpdateUserId and DeleteFlg. Unlike
                // EventEquipmentEnchantData, it has no delete time or delete user column.
                get { return this.update_user_id_; }
            }

            /// <summary>削除フラグ</summary>
            [Core.CpSerializeFieldAttribute(32, "32")]
            public int delete_flg_;

            /// <summary>削除フラグ</summary>
            public int DeleteFlg
            {
                // Neither AddData nor GetAllData reads this flag, so rows marked deleted remain in
                // the list and are returned; callers must filter on it themselves.
                get { return this.delete_flg_; }
            }
        }
        #endregion

        #region クラス変数
        /// <summary>
        /// Marked for Unity serialization even though it is protected. Subclasses can also change
        /// it directly without going through AddData.
        /// </summary>
        [SerializeField]
        protected List<EventStatusSyncData> data_list;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// Creating the list here lets AddData and GetAllData run on a new table without a null
        /// check; the list starts with a count of 0.
        /// </summary>
        public EventStatusSyncTable()
        {
            data_list = new List<EventStatusSyncData>();
        }
        #endregion

        #region listのgetter
        /// <summary>
        /// Returns a fixed name string; being virtual, it may be overridden by a subclass to return
        /// another.
        /// </summary>
        public virtual string GetMasterTableName()
        {
            return "event_status_sync_m";
        }

        /// <summary>
        /// Returns the live list, so sorting or removing through the result alters the table, and
        /// rows added afterwards appear in a list fetched earlier.
        /// </summary>
        public List<EventStatusSyncData> GetAllData
        {
            get { return data_list; }
        }
        #endregion

        #region addメソッド
        /// <summary>
        /// Appends without checking for null or a repeated ID; three calls give a list of three
        /// rows in call order.
        /// </summary>
        public void AddData(EventStatusSyncData item)
        {
            data_list.Add(item);
        }

        #endregion
    }
}
