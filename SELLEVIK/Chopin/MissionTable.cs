/*
 * Holds the rows of the mission_m master table as a list of MissionData records. Each record has
 * 22 columns in public fields tagged by CpSerializeFieldAttribute indices 0 through 21, read
 * through get-only properties. A row carries display text, reward and target fields, grouping and
 * ordering values, and an open and close time. The constructor creates the empty list, AddData
 * appends rows in call order, and GetAllData returns that same list, so any sorting or filtering
 * by those columns happens in callers.
 */
namespace SELLEVIK.Chopin
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// ミッションマスターテーブル
    /// </summary>
    public class MissionTable : CpMasterTable
    { 
        #region エクスポートクラス
        /// <summary>
        /// ミッションマスターテーブル
        /// </summary>
        [System.SerializableAttribute()]
        public class MissionData
        {
            /// <summary>ミッションID</summary>
            [Core.CpSerializeFieldAttribute(0, "0")]
            public int mission_id_;

            /// <summary>ミッションID</summary>
            public int MissionId
            {
                // Mission IDs are not checked for uniqueness, so adding two rows with one ID keeps
                // both.
                get { return this.mission_id_; }
            }

            /// <summary>タイトル</summary>
            [Core.CpSerializeFieldAttribute(1, "1")]
            public string title_ = string.Empty;

            /// <summary>タイトル</summary>
            public string Title
            {
                // The title and description are free text starting as string.Empty, so an unfilled
                // row returns empty strings rather than null.
                get { return this.title_; }
            }

            /// <summary>説明文</summary>
            [Core.CpSerializeFieldAttribute(2, "2")]
            public string description_ = string.Empty;

            /// <summary>説明文</summary>
            public string Description
            {
                get { return this.description_; }
            }

            /// <summary>報酬タイプ</summary>
            [Core.CpSerializeFieldAttribute(3, "3")]
            public int reward_type_;

            /// <summary>報酬タイプ</summary>
            public int RewardType
            {
                // The reward type is an int code with no enum here. RewardText beside it is
                // separate text, and nothing keeps the two consistent.
                get { return this.reward_type_; }
            }

            /// <summary>報酬内容テキスト</summary>
            [Core.CpSerializeFieldAttribute(4, "4")]
            public string reward_text_ = string.Empty;

            /// <summary>報酬内容テキスト</summary>
            public string RewardText
            {
                get { return this.reward_text_; }
            }

            /// <summary>ミッショングループ</summary>
            [Core.CpSerializeFieldAttribute(5, "5")]
            public int mission_group_;

            /// <summary>ミッショングループ</summary>
            public int MissionGroup
            {
                // Group, type and set are independent int columns; this class never groups or
                // filters rows by them.
                get { return this.mission_group_; }
            }

            /// <summary>ミッションタイプ</summary>
            [Core.CpSerializeFieldAttribute(6, "6")]
            public int mission_type_;

            /// <summary>ミッションタイプ</summary>
            public int MissionType
            {
                get { return this.mission_type_; }
            }

            /// <summary>対象ID</summary>
            [Core.CpSerializeFieldAttribute(7, "7")]
            public int target_id_;

            /// <summary>対象ID</summary>
            public int TargetId
            {
                // The target ID and mission number are plain ints read as stored; nothing checks
                // that the number is positive.
                get { return this.target_id_; }
            }

            /// <summary>ミッション数</summary>
            [Core.CpSerializeFieldAttribute(8, "8")]
            public int mission_number_;

            /// <summary>ミッション数</summary>
            public int MissionNumber
            {
                get { return this.mission_number_; }
            }

            /// <summary>リスト並び</summary>
            [Core.CpSerializeFieldAttribute(9, "9")]
            public string display_order_ = string.Empty;

            /// <summary>リスト並び</summary>
            public string DisplayOrder
            {
                // Unlike MissionSetOrder, the list order is a string, so sorting by it compares
                // text: ordinally, "10" comes before "9". Numeric order needs each value parsed to
                // a number first, and that parse fails on text that is not a number.
                get { return this.display_order_; }
            }

            /// <summary>ミッションサムネパス</summary>
            [Core.CpSerializeFieldAttribute(10, "10")]
            public string mission_thumb_path_ = string.Empty;

            /// <summary>ミッションサムネパス</summary>
            public string MissionThumbPath
            {
                // The thumbnail path is stored as text and is not checked or loaded here.
                get { return this.mission_thumb_path_; }
            }

            /// <summary>ミッションセット名</summary>
            [Core.CpSerializeFieldAttribute(11, "11")]
            public int mission_set_;

            /// <summary>ミッションセット名</summary>
            public int MissionSet
            {
                get { return this.mission_set_; }
            }

            /// <summary>ミッションセット表示順</summary>
            [Core.CpSerializeFieldAttribute(12, "12")]
            public int mission_set_order_;

            /// <summary>ミッションセット表示順</summary>
            public int MissionSetOrder
            {
                // Set order is an int, so it sorts numerically; for example, 9 comes before 10.
                get { return this.mission_set_order_; }
            }

            /// <summary>開放日時</summary>
            [Core.CpSerializeFieldAttribute(13, "13")]
            public long open_date_time_;

            /// <summary>開放日時</summary>
            public long OpenDateTime
            {
                // Open and close times are 64-bit longs. Nothing here compares them with each
                // other or with the current time, so rows outside their window are still returned.
                get { return this.open_date_time_; }
            }

            /// <summary>終了日時</summary>
            [Core.CpSerializeFieldAttribute(14, "14")]
            public long close_date_time_;

            /// <summary>終了日時</summary>
            public long CloseDateTime
            {
                get { return this.close_date_time_; }
            }

            /// <summary>作成日時</summary>
            [Core.CpSerializeFieldAttribute(15, "15")]
            public long create_time_;

            /// <summary>作成日時</summary>
            public long CreateTime
            {
                // The audit columns start at index 15; in this row the times are long and the user
                // IDs are strings.
                get { return this.create_time_; }
            }

            /// <summary>作成ユーザーID</summary>
            [Core.CpSerializeFieldAttribute(16, "16")]
            public string create_user_id_ = string.Empty;

            /// <summary>作成ユーザーID</summary>
            public string CreateUserId
            {
                get { return this.create_user_id_; }
            }

            /// <summary>更新日時</summary>
            [Core.CpSerializeFieldAttribute(17, "17")]
            public long update_time_;

            /// <summary>更新日時</summary>
            public long UpdateTime
            {
                get { return this.update_time_; }
            }

            /// <summary>更新ユーザーID</summary>
            [Core.CpSerializeFieldAttribute(18, "18")]
            public string update_user_id_ = string.Empty;

            /// <summary>更新ユーザーID</summary>
            public string UpdateUserId
            {
                get { return this.update_user_id_; }
            }

            /// <summary>削除日時</summary>
            [Core.CpSerializeFieldAttribute(19, "19")]
            public long delete_time_;

            /// <summary>削除日時</summary>
            public long DeleteTime
            {
                get { return this.delete_time_; }
            }

            /// <summary>削除ユーザーID</summary>
            [Core.CpSerializeFieldAttribute(20, "20")]
            public string delete_user_id_ = string.Empty;

            /// <summary>削除ユーザーID</summary>
            public string DeleteUserId
            {
                get { return this.delete_user_id_; }
            }

            /// <summary>削除フラグ</summary>
            [Core.CpSerializeFieldAttribute(21, "21")]
            public int delete_flg_;

            /// <summary>削除フラグ</summary>
            public int DeleteFlg
            {
                // AddData and GetAllData ignore this flag, so deleted rows stay in the list.
                get { return this.delete_flg_; }
            }
        }
        #endregion

        #region クラス変数
        /// <summary>
        /// Marked for Unity serialization though protected; subclasses can reach it directly
        /// without AddData.
        /// </summary>
        [SerializeField]
        protected List<MissionData> data_list;
        #endregion

        #region コンストラクタ
        public MissionTable()
        {
            // Created here so the list methods need no null check; a new table holds 0 rows.
            data_list = new List<MissionData>();
        }
        #endregion

        #region listのgetter
        public virtual string GetMasterTableName()
        {
            // Returns a fixed name; it is virtual, so a subclass may return another.
            return "mission_m";
        }

        public List<MissionData> GetAllData
        {
            // Returns the live list, so sorting it in place by DisplayOrder or MissionSetOrder
            // reorders the table itself.
            get { return data_list; }
        }
        #endregion

        #region addメソッド
        public void AddData(MissionData item)
        {
            // Appends with no null, duplicate or date check; rows keep call order.
            data_list.Add(item);
        }

        #endregion
    }
}
