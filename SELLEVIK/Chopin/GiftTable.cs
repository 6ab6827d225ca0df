/*
 * Keeps GiftData rows for the gift_m master table in a list that the constructor creates empty,
 * AddData appends to in call order, and GetAllData returns without copying. GiftData has no
 * fields, so each row holds no values and only the row count carries information.
 */
namespace SELLEVIK.Chopin
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// プレゼントテーブル
    /// </summary>
    public class GiftTable : CpMasterTable
    { 
        #region エクスポートクラス
        /// <summary>
        /// プレゼントテーブル
        /// </summary>
        [System.SerializableAttribute()]
        public class GiftData
        {
        }
        #endregion

        #region クラス変数
        [SerializeField]
        protected List<GiftData> data_list;
        #endregion

        #region コンストラクタ
        public GiftTable()
        {
            data_list = new List<GiftData>();
        }
        #endregion

        #region listのgetter
        public virtual string GetMasterTableName()
        {
            return "gift_m";
        }

        public List<GiftData> GetAllData
        {
            get { return data_list; }
        }
        #endregion

        #region addメソッド
        public void AddData(GiftData item)
        {
            data_list.Add(item);
        }

        #endregion
    }
}
