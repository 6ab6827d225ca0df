/*
 * Holds static references to the ability, ability-status, job and tribe tables, which callers
 * assign, and finds rows in them by scanning for a matching id. Id lookups return a new empty row
 * when nothing matches, while the level-based queries return null. Highest levels per ability are
 * cached in a dictionary that is dropped whenever the ability status table is replaced. A lazily
 * created single instance loads a Lua script into a sandbox when it is constructed. It then
 * answers ability questions by calling named Lua functions, passing values through one pair of
 * reused arrays, with slot 0 carrying the argument and the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class CpAbilityTableAccessor
	{
		/// <summary>
		/// Length of both the Lua argument buffer and the return buffer.
		/// </summary>
		static readonly int kArgsLimitArrayCount = 16;

		private static CpAbilityTableAccessor instance_ = null;
		private static AbilityStatusTable ability_status_table_ = null;
		/// <summary>
		/// Maps an ability id to its highest status level; it is filled by GetMaxLevel and cleared
		/// when AbilityStatusInfoTable is set.
		/// </summary>
		private static Dictionary<int, int> ability_level_max_cache = null;
		private static AbilityTable ability_table_ = null;
		private static JobTable job_table_ = null;
		private static TribeTable tribe_table_ = null;
		private static TribeSurfaceTable tribe_surface_table_ = null;
		private static TribePresetTable tribe_preset_table_ = null;
		private Script.CpScriptEngine script_engine_ = null;
		private Script.CpLuaSandbox lua_sandbox_ = null;
		private object [] arguments_;
		private object [] returned_;

		public CpAbilityTableAccessor()
		{
			SetupLuaEnvironment();
		}

		/// <summary>
		/// Creates the instance on first access; the constructor runs the Lua setup, which looks up
		/// a CpScriptEngine in the scene.
		/// </summary>
		public static CpAbilityTableAccessor Instance
		{
			get{
				if(instance_ == null) {
					instance_ = new CpAbilityTableAccessor();
				}
				return instance_;
			}
		}

		public static AbilityStatusTable AbilityStatusInfoTable
		{
			get{
				return ability_status_table_;
			}
			set {
				ability_status_table_ = value;
				// Clearing the cache keeps GetMaxLevel from returning levels read from the
				// previous table.
				ability_level_max_cache = null;
			}
		}
		public static AbilityTable AbilityInfoTable
		{
			get{
				return ability_table_;
			}
			set {
				ability_table_ = value;
			}
		}
		public static JobTable JobInfoTable
		{
			get{
				return job_table_;
			}
			set {
				job_table_ = value;
			}
		}
		public static TribeTable TribeInfoTable
		{
			get{
				return tribe_table_;
			}
			set {
				tribe_table_ = value;
			}
		}
		public static TribeSurfaceTable TribeSurfaceInfoTable
		{
			get{
				return tribe_surface_table_;
			}
			set {
				tribe_surface_table_ = value;
			}
		}
		public static TribePresetTable TribePresetInfoTable
		{
			get{
				return tribe_preset_table_;
			}
			set {
				tribe_preset_table_ = value;
			}
		}

		/// <summary>
		/// The first matching row wins, so a duplicate id resolves to the earliest row; on a miss
		/// the caller gets an empty row, not null.
		/// </summary>
		public static AbilityTable.AbilityData GetAbilityInfoAtAbilityId(int ability_id)
		{
			foreach(AbilityTable.AbilityData d in ability_table_.GetAllData) {
				if(ability_id == d.AbilityId) {
					return d;
				}
			}
			return new AbilityTable.AbilityData();
		}
		/// <summary>
		/// Matches on AbilityStatusId, the status row's own id, despite the method name.
		/// </summary>
		public static AbilityStatusTable.AbilityStatusData GetAbilityStatusInfoAtAbilityId(int ability_status_id)
		{
			foreach(AbilityStatusTable.AbilityStatusData d in ability_status_table_.GetAllData) {
				if(ability_status_id == d.AbilityStatusId) {
					return d;
				}
			}
			return new AbilityStatusTable.AbilityStatusData();
		}
		/// <summary>
		/// Picks the highest-level row that does not exceed level. For example, rows at levels 1, 3
		/// and 5 with level 4 give the level-3 row, while level 0 gives null.
		/// </summary>
		public static AbilityStatusTable.AbilityStatusData GetAbilityStatusInfoByLevel(int ability_id, int level)
		{
			var enumerable = AbilityStatusInfoTable.GetAllData.Where(n => (n.AbilityId == ability_id) && (n.Level <= level)).OrderByDescending(n => n.Level);
			if(!enumerable.Any()) {
				return null;
			}
			return enumerable.First();
		}

		/// <summary>
		/// An ability with no rows returns 0, and that 0 is not cached, so each later call scans
		/// the table again.
		/// </summary>
		public static int GetMaxLevel(int ability_id)
		{
			if(ability_level_max_cache == null) {
				ability_level_max_cache = new Dictionary<int, int>();
			}
			if(ability_level_max_cache.ContainsKey(ability_id)) {
				return ability_level_max_cache[ability_id];
			}
			AbilityStatusTable.AbilityStatusData data = GetLevelMaxAbilityStatusInfo(ability_id);
			if(data == null) {
				return 0;
			}
			ability_level_max_cache.Add(ability_id, data.Level);
			return data.Level;
		}

		/// <summary>
		/// Gives the top-level row for the ability whatever level is asked for, or null when the
		/// ability has no rows.
		/// </summary>
		public static AbilityStatusTable.AbilityStatusData GetLevelMaxAbilityStatusInfo(int ability_id)
		{
			var enumerable = AbilityStatusInfoTable.GetAllData.Where(n => n.AbilityId == ability_id).OrderByDescending(n => n.Level);
			if(!enumerable.Any()) {
				return null;
			}
			return enumerable.First();
		}


		// The top level row of the ability that the given status row belongs to.
		public static AbilityStatusTable.AbilityStatusData GetLevelMaxAbilityStatusInfoByStatusID(int ability_status_id)
		{
			// An unknown status id yields the empty row, and the search then runs on that row's
			// default AbilityId.
			return GetLevelMaxAbilityStatusInfo(GetAbilityStatusInfoAtAbilityId(ability_status_id).AbilityId);
		}

		/*------------------------
		他のテーブルと個々に紐付けている場合に利用
         ------------------------*/
		public static AbilityTable.AbilityData GetAbilityInfoAtAbilityStatusId(int ability_status_id)
		{
			// Two steps: the status row gives its ability id, and that id is then looked up in the
			// ability table.
			AbilityStatusTable.AbilityStatusData status_data = GetAbilityStatusInfoAtAbilityId(ability_status_id);
			return GetAbilityInfoAtAbilityId(status_data.AbilityId);
		}

		public static JobTable.JobData GetJobInfoAtJobId(int job_id)
		{
			foreach(JobTable.JobData d in job_table_.GetAllData) {
				if(job_id == d.JobId) {
					return d;
				}
			}
			return new JobTable.JobData();
		}
		public static TribeTable.TribeData GetTribeInfoAtTribeId(int tribe_id)
		{
			foreach(TribeTable.TribeData d in tribe_table_.GetAllData) {
				if(tribe_id == d.TribeId) {
					return d;
				}
			}
			return new TribeTable.TribeData();
		}

		/// <summary>
		/// Writes action_id into slot 0 of the shared arguments and converts slot 0 of the results
		/// to a bool. A missing sandbox or a failed Lua call (the failure is logged) both give
		/// false.
		/// </summary>
		public bool IsBattlePassiveAbility(int action_id)
		{
			if(lua_sandbox_ != null) {
				arguments_[0] = action_id;
				if(!lua_sandbox_.CallLuaFunction("IsBattlePassiveAbility", returned_, arguments_)) {
					GetScriptEngine().LogError(lua_sandbox_.LastErrorMessage);
				} else {
					return System.Convert.ToBoolean(returned_[0]);
				}
			}
			return false;
		}
		public bool IsPassiveAbility(int action_id)
		{
			if(lua_sandbox_ != null) {
				arguments_[0] = action_id;
				if(!lua_sandbox_.CallLuaFunction("IsPassiveAbility", returned_, arguments_)) {
					GetScriptEngine().LogError(lua_sandbox_.LastErrorMessage);
				} else {
					return System.Convert.ToBoolean(returned_[0]);
				}
			}
			return false;
		}
		public bool IsCommandAbility(int action_id)
		{
			if(lua_sandbox_ != null) {
				arguments_[0] = action_id;
				if(!lua_sandbox_.CallLuaFunction("IsCommandAbility", returned_, arguments_)) {
					GetScriptEngine().LogError(lua_sandbox_.LastErrorMessage);
				} else {
					return System.Convert.ToBoolean(returned_[0]);
				}
			}
			return false;
		}

		public System.Collections.Generic.Dictionary<string, object> GetStatusEffectAtPassiveAbility(int ability_status_id)
		{
			if(lua_sandbox_ != null) {
				arguments_[0] = ability_status_id;
				if(!lua_sandbox_.CallLuaFunction("GetStatusEffectAtPassiveAbility", returned_, arguments_)) {
					GetScriptEngine().LogError(lua_sandbox_.LastErrorMessage);
				} else {
					// If the Lua result is not a CpLuaTable, the as cast makes the method return
					// null, just as a failed call does.
					return returned_[0] as Script.CpLuaTable;
				}
			}
			return null;
		}

		public bool IsAbleTwinSword(List<int> list_ability_status_id)
		{
			if(lua_sandbox_ != null) {
				// The list object itself is handed to Lua as the single argument.
				arguments_[0] = list_ability_status_id;
				if(!lua_sandbox_.CallLuaFunction("IsAbleTwinSword", returned_, arguments_)) {
					GetScriptEngine().LogError(lua_sandbox_.LastErrorMessage);
				} else {
					return System.Convert.ToBoolean(returned_[0]);
				}
			}
			return false;
		}

		/// <summary>
		/// These are the same arrays that every Lua call reuses, so each call overwrites what is in
		/// them.
		/// </summary>
		public object[] LuaArguments
		{
			get {
				return arguments_;
			}
		}
		public object[] LuaReturned
		{
			get {
				return returned_;
			}
		}

		/// <summary>
		/// Loads the utility script into a fresh sandbox, then creates the buffers and runs its
		/// setup function. The buffers are created only when the script loads.
		/// </summary>
		private void SetupLuaEnvironment()
		{
			Script.CpScriptEngine script_engine = GetScriptEngine();
			lua_sandbox_ = script_engine.GetNewSandbox();
			if(!lua_sandbox_.DoFile("Ability/ability_util.lua", null)) {
				script_engine.LogError(lua_sandbox_.LastErrorMessage);
			} else {
				arguments_ = new object[kArgsLimitArrayCount];
				returned_ = new object[kArgsLimitArrayCount];
				if(!lua_sandbox_.CallLuaFunction("SetupAbilityUtilityEnvironment", returned_, arguments_)) {
					GetScriptEngine().LogError(lua_sandbox_.LastErrorMessage);
				}
			}
		}

		/// <summary>
		/// Finds the engine in the scene on first use and keeps it for later calls.
		/// </summary>
		private Script.CpScriptEngine GetScriptEngine()
		{
			if(null == script_engine_) {
				script_engine_ = UnityEngine.Object.FindObjectOfType<Script.CpScriptEngine>();
			}
			return script_engine_;
		}
	}
}
