///--------------------------------------------------------
/// Chopin マスタテーブル「job_status_type_detail_m」クラス
///--------------------------------------------------------

using SELLEVIK.Chopin.Core;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;


namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Stores job_status_type_detail_m master rows as JobStatusTypeDetailData objects, plus audit
    /// columns and a delete flag. For one level and one parameter type, each row gives a growth
    /// type and a growth value. The table keeps them in a list that the constructor creates empty,
    /// AddData extends in call order and GetAllData returns directly. No growth is computed here:
    /// the values come back exactly as stored, and finding the row for a given level and parameter
    /// type is left to whoever reads the list.
    /// </summary>
    public class JobStatusTypeDetailTable : CpMasterTable
    {
        //各テーブルデータ
        [SerializeField]
        protected List<JobStatusTypeDetailData> data_list;

        //コンストラクタ
        public JobStatusTypeDetailTable()
        {
            data_list = new List<JobStatusTypeDetailData>();
        }

        //テーブルクラス識別名を取得
        public virtual string GetMasterTableName()
        {
            return "job_status_type_detail_m";
        }

        //データ全てリストを取得
        public List<JobStatusTypeDetailData> GetAllData
        {
            get { return data_list; }
        }

        //データ追加(テーブルクラス内部使用禁止)
        public void AddData(JobStatusTypeDetailData item)
        {
            // There is no duplicate or null check.
            this.data_list.Add(item);
        }

        //テーブルデータクラス
        [System.Serializable]
        public class JobStatusTypeDetailData
        {
            [CpSerializeField(0, "0")]
            public int job_status_type_detail_id_;

            /// <summary>
            /// Level and parameter type are separate int columns. The same pair may appear in
            /// several rows, since AddData does not check for it.
            /// </summary>
            [CpSerializeField(1, "1")]
            public int level_;

            [CpSerializeField(2, "2")]
            public int parameter_type_;

            /// <summary>
            /// Growth type and growth value are stored side by side, and how the type changes the
            /// use of the value is not applied in this class.
            /// </summary>
            [CpSerializeField(3, "3")]
            public int growth_type_;

            /// <summary>
            /// This is an int, so fractional growth cannot be expressed in this column.
            /// </summary>
            [CpSerializeField(4, "4")]
            public int growth_value_;

            [CpSerializeField(5, "5")]
            public long create_time_;

            [CpSerializeField(6, "6")]
            public int create_user_id_;

            [CpSerializeField(7, "7")]
            public long update_time_;

            [CpSerializeField(8, "8")]
            public int update_user_id_;

            /// <summary>
            /// Flagged rows remain in the list.
            /// </summary>
            [CpSerializeField(9, "9")]
            public int delete_flg_;


            //コンストラクタ
            public JobStatusTypeDetailData()
            {
            }

            ///--------------------------------------------------------
            ///取得用プロパティ
            ///--------------------------------------------------------            
            //［属性definition＜ジョブステータスタイプ詳細テーブルID＞］
            public int JobStatusTypeDetailId { get { return this.job_status_type_detail_id_; } }

            //［属性definition＜ジョブレベル＞］
            public int Level { get { return this.level_; } }

            //［属性definition＜パラメータタイプ＞］ 1：体力攻撃力 2：HP回復力 3：物理耐久 4：魔法耐久
            public int ParameterType { get { return this.parameter_type_; } }

            //［属性definition＜成長タイプ＞］ 1：加算 2：乗算
            public int GrowthType { get { return this.growth_type_; } }

            //［属性definition＜成長値＞］
            public int GrowthValue { get { return this.growth_value_; } }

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


        }//class JobStatusTypeDetailData

    }//class JobStatusTypeDetailTable
}
