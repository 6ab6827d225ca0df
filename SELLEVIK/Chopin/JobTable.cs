///--------------------------------------------------------
/// Chopin マスタテーブル「job_m」クラス
///--------------------------------------------------------

using SELLEVIK.Chopin.Core;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;


namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Holds job_m master rows as JobData objects. Each row has identity and sort fields, display
    /// texts and image paths, a playable flag and a delete flag, then a level cap, base and maximum
    /// values for nine stats, sixteen resistance values and audit columns. Rows are kept in one
    /// list that the constructor creates empty, AddData appends in call order and GetAllData
    /// returns live. Nothing here grows stats, looks rows up by id or orders them by sort id; every
    /// getter returns its field unchanged.
    /// </summary>
    public class JobTable : CpMasterTable
    {
        //各テーブルデータ
        [SerializeField]
        protected List<JobData> data_list;

        //コンストラクタ
        public JobTable()
        {
            // Creating the list here lets GetAllData return an empty list, not null, before any
            // row arrives.
            data_list = new List<JobData>();
        }

        //テーブルクラス識別名を取得
        public virtual string GetMasterTableName()
        {
            return "job_m";
        }

        //データ全てリストを取得
        public List<JobData> GetAllData
        {
            // Returns the live list in insertion order. JobSortId is not applied, and rows are
            // included regardless of Playable or the delete flag.
            get { return data_list; }
        }

        //データ追加(テーブルクラス内部使用禁止)
        public void AddData(JobData item)
        {
            // Appends without checking for a repeated JobId, so two rows with the same id can
            // coexist.
            this.data_list.Add(item);
        }

        //テーブルデータクラス
        [System.Serializable]
        public class JobData
        {
            /// <summary>
            /// Columns run from index 0 here to 50 at update_user_id_, and each attribute pairs the
            /// index with the same number written as a string.
            /// </summary>
            [CpSerializeField(0, "0")]
            public int job_id_;

            /// <summary>
            /// A separate ordering key from job_id_; GetAllData does not sort by it.
            /// </summary>
            [CpSerializeField(1, "1")]
            public int job_sort_id_;

            [CpSerializeField(2, "2")]
            public string job_name_ = string.Empty;

            /// <summary>
            /// A category id stored as an int and not checked against the job category master.
            /// </summary>
            [CpSerializeField(3, "3")]
            public int job_category_id_;

            [CpSerializeField(4, "4")]
            public string description_ = string.Empty;

            /// <summary>
            /// Text columns start as empty strings, so an unset description, locked description or
            /// tutorial text reads as "" rather than null.
            /// </summary>
            [CpSerializeField(5, "5")]
            public string locked_description_ = string.Empty;

            [CpSerializeField(6, "6")]
            public string tutorial_description_ = string.Empty;

            [CpSerializeField(7, "7")]
            public string tutorial_image_path_ = string.Empty;

            /// <summary>
            /// There are two image paths, full-size and small, and each starts empty.
            /// </summary>
            [CpSerializeField(8, "8")]
            public string thumb_path_ = string.Empty;

            [CpSerializeField(9, "9")]
            public string thumb_small_path_ = string.Empty;

            /// <summary>
            /// Returned unchanged by Playable, and this class does not exclude rows based on it.
            /// </summary>
            [CpSerializeField(10, "10")]
            public int playable_;

            [CpSerializeField(11, "11")]
            public int delete_flg_;
            /// <summary>
            /// From here on the columns follow the delete flag: max_level_ comes first, then the
            /// base stats at 13 to 21 and their maximum counterparts at 22 to 30 in the same order.
            /// </summary>
            [CpSerializeField(12, "12")]
            public int max_level_;
            [CpSerializeField(13, "13")]
            public int hp_;
            [CpSerializeField(14, "14")]
            public int str_;
            [CpSerializeField(15, "15")]
            public int vit_;
            [CpSerializeField(16, "16")]
            public int int_;
            [CpSerializeField(17, "17")]
            public int mnd_;
            [CpSerializeField(18, "18")]
            public int agi_;
            [CpSerializeField(19, "19")]
            public int hit_;
            [CpSerializeField(20, "20")]
            public int dodge_;
            [CpSerializeField(21, "21")]
            public int cri_;
            /// <summary>
            /// Each max_ field pairs with the base field of the same stat name nine columns
            /// earlier; for example, max_str_ is at 23 and str_ at 14. Nothing here keeps a maximum
            /// at or above its base.
            /// </summary>
            [CpSerializeField(22, "22")]
            public int max_hp_;
            [CpSerializeField(23, "23")]
            public int max_str_;
            [CpSerializeField(24, "24")]
            public int max_vit_;
            [CpSerializeField(25, "25")]
            public int max_int_;
            [CpSerializeField(26, "26")]
            public int max_mnd_;
            [CpSerializeField(27, "27")]
            public int max_agi_;
            [CpSerializeField(28, "28")]
            public int max_hit_;
            [CpSerializeField(29, "29")]
            public int max_dodge_;
            [CpSerializeField(30, "30")]
            public int max_cri_;
            /// <summary>
            /// Sixteen resistance columns follow at 31 to 46. All are ints starting at 0, with no
            /// range check.
            /// </summary>
            [CpSerializeField(31, "31")]
            public int resist_fire_;
            [CpSerializeField(32, "32")]
            public int resist_ice_;
            [CpSerializeField(33, "33")]
            public int resist_wind_;
            [CpSerializeField(34, "34")]
            public int resist_thunder_;
            [CpSerializeField(35, "35")]
            public int resist_light_;
            [CpSerializeField(36, "36")]
            public int resist_dark_;
            [CpSerializeField(37, "37")]
            public int resist_poison_;
            [CpSerializeField(38, "38")]
            public int resist_blind_;
            [CpSerializeField(39, "39")]
            public int resist_slow_;
            [CpSerializeField(40, "40")]
            public int resist_paralysis_;
            [CpSerializeField(41, "41")]
            public int resist_silence_;
            [CpSerializeField(42, "42")]
            public int resist_mute_;
            [CpSerializeField(43, "43")]
            public int resist_confusion_;
            [CpSerializeField(44, "44")]
            public int resist_sleep_;
            [CpSerializeField(45, "45")]
            public int resist_petrification_;
            [CpSerializeField(46, "46")]
            public int resist_stun_;
            /// <summary>
            /// Audit columns close the row at 47 to 50; this table has no delete time or delete
            /// user column.
            /// </summary>
            [CpSerializeField(47, "47")]
            public long create_time_;
            [CpSerializeField(48, "48")]
            public int create_user_id_;
            [CpSerializeField(49, "49")]
            public long update_time_;
            [CpSerializeField(50, "50")]
            public int update_user_id_;


            //コンストラクタ
            public JobData()
            {
            }

            ///--------------------------------------------------------
            ///取得用プロパティ
            ///--------------------------------------------------------            
            //［属性definition＜ジョブテーブルID＞］ 0はユーザの未解放ジョブ(Alice除く)をゲームマネージャ上で意味します
            public int JobId { get { return this.job_id_; } }

            //［属性definition＜ジョブソートID＞］
            public int JobSortId { get { return this.job_sort_id_; } }

            //［属性definition＜ジョブ名＞］
            public string JobName { get { return this.job_name_; } }

            //［属性definition＜ジョブカテゴリーテーブルID＞］
            public int JobCategoryId { get { return this.job_category_id_; } }

            //［属性definition＜説明＞］
            public string Description { get { return this.description_; } }

            //［属性definition＜未開放時の説明＞］ 未開放の表示をする場合に使用
            public string LockedDescription { get { return this.locked_description_; } }

            //［属性definition＜チュートリアル用説明＞］ チュートリアル専用の説明文をセットしたい場合に使用
            public string TutorialDescription { get { return this.tutorial_description_; } }

            //［属性definition＜チュートリアル用画像＞］ チュートリアル専用の画像を使いたい場合に使用
            public string TutorialImagePath { get { return this.tutorial_image_path_; } }

            //［属性definition＜アイコン画像パス＞］ 
            public string ThumbPath { get { return this.thumb_path_; } }
            /// <summary>
            /// ThumbPass returns thumb_path_, the same field as ThumbPath, so both always agree.
            /// </summary>
            public string ThumbPass { get { return this.thumb_path_; } }

            //［属性definition＜ミニアイコン画像パス＞］ 
            public string ThumbSmallPath { get { return this.thumb_small_path_; } }
            /// <summary>
            /// Likewise reads thumb_small_path_, matching ThumbSmallPath.
            /// </summary>
            public string ThumbSmallPass { get { return this.thumb_small_path_; } }

            //［属性definition＜ジョブ使用可能＞］ 内部的に使用していないジョブ用
            public int Playable { get { return this.playable_; } }

            //［属性definition＜削除フラグ＞］
            public int DeleteFlg { get { return this.delete_flg_; } }


            /// <summary>
            /// Getters from here down return each column as stored; no stat is clamped to its
            /// maximum or to MaxLevel.
            /// </summary>
            public int MaxLevel { get { return max_level_; } }
            public int Hp { get { return hp_; } }
            public int Str { get { return str_; } }
            public int Vit { get { return vit_; } }
            public int Int { get { return int_; } }
            public int Mnd { get { return mnd_; } }
            public int Agi { get { return agi_; } }
            public int Hit { get { return hit_; } }
            public int Dodge { get { return dodge_; } }
            public int Cri { get { return cri_; } }
            /// <summary>
            /// The maximum-stat getters follow the order of the base-stat getters above, so MaxHp
            /// goes with Hp, MaxStr with Str, and so on.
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
            /// Each resistance getter returns one raw int per resistance column, with no conversion
            /// to a rate.
            /// </summary>
            public int ResistFire { get { return resist_fire_; } }
            public int ResistIce { get { return resist_ice_; } }
            public int ResistWind { get { return resist_wind_; } }
            public int ResistThunder { get { return resist_thunder_; } }
            public int ResistLight { get { return resist_light_; } }
            public int ResistDark { get { return resist_dark_; } }
            public int ResistPoison { get { return resist_poison_; } }
            public int ResistBlind { get { return resist_blind_; } }
            public int ResistSlow { get { return resist_slow_; } }
            public int ResistParalysis { get { return resist_paralysis_; } }
            public int ResistSilence { get { return resist_silence_; } }
            public int ResistMute { get { return resist_mute_; } }
            public int ResistConfusion { get { return resist_confusion_; } }
            public int ResistSleep { get { return resist_sleep_; } }
            public int ResistPetrification { get { return resist_petrification_; } }
            public int ResistStun { get { return resist_stun_; } }
            /// <summary>
            /// The audit getters close the class; CreateTime and UpdateTime are long values
            /// returned unchanged.
            /// </summary>
            public long CreateTime { get { return create_time_; } }
            public int CreateUserId { get { return create_user_id_; } }
            public long UpdateTime { get { return update_time_; } }
            public int UpdateUserId { get { return update_user_id_; } }
        }//class JobData

    }//class JobTable
}
