///--------------------------------------------------------
/// Chopin マスタテーブル「guild_mood_type_m」クラス
///--------------------------------------------------------

using SELLEVIK.Chopin.Core;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;


namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Holds guild_mood_type_m master rows in one list, each a small GuildMoodTypeData record of
    /// id, name and delete flag. Rows enter only through AddData, in call order and without
    /// duplicate checks. GetAllData returns that same list object, so callers see later additions.
    /// </summary>
    public class GuildMoodTypeTable : CpMasterTable
    {
        //各テーブルデータ
        [SerializeField]
        protected List<GuildMoodTypeData> data_list;

        //コンストラクタ
        public GuildMoodTypeTable()
        {
            // Starting with an empty list means GetAllData returns an empty list, never null,
            // before any row is added.
            data_list = new List<GuildMoodTypeData>();
        }

        //テーブルクラス識別名を取得
        public virtual string GetMasterTableName()
        {
            return "guild_mood_type_m";
        }

        //データ全てリストを取得
        public List<GuildMoodTypeData> GetAllData
        {
            get { return data_list; }
        }

        //データ追加(テーブルクラス内部使用禁止)
        public void AddData(GuildMoodTypeData item)
        {
            this.data_list.Add(item);
        }

        //テーブルデータクラス
        [System.Serializable]
        public class GuildMoodTypeData
        {
            [CpSerializeField(0, "0")]
            public int mood_type_id_;

            /// <summary>
            /// Defaults to an empty string, so a row whose name was never set yields "" rather than
            /// null.
            /// </summary>
            [CpSerializeField(1, "1")]
            public string name_ = string.Empty;

            /// <summary>
            /// The flag is only stored, and flagged rows are not dropped from GetAllData.
            /// </summary>
            [CpSerializeField(2, "2")]
            public int delete_flg_;


            //コンストラクタ
            public GuildMoodTypeData()
            {
            }

            ///--------------------------------------------------------
            ///取得用プロパティ
            ///--------------------------------------------------------            
            //［属性definition＜ギルド雰囲気タイプテーブルID＞］
            public int MoodTypeId { get { return this.mood_type_id_; } }

            //［属性definition＜名称＞］
            public string Name { get { return this.name_; } }

            //［属性definition＜削除フラグ＞］
            public int DeleteFlg { get { return this.delete_flg_; } }


        }//class GuildMoodTypeData

    }//class GuildMoodTypeTable
}
