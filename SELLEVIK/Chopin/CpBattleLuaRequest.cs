/*
 * Carries a signal string and a table of named parameters between C# and Lua scripts. AddParam and
 * AddParamNumber overwrite an existing key or add a new one. The typed getters return -1, 0 or an
 * empty string when a key is missing or null. Otherwise they parse the text form of the stored
 * value.
 */
using UnityEngine;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
    [CpLuaClass()]
    public class CpBattleLuaRequest
    {
        private string request_signal_ = string.Empty;
        private CpLuaTable param_ = new CpLuaTable();

        public CpBattleLuaRequest()
        {
        }

        public void SetSignal(string id)
        {
            request_signal_ = id;
        }

        public string GetSignal()
        {
            return request_signal_;
        }

        public void AddParam(string slot, object value)
        {
            // Overwrites an existing key so the later value wins, instead of adding the key twice.
            if (param_.ContainsKey(slot))
            {
                param_[slot] = value;
            }
            else
            {
                param_.Add(slot, value);
            }
        }

        public CpLuaTable GetParam()
        {
            return param_;
        }

        public void AddParamNumber(string slot, float value)
        {
            if (param_.ContainsKey(slot))
            {
                // Stores the float boxed. GetFloat parses its text back.
                param_[slot] = value;
            }
            else
            {
                param_.Add(slot, value);
            }
        }

        /// <summary>
        /// luaパラメータのキーを走査する
        /// </summary>
        public void ParamLog()
        {
            foreach (string data in param_.Keys)
            {
            }
        }

        public void LogList(CpLuaTable ttt)
        {
            foreach(string data in ttt.Keys)
            {
            }
        }

        [CpLuaIgnoreBind()]
        public int GetInt(string key)
        {
            if(param_.ContainsKey(key) == false)
            {
                return -1;
            }

            if(param_[key] == null)
            {
                return -1;
            }

            // The stored value is parsed from its text, so a value such as 2.5 makes int.Parse
            // throw.
            return int.Parse(param_[key].ToString());
        }

        [CpLuaIgnoreBind()]
        public float GetFloat(string key)
        {
            if (param_.ContainsKey(key) == false)
            {
                return 0;
            }

            if (param_[key] == null)
            {
                return 0;
            }

            // A missing or null key gives 0, so a stored 0 cannot be told apart from an absent
            // one.
            return float.Parse(param_[key].ToString());
        }

        [CpLuaIgnoreBind()]
        public string GetString(string key)
        {
            if (param_.ContainsKey(key) == false)
            {
                return string.Empty;
            }

            if (param_[key] == null)
            {
                return string.Empty;
            }

            return param_[key].ToString();
        }

        [CpLuaIgnoreBind()]
        public long GetLong(string key)
        {
            if (param_.ContainsKey(key) == false)
            {
                return -1;
            }

            if (param_[key] == null)
            {
                return -1;
            }

            // Like GetInt, a missing key gives -1 and non-integer text makes the parse throw.
            return long.Parse(param_[key].ToString());
        }
    }
}
