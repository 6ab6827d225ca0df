/*
 * Keeps GiftRewardData rows for the gift_reward_m master table in a list that the constructor
 * creates empty, AddData extends in call order, and GetAllData returns as the same instance.
 * GiftRewardData declares no fields, so rows hold no column values and the list records only how
 * many were added.
 */
namespace SELLEVIK.Chopin
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// プレゼントの報酬テーブル
    /// </summary>
    public class GiftRewardTable : CpMasterTable
    { 
        #region エクスポートクラス
        /// <summary>
        /// プレゼントの報酬テーブル
        /// </summary>
        [System.SerializableAttribute()]
        public class GiftRewardData
        {
        }
        #endregion

        #region クラス変数
        [SerializeField]
        protected List<GiftRewardData> data_list;
        #endregion

        #region コンストラクタ
        public GiftRewardTable()
        {
            data_list = new List<GiftRewardData>();
        }
        #endregion

        #region listのgetter
        public virtual string GetMasterTableName()
        {
            return "gift_reward_m";
        }

        public List<GiftRewardData> GetAllData
        {
            get { return data_list; }
        }
        #endregion

        #region addメソッド
        public void AddData(GiftRewardData item)
        {
            data_list.Add(item);
        }

        #endregion
    }
}
