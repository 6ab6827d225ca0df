/*
 * Holds a list of dropped items, each an ItemData with four integer fields. The constructor starts
 * the list empty, and the DropItem setter can replace it with any list, including null.
 */
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin {
    public class CpTempAcquisition {
        [System.Serializable]
        public class ItemData
        {
            public int          type_; // チケットタイプ
            public int          id_;
            public int          rare_;
            public int          num_;
            public ItemData() {
                
            }
        }

        // ドロップアイテム
        [SerializeField]
        private List<ItemData>  drop_item_;

        public List<ItemData>   DropItem {
            get { return drop_item_; }
            set { drop_item_ = value; }
        }

        // アイテム
        public CpTempAcquisition() {
            drop_item_  = new List<ItemData>();
        }
    }
}
