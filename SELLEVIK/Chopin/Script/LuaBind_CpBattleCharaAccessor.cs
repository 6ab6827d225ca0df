/*
 * Exposes CpBattleCharaAccessor to Lua scripts as a library table with a constructor and getters
 * and setters for a battle character's ID, photon ID, TP, parameters, hate system and model, plus
 * request adding and popping and several block and attack counters. OpenLib registers each
 * function under its Lua name. Each instance function expects the wrapped accessor as argument 1,
 * as a colon call supplies, and unwraps it through CpLuaStackControl. It then reads any further
 * argument, clears the stack with SetTop(0), calls the C# method and pushes at most one result.
 * Requests and parameters travel as wrapped instances, while the hate system and model are read as
 * raw objects with ToObject.
 */
namespace SELLEVIK.Chopin.Script
{
    using System;
    using UniLua;

    public sealed class LuaBind_CpBattleCharaAccessor : ICpLuaModule
    {
        public LuaBind_CpBattleCharaAccessor()
        {
        }

        public string Name
        {
            get
            {
                // Matches the type name that __New passes to PushInstance.
                return "CpBattleCharaAccessor";
            }
        }

        public System.Type OriginalType
        {
            get
            {
                // The C# type this module binds, reported through ICpLuaModule.
                return typeof(global::SELLEVIK.Chopin.CpBattleCharaAccessor);
            }
        }

        public int OpenLib(UniLua.ILuaState lua)
        {
            // The string in each pair is the name scripts call, and "New" maps to __New; a binding
            // method without an entry here cannot be reached from Lua.
            NameFuncPair[] nameFuncPairArray1 = new NameFuncPair[] { new NameFuncPair("SetModel", SetModel), new NameFuncPair("SetHateSystem", SetHateSystem), new NameFuncPair("SetID", SetID), new NameFuncPair("GetID", GetID), new NameFuncPair("SetPhotonID", SetPhotonID), new NameFuncPair("GetPhotonID", GetPhotonID), new NameFuncPair("SetParameter", SetParameter), new NameFuncPair("GetParameter", GetParameter), new NameFuncPair("GetHateSystem", GetHateSystem), new NameFuncPair("GetAttackCount", GetAttackCount), new NameFuncPair("GetDamageBlockCount", GetDamageBlockCount), new NameFuncPair("GetAddAilmentBlockCount", GetAddAilmentBlockCount), new NameFuncPair("GetClearAilmentBlockCount", GetClearAilmentBlockCount), new NameFuncPair("AddRequest", AddRequest), new NameFuncPair("PopRequest", PopRequest), new NameFuncPair("GetCurrentTp", GetCurrentTp), new NameFuncPair("SetCurrentTp", SetCurrentTp), new NameFuncPair("New", __New) };
            NameFuncPair[] l = nameFuncPairArray1;
            lua.L_NewLib(l);
            lua.PushValue(-1);
            // Storing the table as its own __index lets values that use it as a metatable resolve
            // these names; the 1 returned counts the library table left on the stack.
            lua.SetField(-2, "__index");
            return 1;
        }

        public static int __New(UniLua.ILuaState lua)
        {
            // Pushes a wrapper for a fresh accessor tagged with the module name, leaving one
            // result for Lua.
            global::SELLEVIK.Chopin.Script.CpLuaStackControl.PushInstance(lua, "CpBattleCharaAccessor", new global::SELLEVIK.Chopin.CpBattleCharaAccessor());
            return 1;
        }

        private static int AddRequest(UniLua.ILuaState lua)
        {
            // Argument 1 must be a table, the form an instance takes on the Lua side; anything
            // else, including a dot call with no instance, goes to the error branch.
            if (lua.IsTable(1))
            {
                // get target instance

                global::SELLEVIK.Chopin.CpBattleCharaAccessor instance = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleCharaAccessor;
                // get param : 1, CpBattleLuaRequest

                global::SELLEVIK.Chopin.CpBattleLuaRequest value_1 = (global::SELLEVIK.Chopin.CpBattleLuaRequest) global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 2);
                // Argument 2 is unwrapped and cast before SetTop(0) clears the stack. Unlike the
                // as-cast used for the instance, this direct cast throws InvalidCastException if
                // the wrapped object is of another type.
                lua.SetTop(0);
                instance.AddRequest(value_1);
                return 0;
            }
            else
            {
                // L_Error raises a Lua error carrying this message.
                return lua.L_Error("AddRequest is function not static.");
            }
        }

        private static int GetAddAilmentBlockCount(UniLua.ILuaState lua)
        {
            if (lua.IsTable(1))
            {
                // get target instance

                global::SELLEVIK.Chopin.CpBattleCharaAccessor instance = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleCharaAccessor;
                // Emptying the stack after taking the instance leaves the pushed count alone at
                // index 1, matching the single result declared by returning 1.
                lua.SetTop(0);
                int value_0 = instance.GetAddAilmentBlockCount();
                lua.PushInteger(value_0);
                return 1;
            }
            else
            {
                return lua.L_Error("GetAddAilmentBlockCount is function not static.");
            }
        }

