/*
 * Keeps the rows of the tips_m master table in a Unity-serialized list. Each row carries an id, a
 * start and end rank, a title, a description and an image path, creation and update stamps, and a
 * delete flag. Rows enter only through AddData, which appends in call order, and GetAllData hands
 * out that same list.
 */
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class TipsTable : CpMasterTable
    {
        /// <summary>
        /// SerializeField makes Unity store this protected list with the table object; the
        /// constructor fills it with an empty list first.
        /// </summary>
        [SerializeField]
        protected List<TipsData> data_list;

        public TipsTable()
        {
            data_list = new List<TipsData>();
        }

        public virtual string GetMasterTableName()
        {
            return "tips_m";
        }

        /// <summary>
        /// Returns the stored list itself, not a copy, so sorting or removing through it changes
        /// the table.
        /// </summary>
        public List<TipsData> GetAllData
        {
            get { return data_list; }
        }

        /// <summary>
        /// Appends without checking TipsId, so two rows with one id both stay, in the order they
        /// were added.
        /// </summary>
        public void AddData(TipsData item)
        {
            data_list.Add(item);
        }

        [Serializable]
        public class TipsData
        {
            /// <summary>
            /// The CpSerializeField indexes run from 0 to 10 in declaration order, matching the
            /// order of the public fields below.
            /// </summary>
            [CpSerializeField(0, "0")]
            public int tips_id_;
            /// <summary>
            /// The rank bounds are stored as given; nothing here checks that the start is not above
            /// the end.
            /// </summary>
            [CpSerializeField(1, "1")]
            public int display_start_rank_;
            [CpSerializeField(2, "2")]
            public int display_end_rank_;
            [CpSerializeField(3, "3")]
            public string tips_title_ = String.Empty;
            [CpSerializeField(4, "4")]
            public string tips_description_ = String.Empty;
            [CpSerializeField(5, "5")]
            public string tips_img_path_ = String.Empty;
            [CpSerializeField(6, "6")]
            public long create_time_;
            [CpSerializeField(7, "7")]
            public int create_user_id_;
            [CpSerializeField(8, "8")]
            public long update_time_;
            [CpSerializeField(9, "9")]
            public int update_user_id_;
            [CpSerializeField(10, "10")]
            public int delete_flg_;
	        
            public TipsData()
            {
            }


            public int TipsId
            {
                get { return tips_id_; }
            }
            
            public int DisplayStartRank
            {
                get { return display_start_rank_; }
            }
            
            public int DisplayEndRank
            {
                get { return display_end_rank_; }
            }
            
            public string TipsTitle
            {
                get { return tips_title_; }
            }
            
            public string TipsDescription
            {
                get { return tips_description_; }
            }
            
            public string TipsImgPath
            {
                get { return tips_img_path_; }
            }
            
            public long CreateTime
            {
                get { return create_time_; }
            }
            
            public int CreateUserId
            {
                get { return create_user_id_; }
            }
            
            public long UpdateTime
            {
                get { return update_time_; }
            }
            
            public int UpdateUserId
            {
                get { return update_user_id_; }
            }
            
            public int DeleteFlg
            {
                get { return delete_flg_; }
            }
        }
    }
}
