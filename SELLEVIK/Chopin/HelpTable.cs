///--------------------------------------------------------
/// Chopin マスタテーブル「help_m」クラス
///--------------------------------------------------------

using SELLEVIK.Chopin.Core;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;


namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Keeps the help_m master rows as HelpData objects: title and body text, a parent help id, a
    /// device type, a sort weight, and create and update audit columns. The list starts empty,
    /// AddData appends each row in call order, and GetAllData returns the live list. Nothing here
    /// orders rows by SortWeight, groups them under a parent id, filters by device type or drops
    /// deleted rows; the rows come back exactly as added.
    /// </summary>
    public class HelpTable : CpMasterTable
    {
        //各テーブルデータ
        [SerializeField]
        protected List<HelpData> data_list;

        //コンストラクタ
        public HelpTable()
        {
            data_list = new List<HelpData>();
        }

        //テーブルクラス識別名を取得
        public virtual string GetMasterTableName()
        {
            return "help_m";
        }

        //データ全てリストを取得
        public List<HelpData> GetAllData
        {
            get { return data_list; }
        }

        //データ追加(テーブルクラス内部使用禁止)
        public void AddData(HelpData item)
        {
            // Rows accumulate in arrival order. Nothing here sorts them, so any display order
            // based on SortWeight has to be applied by whoever reads GetAllData.
            this.data_list.Add(item);
        }

        //テーブルデータクラス
        [System.Serializable]
        public class HelpData
        {
            [CpSerializeField(0, "0")]
            public int help_id_;

            [CpSerializeField(1, "1")]
            public string help_title_ = string.Empty;

            [CpSerializeField(2, "2")]
            public string help_detail_ = string.Empty;

            /// <summary>
            /// Stored as a plain int with no check against other rows' help_id_; a value with no
            /// matching row is kept as is.
            /// </summary>
            [CpSerializeField(3, "3")]
            public int parent_help_id_;

            /// <summary>
            /// A raw int that DeviceType returns unchanged; no device matching happens in this
            /// class.
            /// </summary>
            [CpSerializeField(4, "4")]
            public int device_type_;

            [CpSerializeField(5, "5")]
            public int sort_weight_;

            [CpSerializeField(6, "6")]
            public long create_time_;

            /// <summary>
            /// Unlike the string user ids in some other master tables, the creator and updater ids
            /// here are ints.
            /// </summary>
            [CpSerializeField(7, "7")]
            public int create_user_id_;

            [CpSerializeField(8, "8")]
            public long update_time_;

            [CpSerializeField(9, "9")]
            public int update_user_id_;

            [CpSerializeField(10, "10")]
            public int delete_flg_;


            //コンストラクタ
            public HelpData()
            {
            }

            ///--------------------------------------------------------
            ///取得用プロパティ
            ///--------------------------------------------------------            
            //［属性definition＜ヘルプID＞］
            public int HelpId { get { return this.help_id_; } }

            //［属性definition＜ヘルプタイトル＞］
            public string HelpTitle { get { return this.help_title_; } }

            //［属性definition＜ヘルプ内容＞］
            public string HelpDetail { get { return this.help_detail_; } }

            //［属性definition＜ヘルプ親ID＞］ 
            public int ParentHelpId { get { return this.parent_help_id_; } }

            //［属性definition＜デバイス種別＞］ 表示を行うデバイスかを指定
            public int DeviceType { get { return this.device_type_; } }

            //［属性definition＜ソート重み＞］ 数値が大きい方が上に表示
            public int SortWeight { get { return this.sort_weight_; } }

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


        }//class HelpData

    }//class HelpTable
}