        private static int GetAttackCount(UniLua.ILuaState lua)
        {
            if (lua.IsTable(1))
            {
                // get target instance

                global::SELLEVIK.Chopin.CpBattleCharaAccessor instance = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleCharaAccessor;
                lua.SetTop(0);
                // Same read, clear, call and push pattern as the other counters; the int goes to
                // Lua as an integer.
                int value_0 = instance.GetAttackCount();
                lua.PushInteger(value_0);
                return 1;
            }
            else
            {
                return lua.L_Error("GetAttackCount is function not static.");
            }
        }

        private static int GetClearAilmentBlockCount(UniLua.ILuaState lua)
        {
            if (lua.IsTable(1))
            {
                // get target instance

                global::SELLEVIK.Chopin.CpBattleCharaAccessor instance = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleCharaAccessor;
                lua.SetTop(0);
                // The count is pushed as a Lua integer with no conversion.
                int value_0 = instance.GetClearAilmentBlockCount();
                lua.PushInteger(value_0);
                return 1;
            }
            else
            {
                return lua.L_Error("GetClearAilmentBlockCount is function not static.");
            }
        }

        private static int GetCurrentTp(UniLua.ILuaState lua)
        {
            if (lua.IsTable(1))
            {
                // get target instance

                global::SELLEVIK.Chopin.CpBattleCharaAccessor instance = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleCharaAccessor;
                lua.SetTop(0);
                // TP is a double and is pushed as a Lua number unchanged, and SetCurrentTp reads
                // it back with ToNumber, so a value like 12.5 round-trips exactly.
                double value_0 = instance.GetCurrentTp();
                lua.PushNumber(value_0);
                return 1;
            }
            else
            {
                return lua.L_Error("GetCurrentTp is function not static.");
            }
        }

        private static int GetDamageBlockCount(UniLua.ILuaState lua)
        {
            if (lua.IsTable(1))
            {
                // get target instance

                global::SELLEVIK.Chopin.CpBattleCharaAccessor instance = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleCharaAccessor;
                lua.SetTop(0);
                // The block count is pushed as a Lua integer.
                int value_0 = instance.GetDamageBlockCount();
                lua.PushInteger(value_0);
                return 1;
            }
            else
            {
                return lua.L_Error("GetDamageBlockCount is function not static.");
            }
        }

        private static int GetHateSystem(UniLua.ILuaState lua)
        {
            if (lua.IsTable(1))
            {
                // get target instance

                global::SELLEVIK.Chopin.CpBattleCharaAccessor instance = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleCharaAccessor;
                lua.SetTop(0);
                global::SELLEVIK.Chopin.CpBattleHateSystem value_0 = instance.GetHateSystem();
                // A null hate system becomes nil so scripts can test for its absence. Otherwise
                // the object is pushed as light userdata rather than wrapped through PushInstance.
                if (value_0 == null)
                {
                    lua.PushNil();
                }
                else
                {
                    lua.PushLightUserData(value_0);
                }
                return 1;
            }
            else
            {
                return lua.L_Error("GetHateSystem is function not static.");
            }
        }

        private static int GetID(UniLua.ILuaState lua)
        {
            if (lua.IsTable(1))
            {
                // get target instance

                global::SELLEVIK.Chopin.CpBattleCharaAccessor instance = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleCharaAccessor;
                lua.SetTop(0);
                // The signed ID is reinterpreted as unsigned for PushUInt64. In an unchecked
                // context, -1 is pushed as 18446744073709551615. SetID casts back to long, so -1
                // survives a round trip.
                long value_0 = instance.GetID();
                lua.PushUInt64((ulong) value_0);
                return 1;
            }
            else
            {
                return lua.L_Error("GetID is function not static.");
            }
        }

        private static int GetParameter(UniLua.ILuaState lua)
        {
            if (lua.IsTable(1))
            {
                // get target instance

                global::SELLEVIK.Chopin.CpBattleCharaAccessor instance = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleCharaAccessor;
                lua.SetTop(0);
                // The result is wrapped under the name that LuaBind_CpBattleCharaCurrentParameter
                // reports, the module that binds GetCurrentHp.
                global::SELLEVIK.Chopin.CpBattleCharaCurrentParameter value_0 = instance.GetParameter();
                global::SELLEVIK.Chopin.Script.CpLuaStackControl.PushInstance(lua, "CpBattleCharaCurrentParameter", value_0);
                return 1;
            }
            else
            {
                return lua.L_Error("GetParameter is function not static.");
            }
        }

