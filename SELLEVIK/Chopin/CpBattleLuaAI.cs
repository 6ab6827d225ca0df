/*
 * Loads the AI rule list for one AI ID from a Lua script and keeps the rules as AIData entries.
 * LoadAI finds the scene's script engine, runs the numbered AI script in a fresh sandbox, and
 * reads the returned table's subtables under keys T0, T1 and onward, building one AIData from
 * each. GetAIData returns a snapshot array of the stored rules, and Remove drops a single rule
 * from the stored list.
 */
using UnityEngine;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Luaから読み込んだAIデータを保持するクラス
    /// </summary>
    public class CpBattleLuaAI
    {
        

        [System.Serializable]
        public class AIData
        {
            public int hp_dir_ = 0;
            public int cond_id_ = 1;
            public int param_type_ = 1;
            public int param_ = 1;
            public int target_ = 1;
            public int slot_index_ = 1;
            
            
            public float rate_ = 100;

            public float self_hp_rate_ = 100;

            public AIData()
            {
            }

            /// <summary>
            /// The values in the order the constructor reads them: COND, PTYPE, PARAM, TAG, SLOT,
            /// RATE, HPD, HPR.
            /// </summary>
            public object[] GetData()
            {
                // Holds a mix of boxed ints and floats. Callers must unbox each element as the
                // type of its field.
                return new object[] { cond_id_, param_type_, param_, target_, slot_index_, rate_, hp_dir_, self_hp_rate_ };
            }

            public AIData(CpLuaTable table)
            {
                // Each value is unboxed as a double before being narrowed, so every key must hold
                // a Lua number.
                cond_id_ = (int)(double)table["COND"];
                param_type_ = (int)(double)table["PTYPE"];
                param_ = (int)(double)table["PARAM"];
                target_ = (int)(double)table["TAG"];
                slot_index_ = (int)(double)table["SLOT"];
                rate_ = (float)(double)table["RATE"];
                hp_dir_ = (int)(double)table["HPD"];
                self_hp_rate_ = (float)(double)table["HPR"];
            }
        }

        /// <summary>
        /// D4 pads the ID to four digits. For example, index 7 gives Battle/AI/AI_0007.lua.
        /// </summary>
        private const string AI_LUA_PATH = "Battle/AI/AI_{0:D4}.lua";

        private const string AI_KEY_TYPE = "T{0}";

        /// <summary>
        /// luaから取得したAIデータの格納場所
        /// </summary>
        private System.Collections.Generic.List<AIData> ai_list_ = new System.Collections.Generic.List<AIData>(8);

        private int id_ = -1;

        public CpBattleLuaAI()
        {

        }

        public int ID
        {
            get { return id_; }
        }

        /// <summary>
        /// Luaに保存しているAIを取得
        /// </summary>
        /// <param name="index"></param>
        public void LoadAI(int index)
        {
            // Searches the scene for the engine. If there is none, the method returns with the
            // previous ID and rules untouched.
            CpScriptEngine engine = GameObject.FindObjectOfType<CpScriptEngine>();
            if(engine == null)
            {
                return;
            }

            CpLuaSandbox lua_sandbox = engine.GetNewSandbox();
            if(lua_sandbox == null)
            {
                return;
            }

            object[] lua_result = new object[1];
            // The ID is set before the script runs. If DoFile fails, ID reports the new index
            // while the list still holds the old rules.
            id_ = index;
            string ai_lua = string.Format(AI_LUA_PATH, index);

            if (lua_sandbox.DoFile(ai_lua, lua_result) == false)
            {
                return;
            }

            CpLuaTable ret_table = lua_result[0] as CpLuaTable;

            int size = ret_table.Count;

            CpLuaTable one_table = null;
            AIData ai_data = null;
            // Old rules are dropped only after the script has run successfully.
            ai_list_.Clear();

            string key_name = string.Empty;
            // i runs from 0 to Count-1. For example, with entries T1 and T2 and a Count of 2, T0
            // is skipped as missing and T2 is never read.
            for (int i = 0; i < size;  i++ )
            {
                key_name = string.Format(AI_KEY_TYPE, i);
                if(ret_table.ContainsKey(key_name) == false)
                {
                    continue;
                }

                one_table = ret_table[key_name] as CpLuaTable;
                if (one_table == null)
                {
                    continue;
                }

                // Each subtable becomes one rule, in key order.
                ai_data = new AIData(one_table);
                ai_list_.Add(ai_data);
            }
        }

        public CpBattleLuaAI.AIData[] GetAIData()
        {
            return ai_list_.ToArray();
        }

        public void Remove(AIData data)
        {
            ai_list_.Remove(data);
        }

    }
}
