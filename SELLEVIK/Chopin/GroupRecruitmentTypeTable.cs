///--------------------------------------------------------
/// Chopin マスタテーブル「group_recruitment_type_m」クラス
///--------------------------------------------------------

using SELLEVIK.Chopin.Core;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;


namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Stores the group_recruitment_type_m master rows as GroupRecruitmentTypeData objects in a
    /// list that the constructor creates empty, AddData extends and GetAllData exposes directly.
    /// Each row holds an id and a name, an action type with five integer parameters, and create,
    /// update and delete audit columns. The action type and its parameters are carried only as raw
    /// integers: nothing in these classes acts on them or checks that a parameter fits its type.
    /// Insertion order is kept, and no row is removed or filtered, deleted ones included.
    /// </summary>
    public class GroupRecruitmentTypeTable : CpMasterTable
    {
        //各テーブルデータ
        [SerializeField]
        protected List<GroupRecruitmentTypeData> data_list;

        //コンストラクタ
        public GroupRecruitmentTypeTable()
        {
            data_list = new List<GroupRecruitmentTypeData>();
        }

        //テーブルクラス識別名を取得
        public virtual string GetMasterTableName()
        {
            // Returns a fixed identifier for this table that never varies with the data held.
            return "group_recruitment_type_m";
        }

        //データ全てリストを取得
        public List<GroupRecruitmentTypeData> GetAllData
        {
            // Hands out the table's own list, not a copy, so adding or removing through it changes
            // the table directly.
            get { return data_list; }
        }

        //データ追加(テーブルクラス内部使用禁止)
        public void AddData(GroupRecruitmentTypeData item)
        {
            // There is no null or duplicate check: a null item is added as a null entry, and a
            // repeated id becomes a second row.
            this.data_list.Add(item);
        }

        //テーブルデータクラス
        [System.Serializable]
        public class GroupRecruitmentTypeData
        {
            [CpSerializeField(0, "0")]
            public int group_recruitment_type_id_;

            [CpSerializeField(1, "1")]
            public string name_ = string.Empty;

            /// <summary>
            /// This field goes with action_param1_ to action_param5_, which follow as columns 3 to
            /// 7. Each is a plain int that starts at 0 until a value is written.
            /// </summary>
            [CpSerializeField(2, "2")]
            public int action_type_;

            [CpSerializeField(3, "3")]
            public int action_param1_;

            [CpSerializeField(4, "4")]
            public int action_param2_;

            [CpSerializeField(5, "5")]
            public int action_param3_;

            [CpSerializeField(6, "6")]
            public int action_param4_;

            [CpSerializeField(7, "7")]
            public int action_param5_;

            [CpSerializeField(8, "8")]
            public long create_time_;

            /// <summary>
            /// User ids here are strings that start empty, while the matching time columns are long
            /// values that start at 0.
            /// </summary>
            [CpSerializeField(9, "9")]
            public string create_user_id_ = string.Empty;

            [CpSerializeField(10, "10")]
            public long update_time_;

            [CpSerializeField(11, "11")]
            public string update_user_id_ = string.Empty;

            [CpSerializeField(12, "12")]
            public long delete_time_;

            [CpSerializeField(13, "13")]
            public string delete_user_id_ = string.Empty;

            /// <summary>
            /// This is the last column, index 14; rows flagged here are kept in the list like any
            /// other.
            /// </summary>
            [CpSerializeField(14, "14")]
            public int delete_flg_;


            //コンストラクタ
            public GroupRecruitmentTypeData()
            {
            }


            ///--------------------------------------------------------
            ///取得用プロパティ
            ///--------------------------------------------------------            
            //［属性definition＜グループ参加募集タイプテーブルID＞］
            public int GroupRecruitmentTypeId { get { return this.group_recruitment_type_id_; } }

            //［属性definition＜募集名称＞］
            public string Name { get { return this.name_; } }

            //［属性definition＜イベント種別＞］ 0:なし 1:ジョブ選択し入室した日時に更新 2:入室選択した日時に更新
            public int ActionType { get { return this.action_type_; } }

            //［属性definition＜発生イベント条件パラメータ１＞］ 0:なし 1:指定したジョブID
            public int ActionParam1 { get { return this.action_param1_; } }

            //［属性definition＜発生イベント条件パラメータ２＞］ 0:なし
            public int ActionParam2 { get { return this.action_param2_; } }

            //［属性definition＜発生イベント条件パラメータ３＞］ 0:なし
            public int ActionParam3 { get { return this.action_param3_; } }

            //［属性definition＜発生イベント条件パラメータ４＞］ 0:なし
            public int ActionParam4 { get { return this.action_param4_; } }

            //［属性definition＜発生イベント条件パラメータ５＞］ 0:なし
            public int ActionParam5 { get { return this.action_param5_; } }

            //［属性definition＜作成日時＞］-
            public long CreateTime { get { return this.create_time_; } }

            //［属性definition＜作成者＞］-
            public string CreateUserId { get { return this.create_user_id_; } }

            //［属性definition＜更新日時＞］-
            public long UpdateTime { get { return this.update_time_; } }

            //［属性definition＜更新者＞］-
            public string UpdateUserId { get { return this.update_user_id_; } }

            //［属性definition＜削除日時＞］-
            public long DeleteTime { get { return this.delete_time_; } }

            //［属性definition＜削除者＞］-
            public string DeleteUserId { get { return this.delete_user_id_; } }

            //［属性definition＜削除フラグ＞］1:データ無効
            public int DeleteFlg { get { return this.delete_flg_; } }


        }//class GroupRecruitmentTypeData

    }//class GroupRecruitmentTypeTable
}
