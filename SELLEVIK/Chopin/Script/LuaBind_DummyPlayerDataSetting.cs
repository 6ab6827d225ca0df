/*
 * Lets Lua scripts build and fill a DummyPlayerDataSetting, registered under the name
 * "TutorialAbilitySetting". A script first calls New to get an instance and then calls the setters
 * on it with colon syntax. Each setter checks that argument 1 is a table, recovers the C# object
 * from it, reads the remaining arguments, and forwards them.
 */
namespace SELLEVIK.Chopin.Script
{
    using static SELLEVIK.Chopin.CpBattleDummyServer;
    using System;
    using UniLua;

    public sealed class LuaBind_DummyPlayerDataSetting : ICpLuaModule
    {
        /// <summary>
        /// The Lua-side name differs from the C# type name; __New tags instances with this same
        /// string.
        /// </summary>
        public string Name
        {
            get
            {
                return "TutorialAbilitySetting";
            }
        }

        public Type OriginalType
        {
            get
            {
                return typeof(DummyPlayerDataSetting);
            }
        }

        public int OpenLib(UniLua.ILuaState lua)
        {
            NameFuncPair[] l = new NameFuncPair[] { new NameFuncPair("SetDamageRange", new CSharpFunctionDelegate(LuaBind_DummyPlayerDataSetting.SetDamageRange)), new NameFuncPair("SetComboCount", new CSharpFunctionDelegate(LuaBind_DummyPlayerDataSetting.SetComboCount)), new NameFuncPair("AddAilmentInfo", new CSharpFunctionDelegate(LuaBind_DummyPlayerDataSetting.AddAilmentInfo)), new NameFuncPair("New", new CSharpFunctionDelegate(LuaBind_DummyPlayerDataSetting.__New)) };
            lua.L_NewLib(l);
            lua.PushValue(-1);
            lua.SetField(-2, "__index");
            return 1;
        }

        public static int __New(UniLua.ILuaState lua)
        {
            CpLuaStackControl.PushInstance(lua, "TutorialAbilitySetting", new DummyPlayerDataSetting());
            return 1;
        }

        private static int AddAilmentInfo(UniLua.ILuaState lua)
        {
            DummyPlayerDataSetting instance;
            // Colon-call syntax passes the object as argument 1; a dot call such as
            // TutorialAbilitySetting.AddAilmentInfo(3, 1, 2) puts a number there and raises a Lua
            // error.
            if (!lua.IsTable(1))
            {
                return lua.L_Error("AddAilmentInfo is function not static.", new object[0]);
            }
            // The object is recovered from the table and then cast to the expected type.
            instance = CpLuaStackControl.ToInstance(lua, 1) as DummyPlayerDataSetting;
            // Arguments that are missing or not numbers read as 0.
            int ailmentId = lua.ToInteger(2);
            int condition = lua.ToInteger(3);
            int count = lua.ToInteger(4);
            // The stack is emptied only after all arguments are read, and nothing is pushed, so
            // the call returns no values.
            lua.SetTop(0);
            instance.AddAilmentInfo(ailmentId, condition, count);
            return 0;
        }

        private static int SetComboCount(UniLua.ILuaState lua)
        {
            DummyPlayerDataSetting instance;
            if (!lua.IsTable(1))
            {
                return lua.L_Error("SetComboCount is function not static.", new object[0]);
            }
            instance = CpLuaStackControl.ToInstance(lua, 1) as DummyPlayerDataSetting;
            int slotNumber = lua.ToInteger(2);
            int comboCount = lua.ToInteger(3);
            lua.SetTop(0);
            instance.SetComboCount(slotNumber, comboCount);
            return 0;
        }

        private static int SetDamageRange(UniLua.ILuaState lua)
        {
            DummyPlayerDataSetting instance;
            if (!lua.IsTable(1))
            {
                return lua.L_Error("SetDamageRange is function not static.", new object[0]);
            }
            instance = CpLuaStackControl.ToInstance(lua, 1) as DummyPlayerDataSetting;
            int targetNumber = lua.ToInteger(2);
            // The Lua doubles are narrowed to float; setting:SetDamageRange(1, 0.5, 1.5) passes
            // target 1, min 0.5 and max 1.5.
            float min = (float) lua.ToNumber(3);
            float max = (float) lua.ToNumber(4);
            lua.SetTop(0);
            instance.SetDamageRange(targetNumber, min, max);
            return 0;
        }
    }
}
