// auto-generated file

using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Keeps the asset_category_m rows as a serialized list of AssetCategoryData. It also exposes
    /// the asset category ids through a table-local enum.
    /// </summary>
    public class AssetCategoryTable : CpMasterTable
    {
        /// <summary>
        /// Asset category ids (EnumDefine.ASSET_CATEGORY) under their table names.
        /// </summary>
        public enum AssetCategoryTableBorders
        {
            /// <summary>
            /// Each member takes its value from the matching EnumDefine.ASSET_CATEGORY constant, so
            /// renumbering that enum shifts these values too. Note that ASSET_CATEGORY_EQUIPMENT
            /// maps to EQUIP.
            /// </summary>
            ASSET_CATEGORY_GEM = EnumDefine.ASSET_CATEGORY.GEM,
            ASSET_CATEGORY_EQUIPMENT = EnumDefine.ASSET_CATEGORY.EQUIP,
            ASSET_CATEGORY_GACHA_TICKET = EnumDefine.ASSET_CATEGORY.GACHA_TICKET,
            ASSET_CATEGORY_COMMAND_ABILITY = EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY,
            ASSET_CATEGORY_PASSIVE_ABILITY = EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY,
            ASSET_CATEGORY_FAITH = EnumDefine.ASSET_CATEGORY.FAITH,
            ASSET_CATEGORY_FAITH_LIMITBREAK = EnumDefine.ASSET_CATEGORY.FAITH_LIMITBREAK,
        }

        /// <summary>
        /// One row with twelve fields at CpSerializeField indexes 0 to 11, in declaration order.
        /// Unlike AllSeData, its user id fields are strings and delete_flg_ is an int, so code
        /// handling rows from both tables must not assume one type.
        /// </summary>
        [Serializable]
        public class AssetCategoryData
        {
            [CpSerializeField(0, "0")]
            public int      asset_category_id_ = 0; 
            [CpSerializeField(1, "1")]
            public string   asset_category_name_ = string.Empty;
            /// <summary>
            /// asset_type_ and in_user_box_ are plain ints with no enum mapping here, and nothing
            /// in this class limits their values.
            /// </summary>
            [CpSerializeField(2, "2")]
            public int      asset_type_ = 0; 
            [CpSerializeField(3, "3")]
            public int      in_user_box_ = 0; 
            [CpSerializeField(4, "4")]
            public string   listicon_mini_path_ = string.Empty;
            [CpSerializeField(5, "5")]
            public long     create_time_ = 0; 
            [CpSerializeField(6, "6")]
            public string   create_user_id_ = string.Empty;
            [CpSerializeField(7, "7")]
            public long     update_time_ = 0; 
            [CpSerializeField(8, "8")]
            public string   update_user_id_ = string.Empty;
            /// <summary>
            /// A deletion time and deleting user are kept beside delete_flg_; nothing here keeps
            /// the three consistent.
            /// </summary>
            [CpSerializeField(9, "9")]
            public long     delete_time_ = 0; 
            [CpSerializeField(10, "10")]
            public string   delete_user_id_ = string.Empty;
            [CpSerializeField(11, "11")]
            public int      delete_flg_ = 0; 

            /// <summary>
            /// These read-only properties mirror the public fields one to one.
            /// </summary>
            public int	 AssetCategoryId 
            {
                get {
                    return asset_category_id_;
                }
            }
            public string	 AssetCategoryName 
            {
                get {
                    return asset_category_name_;
                }
            }
            public int	 AssetType 
            {
                get {
                    return asset_type_;
                }
            }
            public int	 InUserBox 
            {
                get {
                    return in_user_box_;
                }
            }
            public string	 ListiconMiniPath 
            {
                get {
                    return listicon_mini_path_;
                }
            }
            public long	 CreateTime 
            {
                get {
                    return create_time_;
                }
            }
            public string	 CreateUserId 
            {
                get {
                    return create_user_id_;
                }
            }
            public long	 UpdateTime 
            {
                get {
                    return update_time_;
                }
            }
            public string	 UpdateUserId 
            {
                get {
                    return update_user_id_;
                }
            }
            public long	 DeleteTime 
            {
                get {
                    return delete_time_;
                }
            }
            public string	 DeleteUserId 
            {
                get {
                    return delete_user_id_;
                }
            }
            public int	 DeleteFlg 
            {
                get {
                    return delete_flg_;
                }
            }
        }

        /// <summary>
        /// SerializeField lets Unity persist this protected list with the asset.
        /// </summary>
        [SerializeField]
        protected List<AssetCategoryTable.AssetCategoryData> data_list;

        /// <summary>
        /// The empty list lets AddData run before any data is deserialized.
        /// </summary>
        public AssetCategoryTable()
        {
            data_list = new List<AssetCategoryTable.AssetCategoryData>();
        }

        /// <summary>
        /// This method is not declared on CpMasterTable, so callers need an AssetCategoryTable
        /// reference to reach it.
        /// </summary>
        public virtual string GetMasterTableName()
        {
            return "asset_category_m";
        }

        /// <summary>
        /// Hands out the live list rather than a copy, so changes made through it alter the table.
        /// </summary>
        public List<AssetCategoryTable.AssetCategoryData> GetAllData
        {
            get {
                return data_list;
            }
        }

        /// <summary>
        /// Appends in call order with no null or duplicate-id check.
        /// </summary>
        public void AddData(AssetCategoryTable.AssetCategoryData item)
        {
            data_list.Add(item);
        }
    }
}
