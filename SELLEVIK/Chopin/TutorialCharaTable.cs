/*
 * Stores the tutorial_chara_m master table, one row per tutorial character. Each row gives tribe
 * and gender ids and the surface, hair and eye choices. It lists the id worn in each equipment
 * slot: helmet, armor, gauntlet, boots, right and left weapon, and four sub weapons. It also holds
 * a name, a description and a delete flag. Rows reach the serialized list only through AddData,
 * and GetAllData returns that list itself. Unlike several sibling tables, these rows carry no
 * open, close, creation or update times.
 */
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class TutorialCharaTable : CpMasterTable
    {
        /// <summary>
        /// Marked SerializeField so Unity saves the protected list; its elements are
        /// TutorialCharaData, which is marked Serializable for the same reason.
        /// </summary>
        [SerializeField]
        protected List<TutorialCharaData> data_list;

        public TutorialCharaTable()
        {
            data_list = new List<TutorialCharaData>();
        }

        public virtual string GetMasterTableName()
        {
            return "tutorial_chara_m";
        }

        /// <summary>
        /// Returns the field directly, so any caller holding the list can sort or trim it in place.
        /// </summary>
        public List<TutorialCharaData> GetAllData
        {
            get { return data_list; }
        }

        /// <summary>
        /// Appends without validating ids and without checking for an existing TutorialCharaId.
        /// </summary>
        public void AddData(TutorialCharaData item)
        {
            data_list.Add(item);
        }

        /// <summary>
        /// Column order is fixed by the CpSerializeField indexes 0 to 20, which follow the order
        /// the fields are declared in.
        /// </summary>
        [Serializable]
        public class TutorialCharaData
        {
            [CpSerializeField(0, "0")]
            public int tutorial_chara_id_;
            [CpSerializeField(1, "1")]
            public int tribe_id_;
            [CpSerializeField(2, "2")]
            public int gender_id_;
            [CpSerializeField(3, "3")]
            public int surface_palette_;
            [CpSerializeField(4, "4")]
            public int hair_type_;
            [CpSerializeField(5, "5")]
            public int hair_palette_;
            [CpSerializeField(6, "6")]
            public int eye_type_;
            [CpSerializeField(7, "7")]
            public int eye_palette_;
            /// <summary>
            /// Each equipment slot is a plain int id with no check against any other table; an
            /// unset slot reads as 0.
            /// </summary>
            [CpSerializeField(8, "8")]
            public int helmet_;
            [CpSerializeField(9, "9")]
            public int armor_;
            [CpSerializeField(10, "10")]
            public int gauntlet_;
            [CpSerializeField(11, "11")]
            public int boots_;
            [CpSerializeField(12, "12")]
            public int right_weapon_;
            [CpSerializeField(13, "13")]
            public int left_weapon_;
            /// <summary>
            /// The four sub weapon slots are separate numbered fields rather than a list, so code
            /// that walks them has to name each one.
            /// </summary>
            [CpSerializeField(14, "14")]
            public int sub_weapon1_;
            [CpSerializeField(15, "15")]
            public int sub_weapon2_;
            [CpSerializeField(16, "16")]
            public int sub_weapon3_;
            [CpSerializeField(17, "17")]
            public int sub_weapon4_;
            /// <summary>
            /// Name and description default to String.Empty, so a row with no text set yields empty
            /// strings.
            /// </summary>
            [CpSerializeField(18, "18")]
            public string tutorial_chara_name_ = String.Empty;
            [CpSerializeField(19, "19")]
            public string tutorial_chara_description_ = String.Empty;
            /// <summary>
            /// The delete flag is stored here but nothing in this class reads it.
            /// </summary>
            [CpSerializeField(20, "20")]
            public int delete_flg_;
	        
            /// <summary>
            /// Parameterless, leaving every int at 0 and both strings empty until the fields are
            /// filled.
            /// </summary>
            public TutorialCharaData()
            {
            }


            public int TutorialCharaId
            {
                get { return tutorial_chara_id_; }
            }
            
            public int TribeId
            {
                get { return tribe_id_; }
            }
            
            public int GenderId
            {
                get { return gender_id_; }
            }
            
            public int SurfacePalette
            {
                get { return surface_palette_; }
            }
            
            public int HairType
            {
                get { return hair_type_; }
            }
            
            public int HairPalette
            {
                get { return hair_palette_; }
            }
            
            public int EyeType
            {
                get { return eye_type_; }
            }
            
            public int EyePalette
            {
                get { return eye_palette_; }
            }
            
            public int Helmet
            {
                get { return helmet_; }
            }
            
            public int Armor
            {
                get { return armor_; }
            }
            
            public int Gauntlet
            {
                get { return gauntlet_; }
            }
            
            public int Boots
            {
                get { return boots_; }
            }
            
            public int RightWeapon
            {
                get { return right_weapon_; }
            }
            
            public int LeftWeapon
            {
                get { return left_weapon_; }
            }
            
            public int SubWeapon1
            {
                get { return sub_weapon1_; }
            }
            
            public int SubWeapon2
            {
                get { return sub_weapon2_; }
            }
            
            public int SubWeapon3
            {
                get { return sub_weapon3_; }
            }
            
            public int SubWeapon4
            {
                get { return sub_weapon4_; }
            }
            
            public string TutorialCharaName
            {
                get { return tutorial_chara_name_; }
            }
            
            public string TutorialCharaDescription
            {
                get { return tutorial_chara_description_; }
            }
            
            public int DeleteFlg
            {
                get { return delete_flg_; }
            }
        }
    }
}
