/*
 * Holds the rows of the initial_equipment_m master table as a list of InitialEquipmentData
 * records. Each record has 17 columns in public fields tagged by CpSerializeFieldAttribute indices
 * 0 through 16, read through get-only properties. Besides an ID and a condition code, a row names
 * equipment for fixed slots: armor, gauntlet, right and left weapon, and four sub weapons. The
 * constructor creates the empty list, AddData appends rows in call order, and GetAllData returns
 * that same list.
 */
namespace SELLEVIK.Chopin
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// 初期装備テーブル
    /// </summary>
    public class InitialEquipmentTable : CpMasterTable
    { 
        #region エクスポートクラス
        /// <summary>
        /// 初期装備テーブル
        /// </summary>
        [System.SerializableAttribute()]
        public class InitialEquipmentData
        {
            /// <summary>初期装備ID</summary>
            [Core.CpSerializeFieldAttribute(0, "0")]
            public int initial_equipment_id_;

            /// <summary>初期装備ID</summary>
            public int InitialEquipmentId
            {
                // There is no uniqueness check on this ID, so duplicates that are added are both
                // kept.
                get { return this.initial_equipment_id_; }
            }

            /// <summary>条件</summary>
            [Core.CpSerializeFieldAttribute(1, "1")]
            public int conditions_;

            /// <summary>条件</summary>
            public int Conditions
            {
                // The condition is an int code with no enum here, and this class never evaluates
                // it; which row applies is decided by the code that reads Conditions.
                get { return this.conditions_; }
            }

            /// <summary>装備（鎧）</summary>
            [Core.CpSerializeFieldAttribute(2, "2")]
            public int armor_;

            /// <summary>装備（鎧）</summary>
            public int Armor
            {
                // Each equipment slot holds a bare int equipment ID. An unfilled slot reads 0, and
                // this class does not check that the ID exists.
                get { return this.armor_; }
            }

            /// <summary>装備（グローブ）</summary>
            [Core.CpSerializeFieldAttribute(3, "3")]
            public int gauntlet_;

            /// <summary>装備（グローブ）</summary>
            public int Gauntlet
            {
                get { return this.gauntlet_; }
            }

            /// <summary>右手装備品ID</summary>
            [Core.CpSerializeFieldAttribute(4, "4")]
            public int right_weapon_;

            /// <summary>右手装備品ID</summary>
            public int RightWeapon
            {
                // The right and left hands are separate columns, so the same equipment ID can
                // appear in both; nothing here forbids it.
                get { return this.right_weapon_; }
            }

            /// <summary>左手装備品ID</summary>
            [Core.CpSerializeFieldAttribute(5, "5")]
            public int left_weapon_;

            /// <summary>左手装備品ID</summary>
            public int LeftWeapon
            {
                get { return this.left_weapon_; }
            }

            /// <summary>補助装備1</summary>
            [Core.CpSerializeFieldAttribute(6, "6")]
            public int sub_weapon1_;

            /// <summary>補助装備1</summary>
            public int SubWeapon1
            {
                // Sub weapons use four fixed numbered slots rather than a list, so a row can name
                // at most four; a fifth would need another field and serialize index.
                get { return this.sub_weapon1_; }
            }

            /// <summary>補助装備2</summary>
            [Core.CpSerializeFieldAttribute(7, "7")]
            public int sub_weapon2_;

            /// <summary>補助装備2</summary>
            public int SubWeapon2
            {
                get { return this.sub_weapon2_; }
            }

            /// <summary>補助装備3</summary>
            [Core.CpSerializeFieldAttribute(8, "8")]
            public int sub_weapon3_;

            /// <summary>補助装備3</summary>
            public int SubWeapon3
            {
                get { return this.sub_weapon3_; }
            }

            /// <summary>補助装備4</summary>
            [Core.CpSerializeFieldAttribute(9, "9")]
            public int sub_weapon4_;

            /// <summary>補助装備4</summary>
            public int SubWeapon4
            {
                get { return this.sub_weapon4_; }
            }

            /// <summary>作成日時</summary>
            [Core.CpSerializeFieldAttribute(10, "10")]
            public long create_time_;

            /// <summary>作成日時</summary>
            public long CreateTime
            {
                get { return this.create_time_; }
            }

            /// <summary>作成ユーザーID</summary>
            [Core.CpSerializeFieldAttribute(11, "11")]
            public int create_user_id_;

            /// <summary>作成ユーザーID</summary>
            public int CreateUserId
            {
                // User IDs are int in this row, while other row classes such as MissionData store
                // them as strings; an unfilled one reads 0 rather than string.Empty.
                get { return this.create_user_id_; }
            }

            /// <summary>更新日時</summary>
            [Core.CpSerializeFieldAttribute(12, "12")]
            public long update_time_;

            /// <summary>更新日時</summary>
            public long UpdateTime
            {
                get { return this.update_time_; }
            }

            /// <summary>更新ユーザーID</summary>
            [Core.CpSerializeFieldAttribute(13, "13")]
            public int update_user_id_;

            /// <summary>更新ユーザーID</summary>
            public int UpdateUserId
            {
                get { return this.update_user_id_; }
            }

            /// <summary>削除日時</summary>
            [Core.CpSerializeFieldAttribute(14, "14")]
            public long delete_time_;

            /// <summary>削除日時</summary>
            public long DeleteTime
            {
                get { return this.delete_time_; }
            }

            /// <summary>削除ユーザーID</summary>
            [Core.CpSerializeFieldAttribute(15, "15")]
            public int delete_user_id_;

            /// <summary>削除ユーザーID</summary>
            public int DeleteUserId
            {
                get { return this.delete_user_id_; }
            }

            /// <summary>削除フラグ</summary>
            [Core.CpSerializeFieldAttribute(16, "16")]
            public int delete_flg_;

            /// <summary>削除フラグ</summary>
            public int DeleteFlg
            {
                // AddData and GetAllData ignore this flag, so deleted rows are stored and
                // returned; filtering is left to callers.
                get { return this.delete_flg_; }
            }
        }
        #endregion

        #region クラス変数
        /// <summary>
        /// Marked for Unity serialization though protected; subclasses can change it without
        /// AddData.
        /// </summary>
        [SerializeField]
        protected List<InitialEquipmentData> data_list;
        #endregion

        #region コンストラクタ
        public InitialEquipmentTable()
        {
            // Created here so AddData and GetAllData work on a new table with no null check; the
            // count starts at 0.
            data_list = new List<InitialEquipmentData>();
        }
        #endregion

        #region listのgetter
        public virtual string GetMasterTableName()
        {
            // Returns a fixed name; it is virtual, so a subclass may override it.
            return "initial_equipment_m";
        }

        public List<InitialEquipmentData> GetAllData
        {
            // Returns the live list rather than a copy, so edits through it change the table.
            get { return data_list; }
        }
        #endregion

        #region addメソッド
        public void AddData(InitialEquipmentData item)
        {
            // Appends with no null, duplicate or flag check; rows keep call order.
            data_list.Add(item);
        }

        #endregion
    }
}
