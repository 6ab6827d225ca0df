/*
 * Keeps GachaBoxData rows for the gacha_box_m master table in a list that the constructor creates
 * empty, AddData appends to in call order, and GetAllData returns as the same live instance.
 * GachaBoxData declares no fields, so a row carries no column values and only the number of rows
 * added is recorded.
 */
namespace SELLEVIK.Chopin
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// ガチャBOXテーブル
    /// </summary>
    public class GachaBoxTable : CpMasterTable
    { 
        #region エクスポートクラス
        /// <summary>
        /// ガチャBOXテーブル
        /// </summary>
        [System.SerializableAttribute()]
        public class GachaBoxData
        {
        }
        #endregion

        #region クラス変数
        [SerializeField]
        protected List<GachaBoxData> data_list;
        #endregion

        #region コンストラクタ
        public GachaBoxTable()
        {
            data_list = new List<GachaBoxData>();
        }
        #endregion

        #region listのgetter
        public virtual string GetMasterTableName()
        {
            return "gacha_box_m";
        }

        public List<GachaBoxData> GetAllData
        {
            get { return data_list; }
        }
        #endregion

        #region addメソッド
        public void AddData(GachaBoxData item)
        {
            data_list.Add(item);
        }

        #endregion
    }
}
