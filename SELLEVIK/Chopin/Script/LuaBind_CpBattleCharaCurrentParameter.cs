/*
 * Exposes CpBattleCharaCurrentParameter to Lua as a library table with a constructor and
 * GetCurrentHp. GetCurrentHp unwraps the instance from argument 1 and returns its HP as a Lua
 * number.
 */
namespace SELLEVIK.Chopin.Script
{
    using UniLua;
    using System;

    public sealed class LuaBind_CpBattleCharaCurrentParameter : ICpLuaModule
    {
        public LuaBind_CpBattleCharaCurrentParameter()
        {
        }

        public string Name
        {
            get
            {
                // Matches the type name used when __New here, and GetParameter in the
                // CpBattleCharaAccessor binding, push instances.
                return "CpBattleCharaCurrentParameter";
            }
        }

        public System.Type OriginalType
        {
            get
            {
                return typeof(global::SELLEVIK.Chopin.CpBattleCharaCurrentParameter);
            }
        }

        public int OpenLib(UniLua.ILuaState lua)
        {
            NameFuncPair[] nameFuncPairArray1 = new NameFuncPair[] { new NameFuncPair("GetCurrentHp", GetCurrentHp), new NameFuncPair("New", __New) };
            NameFuncPair[] l = nameFuncPairArray1;
            lua.L_NewLib(l);
            lua.PushValue(-1);
            // Making the table its own __index lets method lookups through it resolve here; the
            // one table left on the stack is the single result.
            lua.SetField(-2, "__index");
            return 1;
        }

        public static int __New(UniLua.ILuaState lua)
        {
            global::SELLEVIK.Chopin.Script.CpLuaStackControl.PushInstance(lua, "CpBattleCharaCurrentParameter", new global::SELLEVIK.Chopin.CpBattleCharaCurrentParameter());
            return 1;
        }

        private static int GetCurrentHp(UniLua.ILuaState lua)
        {
            if (lua.IsTable(1))
            {
                // get target instance

                global::SELLEVIK.Chopin.CpBattleCharaCurrentParameter instance = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleCharaCurrentParameter;
                // The instance is taken before SetTop(0) clears the stack, so the pushed HP is the
                // only result.
                lua.SetTop(0);
                long value_0 = instance.GetCurrentHp();
                // The long HP is pushed as a double, which is exact up to 2^53; for example,
                // 9007199254740993 would arrive in Lua as 9007199254740992.
                lua.PushNumber((double) value_0);
                return 1;
            }
            else
            {
                // A call without an instance table as argument 1 ends here in a Lua error.
                return lua.L_Error("GetCurrentHp is function not static.");
            }
        }
    }
}
