/*
 * Holds the rows of the ability_passive_status_m master table in a Unity-serializable list. Each
 * row ties an ability passive id to a description, a calculation method, a set of stat values and
 * an ability command id. Every stat is stored as a min, a max and an int rise group. TP uses ints,
 * while HP and the str, int, vit, mnd, agi, hit, dodge, cri and cmd values use doubles. AddData
 * appends rows and GetAllData returns the stored list itself, unsorted and unfiltered.
 */
using System;
using SELLEVIK.Chopin.Core;
using System.Collections.Generic;
 using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class AbilityPassiveStatusTable : CpMasterTable
    {
        /// <summary>
        /// Because the class is Serializable, Unity serializes these public fields inside
        /// data_list. The CpSerializeField indices run 0 to 38 in declaration order with no gaps.
        /// </summary>
        [Serializable]
        public class AbilityPassiveStatusData {
            [CpSerializeField(0, "0")]
            public int ability_passive_status_id_;
            /// <summary>
            /// Same name as the key of AbilityPassiveTable rows, though nothing here looks that row
            /// up. Several status rows may share one id, since AddData does not check for repeats.
            /// </summary>
            [CpSerializeField(1, "1")]
            public int ability_passive_id_;
            [CpSerializeField(2, "2")]
            public string description_ = string.Empty;
            /// <summary>
            /// Stored as a raw int and not interpreted anywhere in this class, so how the min and
            /// max values below are applied is left to other code.
            /// </summary>
            [CpSerializeField(3, "3")]
            public int calculation_method_;
            /// <summary>
            /// HP is a double, unlike TP below, so a fractional HP bound can be stored.
            /// </summary>
            [CpSerializeField(4, "4")]
            public double hp_min_;
            [CpSerializeField(5, "5")]
            public double hp_max_;
            [CpSerializeField(6, "6")]
            public int hp_rise_group_;
            /// <summary>
            /// This is the only int triple among the stats, so a fractional value needs an explicit
            /// conversion before it can be placed here.
            /// </summary>
            [CpSerializeField(7, "7")]
            public int tp_min_;
            [CpSerializeField(8, "8")]
            public int tp_max_;
            [CpSerializeField(9, "9")]
            public int tp_rise_group_;
            /// <summary>
            /// From str_ through cmd_, all nine triples share one layout of double min, double max
            /// and int rise group. A new stat can keep that shape and take the next unused index.
            /// </summary>
            [CpSerializeField(10, "10")]
            public double str_min_;
            [CpSerializeField(11, "11")]
            public double str_max_;
            [CpSerializeField(12, "12")]
            public int str_rise_group_;
            [CpSerializeField(13, "13")]
            public double int_min_;
            [CpSerializeField(14, "14")]
            public double int_max_;
            [CpSerializeField(15, "15")]
            public int int_rise_group_;
            [CpSerializeField(16, "16")]
            public double vit_min_;
            [CpSerializeField(17, "17")]
            public double vit_max_;
            [CpSerializeField(18, "18")]
            public int vit_rise_group_;
            [CpSerializeField(19, "19")]
            public double mnd_min_;
            [CpSerializeField(20, "20")]
            public double mnd_max_;
            [CpSerializeField(21, "21")]
            public int mnd_rise_group_;
            [CpSerializeField(22, "22")]
            public double agi_min_;
            [CpSerializeField(23, "23")]
            public double agi_max_;
            [CpSerializeField(24, "24")]
            public int agi_rise_group_;
            [CpSerializeField(25, "25")]
            public double hit_min_;
            [CpSerializeField(26, "26")]
            public double hit_max_;
            [CpSerializeField(27, "27")]
            public int hit_rise_group_;
            [CpSerializeField(28, "28")]
            public double dodge_min_;
            [CpSerializeField(29, "29")]
            public double dodge_max_;
            [CpSerializeField(30, "30")]
            public int dodge_rise_group_;
            [CpSerializeField(31, "31")]
            public double cri_min_;
            [CpSerializeField(32, "32")]
            public double cri_max_;
            [CpSerializeField(33, "33")]
            public int cri_rise_group_;
            [CpSerializeField(34, "34")]
            public double cmd_min_;
            [CpSerializeField(35, "35")]
            public double cmd_max_;
            [CpSerializeField(36, "36")]
            public int cmd_rise_group_;
            /// <summary>
            /// An ability command id stored after the stats; nothing here resolves it against
            /// AbilityCommandTable.
            /// </summary>
            [CpSerializeField(37, "37")]
            public int ability_command_id_;
            /// <summary>
            /// Exposed only through DeleteFlg; GetAllData still returns rows whatever this holds.
            /// </summary>
            [CpSerializeField(38, "38")]
            public int delete_flg_;
			
		    //public

		    public int AbilityPassiveStatusId {
                get { return ability_passive_status_id_; }
            }

		    public int AbilityPassiveId {
                get { return ability_passive_id_; }
            }

		    public string Description {
                get { return description_; }
            }

		    public int CalculationMethod {
                get { return calculation_method_; }
            }

		    /// <summary>
		    /// The getters give read-only views, yet the public fields behind them remain writable
		    /// by any code holding a row.
		    /// </summary>
		    public double HpMin {
                get { return hp_min_; }
            }

		    public double HpMax {
                get { return hp_max_; }
            }

		    public int HpRiseGroup {
                get { return hp_rise_group_; }
            }

		    public int TpMin {
                get { return tp_min_; }
            }

		    public int TpMax {
                get { return tp_max_; }
            }

		    public int TpRiseGroup {
                get { return tp_rise_group_; }
            }

		    public double StrMin {
                get { return str_min_; }
            }

		    public double StrMax {
                get { return str_max_; }
            }

		    public int StrRiseGroup {
                get { return str_rise_group_; }
            }

		    public double IntMin {
                get { return int_min_; }
            }

		    public double IntMax {
                get { return int_max_; }
            }

		    public int IntRiseGroup {
                get { return int_rise_group_; }
            }

		    public double VitMin {
                get { return vit_min_; }
            }

		    public double VitMax {
                get { return vit_max_; }
            }

		    public int VitRiseGroup {
                get { return vit_rise_group_; }
            }

		    public double MndMin {
                get { return mnd_min_; }
            }

		    public double MndMax {
                get { return mnd_max_; }
            }

		    public int MndRiseGroup {
                get { return mnd_rise_group_; }
            }

		    public double AgiMin {
                get { return agi_min_; }
            }

		    public double AgiMax {
                get { return agi_max_; }
            }

		    public int AgiRiseGroup {
                get { return agi_rise_group_; }
            }

		    public double HitMin {
                get { return hit_min_; }
            }

		    public double HitMax {
                get { return hit_max_; }
            }

		    public int HitRiseGroup {
                get { return hit_rise_group_; }
            }

		    public double DodgeMin {
                get { return dodge_min_; }
            }

		    public double DodgeMax {
                get { return dodge_max_; }
            }

		    public int DodgeRiseGroup {
                get { return dodge_rise_group_; }
            }

		    public double CriMin {
                get { return cri_min_; }
            }

		    public double CriMax {
                get { return cri_max_; }
            }

		    public int CriRiseGroup {
                get { return cri_rise_group_; }
            }

		    public double CmdMin {
                get { return cmd_min_; }
            }

		    public double CmdMax {
                get { return cmd_max_; }
            }

		    public int CmdRiseGroup {
                get { return cmd_rise_group_; }
            }

		    public int AbilityCommandId {
                get { return ability_command_id_; }
            }

		    public int DeleteFlg {
                get { return delete_flg_; }
            }
        }

        /// <summary>
        /// SerializeField lets Unity's serializer include this protected list and, through it, each
        /// row's public fields.
        /// </summary>
        [SerializeField]
        protected List<AbilityPassiveStatusData> data_list;
		
		public AbilityPassiveStatusTable()
		{
            // Starts empty, so GetAllData returns an empty list rather than null on a freshly
            // built table.
            data_list = new List<AbilityPassiveStatusData>();
		}

        virtual public string GetMasterTableName() {
            return "ability_passive_status_m";
		}
	
		public List<AbilityPassiveStatusData> GetAllData
		{
			get
			{
				// Returns the list itself, not a copy, so a caller's Add, Remove or Sort changes
				// what every other reader sees.
				return data_list;
			}
		}
		
		public void AddData(AbilityPassiveStatusData item){
			// Appends at the end with no null or duplicate check, so passing the same row object
			// twice stores it twice.
			data_list.Add(item);
		}
	}
}
