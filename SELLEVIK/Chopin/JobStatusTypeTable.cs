///--------------------------------------------------------
/// Chopin マスタテーブル「job_status_type_m」クラス
///--------------------------------------------------------

using SELLEVIK.Chopin.Core;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;


namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Holds job_status_type_m master rows as JobStatusTypeData objects. Each ties a job id to a
    /// parameter type and a growth type, with a free-text comment, audit columns and a delete flag.
    /// All rows go into one list: the constructor creates it empty and AddData appends in call
    /// order. GetAllData returns the live list with every row, flagged ones included.
    /// </summary>
    public class JobStatusTypeTable : CpMasterTable
    {
        //各テーブルデータ
        [SerializeField]
        protected List<JobStatusTypeData> data_list;

        //コンストラクタ
        public JobStatusTypeTable()
        {
            data_list = new List<JobStatusTypeData>();
        }

        //テーブルクラス識別名を取得
        public virtual string GetMasterTableName()
        {
            return "job_status_type_m";
        }

        //データ全てリストを取得
        public List<JobStatusTypeData> GetAllData
        {
            // Returns the same list object on every call.
            get { return data_list; }
        }

        //データ追加(テーブルクラス内部使用禁止)
        public void AddData(JobStatusTypeData item)
        {
            // Appends without checking the item or its id.
            this.data_list.Add(item);
        }

        //テーブルデータクラス
        [System.Serializable]
        public class JobStatusTypeData
        {
            [CpSerializeField(0, "0")]
            public int job_status_type_id_;

            /// <summary>
            /// A job id stored without any check against the job master. Several rows may name the
            /// same job, since AddData accepts them all.
            /// </summary>
            [CpSerializeField(1, "1")]
            public int job_id_;

            /// <summary>
            /// Parameter type and growth type are raw ints that their getters return unchanged;
            /// nothing here maps them to names.
            /// </summary>
            [CpSerializeField(2, "2")]
            public int parameter_type_;

            [CpSerializeField(3, "3")]
            public int growth_type_;

            /// <summary>
            /// Starts empty, so a row without a comment gives "" rather than null.
            /// </summary>
            [CpSerializeField(4, "4")]
            public string comment_ = string.Empty;

            [CpSerializeField(5, "5")]
            public long create_time_;

            [CpSerializeField(6, "6")]
            public int create_user_id_;

            [CpSerializeField(7, "7")]
            public float update_time_;

            [CpSerializeField(8, "8")]
            public int update_user_id_;

            /// <summary>
            /// This is column 9 and the last one; setting it does not remove the row from
            /// GetAllData.
            /// </summary>
            [CpSerializeField(9, "9")]
            public int delete_flg_;


            //コンストラクタ
            public JobStatusTypeData()
            {
            }

            ///--------------------------------------------------------
            ///取得用プロパティ
            ///--------------------------------------------------------            
            //［属性definition＜ジョブステータスタイプテーブルID＞］
            public int JobStatusTypeId { get { return this.job_status_type_id_; } }

            //［属性definition＜ジョブID＞］
            public int JobId { get { return this.job_id_; } }

            //［属性definition＜パラメータタイプ＞］ 1：体力攻撃力 2：HP回復力 3：物理耐久 4：魔法耐久
            public int ParameterType { get { return this.parameter_type_; } }

            //［属性definition＜成長タイプ＞］ 1：加算 2：乗算
            public int GrowthType { get { return this.growth_type_; } }

            //［属性definition＜コメント＞］
            public string Comment { get { return this.comment_; } }

            //［属性definition＜作成日時＞］
            public long CreateTime { get { return this.create_time_; } }

            //［属性definition＜作成者＞］
            public int CreateUserId { get { return this.create_user_id_; } }

            //［属性definition＜更新日時＞］
            public float UpdateTime { get { return this.update_time_; } }

            //［属性definition＜更新者＞］
            public int UpdateUserId { get { return this.update_user_id_; } }

            //［属性definition＜削除フラグ＞］
            public int DeleteFlg { get { return this.delete_flg_; } }


        }//class JobStatusTypeData

    }//class JobStatusTypeTable
}
