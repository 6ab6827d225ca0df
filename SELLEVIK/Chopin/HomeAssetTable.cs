///--------------------------------------------------------
/// Chopin マスタテーブル「home_asset_m」クラス
///--------------------------------------------------------

using SELLEVIK.Chopin.Core;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;


namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Holds home_asset_m master rows as HomeAssetData objects. Each names an asset and its path,
    /// together with a local position, a Y rotation, an open time, a close time and a delete flag.
    /// The table only stores data: AddData appends in call order and GetAllData returns the live
    /// list. Nothing here compares the current time with the open and close window or turns the
    /// coordinates into a transform.
    /// </summary>
    public class HomeAssetTable : CpMasterTable
    {
        //各テーブルデータ
        [SerializeField]
        protected List<HomeAssetData> data_list;

        //コンストラクタ
        public HomeAssetTable()
        {
            data_list = new List<HomeAssetData>();
        }

        //テーブルクラス識別名を取得
        public virtual string GetMasterTableName()
        {
            return "home_asset_m";
        }

        //データ全てリストを取得
        public List<HomeAssetData> GetAllData
        {
            get { return data_list; }
        }

        //データ追加(テーブルクラス内部使用禁止)
        public void AddData(HomeAssetData item)
        {
            // Appends with no duplicate check.
            this.data_list.Add(item);
        }

        //テーブルデータクラス
        [System.Serializable]
        public class HomeAssetData
        {
            [CpSerializeField(0, "0")]
            public int home_asset_id_;

            [CpSerializeField(1, "1")]
            public string asset_name_ = string.Empty;

            [CpSerializeField(2, "2")]
            public string asset_path_ = string.Empty;

            /// <summary>
            /// The position is kept as three separate floats in columns 3 to 5 rather than as a
            /// Vector3; each starts at 0 until a value is written.
            /// </summary>
            [CpSerializeField(3, "3")]
            public float pos_x_;

            [CpSerializeField(4, "4")]
            public float pos_y_;

            [CpSerializeField(5, "5")]
            public float pos_z_;

            /// <summary>
            /// Only the rotation around Y is stored; the other two axes have no column.
            /// </summary>
            [CpSerializeField(6, "6")]
            public float rot_y_;

            /// <summary>
            /// Open and close times are long values returned unchanged. A row whose close time is
            /// before its open time is not rejected.
            /// </summary>
            [CpSerializeField(7, "7")]
            public long open_time_;

            [CpSerializeField(8, "8")]
            public long close_time_;

            /// <summary>
            /// Rows flagged invalid stay in the list that GetAllData returns.
            /// </summary>
            [CpSerializeField(9, "9")]
            public int delete_flg_;


            //コンストラクタ
            public HomeAssetData()
            {
            }

            ///--------------------------------------------------------
            ///取得用プロパティ
            ///--------------------------------------------------------            
            //［属性definition＜ホームアセットID＞］
            public int HomeAssetId { get { return this.home_asset_id_; } }

            //［属性definition＜アセット名称＞］
            public string AssetName { get { return this.asset_name_; } }

            //［属性definition＜アセットパス＞］
            public string AssetPath { get { return this.asset_path_; } }

            //［属性definition＜位置X(ローカル)＞］
            public float PosX { get { return this.pos_x_; } }

            //［属性definition＜位置Y(ローカル)＞］
            public float PosY { get { return this.pos_y_; } }

            //［属性definition＜位置Z(ローカル)＞］
            public float PosZ { get { return this.pos_z_; } }

            //［属性definition＜回転Y(ローカル)＞］
            public float RotY { get { return this.rot_y_; } }

            //［属性definition＜表示開始日時＞］ 
            public long OpenTime { get { return this.open_time_; } }

            //［属性definition＜非表示日時＞］ 
            public long CloseTime { get { return this.close_time_; } }

            //［属性definition＜削除フラグ＞］1:データ無効
            public int DeleteFlg { get { return this.delete_flg_; } }


        }//class HomeAssetData

    }//class HomeAssetTable
}
