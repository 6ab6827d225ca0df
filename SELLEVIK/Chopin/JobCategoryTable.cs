///--------------------------------------------------------
/// Chopin マスタテーブル「job_category_m」クラス
///--------------------------------------------------------

using SELLEVIK.Chopin.Core;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;


namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Holds job_category_m master rows as JobCategoryData objects. Each has a category id, a
    /// display name, an icon path, create and update audit columns and a delete flag. Rows are
    /// added one by one through AddData into a list that the constructor creates empty. GetAllData
    /// returns that same list, kept in insertion order and not filtered by the delete flag.
    /// </summary>
    public class JobCategoryTable : CpMasterTable
    {
        //各テーブルデータ
        [SerializeField]
        protected List<JobCategoryData> data_list;

        //コンストラクタ
        public JobCategoryTable()
        {
            data_list = new List<JobCategoryData>();
        }

        //テーブルクラス識別名を取得
        public virtual string GetMasterTableName()
        {
            return "job_category_m";
        }

        //データ全てリストを取得
        public List<JobCategoryData> GetAllData
        {
            get { return data_list; }
        }

        //データ追加(テーブルクラス内部使用禁止)
        public void AddData(JobCategoryData item)
        {
            // Appends in call order with no duplicate check.
            this.data_list.Add(item);
        }

        //テーブルデータクラス
        [System.Serializable]
        public class JobCategoryData
        {
            /// <summary>
            /// JobData in the job master has a job_category_id_ column of the same name, but
            /// nothing in either class checks that the values match.
            /// </summary>
            [CpSerializeField(0, "0")]
            public int job_category_id_;

            [CpSerializeField(1, "1")]
            public string job_category_name_ = string.Empty;

            /// <summary>
            /// Empty by default, so an unset icon path reads as "" rather than null.
            /// </summary>
            [CpSerializeField(2, "2")]
            public string thumb_path_ = string.Empty;

            [CpSerializeField(3, "3")]
            public long create_time_;

            /// <summary>
            /// Creator and updater are int ids here, each starting at 0.
            /// </summary>
            [CpSerializeField(4, "4")]
            public int create_user_id_;

            [CpSerializeField(5, "5")]
            public long update_time_;

            [CpSerializeField(6, "6")]
            public int update_user_id_;

            /// <summary>
            /// This is column 7 and the last one; flagged rows are still returned by GetAllData.
            /// </summary>
            [CpSerializeField(7, "7")]
            public int delete_flg_;


            //コンストラクタ
            public JobCategoryData()
            {
            }

            ///--------------------------------------------------------
            ///取得用プロパティ
            ///--------------------------------------------------------            
            //［属性definition＜ジョブカテゴリーテーブルID＞］
            public int JobCategoryId { get { return this.job_category_id_; } }

            //［属性definition＜ジョブカテゴリー名＞］
            public string JobCategoryName { get { return this.job_category_name_; } }

            //［属性definition＜アイコン画像パス＞］
            public string ThumbPath { get { return this.thumb_path_; } }

            //［属性definition＜作成日時＞］
            public long CreateTime { get { return this.create_time_; } }

            //［属性definition＜作成者＞］
            public int CreateUserId { get { return this.create_user_id_; } }

            //［属性definition＜更新日時＞］
            public long UpdateTime { get { return this.update_time_; } }

            //［属性definition＜更新者＞］
            public int UpdateUserId { get { return this.update_user_id_; } }

            //［属性definition＜削除フラグ＞］
            public int DeleteFlg { get { return this.delete_flg_; } }


        }//class JobCategoryData

    }//class JobCategoryTable
}
