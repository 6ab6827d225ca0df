/*
 * Holds the rows of the gacha_effect_ratios_m master table as a list of GachaEffectRatiosData
 * records. Each record has 11 columns in public fields tagged by CpSerializeFieldAttribute indices
 * 0 through 10, read through get-only properties. Rows have no ID column of their own; the first
 * column is the gacha page ID. The constructor creates the empty list, AddData appends rows in
 * call order, and GetAllData returns that same list.
 */
namespace SELLEVIK.Chopin
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// ガチャ演出確率テーブル
    /// </summary>
    public class GachaEffectRatiosTable : CpMasterTable
    { 
        #region エクスポートクラス
        /// <summary>
        /// ガチャ演出確率テーブル
        /// </summary>
        [System.SerializableAttribute()]
        public class GachaEffectRatiosData
        {
            /// <summary>ガチャページID</summary>
            [Core.CpSerializeFieldAttribute(0, "0")]
            public int gacha_page_id_;

            /// <summary>ガチャページID</summary>
            public int GachaPageId
            {
                // Several rows may carry the same page ID, and nothing here prevents it, so a
                // lookup by page ID alone can match more than one row.
                get { return this.gacha_page_id_; }
            }

            /// <summary>対象オブジェクト</summary>
            [Core.CpSerializeFieldAttribute(1, "1")]
            public string target_object_ = string.Empty;

            /// <summary>対象オブジェクト</summary>
            public string TargetObject
            {
                // The target object is free text defaulting to string.Empty; this class does not
                // check it against anything.
                get { return this.target_object_; }
            }

            /// <summary>SRareの回数</summary>
            [Core.CpSerializeFieldAttribute(2, "2")]
            public int num_of_srare_;

            /// <summary>SRareの回数</summary>
            public int NumOfSrare
            {
                // An int count; an unfilled row reads 0.
                get { return this.num_of_srare_; }
            }

            /// <summary>各演出の確率</summary>
            [Core.CpSerializeFieldAttribute(3, "3")]
            public string ratios_ = string.Empty;

            /// <summary>各演出の確率</summary>
            public string Ratios
            {
                // The ratios are kept as one raw string that this class never splits or parses.
                // Any format, and any failure on malformed text, belongs to whatever code reads
                // Ratios. A row built without data returns string.Empty.
                get { return this.ratios_; }
            }

            /// <summary>作成日時</summary>
            [Core.CpSerializeFieldAttribute(4, "4")]
            public long create_time_;

            /// <summary>作成日時</summary>
            public long CreateTime
            {
                get { return this.create_time_; }
            }

            /// <summary>作成ユーザーID</summary>
            [Core.CpSerializeFieldAttribute(5, "5")]
            public string create_user_id_ = string.Empty;

            /// <summary>作成ユーザーID</summary>
            public string CreateUserId
            {
                get { return this.create_user_id_; }
            }

            /// <summary>更新日時</summary>
            [Core.CpSerializeFieldAttribute(6, "6")]
            public long update_time_;

            /// <summary>更新日時</summary>
            public long UpdateTime
            {
                get { return this.update_time_; }
            }

            /// <summary>更新ユーザーID</summary>
            [Core.CpSerializeFieldAttribute(7, "7")]
            public string update_user_id_ = string.Empty;

            /// <summary>更新ユーザーID</summary>
            public string UpdateUserId
            {
                get { return this.update_user_id_; }
            }

            /// <summary>削除日時</summary>
            [Core.CpSerializeFieldAttribute(8, "8")]
            public long delete_time_;

            /// <summary>削除日時</summary>
            public long DeleteTime
            {
                get { return this.delete_time_; }
            }

            /// <summary>削除ユーザーID</summary>
            [Core.CpSerializeFieldAttribute(9, "9")]
            public string delete_user_id_ = string.Empty;

            /// <summary>削除ユーザーID</summary>
            public string DeleteUserId
            {
                get { return this.delete_user_id_; }
            }

            /// <summary>削除フラグ</summary>
            [Core.CpSerializeFieldAttribute(10, "10")]
            public int delete_flg_;

            /// <summary>削除フラグ</summary>
            public int DeleteFlg
            {
                // AddData and GetAllData ignore this flag, so deleted rows are stored and returned
                // like any other.
                get { return this.delete_flg_; }
            }
        }
        #endregion

        #region クラス変数
        /// <summary>
        /// Marked for Unity serialization while staying protected, so subclasses can edit it
        /// without AddData.
        /// </summary>
        [SerializeField]
        protected List<GachaEffectRatiosData> data_list;
        #endregion

        #region コンストラクタ
        public GachaEffectRatiosTable()
        {
            data_list = new List<GachaEffectRatiosData>();
        }
        #endregion

        #region listのgetter
        /// <summary>
        /// Returns a fixed name string; it is virtual, so a subclass can override it.
        /// </summary>
        public virtual string GetMasterTableName()
        {
            return "gacha_effect_ratios_m";
        }

        /// <summary>
        /// Returns the live list, so changes made through it change the table.
        /// </summary>
        public List<GachaEffectRatiosData> GetAllData
        {
            get { return data_list; }
        }
        #endregion

        #region addメソッド
        /// <summary>
        /// Appends with no null or duplicate check, keeping rows in call order.
        /// </summary>
        public void AddData(GachaEffectRatiosData item)
        {
            data_list.Add(item);
        }

        #endregion
    }
}
