/*
 * Exposes CpBattleActionLuaFunction to Lua scripts as a library table holding a constructor and
 * one instance method. OpenLib builds the table. New wraps a fresh C# object for Lua.
 * AddLuaRequest unwraps that object from its first argument, converts the second argument to a
 * CpLuaTable and forwards it.
 */
namespace SELLEVIK.Chopin.Script
{
    using UniLua;
    using System;

    public sealed class LuaBind_CpBattleActionLuaFunction : ICpLuaModule
    {
        public LuaBind_CpBattleActionLuaFunction()
        {
        }

        public string Name
        {
            get
            {
                // Same string that __New passes to PushInstance as the type name.
                return "CpBattleActionLuaFunction";
            }
        }

        public System.Type OriginalType
        {
            get
            {
                return typeof(global::SELLEVIK.Chopin.CpBattleActionLuaFunction);
            }
        }

        public int OpenLib(UniLua.ILuaState lua)
        {
            NameFuncPair[] nameFuncPairArray1 = new NameFuncPair[] { new NameFuncPair("AddLuaRequest", AddLuaRequest), new NameFuncPair("New", __New) };
            NameFuncPair[] l = nameFuncPairArray1;
            lua.L_NewLib(l);
            lua.PushValue(-1);
            // Making the table its own __index lets a value that uses it as a metatable find
            // AddLuaRequest by name; the 1 returned counts the table left on the stack.
            lua.SetField(-2, "__index");
            return 1;
        }

        public static int __New(UniLua.ILuaState lua)
        {
            global::SELLEVIK.Chopin.Script.CpLuaStackControl.PushInstance(lua, "CpBattleActionLuaFunction", new global::SELLEVIK.Chopin.CpBattleActionLuaFunction());
            return 1;
        }

        private static int AddLuaRequest(UniLua.ILuaState lua)
        {
            if (lua.IsTable(1))
            {
                // get target instance

                global::SELLEVIK.Chopin.CpBattleActionLuaFunction instance = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleActionLuaFunction;
                // get param : 1, CpLuaTable

                global::SELLEVIK.Chopin.Script.CpLuaTable value_1 = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToTable(lua, 2);
                // Both arguments are read before SetTop(0) empties the stack, and 0 tells Lua that
                // nothing is returned.
                lua.SetTop(0);
                instance.AddLuaRequest(value_1);
                return 0;
            }
            else
            {
                // Reached when argument 1 is not a table, such as a dot call with no instance;
                // L_Error raises a Lua error carrying this message.
                return lua.L_Error("AddLuaRequest is function not static.");
            }
        }
    }
}
