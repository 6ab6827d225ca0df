///--------------------------------------------------------
/// Chopin マスタテーブル「item_exchange_material_m」クラス
///--------------------------------------------------------

using SELLEVIK.Chopin.Core;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;


namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Stores item_exchange_material_m master rows as ItemExchangeMaterialData objects, each with
    /// an id, name, description, element id, rarity id, icon path and delete flag. The constructor
    /// creates the empty list, AddData appends rows in call order, and GetAllData returns the live
    /// list, so later additions are visible to earlier callers. Element and rarity are kept as ids
    /// only; the table does not resolve them against any other table.
    /// </summary>
    public class ItemExchangeMaterialTable : CpMasterTable
    {
        //各テーブルデータ
        [SerializeField]
        protected List<ItemExchangeMaterialData> data_list;

        //コンストラクタ
        public ItemExchangeMaterialTable()
        {
            data_list = new List<ItemExchangeMaterialData>();
        }

        //テーブルクラス識別名を取得
        public virtual string GetMasterTableName()
        {
            return "item_exchange_material_m";
        }

        //データ全てリストを取得
        public List<ItemExchangeMaterialData> GetAllData
        {
            get { return data_list; }
        }

        //データ追加(テーブルクラス内部使用禁止)
        public void AddData(ItemExchangeMaterialData item)
        {
            // There is no null or duplicate check before the append.
            this.data_list.Add(item);
        }

        //テーブルデータクラス
        [System.Serializable]
        public class ItemExchangeMaterialData
        {
            [CpSerializeField(0, "0")]
            public int item_exchange_material_id_;

            [CpSerializeField(1, "1")]
            public string name_ = string.Empty;

            [CpSerializeField(2, "2")]
            public string description_ = string.Empty;

            /// <summary>
            /// Element and rarity are plain int ids, stored as columns 3 and 4 and returned without
            /// any check.
            /// </summary>
            [CpSerializeField(3, "3")]
            public int element_id_;

            [CpSerializeField(4, "4")]
            public int rarity_id_;

            /// <summary>
            /// Starts as an empty string, so a row with no icon path gives "" instead of null.
            /// </summary>
            [CpSerializeField(5, "5")]
            public string thumb_path_ = string.Empty;

            [CpSerializeField(6, "6")]
            public int delete_flg_;


            //コンストラクタ
            public ItemExchangeMaterialData()
            {
            }

            ///--------------------------------------------------------
            ///取得用プロパティ
            ///--------------------------------------------------------            
            //［属性definition＜交換素材ID＞］
            public int ItemExchangeMaterialId { get { return this.item_exchange_material_id_; } }

            //［属性definition＜名称＞］
            public string Name { get { return this.name_; } }
            /// <summary>
            /// A second getter over the same name_ field as Name, so both always return the same
            /// string, and changing name_ changes both.
            /// </summary>
            public string ExchangeMaterialName { get { return this.name_; } }

            //［属性definition＜説明＞］
            public string Description { get { return this.description_; } }

            //［属性definition＜エレメントタイプID＞］ 
            public int ElementId { get { return this.element_id_; } }

            //［属性definition＜レアリティタイプID＞］
            public int RarityId { get { return this.rarity_id_; } }

            //［属性definition＜アイコン画像パス＞］
            public string ThumbPath { get { return this.thumb_path_; } }

            //［属性definition＜削除フラグ＞］
            public int DeleteFlg { get { return this.delete_flg_; } }


        }//class ItemExchangeMaterialData

    }//class ItemExchangeMaterialTable
}
