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
    /// Table of jobs for the "job_m" list. Each row holds the names, descriptions, icons and a
    /// playable flag for one job.
    /// </summary>
    public class JobTable : CpMasterTable
    {
        //各テーブルデータ
        [SerializeField]
        protected List<JobData> data_list;

        //コンストラクタ
        public JobTable()
        {
            // The list is created in the constructor so it is never null.
            data_list = new List<JobData>();
        }

        //テーブルクラス識別名を取得
        public virtual string GetMasterTableName()
        {
            // This name is the key for the table and must stay "job_m".
            return "job_m";
        }

        //データ全てリストを取得
        public List<JobData> GetAllData
        {
            // This is the live list in insertion order, so callers sort by JobSortId if they need
            // an order.
            get { return data_list; }
        }

        //データ追加(テーブルクラス内部使用禁止)
        public void AddData(JobData item)
        {
            // Appends with no check, so a repeated JobId adds a second row.
            this.data_list.Add(item);
        }

        //テーブルデータクラス
        [System.Serializable]
        public class JobData
        {
            /// <summary>
            /// Elsewhere a JobId of 0 stands for an unreleased job, so a real row should not use 0.
            /// </summary>
            [CpSerializeField(0, "0")]
            public int job_id_;

            /// <summary>
            /// The display order is kept apart from JobId, so reordering jobs does not change their
            /// IDs.
            /// </summary>
            [CpSerializeField(1, "1")]
            public int job_sort_id_;

            [CpSerializeField(2, "2")]
            public string job_name_ = string.Empty;

            /// <summary>
            /// Refers to a JobCategoryId in job_category_m, and this link is not checked.
            /// </summary>
            [CpSerializeField(3, "3")]
            public int job_category_id_;

            [CpSerializeField(4, "4")]
            public string description_ = string.Empty;

            /// <summary>
            /// The text shown while the job is still locked.
            /// </summary>
            [CpSerializeField(5, "5")]
            public string locked_description_ = string.Empty;

            /// <summary>
            /// The tutorial text and image are optional and left as "" when unused.
            /// </summary>
            [CpSerializeField(6, "6")]
            public string tutorial_description_ = string.Empty;

            [CpSerializeField(7, "7")]
            public string tutorial_image_path_ = string.Empty;

            [CpSerializeField(8, "8")]
            public string thumb_path_ = string.Empty;

            [CpSerializeField(9, "9")]
            public string thumb_small_path_ = string.Empty;

            /// <summary>
            /// Marks whether the job can be used. The column exists for jobs that are not used
            /// internally.
            /// </summary>
            [CpSerializeField(10, "10")]
            public int playable_;

            /// <summary>
            /// The flag is a plain int, and deleted rows stay in the list.
            /// </summary>
            [CpSerializeField(11, "11")]
            public int delete_flg_;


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
            public string ThumbPass { get { return this.thumb_path_; } }

            //［属性definition＜ミニアイコン画像パス＞］ 
            public string ThumbSmallPath { get { return this.thumb_small_path_; } }
            public string ThumbSmallPass { get { return this.thumb_small_path_; } }

            //［属性definition＜ジョブ使用可能＞］ 内部的に使用していないジョブ用
            public int Playable { get { return this.playable_; } }

            //［属性definition＜削除フラグ＞］
            public int DeleteFlg { get { return this.delete_flg_; } }


        }//class JobData

    }//class JobTable
}
