/*
 * Applies a passive ability by running its Lua script in a fresh sandbox and calling the script's
 * SetPassive function with the character as the only argument. For example, id 12 loads
 * "Battle/Ability/Passive_0012.lua". The argument array is reused across calls.
 */
using UnityEngine;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
    public class CpBattlePassiveAbility {
        const string AbilityPathFormat = "Battle/Ability/Passive_{0:D4}.lua";
        const string PassiveAbilityFunc = "SetPassive";


        CpLuaSandbox tmp_passive_;
        object[] tmp_args_ = new object[1];

        public void AddPassiveEffects(int id, CpBattleCharaAccessor chara, CpScriptEngine engine)
        {
            string path = string.Format(AbilityPathFormat, id);
            tmp_passive_ = engine.GetNewSandbox();
            tmp_args_[0] = chara;
            if(tmp_passive_ == null)
            {
                return;
            }
            tmp_passive_.DoFile(path, null);
            tmp_passive_.CallLuaFunction(PassiveAbilityFunc, null, tmp_args_);
            tmp_passive_ = null;
        }
    }
}
