/*
 * Holds the tribe_surface_m master table. Each row binds a surface id and a palette id to two
 * colours, a main and a sub, each split into separate red, green and blue ints. It also names the
 * tribe, gender and surface it targets, and holds open and close times, stamps and a delete flag.
 * AddData appends rows and GetAllData returns the stored list unchanged.
 */
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class TribeSurfaceTable : CpMasterTable
    {
        /// <summary>
        /// Serialized by Unity through SerializeField, and filled with an empty list in the
        /// constructor so AddData can run on a new table.
        /// </summary>
        [SerializeField]
        protected List<TribeSurfaceData> data_list;

        public TribeSurfaceTable()
        {
            data_list = new List<TribeSurfaceData>();
        }

        public virtual string GetMasterTableName()
        {
            return "tribe_surface_m";
        }

        /// <summary>
        /// No filtering by delete flag or by open and close time happens here; every added row is
        /// returned.
        /// </summary>
        public List<TribeSurfaceData> GetAllData
        {
            get { return data_list; }
        }

        /// <summary>
        /// Keeps insertion order and allows repeats of the same surface and palette pair.
        /// </summary>
        public void AddData(TribeSurfaceData item)
        {
            data_list.Add(item);
        }

        [Serializable]
        public class TribeSurfaceData
        {
            /// <summary>
            /// The indexes run from 0 to 17 in declaration order; the second argument of each
            /// attribute is the same number written as a string.
            /// </summary>
            [CpSerializeField(0, "0")]
            public int surface_id_;
            [CpSerializeField(1, "1")]
            public int palette_id_;
            /// <summary>
            /// Each colour channel is a separate int with no clamping or range check, so a row can
            /// hold values outside whatever range the caller expects.
            /// </summary>
            [CpSerializeField(2, "2")]
            public int main_r_;
            [CpSerializeField(3, "3")]
            public int main_g_;
            [CpSerializeField(4, "4")]
            public int main_b_;
            [CpSerializeField(5, "5")]
            public int sub_r_;
            [CpSerializeField(6, "6")]
            public int sub_g_;
            [CpSerializeField(7, "7")]
            public int sub_b_;
            /// <summary>
            /// The tribe, gender and surface targets are plain ids; this class does no lookup to
            /// confirm they exist.
            /// </summary>
            [CpSerializeField(8, "8")]
            public int target_tribe_;
            [CpSerializeField(9, "9")]
            public int gender_;
            [CpSerializeField(10, "10")]
            public int target_surf_;
            [CpSerializeField(11, "11")]
            public long open_time_;
            [CpSerializeField(12, "12")]
            public long close_time_;
            [CpSerializeField(13, "13")]
            public long create_time_;
            /// <summary>
            /// The string defaults keep the user id columns non-null for rows that are never
            /// filled.
            /// </summary>
            [CpSerializeField(14, "14")]
            public string create_user_id_ = String.Empty;
            [CpSerializeField(15, "15")]
            public long update_time_;
            [CpSerializeField(16, "16")]
            public string update_user_id_ = String.Empty;
            [CpSerializeField(17, "17")]
            public int delete_flg_;
	        
            /// <summary>
            /// Empty constructor: every int starts at 0, so an unfilled row's colour channels all
            /// read as 0.
            /// </summary>
            public TribeSurfaceData()
            {
            }


            public int SurfaceId
            {
                get { return surface_id_; }
            }
            
            public int PaletteId
            {
                get { return palette_id_; }
            }
            
            public int MainR
            {
                get { return main_r_; }
            }
            
            public int MainG
            {
                get { return main_g_; }
            }
            
            public int MainB
            {
                get { return main_b_; }
            }
            
            public int SubR
            {
                get { return sub_r_; }
            }
            
            public int SubG
            {
                get { return sub_g_; }
            }
            
            public int SubB
            {
                get { return sub_b_; }
            }
            
            public int TargetTribe
            {
                get { return target_tribe_; }
            }
            
            public int Gender
            {
                get { return gender_; }
            }
            
            public int TargetSurf
            {
                get { return target_surf_; }
            }
            
            public long OpenTime
            {
                get { return open_time_; }
            }
            
            public long CloseTime
            {
                get { return close_time_; }
            }
            
            public long CreateTime
            {
                get { return create_time_; }
            }
            
            public string CreateUserId
            {
                get { return create_user_id_; }
            }
            
            public long UpdateTime
            {
                get { return update_time_; }
            }
            
            public string UpdateUserId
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
