///--------------------------------------------------------
/// Chopin マスタテーブル「group_member_authority_m」クラス
///--------------------------------------------------------

using SELLEVIK.Chopin.Core;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;


namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Keeps the group_member_authority_m master rows as GroupMemberAuthorityData entries in one
    /// list, filled through AddData and read through GetAllData. Each row pairs an authority id and
    /// name with an authority level, plus create, update and delete audit columns. The list is the
    /// only state: it starts empty in the constructor and grows in call order. GetAllData returns
    /// the live list rather than a copy, so a caller that edits it changes what every later caller
    /// sees.
    /// </summary>
    public class GroupMemberAuthorityTable : CpMasterTable
    {
        //各テーブルデータ
        [SerializeField]
        protected List<GroupMemberAuthorityData> data_list;

        //コンストラクタ
        public GroupMemberAuthorityTable()
        {
            data_list = new List<GroupMemberAuthorityData>();
        }

        //テーブルクラス識別名を取得
        public virtual string GetMasterTableName()
        {
            return "group_member_authority_m";
        }

        //データ全てリストを取得
        public List<GroupMemberAuthorityData> GetAllData
        {
            get { return data_list; }
        }

        //データ追加(テーブルクラス内部使用禁止)
        public void AddData(GroupMemberAuthorityData item)
        {
            // Appends without checking for an existing row with the same GroupMemberAuthorityId,
            // so loading the same data twice leaves duplicates, and anything searching by id will
            // meet both copies.
            this.data_list.Add(item);
        }

        //テーブルデータクラス
        [System.Serializable]
        public class GroupMemberAuthorityData
        {
            /// <summary>
            /// Each CpSerializeField pairs a column index with the same index written as a string;
            /// here they run from 0 to 9 in declaration order.
            /// </summary>
            [CpSerializeField(0, "0")]
            public int group_member_authority_id_;

            [CpSerializeField(1, "1")]
            public string name_ = string.Empty;

            [CpSerializeField(2, "2")]
            public int authority_level_;

            /// <summary>
            /// Audit times are held as long values and passed through unchanged, and this class
            /// does no time conversion.
            /// </summary>
            [CpSerializeField(3, "3")]
            public long create_time_;

            [CpSerializeField(4, "4")]
            public string create_user_id_ = string.Empty;

            [CpSerializeField(5, "5")]
            public long update_time_;

            [CpSerializeField(6, "6")]
            public string update_user_id_ = string.Empty;

            [CpSerializeField(7, "7")]
            public long delete_time_;

            [CpSerializeField(8, "8")]
            public string delete_user_id_ = string.Empty;

            /// <summary>
            /// The delete flag is only stored, like every other column; rows flagged invalid stay
            /// in the list and GetAllData still returns them.
            /// </summary>
            [CpSerializeField(9, "9")]
            public int delete_flg_;


            //コンストラクタ
            public GroupMemberAuthorityData()
            {
            }


            ///--------------------------------------------------------
            ///取得用プロパティ
            ///--------------------------------------------------------            
            //［属性definition＜グループ権限タイプテーブルID＞］ -1:チュートリアル用
            public int GroupMemberAuthorityId { get { return this.group_member_authority_id_; } }

            //［属性definition＜権限名称＞］-
            public string Name { get { return this.name_; } }

            //［属性definition＜権限レベル＞］ 0:一般的な規約を超える行為者 1:一般的な規約を超える行為の取り締まり者 2:サーバーを作って盛り上げた人 9:運営
            public int AuthorityLevel { get { return this.authority_level_; } }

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


        }//class GroupMemberAuthorityData

    }//class GroupMemberAuthorityTable
}
