/*
 * Holds the rows of a master table named text_ja_jp_m, each pairing an integer id with a string.
 * Rows are appended through AddData and read back as one list through GetAllData.
 */
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class TextJaJpTable : CpMasterTable
    {
        [SerializeField]
        protected List<TextJaJpData> data_list;

        public TextJaJpTable()
        {
            // Created in the constructor so AddData works on a fresh table before any row exists.
            data_list = new List<TextJaJpData>();
        }

        public virtual string GetMasterTableName()
        {
            return "text_ja_jp_m";
        }

        public List<TextJaJpData> GetAllData
        {
            get { return data_list; }
        }

        public void AddData(TextJaJpData item)
        {
            data_list.Add(item);
        }

        [Serializable]
        public class TextJaJpData
        {
            [CpSerializeField(0, "0")]
            public int text_id_;
            [CpSerializeField(1, "1")]
            public string text_ = String.Empty;
	        
            public TextJaJpData()
            {
            }


            public int TextId
            {
                get { return text_id_; }
            }
            
            public string Text
            {
                get { return text_; }
            }
            
        }
    }
}
