/*
 * Holds a character's battle abilities in the order they were added, and answers lookups by
 * ability ID or by slot index. Each BattleLuaAbility pairs an ability table row with its Lua
 * action object, and tracks its use count, maximum, recast rate and level. It calls single
 * registered callbacks when the use count or TP cost changes. AddAbility returns a zero-based list
 * position, whereas GetAbilityIndex reports a one-based one. A failed ID lookup in GetAbility
 * returns a fresh empty entry rather than null.
 */
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin.Script;
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// アビリティ実行系を統一して取得できるクラス
    /// </summary>
    public class CpBattleLuaAbilityContainer
    {
        /// <summary>
        /// The callbacks are single delegates set by the SetXCallBack methods, and each call
        /// replaces the previous callback.
        /// </summary>
        [System.Serializable]
        public class BattleLuaAbility
        {
            /// <summary>
            /// 残り使用回数
            /// </summary>
            public int used_ = -1;
            /// <summary>
            /// 最大使用回数
            /// </summary>
            public int max_ = -1;
            /// <summary>
            /// 現在の技データ
            /// </summary>
            public AbilityTable.AbilityData data_ = null;
            /// <summary>
            /// 技のスクリプト実行クラス
            /// </summary>
            public CpBattleActionLuaObject lua_function_ = null;
            /// <summary>
            /// 使用回数が変更した時のイベント
            /// </summary>
            private System.Action<int, int, int> OnUseCountChanged;
            /// <summary>
            /// 使用TPが変更した時のイベント
            /// </summary>
            private System.Action<int, double> OnUseTpChanged;
            /// <summary>
            /// 技再使用時間帯
            /// 通常は0
            /// </summary>
            public float recast_rate_ = 0;

            /// <summary>
            /// 技のスロットの位置を取得
            /// </summary>
            /// <returns></returns>
            /// 技を持っていない場合はエラーが帰る(-1)
            public int GetIndex()
            {
                if (lua_function_ != null)
                {
                    // The slot index comes from the Lua action object. Without one, -1 is
                    // returned.
                    return lua_function_.SlotIndex;
                }

                return -1;
            }
            /// <summary>
            /// 使用TPを取得
            /// </summary>
            /// <returns></returns>
            public double GetUseTp()
            {
                if(lua_function_ != null)
                {
                    return lua_function_.UseTp;
                }

                return 0;
            }

            /// <summary>
            /// 詠唱時間を取得
            /// </summary>
            /// <returns></returns>
            public double GetCastTime()
            {
                if (lua_function_ != null)
                {
                    return lua_function_.CastTime;
                }

                return 0;
            }

            /// <summary>
            /// 使用回数が変更された時の通知コールバック
            /// </summary>
            /// <param name="callback"></param>
            public void SetUseCountChangedCallBack(System.Action<int, int, int> callback)
            {
                // Plain assignment, so any earlier callback is replaced rather than added to.
                OnUseCountChanged = callback;            
            }

            /// <summary>
            /// 技使用に必要なTPが変更された時の通知イベント
            /// </summary>
            /// <param name="callback"></param>
            public void SetUseTpChangedCallBack(System.Action<int, double> callback)
            {
                OnUseTpChanged = callback;
            }

            private int GetAbilityID()
            {
                if (lua_function_ != null)
                {
                    return lua_function_.AbilityID;
                }

                return 0;
            }

            public AbilityTable.AbilityData GetData()
            {
                // A missing row gives a new empty AbilityData. It is not stored in data_.
                return (data_ == null) ? new AbilityTable.AbilityData() : data_;
            }

            /// <summary>
            /// 技の使用回数を更新する
            /// </summary>
            /// <param name="use"></param>
            /// <param name="max"></param>
            public void UpdateUseCount(int use, int max)
            {
                // The callback receives the slot index (-1 without a Lua object), not the ability
                // ID.
                used_ = use;
                max_ = max;

                // 登録されている場合は、イベントを実行する
                if(OnUseCountChanged != null)
                {
                    OnUseCountChanged(GetIndex(), used_, max_);
                }
            }

            /// <summary>
            /// 技の使用TPを変更を行う
            /// </summary>
            /// <param name="use_tp"></param>
            public void UpdateUseTp(double use_tp)
            {
                // Needs a Lua action object, because UseTp is written to it directly. The callback
                // then gets the ability ID (0 without an object) and the TP read back.
                lua_function_.UseTp = use_tp;
                // 登録されている場合は、イベントを実行する
                if (OnUseTpChanged != null)
                {
                    OnUseTpChanged(GetAbilityID(), GetUseTp());
                }
            }

            /// <summary>
            /// 技の再発動時間の更新
            /// </summary>
            /// <param name="rate"></param>
            public void UpdateReCastRate(float rate)
            {
                // Negative rates are clamped to 0. For example, -0.2 becomes 0, so IsRecasting is
                // false.
                recast_rate_ = System.Math.Max(rate, 0);
            }

            public CpBattleActionLuaObject GetAbilityFunction()
            {
                return lua_function_;
            }

            /// <summary>
            /// 技のレベル
            /// </summary>
            public int level_ = 1;

            public bool IsRecasting()
            {
                return recast_rate_ > 0.0f;
            }

            public float GetRecastPer()
            {
                return recast_rate_;
            }

            /// <summary>
            /// 使用回数を一つ進める
            /// </summary>
            public void Use()
            {
                // Adds one to used_, keeps max_, and fires the count callback through
                // UpdateUseCount.
                UpdateUseCount(used_ + 1, max_);
            }

            /// <summary>
            /// The status row of the ability at its level (an empty row when there is none).
            /// </summary>
            public AbilityStatusTable.AbilityStatusData GetStatus()
            {
                // Looks up by the row's ability ID and the current level. A missing ability row or
                // status row gives an empty status row instead of null.
                return CpAbilityTableAccessor.GetAbilityStatusInfoByLevel(GetData().AbilityId, level_) ?? new AbilityStatusTable.AbilityStatusData();
            }
        }

        /// <summary>
        /// 削除予約されたステータスIDリスト
        /// </summary>
        public List<int> ReserveRemoveStatusIDList { get; } = new List<int>();



        /// <summary>
        /// コンテナー
        /// </summary>
        private System.Collections.Generic.List<BattleLuaAbility> container_ = new
            System.Collections.Generic.List<BattleLuaAbility>();

        /// <summary>
        /// luaの実行クラス
        /// </summary>
        private CpScriptEngine lua_manager_ = null;

        public CpBattleLuaAbilityContainer()
        {

        }

        public void InitAbilityThread(CpBattleLuaSystem system)
        {
            if(system != null)
            {
                lua_manager_ = system.LuaManager;
            }
        }

        /// <summary>
        /// 技を追加する
        /// </summary>
        /// <param name="ability_data"></param>
        /// <returns></returns>
        public int AddAbility(BattleLuaAbility ability_data)
        {
            // A null entry is not added, and 0 is returned.
            if(ability_data == null)
            {
                return 0;
            }

          // The index is the entry's zero-based position at the time it was added.
          int index =  container_.Count;
          container_.Add(ability_data);
          return index;
        }

        /// <summary>
        /// 技のデータを取得する
        /// </summary>
        /// <param name="abilityid"></param>
        /// <returns></returns>
        public BattleLuaAbility GetAbility(int abilityid)
        {
            foreach(var data in container_)
            {
                if(data == null)
                {
                    continue;
                }

                // The first entry with a matching ID wins. Each non-null entry must have data_
                // set, because data_ is read without a null check.
                if(data.data_.AbilityId == abilityid)
                {
                    return data;
                }
            }

            // An unknown ID gives a new empty entry that is not added to the container.
            return new BattleLuaAbility();
        }

        /// <summary>
        /// 技のデータをスロット位置から取得
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public BattleLuaAbility GetAbilityByIndex(int index)
        {
            // Matches on the Lua object's slot index and returns null when nothing matches.
            // Entries without a Lua object report -1, so a search for -1 finds the first such
            // entry.
            return container_.Find((x) => {return x.GetIndex() == index; } );
        }

        /// <summary>
        /// 技のIDリストを取得
        /// </summary>
        /// <returns></returns>
        public int[] GetAbilityIDList()
        {
            List<int> work_list = new List<int>();

            foreach(var ability in container_)
            {
                // IDs come out in container order, and each entry needs a data_ row.
                work_list.Add(ability.data_.AbilityId);
            }

            return work_list.ToArray();
        }

        /// <summary>
        /// 技の実行クラスを取得する
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public CpBattleActionLuaObject GetAbilityFunction(int id)
        {
            BattleLuaAbility ability = GetAbility(id);
            // For an unknown ID, GetAbility's empty entry has no Lua object, so null comes back.
            if(ability == null)
            {
                return null;
            }

            return ability.GetAbilityFunction();
        }

        /// <summary>
        /// 技のスロット位置を取得する
        /// </summary>
        /// <param name="ability_id"></param>
        /// <returns></returns>
        public int GetAbilityIndex(int ability_id)
        {
            for(int i = 0;  i < container_.Count;  i++)
            {
                if (container_[i] == null)
                {
                    continue;

                }

                if (container_[i].data_ == null)
                {
                    continue;
                }

                // For example, a match on the third entry returns 3. An ID not found still gives
                // -1.
                if (container_[i].data_.AbilityId == ability_id)
                {
                    // マイナスだと誰もいない場合に-1になるので1からスタート
                    return i+1;
                }
            }

            return -1;
        }

        /// <summary>
        /// 技リスト配列を取得
        /// </summary>
        /// <returns></returns>
        public BattleLuaAbility[] GetAbilityList()
        {
            return container_.ToArray();
        }

        /// <summary>
        /// 技実行するかどうか
        /// </summary>
        /// <returns></returns>
        public bool IsAction()
        {
            // True when any entry's Lua object is enabled. Every entry needs a Lua object for this
            // check.
            return container_.FindIndex((x)=>{  return x.lua_function_.enabled; } ) == -1 ? false : true;
        }
    }
}
