/*
 * Tracks one job's state: its id, total experience, the level derived from that experience,
 * per-level stats, an availability flag and an ability container. Writing JobExpTotal.Value drives
 * everything else. The subscription installed by the default constructor recomputes JobLevel, the
 * experience inside the current level, the experience still needed for the next level, and all
 * nine stats with their sum. SetInfo, SetExp, ImportFromJSON and Clone all go through that
 * property, so the parameterless constructor must run before any of them. Each stat is found by
 * first looking up the job's growth type for that parameter, then reading the growth value for
 * that type at the current level.
 */
using System.Collections.Generic;
using UniRx;
using System;
using UnityEngine;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	public sealed class JobInfo : CpSaveData
	{
		public const int kInvalidJobId   = 0;  // 職業無し
		public const int kInitialJobLevel = 1;
		public const int kInitialJobExp = 0;


		public JobInfo()
		{
			this.AssetCategory = EnumDefine.ASSET_CATEGORY.INVALID;
			this.JobId     = kInvalidJobId;
			this.JobData   = new JobTable.JobData();
			// Starting at -1 instead of 0 matters because UniRx ReactiveProperty only notifies on
			// a changed value. Any later real total, including 0, therefore counts as a change and
			// triggers the recomputation.
			this.JobExpTotal = new ReactiveProperty<int>{ Value = -1 };
			this.JobExp      = kInitialJobExp;
			this.NextJobLevelExp = 0;
			this.JobLevel    = new ReactiveProperty<int>();
			// Must be set before the Subscribe call below. UniRx pushes the current value to a new
			// subscriber at once, and that first run already reads JobMaxLevel through
			// GetJobLevelByExp and IsMaxLevel.
			this.JobMaxLevel = (int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.JOB_LEVEL_MAX);
			// Order inside the handler matters: the level is derived first, and the remaining
			// values and the stats all depend on it. Example, assuming the table gives 100 total
			// for level 3 and 250 for level 4: a total of 180 gives level 3, JobExp 80 and
			// NextJobLevelExp 150.
			this.JobExpTotal.Subscribe( exp => {
				this.JobLevel.Value = this.GetJobLevelByExp( exp );
				// Cumulative experience at which the current level begins, so JobExp is the
				// progress made inside that level.
				int cur_exp = ExperienceTablePeer.CalcExpByLevel( EnumDefine.EXPERIENCE_TYPE.JOB_LEVEL, this.JobLevel.Value );
				this.JobExp = exp - cur_exp;
				// At or above the maximum level there is no next threshold, so the remaining
				// amount is reported as 0.
				this.NextJobLevelExp = (!this.IsMaxLevel)? ( ExperienceTablePeer.CalcExpByLevel( EnumDefine.EXPERIENCE_TYPE.JOB_LEVEL, this.JobLevel.Value + 1 ) - cur_exp ) : 0;
				this.CalculateAllParameter();
			} );
			this.IsAvailable = false;
			// Placeholder container for an invalid job; the parameterized constructor and
			// ImportFromJSON replace it once a real id is known.
			this.AbilityContainer = new JobAbilityContainer(kInvalidJobId);
		}

		/// <summary>
		/// Chaining to this() installs the experience subscription before SetInfo writes the total,
		/// so the derived fields are filled in on construction.
		/// </summary>
		public JobInfo( int job_id, int job_exp, bool is_available )
				: this()
		{
			this.AssetCategory = EnumDefine.ASSET_CATEGORY.JOB;
			this.SetInfo( job_id, job_exp, is_available );
			// Built after SetInfo so that it uses the id SetInfo stored, replacing the placeholder
			// made by this().
			this.AbilityContainer = new JobAbilityContainer(this.JobId);
		}

		//-------------------------------------------------
		// プロパティ
		//-------------------------------------------------

		/// <summary>
		/// YgbData.MaterialTable の category 値
		/// </summary>
		public EnumDefine.ASSET_CATEGORY AssetCategory { get; set; }
		/// <summary>
		/// データベース上の職業ID
		/// </summary>
		public int JobId { get; private set; }
		/// <summary>
		/// 職業Lv（計算値）
		/// </summary>
		public ReactiveProperty<int> JobLevel { get; private set; }
		/// <summary>
		/// 職業最大レベル
		/// </summary>
		public int JobMaxLevel { get; private set; }
		/// <summary>
		/// HP
		/// </summary>
		public int Hp { get; private set; }
		/// <summary>
		/// 攻撃力
		/// </summary>
		public int Str { get; private set; }
		/// <summary>
		/// 防御力
		/// </summary>
		public int Vit { get; private set; }
		/// <summary>
		/// 素早さ
		/// </summary>
		public int Agi { get; private set; }
		/// <summary>
		/// 知力
		/// </summary>
		public int Int { get; private set; }
		/// <summary>
		/// 命中率 
		/// </summary>
		public int Hit { get; private set; }
		/// <summary>
		/// 精神
		/// </summary>
		public int Mnd { get; private set; }
		/// <summary>
		/// クリティカル発生必要値
		/// </summary>
		public int Cri { get; private set; }
		/// <summary>
		/// 回避率
		/// </summary>
		public int Dodge { get; private set; }
		/// <summary>
		/// HP＋攻撃力＋防御力＋素早さ＋知力＋命中率＋精神＋クリティカル発生必要値＋回避率
		/// </summary>
		public int TotalPow { get; private set; }
		/// <summary>
		/// 累計獲得職業経験値
		/// </summary>
		public ReactiveProperty<int> JobExpTotal { get; private set; }
		/// <summary>
		/// 現在の所持職業経験値
		/// </summary>
		public int JobExp { get; private set; }
		/// <summary>
		/// 職業次のレベルアップまで必要な経験値
		/// </summary>
		public int NextJobLevelExp { get; private set; }
		/// <summary>
		/// 最大到達職業レベル
		/// </summary>
		public bool IsMaxLevel
		{
			// Uses <=, so a level above the configured maximum still counts as maxed.
			get{ return (this.JobMaxLevel <= this.JobLevel.Value); }
		}
		/// <summary>
		///  取得済みフラグ
		/// </summary>
		public bool IsAvailable { get; private set; }
		/// <summary>
		/// 参照用データ
		/// </summary>
		public JobTable.JobData JobData{ get; private set; }
		/// <summary>
		/// HPの成長値種別
		/// </summary>
		public EnumDefine.JOB_GROWTH_TYPE GrowthTypeHp{ get{ return GetGrowthType ( EnumDefine.JOB_STATUS_PARAMETER_TYPE.HP );} }
		/// <summary>
		/// 攻撃力の成長値種別
		/// </summary>
		public EnumDefine.JOB_GROWTH_TYPE GrowthTypeStr{ get{ return GetGrowthType ( EnumDefine.JOB_STATUS_PARAMETER_TYPE.STR );} }
		/// <summary>
		/// 知力の成長値種別
		/// </summary>
		public EnumDefine.JOB_GROWTH_TYPE GrowthTypeInt{ get{ return GetGrowthType ( EnumDefine.JOB_STATUS_PARAMETER_TYPE.INT );} }
		/// <summary>
		/// 防御力の成長値種別
		/// </summary>
		public EnumDefine.JOB_GROWTH_TYPE GrowthTypeVit{ get{ return GetGrowthType ( EnumDefine.JOB_STATUS_PARAMETER_TYPE.VIT );} }
		/// <summary>
		/// 精神の成長値種別
		/// </summary>
		public EnumDefine.JOB_GROWTH_TYPE GrowthTypeMnd{ get{ return GetGrowthType ( EnumDefine.JOB_STATUS_PARAMETER_TYPE.MND );} }
		/// <summary>
		/// 素早さの成長値種別
		/// </summary>
		public EnumDefine.JOB_GROWTH_TYPE GrowthTypeAgi{ get{ return GetGrowthType ( EnumDefine.JOB_STATUS_PARAMETER_TYPE.AGI );} }
		/// <summary>
		/// 命中の成長値種別
		/// </summary>
		public EnumDefine.JOB_GROWTH_TYPE GrowthTypeHit{ get{ return GetGrowthType ( EnumDefine.JOB_STATUS_PARAMETER_TYPE.HIT );} }
		/// <summary>
		/// 回避の成長値種別
		/// </summary>
		public EnumDefine.JOB_GROWTH_TYPE GrowthTypeDodge{ get{ return GetGrowthType ( EnumDefine.JOB_STATUS_PARAMETER_TYPE.DODGE );} }
		/// <summary>
		/// クリティカルの成長値種別
		/// </summary>
		public EnumDefine.JOB_GROWTH_TYPE GrowthTypeCri{ get{ return GetGrowthType ( EnumDefine.JOB_STATUS_PARAMETER_TYPE.CRI );} }
		/// <summary>
		/// この職業で取得可能なアビリティ情報
		/// </summary>
		public JobAbilityContainer AbilityContainer { get; private set; }

		/// <summary>
		/// 有効データかどうかの判定
		/// </summary>
		public bool IsValid()
		{
			// Only positive ids are valid; zero and negative ids both fail.
			return this.JobId > kInvalidJobId;
		}
		/// <summary>
		/// 情報更新
		/// </summary>
		/// <param name="job_id">データベース上の職業ID</param>
		/// <param name="job_exp">累計獲得経験値</param>
		/// <param name="is_available">取得済みフラグ</param>
		private void SetInfo( int job_id, int job_exp, bool is_available )
		{
			// JobData is reloaded from the table only when the id changes; experience and
			// availability are written on every call.
			if ( job_id != this.JobId ) 
			{
				this.JobId = job_id;
				this.JobData = JobTablePeer.GetByPrimaryKey( this.JobId );
			}
			// The subscription fires only if this total differs from the stored one, so writing
			// the same value recomputes nothing.
			this.JobExpTotal.Value = job_exp;
			this.IsAvailable = is_available;
		}
		/// <summary>
		/// PlayerAssetのjsonデータ内の職業情報が格納されている部分をパースする
		/// </summary>
		[CpLuaIgnoreBind]
		override public void ImportFromJSON(Dictionary<string, object> json_dic)
		{
			// A missing "jid" or "exp" key leaves the value at 0, which yields an invalid job at
			// level 1. Values that Convert.ToInt32 cannot handle throw.
			object json_object;
			int job_id      = kInvalidJobId;
			int job_exp   = 0;

			if(json_dic.TryGetValue("jid", out json_object))
			{
				job_id = System.Convert.ToInt32(json_object);
			}
			if(json_dic.TryGetValue("exp", out json_object))
			{
				job_exp = System.Convert.ToInt32(json_object);
			}

			// If the id did not change, the existing container and its abilities are kept;
			// otherwise a fresh container for the new id is made before abilities are imported
			// into it.
			int pre_job_id = this.JobId;
			this.SetInfo( job_id , job_exp, true );
			if ( pre_job_id != this.JobId ) this.AbilityContainer = new JobAbilityContainer(this.JobId);

			// 職業アビリティ
			if(json_dic.TryGetValue("job_ability", out json_object))
			{
				// A null "job_ability" entry leaves the container as it is. A non-null entry must
				// be a dictionary, or the cast throws.
				if (json_object == null) return;
				this.AbilityContainer.ImportFromJSON((Dictionary<string, object>)json_object);
			}
		}
		/// <summary>
		/// 職業のサブLvを取得する
		/// </summary>
		/// <returns>The sub job level.</returns>
		public int GetSubJobLevel()
		{
			// The division is already an integer division. Level 7 gives 3, and levels 1 to 3 give
			// 0 or 1, which the next line raises to 1.
			int sub_job_level = (int)Mathf.Floor( this.JobLevel.Value / 2);
			if (sub_job_level < 1) sub_job_level = 1;
			return sub_job_level;
		}
		/// <summary>
		/// 取得済み情報
		/// </summary>
		public void SetAvailable( bool is_available )
		{
			this.IsAvailable = is_available;
		}
		/// <summary>
		/// 職業経験値設定
		/// </summary>
		/// <returns>true:レベルが上がった</returns> 
		public bool SetExp( int set_value )
		{
			// The total is capped at the experience needed for the maximum level. The result is
			// true only when the level rose; a lower or unchanged total returns false.
			int pre_level = this.JobLevel.Value;
			int max_exp = this.GetExpByLevel( this.JobMaxLevel );
			this.JobExpTotal.Value = ( set_value> max_exp )? max_exp : set_value;
			if( pre_level < this.JobLevel.Value ) return true;
			return false;
		}
		/// <summary>
		/// 各ステータスの計算
		/// </summary>
		private void CalculateAllParameter()
		{
			// HP
			this.Hp          = this.GetHpByLevel(this.JobLevel.Value);
			// 攻撃力
			this.Str         = this.GetStrByLevel(this.JobLevel.Value);
			// 防御力
			this.Vit         = this.GetVitByLevel(this.JobLevel.Value);
			// 知力
			this.Int         = this.GetIntByLevel(this.JobLevel.Value);
			// 素早さ
			this.Agi         = this.GetAgiByLevel(this.JobLevel.Value);
			// 命中
			this.Hit         = this.GetHitByLevel(this.JobLevel.Value);
			// 精神
			this.Mnd         = this.GetMndByLevel(this.JobLevel.Value);
			// 回避
			this.Dodge       = this.GetDodgeByLevel(this.JobLevel.Value);
			// クリティカル
			this.Cri         = this.GetCriByLevel(this.JobLevel.Value);
			// 戦闘力
			this.TotalPow    = this.Hp + this.Agi + this.Hit + this.Str + this.Vit + this.Dodge + this.Int + this.Mnd + this.Cri;
		}
		/// <summary>
		/// 累計職業経験値から現在の職業レベルを返す
		/// </summary> 
		public int GetJobLevelByExp(int exp)
		{
			//ゼロの時は検索しない
			if( exp == 0) return 1; 
			// The level lookup is passed JobMaxLevel along with the total, and any result below 1
			// is raised to level 1.
			int job_level = ExperienceTablePeer.CalcLevelByExp( EnumDefine.EXPERIENCE_TYPE.JOB_LEVEL, exp , this.JobMaxLevel );
			if (job_level<1) return 1;
			return job_level;
		}
		/// <summary>
		/// レベルから必要経験値量を返す
		/// </summary> 
		public int GetExpByLevel(int level)
		{
			// Level 1 starts at 0 experience without a table lookup, and negative lookup results
			// are treated as 0.
			int need_exp = 0;
			//レベル1の時は検索しない
			if (level == 1) return 0; 
			need_exp = ExperienceTablePeer.CalcExpByLevel( EnumDefine.EXPERIENCE_TYPE.JOB_LEVEL, level );
			if (need_exp < 0) need_exp = 0;
			return	need_exp;
		}
		/// <summary>
		/// 職業のレベルから数値を返す
		/// </summary> 
		public int GetHpByLevel(int job_level)
		{
			// Each per-stat getter below differs only in the parameter type it passes to
			// GetStatusParameter.
			return GetStatusParameter ( EnumDefine.JOB_STATUS_PARAMETER_TYPE.HP , job_level );
		}
		/// <summary>
		/// 職業のレベルから数値を返す
		/// </summary> 
		public int GetStrByLevel(int job_level)
		{
			return GetStatusParameter ( EnumDefine.JOB_STATUS_PARAMETER_TYPE.STR , job_level );
		}
		/// <summary>
		/// 職業のレベルから数値を返す
		/// </summary> 
		public int GetVitByLevel(int job_level)
		{
			return GetStatusParameter ( EnumDefine.JOB_STATUS_PARAMETER_TYPE.VIT , job_level );
		}
		/// <summary>
		/// 職業のレベルから数値を返す
		/// </summary> 
		public int GetAgiByLevel(int job_level)
		{
			return GetStatusParameter ( EnumDefine.JOB_STATUS_PARAMETER_TYPE.AGI , job_level );
		}
		/// <summary>
		/// 職業のレベルから数値を返す
		/// </summary> 
		public int GetIntByLevel(int job_level)
		{
			return GetStatusParameter ( EnumDefine.JOB_STATUS_PARAMETER_TYPE.INT , job_level );
		}
		/// <summary>
		/// 職業のレベルから数値を返す
		/// </summary> 
		public int GetHitByLevel(int job_level)
		{
			return GetStatusParameter ( EnumDefine.JOB_STATUS_PARAMETER_TYPE.HIT , job_level );
		}
		/// <summary>
		/// 職業のレベルから数値を返す
		/// </summary> 
		public int GetMndByLevel(int job_level)
		{
			return GetStatusParameter ( EnumDefine.JOB_STATUS_PARAMETER_TYPE.MND , job_level );
		}
		/// <summary>
		/// 職業のレベルから数値を返す
		/// </summary> 
		public int GetDodgeByLevel(int job_level)
		{
			return GetStatusParameter ( EnumDefine.JOB_STATUS_PARAMETER_TYPE.DODGE , job_level );
		}
		/// <summary>
		/// 職業のレベルから数値を返す
		/// </summary> 
		public int GetCriByLevel(int job_level)
		{
			return GetStatusParameter( EnumDefine.JOB_STATUS_PARAMETER_TYPE.CRI , job_level );
		}
		/// <summary>
		/// 指定職業レベルの指定値を数値を返す
		/// </summary>
		private int GetStatusParameter ( EnumDefine.JOB_STATUS_PARAMETER_TYPE parameter_type , int job_level )
		{
			// The growth type depends on both the job and the parameter, so two jobs at the same
			// level can get different stat values.
			EnumDefine.JOB_GROWTH_TYPE growth_type = GetGrowthType( parameter_type );
			JobStatusTypeDetailTable.JobStatusTypeDetailData data 
					= JobStatusTypeDetailTablePeer.GetByLevel( job_level , growth_type , parameter_type );
			// Values below 1 are raised to 1. Every stat is therefore at least 1, and TotalPow is
			// at least 9.
			if( data.GrowthValue < 1 ) return 1;
			return data.GrowthValue;
		}
		/// <summary>
		/// 指定職業のの指定値を成長タイプを返す
		/// </summary>
		private EnumDefine.JOB_GROWTH_TYPE GetGrowthType ( EnumDefine.JOB_STATUS_PARAMETER_TYPE parameter_type )
		{
			// Without a valid job, growth type 0 is returned without any table lookup.
			return (EnumDefine.JOB_GROWTH_TYPE)((JobId != kInvalidJobId)? JobStatusTypeTablePeer.GetByIdAndType( this.JobId , parameter_type ).GrowthType : 0);
		}

		/// <summary>
		/// 強化可能なコマンドアビリティのリストを返す
		/// ※強化可能 = 習得 & 必要職業LVを満たしている
		/// </summary>
		public List<JobAbilityInfo> GetAvailableCommandList()
		{
			// Keeps only command abilities whose required job level is at or below the current
			// level. FindAll returns a new list, so the container's own list is not changed.
			return this.AbilityContainer.GetJobAbilityList(EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY).FindAll(
				delegate(JobAbilityInfo info) { return info.JobAbilityData.JobLevel <= this.JobLevel.Value; }
			);
		}

		/// <summary>
		/// 強化可能なコマンドアビリティの数を返す
		/// ※強化可能 = 習得 & 必要職業LVを満たしている
		/// </summary>
		public int AvailableCommandCount()
		{
			// Rebuilds and filters the whole list on every call.
			return this.GetAvailableCommandList().Count;
		}

		/// <summary>
		/// Rebuilds the copy through the parameterized constructor, which recomputes level and
		/// stats from the total. AssetCategory therefore becomes JOB even when the source still has
		/// INVALID.
		/// </summary>
		public JobInfo Clone()
		{
			JobInfo result = new JobInfo(this.JobId,this.JobExpTotal.Value,this.IsAvailable);
			// Replaces the container the constructor built with a clone of the source's container,
			// so the abilities carry over.
			result.AbilityContainer = this.AbilityContainer.Clone();
			return result;
		}
	}
}
