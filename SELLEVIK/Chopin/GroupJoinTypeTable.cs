///--------------------------------------------------------
/// Chopin マスタテーブル「group_join_type_m」クラス
///--------------------------------------------------------

using SELLEVIK.Chopin.Core;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;


namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Holds the rows of the group_join_type_m master table in memory as a list of
    /// GroupJoinTypeData objects, each with an id, a name, an action code and a delete flag. The
    /// constructor creates an empty list, AddData appends rows one at a time in the order they
    /// arrive, and GetAllData returns that same list to readers. Rows are never sorted,
    /// deduplicated or filtered here, so a row whose delete flag is set is still returned alongside
    /// live ones.
    /// </summary>
    public class GroupJoinTypeTable : CpMasterTable
    {
        //各テーブルデータ
        [SerializeField]
        protected List<GroupJoinTypeData> data_list;

        //コンストラクタ
        public GroupJoinTypeTable()
        {
            // Creating the list up front means AddData and GetAllData never meet a null list on a
            // freshly built table.
            data_list = new List<GroupJoinTypeData>();
        }

        //テーブルクラス識別名を取得
        public virtual string GetMasterTableName()
        {
            return "group_join_type_m";
        }

        //データ全てリストを取得
        public List<GroupJoinTypeData> GetAllData
        {
            get { return data_list; }
        }

        //データ追加(テーブルクラス内部使用禁止)
        public void AddData(GroupJoinTypeData item)
        {
            this.data_list.Add(item);
        }

        //テーブルデータクラス
        [System.Serializable]
        public class GroupJoinTypeData
        {
            [CpSerializeField(0, "0")]
            public int join_type_id_;

            [CpSerializeField(1, "1")]
            public string name_ = string.Empty;

            [CpSerializeField(2, "2")]
            public int action_;

            [CpSerializeField(3, "3")]
            public int delete_flg_;


            //コンストラクタ
            public GroupJoinTypeData()
            {
            }

            ///--------------------------------------------------------
            ///取得用プロパティ
            ///--------------------------------------------------------            
            //［属性definition＜グループ参加タイプテーブルID＞］
            public int JoinTypeId { get { return this.join_type_id_; } }

            //［属性definition＜グループ参加名称＞］
            public string Name { get { return this.name_; } }

            //［属性definition＜アクション＞］ 1:募集通知あり参加 2:募集通知無し参加 3:招待参加
            public int Action { get { return this.action_; } }

            //［属性definition＜削除フラグ＞］
            public int DeleteFlg { get { return this.delete_flg_; } }


        }//class GroupJoinTypeData

    }//class GroupJoinTypeTable
}
