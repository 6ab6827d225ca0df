///--------------------------------------------------------
/// Chopin マスタテーブル「job_ability_m」クラス
///--------------------------------------------------------

using SELLEVIK.Chopin.Core;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;


namespace SELLEVIK.Chopin
{
    public partial class JobAbilityTable : CpMasterTable
    {
        //各テーブルデータ
        [SerializeField]
        protected List<JobAbilityData> data_list;

        //コンストラクタ
        public JobAbilityTable()
        {
            // The list is created empty so that AddData and GetAllData never see null on a new
            // table; rows then accumulate only through AddData.
            data_list = new List<JobAbilityData>();
        }

        //テーブルクラス識別名を取得
        public virtual string GetMasterTableName()
        {
            // A constant per class that does not depend on which rows have been added.
            return "job_ability_m";
        }

        //データ全てリストを取得
        public List<JobAbilityData> GetAllData
        {
            // Gives back the table's own list rather than a copy, in the order AddData received
            // the rows, including rows whose delete flag is set.
            get { return data_list; }
        }

        //データ追加(テーブルクラス内部使用禁止)
        public void AddData(JobAbilityData item)
        {
            // Appends without checking for duplicates or null, so the same JobAbilityId can occur
            // more than once.
            this.data_list.Add(item);
        }

        //テーブルデータクラス
        [System.Serializable]
        public class JobAbilityData
        {
            [CpSerializeField(0, "0")]
            public int job_ability_id_;

            /// <summary>
            /// Each row ties one ability_id_ to one job and job level. Several rows may share a job
            /// or an ability, since nothing here enforces uniqueness on either.
            /// </summary>
            [CpSerializeField(1, "1")]
            public int job_id_;

            [CpSerializeField(2, "2")]
            public int job_level_;

            /// <summary>
            /// Stored as a raw int and returned unchanged by CharacterFlag; this class does no bit
            /// or value test on it.
            /// </summary>
            [CpSerializeField(3, "3")]
            public int character_flag_;

            [CpSerializeField(4, "4")]
            public int ability_id_;

            [CpSerializeField(5, "5")]
            public int ability_type_;

            [CpSerializeField(6, "6")]
            public int max_ability_level_;

            /// <summary>
            /// A group number returned unchanged; this class does not look it up anywhere.
            /// </summary>
            [CpSerializeField(7, "7")]
            public int meripo_consume_group_;

            [CpSerializeField(8, "8")]
            public long create_time_;

            [CpSerializeField(9, "9")]
            public int create_user_id_;

            [CpSerializeField(10, "10")]
            public long update_time_;

            [CpSerializeField(11, "11")]
            public int update_user_id_;

            [CpSerializeField(12, "12")]
            public long delete_time_;

            [CpSerializeField(13, "13")]
            public int delete_user_id_;

            /// <summary>
            /// This is column 14, but unlike most other tables here, two more columns follow it.
            /// </summary>
            [CpSerializeField(14, "14")]
            public int delete_flg_;
            /// <summary>
            /// Columns 15 and 16 extend the row after the delete flag, and their getters sit apart
            /// from the commented block below.
            /// </summary>
            [CpSerializeField(15, "15")]
            public int master_flg_;
            [CpSerializeField(16, "16")]
            public int ability_status_id_;


            //コンストラクタ
            public JobAbilityData()
            {
            }

            ///--------------------------------------------------------
            ///取得用プロパティ
            ///--------------------------------------------------------            
            //［属性definition＜ジョブアビリティテーブルID＞］
            public int JobAbilityId { get { return this.job_ability_id_; } }

            //［属性definition＜ジョブID＞］
            public int JobId { get { return this.job_id_; } }

            //［属性definition＜ジョブレベル＞］
            public int JobLevel { get { return this.job_level_; } }

            //［属性definition＜キャラクター特殊＞］ 0:上記ジョブが装備できればOK X2:Alice専用のアビリティ
            public int CharacterFlag { get { return this.character_flag_; } }

            //［属性definition＜アビリティID＞］
            public int AbilityId { get { return this.ability_id_; } }

            //［属性definition＜アビリティタイプ＞］ 0:装着型スキル 1:装備者ターン開始時に発動アビリティ
            public int AbilityType { get { return this.ability_type_; } }

            //［属性definition＜アビリティレベル上限＞］
            public int MaxAbilityLevel { get { return this.max_ability_level_; } }

            //［属性definition＜メリポ消費グループ＞］ 1:通常
            public int MeripoConsumeGroup { get { return this.meripo_consume_group_; } }

            //［属性definition＜作成日時＞］-
            public long CreateTime { get { return this.create_time_; } }

            //［属性definition＜作成者＞］-
            public int CreateUserId { get { return this.create_user_id_; } }

            //［属性definition＜更新日時＞］-
            public long UpdateTime { get { return this.update_time_; } }

            //［属性definition＜更新者＞］-
            public int UpdateUserId { get { return this.update_user_id_; } }

            //［属性definition＜削除日時＞］-
            public long DeleteTime { get { return this.delete_time_; } }

            //［属性definition＜削除者＞］-
            public int DeleteUserId { get { return this.delete_user_id_; } }

            //［属性definition＜削除フラグ＞］1:データ無効
            public int DeleteFlg { get { return this.delete_flg_; } }


            /// <summary>
            /// MasterFlg and AbilityStatusId return the two trailing columns, 15 and 16, without
            /// any conversion.
            /// </summary>
            public int MasterFlg { get { return master_flg_; } }
            public int AbilityStatusId { get { return ability_status_id_; } }
            /// <summary>
            /// Returns job_level_, the same field as JobLevel, so the two getters always agree.
            /// </summary>
            public int Level { get { return job_level_; } }
        }//class JobAbilityData

    }//class JobAbilityTable
}