        private static int GetPhotonID(UniLua.ILuaState lua)
        {
            if (lua.IsTable(1))
            {
                // get target instance

                global::SELLEVIK.Chopin.CpBattleCharaAccessor instance = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleCharaAccessor;
                lua.SetTop(0);
                // The photon ID is an int pushed as a Lua integer, matching the ToInteger read in
                // SetPhotonID.
                int value_0 = instance.GetPhotonID();
                lua.PushInteger(value_0);
                return 1;
            }
            else
            {
                return lua.L_Error("GetPhotonID is function not static.");
            }
        }

        private static int PopRequest(UniLua.ILuaState lua)
        {
            if (lua.IsTable(1))
            {
                // get target instance

                global::SELLEVIK.Chopin.CpBattleCharaAccessor instance = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleCharaAccessor;
                lua.SetTop(0);
                // The popped request is wrapped under the CpBattleLuaRequest name, the same kind
                // of wrapped object that AddRequest expects as argument 2.
                global::SELLEVIK.Chopin.CpBattleLuaRequest value_0 = instance.PopRequest();
                global::SELLEVIK.Chopin.Script.CpLuaStackControl.PushInstance(lua, "CpBattleLuaRequest", value_0);
                return 1;
            }
            else
            {
                return lua.L_Error("PopRequest is function not static.");
            }
        }

        private static int SetCurrentTp(UniLua.ILuaState lua)
        {
            if (lua.IsTable(1))
            {
                // get target instance

                global::SELLEVIK.Chopin.CpBattleCharaAccessor instance = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleCharaAccessor;
                // get param : 1, System.Double

                double value_1 = lua.ToNumber(2);
                lua.SetTop(0);
                instance.SetCurrentTp(value_1);
                return 0;
            }
            else
            {
                return lua.L_Error("SetCurrentTp is function not static.");
            }
        }

        private static int SetHateSystem(UniLua.ILuaState lua)
        {
            if (lua.IsTable(1))
            {
                // get target instance

                global::SELLEVIK.Chopin.CpBattleCharaAccessor instance = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleCharaAccessor;
                // get param : 1, CpBattleHateSystem
                global::SELLEVIK.Chopin.CpBattleHateSystem value_1 = (global::SELLEVIK.Chopin.CpBattleHateSystem) lua.ToObject(2);
                lua.SetTop(0);
                instance.SetHateSystem(value_1);
                return 0;
            }
            else
            {
                return lua.L_Error("SetHateSystem is function not static.");
            }
        }

        private static int SetID(UniLua.ILuaState lua)
        {
            if (lua.IsTable(1))
            {
                // get target instance

                global::SELLEVIK.Chopin.CpBattleCharaAccessor instance = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleCharaAccessor;
                // get param : 1, System.Int64
                long value_2 = (long) lua.ToUInt64(2);
                lua.SetTop(0);
                instance.SetID(value_2);
                return 0;
            }
            else
            {
                return lua.L_Error("SetID is function not static.");
            }
        }

        private static int SetModel(UniLua.ILuaState lua)
        {
            if (lua.IsTable(1))
            {
                // get target instance

                global::SELLEVIK.Chopin.CpBattleCharaAccessor instance = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleCharaAccessor;
                // get param : 1, CpCharacter

                global::SELLEVIK.Chopin.Graphic.CpCharacter value_1 = (global::SELLEVIK.Chopin.Graphic.CpCharacter) lua.ToObject(2);
                lua.SetTop(0);
                instance.SetModel(value_1);
                return 0;
            }
            else
            {
                return lua.L_Error("SetModel is function not static.");
            }
        }

        private static int SetParameter(UniLua.ILuaState lua)
        {
            if (lua.IsTable(1))
            {
                // get target instance

                global::SELLEVIK.Chopin.CpBattleCharaAccessor instance = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleCharaAccessor;
                // get param : 1, CpBattleCharaCurrentParameter

                global::SELLEVIK.Chopin.CpBattleCharaCurrentParameter value_1 = (global::SELLEVIK.Chopin.CpBattleCharaCurrentParameter) global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 2);
                lua.SetTop(0);
                instance.SetParameter(value_1);
                return 0;
            }
            else
            {
                return lua.L_Error("SetParameter is function not static.");
            }
        }

        private static int SetPhotonID(UniLua.ILuaState lua)
        {
            if (lua.IsTable(1))
            {
                // get target instance

                global::SELLEVIK.Chopin.CpBattleCharaAccessor instance = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleCharaAccessor;
                // get param : 1, System.Int32

                int value_1 = lua.ToInteger(2);
                lua.SetTop(0);
                instance.SetPhotonID(value_1);
                return 0;
            }
            else
            {
                // Raised for calls whose argument 1 is not an instance table.
                return lua.L_Error("SetPhotonID is function not static.");
            }
        }
    }
}
