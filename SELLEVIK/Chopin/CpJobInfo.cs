/*
 * Tracks one job's id and accumulated experience, and derives its level, nine stats, abilities and
 * experience progress from master tables looked up by job id. Only the id and experience are
 * serialized. Every other numeric field is a cache that RecalculateAllParameter rebuilds from
 * experience, so the constructor, AddExp, ResetJobExp and ImportFromJSON call it after changing
 * experience. The level is settled first in that rebuild because every stat lookup reads JobLevel.
 * Each stat adds a per-job base value from JobData to a growth value chosen by the job's growth
 * type for that stat, and missing table rows fall back to fixed defaults.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ジョブ情報
    /// </summary>
    public sealed class CpJobInfo : CpSaveData
    {
        // シリアライズ対象
        [Core.CpSerializeField(10, "id")]     private int job_id_ = -1;  // IDはあらゆるプロパティの祖先、まずはコレを保持する変数は一番最初にシリアライズしてね
        /// <summary>
        /// Experience is the only other persisted value; level and stats below are rebuilt from it.
        /// </summary>
        [Core.CpSerializeField(20, "e")]  private int job_exp_ = 0;
        // シリアライズしない
        [NonSerialized] private int job_level_ = 1;
        /// <summary>
        /// Cached stats filled by RecalculateAllParameter; they stay 0 on an instance built as a
        /// dummy, because that constructor path skips the recalculation.
        /// </summary>
        [NonSerialized] private int job_hp_ = 0;
        [NonSerialized] private int job_str_ = 0;
        [NonSerialized] private int job_vit_ = 0;
        [NonSerialized] private int job_int_ = 0;
        [NonSerialized] private int job_agi_ = 0;
        [NonSerialized] private int job_hit_ = 0;
        [NonSerialized] private int job_mnd_ = 0;
        [NonSerialized] private int job_dodge_ = 0;
        [NonSerialized] private int job_cri_ = 0;
        /// <summary>
        /// Marks an instance whose stats were never computed; Clone carries the flag over to the
        /// copy.
        /// </summary>
        [NonSerialized] private bool is_dummy_ = false;

        public CpJobInfo() : base() { }

        public CpJobInfo(int job_id, int job_exp = 0, bool is_dummy = false)
            : base()
        {
            job_id_ = job_id;
            // job_exp_ must be assigned before the level lookup on the next line, because for
            // non-zero experience GetJobLevelByExp reads the field rather than its argument.
            job_exp_ = job_exp;
            job_level_ = GetJobLevelByExp(job_exp);
            is_dummy_ = is_dummy;
            // A dummy still gets its level, but all its stats stay 0.
            if(is_dummy == false) {
                RecalculateAllParameter();
            }
            // Sets the inherited dirty flag, as every method here that changes experience does.
            is_dirty_ = true;
        }

        public int GetSubJobLevel(int main_job_level)
        {
            // Integer division truncates before Floor, so level 7 gives 3 and level 1 gives 0,
            // which is then raised to 1; the value comes from this job's own JobLevel.
            int sub_job_level = (int)Mathf.Floor(JobLevel / 2);
            if(sub_job_level < 1) {
                sub_job_level = 1;
            }
            return sub_job_level;
        }

        /// <summary>
        /// 経験値を追加する。
        /// </summary>
        /// <remarks>
        /// 内部でJobLevelとJobParamを再計算している。
        /// </remarks>
        public bool AddExp(int add_value)
        {
            // The previous level is captured so that the return value can report a level-up.
            int prev_job_level = job_level_;
            // Experience is capped at the total needed for the job's max level; e.g. with a cap of
            // 5000 and 4900 already held, adding 300 stores 5000.
            int max_exp = GetExpByLevel(JobData.MaxLevel);

            if(job_exp_ + add_value > max_exp) {
                job_exp_ = max_exp;
            }
            else {
                job_exp_ += add_value;
            }

            // Rebuilds level and stats from the new total; the level is also clamped to MaxLevel
            // there.
            RecalculateAllParameter();
            is_dirty_ = true;

            // True only when the level rose; gaining several levels in one call still returns a
            // single true.
            return ( job_level_ > prev_job_level ? true : false );
        }

        public void ResetJobExp()
        {
            // Zero experience is mapped straight to level 1 by GetJobLevelByExp.
            job_exp_ = 0;
            RecalculateAllParameter();
            is_dirty_ = true;
        }


        /// <summary>
        /// Returns the JobId of each condition row the table yields for this job between the two
        /// levels, in the table's order; no rows gives an empty array.
        /// </summary>
        public int[] CheckAndGetNewJobs(int before_level, int current_job_level)
        {
            IEnumerable<JobWinningConditionTable.JobWinningConditionData> et = JobWinningConditionTablePeer.GetByBetweenLevel(JobId, before_level, current_job_level);
                            
            List<int> job_win_caondition_job_ids= new List<int>();
            foreach(JobWinningConditionTable.JobWinningConditionData n in et) {
                job_win_caondition_job_ids.Add(n.JobId);
            }

            return job_win_caondition_job_ids.ToArray();
        }

        public void RecalculateAllParameter()
        {
            // Level must be settled first, because every Get...ByLevel call below is fed JobLevel,
            // which reads job_level_.
            job_level_ = GetJobLevelByExp(job_exp_);
            // Keeps the level within the job's configured cap even if the table reports a higher
            // one.
            if(job_level_ > JobData.MaxLevel) {
                job_level_ = JobData.MaxLevel;
            }
            job_hp_    = GetHpByLevel(JobLevel);
            job_str_   = GetStrByLevel(JobLevel);
            job_vit_   = GetVitByLevel(JobLevel);
            job_int_   = GetIntByLevel(JobLevel);
            job_agi_   = GetAgiByLevel(JobLevel);
            job_hit_   = GetHitByLevel(JobLevel);
            job_mnd_   = GetMndByLevel(JobLevel);
            job_dodge_ = GetDodgeByLevel(JobLevel);
            job_cri_   = GetCriByLevel(JobLevel);
        }

        public int JobId {
            get{ return job_id_; }
            set{ job_id_ = value; }
        }

        

        /// <summary>
        /// 現在のジョブの経験値により現在のJobLevelを再計算する。
        /// </summary>
        /// <remarks>
        /// 第一引数に与えられた値は無視し、現在の経験値を元に計算する。
        /// </remarks>
        public int GetJobLevelByExp(int exp)
        {
            // Zero is the only case where the argument is used: it returns level 1 without a table
            // lookup.
            if( exp == 0) {
                return 1;
            }

            // The level curve uses the growth type of parameter type 0; the row GetByExp returns
            // for job_exp_ supplies the level, and no row means level 1.
            int growth_type = GetGrowthType(0);
            JobStatusTypeDetailTable.JobStatusTypeDetailData job_status = JobStatusTypeDetailTablePeer.GetByExp(job_exp_, (EnumDefine.JOB_GROWTH_TYPE)growth_type, EnumDefine.JOB_STATUS_PARAMETER_TYPE.LEVEL);
            if(job_status != null) {
                return job_status.Level;
            }
            else {
                return 1;
            }
        }

        public int JobLevel {
            get{ return job_level_; }                 
        }

        /// <summary>
        /// Returns the GrowthValue of the LEVEL row for this level, which AddExp uses as the total
        /// experience cap; it is 0 when no row exists.
        /// </summary>
        public int GetExpByLevel(int level)
        {            
            int growth_type = GetGrowthType(0);
            JobStatusTypeDetailTable.JobStatusTypeDetailData job_status = JobStatusTypeDetailTablePeer.GetByLevel(level, (EnumDefine.JOB_GROWTH_TYPE)growth_type, EnumDefine.JOB_STATUS_PARAMETER_TYPE.LEVEL);
            if(job_status != null) {
                return job_status.GrowthValue;
            }
            else {
                return 0;
            }
       }

        /// <summary>
        /// Sums the nine cached stats, so it reflects the last recalculation, not a fresh lookup.
        /// </summary>
        public int TotalPow {
            get{ return Hp + Agi + Hit + Str + Vit + Dodge + Int + Mnd + Cri; }
        }

        public int Hp {
            get{ return job_hp_; }
        }
        /// <summary>HPを再計算</summary>
        public int GetHpByLevel(int job_level, bool isMaxCurrentLevel = false)
        {
            // With isMaxCurrentLevel set, a requested level above the current one is lowered to
            // it, e.g. asking for 50 at level 30 reads level 30; lower requests pass through
            // unchanged.
            if(isMaxCurrentLevel == true) {
                if(job_level > JobLevel) {
                    job_level = JobLevel;
                }
            }

            // Parameter types 1 to 9 map to Hp, Str, Int, Vit, Mnd, Agi, Hit, Dodge and Cri,
            // matching the GrowthType properties below; each stat looks up its own growth type.
            int    parameter_type = 1;
            int    growth_type    = GetGrowthType(parameter_type);
            // Base value from the job master plus the table's growth value for that level, e.g.
            // base 100 and growth 35 give 135; a missing growth row adds 1, not 0.
            return JobData.Hp + GetStatusParameter(parameter_type, growth_type, job_level);
        }

        public int Str {
            get { return job_str_; }
        }
        public int GetStrByLevel(int job_level, bool isMaxCurrentLevel = false)
        {
            if(isMaxCurrentLevel == true) {
                if(job_level > JobLevel) {
                    job_level = JobLevel;
                }
            }

            int    parameter_type = 2;
            int    growth_type    = GetGrowthType(parameter_type);
            return JobData.Str + GetStatusParameter(parameter_type, growth_type, job_level);
        }

        public int Vit {
            get { return job_vit_; }
        }
        public int GetVitByLevel(int job_level, bool isMaxCurrentLevel = false)
        {
            if(isMaxCurrentLevel == true) {
                if(job_level > JobLevel) {
                    job_level = JobLevel;
                }
            }

            // Vit is parameter type 4 and Int is 3, so the numbering does not follow the order of
            // these methods.
            int    parameter_type = 4;
            int    growth_type    = GetGrowthType(parameter_type);
            return JobData.Vit + GetStatusParameter(parameter_type, growth_type, job_level);
        }

        public int Agi {
            get { return job_agi_; }
        }
        public int GetAgiByLevel(int job_level, bool isMaxCurrentLevel = false)
        {
            if(isMaxCurrentLevel == true) {
                if(job_level > JobLevel) {
                    job_level = JobLevel;
                }
            }

            int    parameter_type = 6;
            int    growth_type    = GetGrowthType(parameter_type);
            return JobData.Agi + GetStatusParameter(parameter_type, growth_type, job_level);
        }

        public int Int {
            get { return job_int_; }
        }
        public int GetIntByLevel(int job_level, bool isMaxCurrentLevel = false)
        {
            if(isMaxCurrentLevel == true) {
                if(job_level > JobLevel) {
                    job_level = JobLevel;
                }
            }

            int    parameter_type = 3;
            int    growth_type    = GetGrowthType(parameter_type);
            return JobData.Int + GetStatusParameter(parameter_type, growth_type, job_level);
        }

        public int Hit {
            get { return job_hit_; }
        }
        public int GetHitByLevel(int job_level, bool isMaxCurrentLevel = false)
        {
            if(isMaxCurrentLevel == true) {
                if(job_level > JobLevel) {
                    job_level = JobLevel;
                }
            }

            int    parameter_type = 7;
            int    growth_type    = GetGrowthType(parameter_type);
            return JobData.Hit + GetStatusParameter(parameter_type, growth_type, job_level);
        }

        public int Mnd {
            get { return job_mnd_; }
        }
        public int GetMndByLevel(int job_level, bool isMaxCurrentLevel = false)
        {
            if(isMaxCurrentLevel == true) {
                if(job_level > JobLevel) {
                    job_level = JobLevel;
                }
            }

            int    parameter_type = 5;
            int    growth_type    = GetGrowthType(parameter_type);
            return JobData.Mnd + GetStatusParameter(parameter_type, growth_type, job_level);
        }

        public int Dodge {
            get { return job_dodge_; }
        }
        public int GetDodgeByLevel(int job_level, bool isMaxCurrentLevel = false)
        {
            if(isMaxCurrentLevel == true) {
                if(job_level > JobLevel) {
                    job_level = JobLevel;
                }
            }

            int    parameter_type = 8;
            int    growth_type    = GetGrowthType(parameter_type);
            return JobData.Dodge + GetStatusParameter(parameter_type, growth_type, job_level);
        }

        public int Cri {
            get { return job_cri_; }
        }
        public int GetCriByLevel(int job_level, bool isMaxCurrentLevel = false)
        {
            if(isMaxCurrentLevel == true) {
                if(job_level > JobLevel) {
                    job_level = JobLevel;
                }
            }

            int    parameter_type = 9;
            int    growth_type    = GetGrowthType(parameter_type);
            return JobData.Cri + GetStatusParameter(parameter_type, growth_type, job_level);
        }

        // 現在習得している能力
        public CpUserAbility[] Abilities {
            // Abilities unlocked up to the current level, with no action-type filter.
            get { return GetAbilitiesByLevel(JobLevel); }
        }

        // すべての習得能力
        public CpUserAbility[] GetAllAbilities(int ability_action_type_id = -1)
        {
            // Uses the job's max level without clamping, so it lists every ability the job can
            // learn, filtered by action type unless the filter is -1.
            return GetAbilitiesByLevel(JobData.MaxLevel, false, ability_action_type_id);
        }

        // すべての習得能力。指定した値を越えた能力のみ抽出
        public CpUserAbility[] GetAbilitiesByOverLevel(int job_level, int ability_action_type_id = -1)
        {
            List<CpUserAbility> list = new List<CpUserAbility>();

            // A level above the job's max yields an empty array before any table query.
            if(JobData.MaxLevel < job_level) {
                return list.ToArray();
            }

            IEnumerable<JobAbilityTable.JobAbilityData> se = JobAbilityTablePeer.GetByAndOverLevel(job_id_, job_level);
            foreach(JobAbilityTable.JobAbilityData n in se) {
                // Each row is wrapped in a CpUserAbility; rows whose ability data cannot be
                // resolved are dropped, and a filter of -1 keeps every action type.
                CpUserAbility s = new CpUserAbility(n.AbilityStatusId);

                AbilityTable.AbilityData info = s.AbilityData;
                if(info != null) {
                    if(ability_action_type_id == -1 || info.AbilityActionTypeId == ability_action_type_id) {
                        list.Add(s);
                    }
                }
            }

            return list.ToArray();
        }

        // 習得能力
        public CpUserAbility[] GetAbilitiesByLevel(int job_level, bool isMaxCurrentLevel = false, int ability_action_type_id = -1)
        {
            if(isMaxCurrentLevel == true) {
                if(job_level > JobLevel) {
                    job_level = JobLevel;
                }
            }

            List<CpUserAbility> list = new List<CpUserAbility>();
            IEnumerable<JobAbilityTable.JobAbilityData> se = JobAbilityTablePeer.GetByAndLessLevel(job_id_, job_level);

            AbilityTable.AbilityData info;
            CpUserAbility n;
            foreach(JobAbilityTable.JobAbilityData k in se) {
                n    = new CpUserAbility(k.AbilityStatusId);
                info = n.AbilityData;

                // Unresolvable abilities are skipped, so the result can be shorter than the number
                // of table rows.
                if(info != null) {
                    if(ability_action_type_id == -1 || info.AbilityActionTypeId == ability_action_type_id) {
                        list.Add(n);
                    }
                }
            }

            return list.ToArray();
        }


        public bool IsMaxLevel {
            get {
                // Uses <= so that a level somehow above the cap still counts as max.
                if(JobData.MaxLevel <= JobLevel) {
                    return true;
                }
                return false;
            }
        }

        // 能力参照
        private int GetStatusParameter(int parameter_type, int growth_type, int job_level)
        {
            // Growth value from the detail table for this level, growth type and parameter type; 1
            // when no row exists.
            JobStatusTypeDetailTable.JobStatusTypeDetailData se = JobStatusTypeDetailTablePeer.GetByLevel(job_level, (EnumDefine.JOB_GROWTH_TYPE)growth_type, (EnumDefine.JOB_STATUS_PARAMETER_TYPE)parameter_type);
            if(se != null) {
                return se.GrowthValue;
            }
            else {
                return 1;
            }
        }
        // 成長タイプ参照
        private int GetGrowthType(int parameter_type)
        {
            // Job id 0 skips the lookup and uses growth type 1, as does a job with no row for that
            // parameter.
            if(job_id_ == 0) {
                return 1;
            }
            JobStatusTypeTable.JobStatusTypeData sg = JobStatusTypeTablePeer.GetByIdAndType(job_id_, (EnumDefine.JOB_STATUS_PARAMETER_TYPE)parameter_type);
            if(sg != null) {
                return sg.GrowthType;
            }
            else {
                return 1;
            }
        }


        /// <summary>累計の経験値を取得する</summary>
        public int JobExpTotal {
            get {
                return job_exp_;
            }
        }
        /// <summary>現在のレベル到達後に得た経験値を取得する</summary>
        public int JobExp {
            get {
                // Experience earned since reaching the current level: the total minus that level's
                // threshold, e.g. 1200 total with a threshold of 1000 gives 200.
                return job_exp_ - GetStatusParameter(0, GetGrowthType(0), JobLevel);
            }
        }

        public int NextJobLevelExp {
            get {
                // At or above the cap there is no next level, so 0 is returned.
                if(JobLevel >= JobData.MaxLevel) {
                    return 0;
                }
                int next_job_level = JobLevel + 1;
                
                // Width of the current level's band: the next threshold minus the current one,
                // e.g. 1500 - 1000 = 500.
                return GetStatusParameter(0, GetGrowthType(0), next_job_level) - GetStatusParameter(0, GetGrowthType(0), JobLevel);              
            }
        }

        public JobTable.JobData JobData{
            // Looked up in the job table on every access, not cached; the Get...ByLevel methods
            // and MaxLevel checks each repeat this lookup.
            get{ return JobTablePeer.GetByPk(job_id_); }
        }

        /// <summary>
        /// Each of these properties casts the growth type for one parameter type from 1 to 9.
        /// </summary>
        public EnumDefine.JOB_GROWTH_TYPE GrowthTypeHp {
            get { return (EnumDefine.JOB_GROWTH_TYPE)GetGrowthType(1); }
        }
        public EnumDefine.JOB_GROWTH_TYPE GrowthTypeStr {
            get { return (EnumDefine.JOB_GROWTH_TYPE)GetGrowthType(2); }
        }
        public EnumDefine.JOB_GROWTH_TYPE GrowthTypeInt {
            get { return (EnumDefine.JOB_GROWTH_TYPE)GetGrowthType(3); }
        }
        public EnumDefine.JOB_GROWTH_TYPE GrowthTypeVit {
            get { return (EnumDefine.JOB_GROWTH_TYPE)GetGrowthType(4); }
        }
        public EnumDefine.JOB_GROWTH_TYPE GrowthTypeMnd {
            get { return (EnumDefine.JOB_GROWTH_TYPE)GetGrowthType(5); }
        }
        public EnumDefine.JOB_GROWTH_TYPE GrowthTypeAgi {
            get { return (EnumDefine.JOB_GROWTH_TYPE)GetGrowthType(6); }
        }
        public EnumDefine.JOB_GROWTH_TYPE GrowthTypeHit {
            get { return (EnumDefine.JOB_GROWTH_TYPE)GetGrowthType(7); }
        }
        public EnumDefine.JOB_GROWTH_TYPE GrowthTypeDodge {
            get { return (EnumDefine.JOB_GROWTH_TYPE)GetGrowthType(8); }
        }
        public EnumDefine.JOB_GROWTH_TYPE GrowthTypeCri {
            get { return (EnumDefine.JOB_GROWTH_TYPE)GetGrowthType(9); }
        }

        public bool IsDummy {
            get{ return this.is_dummy_; }
        }

        public string ThumbnailPath {
            get {
                return JobData.ThumbPass;
            }
        }


        [Script.CpLuaIgnoreBind]
        public override void ImportFromJSON(Dictionary<string, System.Object> dic)
        {
            // Imports the serialized fields, then rebuilds the non-serialized level and stats,
            // which the JSON does not carry.
            ImportAutoPrimitive(dic);
            RecalculateAllParameter();
        }

        public CpJobInfo Clone()
        {
            // Going through the constructor recomputes level and stats (unless dummy) and marks
            // the copy dirty, instead of copying the caches.
            return new CpJobInfo(this.JobId, this.JobExpTotal, this.is_dummy_);
        }


    } // end of class
} // end of namespace
