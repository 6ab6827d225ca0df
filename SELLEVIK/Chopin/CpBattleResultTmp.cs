/*
 * Stores the outcome of one battle: a result code, drops, job experience, gil, enemies, faith
 * level-ups, the raid flag and member counts, each read or set through a property. List properties
 * hand out the live lists, so callers fill them in place or through AddDrop, and Init empties them
 * for the next battle.
 */
using UnityEngine;
using System.Collections.Generic;


namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Holds the outcome of one battle for the result screen; Init clears it before reuse.
    /// </summary>
    public class CpBattleResultTmp : MonoBehaviour
    {
        /// <summary>
        /// Positive values are progress or victory; negative values are failure states.
        /// </summary>
        public enum ResultCode
        {
            /// <summary>
            /// INVALID is the starting value of result_ and the value Init restores; it means
            /// neither progress nor failure.
            /// </summary>
            INVALID = 0,
            WIN = 1,
            WAVE = 2,
            END_SUCCESS = 3,
            LOSE = -1,
            ERROR = -2,
            CONNECT_ERROR = -3,
            RETIRE = -4,
            ENTER = -5,
        }

        /// <summary>
        /// SerializeField lets Unity save these private fields with the component and show them in
        /// the Inspector.
        /// </summary>
        [SerializeField]
        private ResultCode result_ = ResultCode.INVALID;

        [SerializeField]
        private List<CpPhotonServerRequest.ItemInfo> drop_list_ = new List<CpPhotonServerRequest.ItemInfo>(4);

        [SerializeField]
        private int job_exp_;
        [SerializeField]
        private int total_job_exp_;

        [SerializeField]
        private long gil_ = 0;

        [SerializeField]
        private List<int> enemy_list_ = new List<int>(3);

        [SerializeField]
        private List<long> enemy_id_list_ = new List<long>(3);

        [SerializeField]
        private List<CpPhotonServerRequest.FaithExp> levelup_faith_list_ = new List<CpPhotonServerRequest.FaithExp>(3);

        [SerializeField]
        private bool is_raid_ = false;

        public ResultCode Result
        {
            get { return result_; }
            set { result_ = value; }
        }

        /// <summary>
        /// Returns the same list that AddDrop appends to, not a copy, so a caller's changes are
        /// stored here directly.
        /// </summary>
        public List<CpPhotonServerRequest.ItemInfo> DropList
        {
            get { return drop_list_; }
        }

        public int JobExp
        {
            get { return job_exp_; }
            set { job_exp_ = value; }
        }

        public int TotalJobExp
        {
            get { return total_job_exp_; }
            set { total_job_exp_ = value; }
        }

        public long Gil
        {
            get { return gil_; }
            set { gil_ = value; }
        }

        public List<int> EnemyList
        {
            get { return enemy_list_; }
        }

        /// <summary>
        /// Kept apart from EnemyList, which holds ints; no code here keeps the two lists the same
        /// length.
        /// </summary>
        public List<long> EnemyIDList
        {
            get { return enemy_id_list_; }
        }

        public List<CpPhotonServerRequest.FaithExp> LevelUpFaithList
        {
            get { return levelup_faith_list_; }
        }

        public bool IsRaid
        {
            get { return is_raid_; }
            set { is_raid_ = value; }
        }
        /// <summary>
        /// Unlike the fields above, these auto-properties are not serialized by Unity; Init sets
        /// them back to zero and false.
        /// </summary>
        public int ClanMemberCount { get; set; }
        public int GroupMemberCount { get; set; }
        public bool IsHappyPower { get; set; }

        public void AddDrop(CpPhotonServerRequest.ItemInfo data)
        {
            drop_list_.Add(data);
        }

        /// <summary>
        /// total_job_exp_ and is_raid_ are not reset here, so they keep their previous values
        /// across Init.
        /// </summary>
        public void Init()
        {
            // The lists are cleared, not replaced, so any reference taken earlier from a property
            // now sees an empty list.
            result_ = ResultCode.INVALID;
            drop_list_.Clear();
            job_exp_ = 0;
            gil_ = 0;
            enemy_list_.Clear();
            enemy_id_list_.Clear();
            levelup_faith_list_.Clear();
            ClanMemberCount = 0;
            GroupMemberCount = 0;
            IsHappyPower = false;
        }
    }
}
