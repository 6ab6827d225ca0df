/*
 * Holds the rows of the ability_command_status_m master table in a Unity-serializable list. Each
 * row ties an ability command id to a description and a set of tuning values. Every tuned value is
 * stored as a min, a max and an int rise group. TP, damage limit break and usage limits are ints,
 * while the time, rate and probability values are doubles. AddData appends rows and GetAllData
 * returns the stored list itself. Nothing here derives a value from a min and max pair or checks
 * that min is not above max.
 */
using System;
using SELLEVIK.Chopin.Core;
using System.Collections.Generic;
 using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class AbilityCommandStatusTable : CpMasterTable
    {
        /// <summary>
        /// Because the class is marked Serializable, Unity serializes these public fields as part
        /// of data_list. The CpSerializeField indices run 0 to 30 in declaration order with no
        /// gaps.
        /// </summary>
        [Serializable]
        public class AbilityCommandStatusData {
            [CpSerializeField(0, "0")]
            public int ability_command_status_id_;
            /// <summary>
            /// Same name as the key field of AbilityCommandTable rows, though nothing in this class
            /// looks that row up.
            /// </summary>
            [CpSerializeField(1, "1")]
            public int ability_command_id_;
            [CpSerializeField(2, "2")]
            public string description_ = string.Empty;
            /// <summary>
            /// This is the first of ten min, max and rise-group triples. The rise group is a plain
            /// int stored beside each pair, and no code in this class uses it.
            /// </summary>
            [CpSerializeField(3, "3")]
            public int use_tp_min_;
            [CpSerializeField(4, "4")]
            public int use_tp_max_;
            [CpSerializeField(5, "5")]
            public int use_tp_rise_group_;
            /// <summary>
            /// Cast and recast times are doubles, unlike the int TP fields above, so fractional
            /// values can be stored.
            /// </summary>
            [CpSerializeField(6, "6")]
            public double cast_time_min_;
            [CpSerializeField(7, "7")]
            public double cast_time_max_;
            [CpSerializeField(8, "8")]
            public int cast_time_rise_group_;
            [CpSerializeField(9, "9")]
            public double recast_time_min_;
            [CpSerializeField(10, "10")]
            public double recast_time_max_;
            [CpSerializeField(11, "11")]
            public int recast_time_rise_group_;
            /// <summary>
            /// Damage limit break is stored as ints, matching TP rather than the double rate fields
            /// around it.
            /// </summary>
            [CpSerializeField(12, "12")]
            public int damage_limitbreak_min_;
            [CpSerializeField(13, "13")]
            public int damage_limitbreak_max_;
            [CpSerializeField(14, "14")]
            public int damage_limitbreak_rise_group_;
            /// <summary>
            /// The ability, element and hate rates and the event probability that follow are all
            /// doubles; this class does not fix their scale.
            /// </summary>
            [CpSerializeField(15, "15")]
            public double ability_rate_min_;
            [CpSerializeField(16, "16")]
            public double ability_rate_max_;
            [CpSerializeField(17, "17")]
            public int ability_rate_rise_group_;
            [CpSerializeField(18, "18")]
            public double element_rate_min_;
            [CpSerializeField(19, "19")]
            public double element_rate_max_;
            [CpSerializeField(20, "20")]
            public int element_rate_rise_group_;
            [CpSerializeField(21, "21")]
            public double hate_rate_min_;
            [CpSerializeField(22, "22")]
            public double hate_rate_max_;
            [CpSerializeField(23, "23")]
            public int hate_rate_rise_group_;
            [CpSerializeField(24, "24")]
            public double event_probability_min_;
            [CpSerializeField(25, "25")]
            public double event_probability_max_;
            [CpSerializeField(26, "26")]
            public int event_probability_rise_group_;
            /// <summary>
            /// Usage limits are ints, and this is the last triple before the delete flag.
            /// </summary>
            [CpSerializeField(27, "27")]
            public int limit_usage_times_min_;
            [CpSerializeField(28, "28")]
            public int limit_usage_times_max_;
            [CpSerializeField(29, "29")]
            public int limit_usage_times_rise_group_;
            /// <summary>
            /// Read only through DeleteFlg. GetAllData does not filter on it, so rows are returned
            /// whatever this holds.
            /// </summary>
            [CpSerializeField(30, "30")]
            public int delete_flg_;
			
		    //public

		    public int AbilityCommandStatusId {
                get { return ability_command_status_id_; }
            }

		    /// <summary>
		    /// These getters give read-only access, yet the fields behind them are public, so any
		    /// code holding a row can still change them directly.
		    /// </summary>
		    public int AbilityCommandId {
                get { return ability_command_id_; }
            }

		    public string Description {
                get { return description_; }
            }

		    public int UseTpMin {
                get { return use_tp_min_; }
            }

		    public int UseTpMax {
                get { return use_tp_max_; }
            }

		    public int UseTpRiseGroup {
                get { return use_tp_rise_group_; }
            }

		    public double CastTimeMin {
                get { return cast_time_min_; }
            }

		    public double CastTimeMax {
                get { return cast_time_max_; }
            }

		    public int CastTimeRiseGroup {
                get { return cast_time_rise_group_; }
            }

		    public double RecastTimeMin {
                get { return recast_time_min_; }
            }

		    public double RecastTimeMax {
                get { return recast_time_max_; }
            }

		    public int RecastTimeRiseGroup {
                get { return recast_time_rise_group_; }
            }

		    public int DamageLimitbreakMin {
                get { return damage_limitbreak_min_; }
            }

		    public int DamageLimitbreakMax {
                get { return damage_limitbreak_max_; }
            }

		    public int DamageLimitbreakRiseGroup {
                get { return damage_limitbreak_rise_group_; }
            }

		    public double AbilityRateMin {
                get { return ability_rate_min_; }
            }

		    public double AbilityRateMax {
                get { return ability_rate_max_; }
            }

		    public int AbilityRateRiseGroup {
                get { return ability_rate_rise_group_; }
            }

		    public double ElementRateMin {
                get { return element_rate_min_; }
            }

		    public double ElementRateMax {
                get { return element_rate_max_; }
            }

		    public int ElementRateRiseGroup {
                get { return element_rate_rise_group_; }
            }

		    public double HateRateMin {
                get { return hate_rate_min_; }
            }

		    public double HateRateMax {
                get { return hate_rate_max_; }
            }

		    public int HateRateRiseGroup {
                get { return hate_rate_rise_group_; }
            }

		    public double EventProbabilityMin {
                get { return event_probability_min_; }
            }

		    public double EventProbabilityMax {
                get { return event_probability_max_; }
            }

		    public int EventProbabilityRiseGroup {
                get { return event_probability_rise_group_; }
            }

		    public int LimitUsageTimesMin {
                get { return limit_usage_times_min_; }
            }

		    public int LimitUsageTimesMax {
                get { return limit_usage_times_max_; }
            }

		    public int LimitUsageTimesRiseGroup {
                get { return limit_usage_times_rise_group_; }
            }

		    public int DeleteFlg {
                get { return delete_flg_; }
            }
        }

        /// <summary>
        /// SerializeField makes Unity's serializer include this protected list, along with the
        /// public fields of each row.
        /// </summary>
        [SerializeField]
        protected List<AbilityCommandStatusData> data_list;
		
		public AbilityCommandStatusTable()
		{
            // Starts empty, so GetAllData returns an empty list rather than null before any
            // AddData call.
            data_list = new List<AbilityCommandStatusData>();
		}

        virtual public string GetMasterTableName() {
            return "ability_command_status_m";
		}
	
		public List<AbilityCommandStatusData> GetAllData
		{
			get
			{
				// Returns the stored list itself, so an Add, Remove or Clear by one caller changes
				// the table for everyone holding it.
				return data_list;
			}
		}
		
		public void AddData(AbilityCommandStatusData item){
			// Appends at the end with no id check, so two rows with the same
			// ability_command_status_id_ both stay.
			data_list.Add(item);
		}
	}
}
