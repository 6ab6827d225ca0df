/*
 * Exposes the fields of a WorldData object to Lua scripts through UniLua as read-only getter
 * functions plus a "New" constructor. OpenLib builds one library table holding every function and
 * makes the table its own __index, so it can also serve as a metatable whose lookups fall back to
 * these functions. Each getter expects the instance as argument 1, as a colon call passes it,
 * recovers the WorldData through CpLuaStackControl.ToInstance, pushes one value and returns 1.
 * Null strings reach Lua as nil, and time fields go through the unsigned 64-bit push.
 */
#pragma warning disable 649

using System;
using System.Diagnostics.CodeAnalysis;

using UniLua;
using SELLEVIK.Chopin.Script;

using static SELLEVIK.Chopin.WorldTable;

    /// <summary>
    /// meta-lua bind for class WorldData.
    /// </summary>
    public sealed class LuaBind_WorldData : ICpLuaModule
    {
        public LuaBind_WorldData()
        {
        }

        /// <summary>
        /// The same string is the type name that __New passes to CpLuaStackControl.PushInstance.
        /// </summary>
        public string Name { get { return "WorldData"; } }

        public Type OriginalType { get { return typeof(WorldData); } }

        /// <summary>
        /// Registers the library and leaves exactly one value, the library table, on the Lua stack,
        /// which the return value of 1 reports.
        /// </summary>
        public int OpenLib(ILuaState lua)
        {
            // Each pair maps a Lua-visible name to a static C# function; "New" is the only entry
            // that does not need an instance argument.
            var FunctionNames = new NameFuncPair[]
            {
                 new NameFuncPair("Get_WorldId", Get_WorldId),
                 new NameFuncPair("Get_WorldName", Get_WorldName),
                 new NameFuncPair("Get_EventHolding", Get_EventHolding),
                 new NameFuncPair("Get_EventId", Get_EventId),
                 new NameFuncPair("Get_Locator", Get_Locator),
                 new NameFuncPair("Get_AreaLocator", Get_AreaLocator),
                 new NameFuncPair("Get_IconImageName", Get_IconImageName),
                 new NameFuncPair("Get_PrefabName", Get_PrefabName),
                 new NameFuncPair("Get_LocatorPrefabName", Get_LocatorPrefabName),
                 new NameFuncPair("Get_OpenTime", Get_OpenTime),
                 new NameFuncPair("Get_CloseTime", Get_CloseTime),
                 new NameFuncPair("Get_CreateTime", Get_CreateTime),
                 new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
                 new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
                 new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
                 new NameFuncPair("New", __New),

            };

            // Creates a new table, stores every pair in it, and leaves that table on top of the
            // stack at index -1.
            lua.L_NewLib(FunctionNames);

            // Pushing a copy and then calling SetField(-2, "__index") pops the copy and stores it
            // in the original, so table.__index is the table itself and the stack again holds just
            // the one table.
            lua.PushValue(-1);
            lua.SetField(-2, "__index");
            return 1;
        }

        /// <summary>
        /// Ignores any arguments and always builds a default WorldData, then pushes it as a
        /// Lua-side instance wrapper and returns that single value.
        /// </summary>
        public static int __New(ILuaState lua)
        {
            CpLuaStackControl.PushInstance(lua, "WorldData", new WorldData());
            return 1;
        }

	    private static int Get_WorldId(ILuaState lua)
        {
            // A dot call with no self, such as WorldData.Get_WorldId(), leaves argument 1 as a
            // non-table, so the call raises a Lua error with this message instead of reading a
            // field.
            if(!lua.IsTable(1))
             {
                return lua.L_Error("Get_WorldId is function not static.");
            }

            // The wrapper table at index 1 is converted back to the C# object it carries, then
            // cast to WorldData.
            var __cptarget = CpLuaStackControl.ToInstance(lua, 1) as WorldData;

		    lua.PushInteger(__cptarget.WorldId);
            return 1;
        }
	    private static int Get_WorldName(ILuaState lua)
        {
            if(!lua.IsTable(1))
             {
                return lua.L_Error("Get_WorldName is function not static.");
            }

            var __cptarget = CpLuaStackControl.ToInstance(lua, 1) as WorldData;

		    // Testing for null first means a missing name reaches Lua as nil rather than as a
		    // string, so scripts can test it with a plain truthiness check.
		    if(__cptarget.WorldName == null)
            {
                lua.PushNil();
            }
            else
            {
                lua.PushString(__cptarget.WorldName);
            }
		    return 1;
        }
	    private static int Get_EventHolding(ILuaState lua)
        {
            if(!lua.IsTable(1))
             {
                return lua.L_Error("Get_EventHolding is function not static.");
            }

            var __cptarget = CpLuaStackControl.ToInstance(lua, 1) as WorldData;

		    lua.PushInteger(__cptarget.EventHolding);
            return 1;
        }
	    private static int Get_EventId(ILuaState lua)
        {
            if(!lua.IsTable(1))
             {
                return lua.L_Error("Get_EventId is function not static.");
            }

            var __cptarget = CpLuaStackControl.ToInstance(lua, 1) as WorldData;

		    lua.PushInteger(__cptarget.EventId);
            return 1;
        }
	    private static int Get_Locator(ILuaState lua)
        {
            if(!lua.IsTable(1))
             {
                return lua.L_Error("Get_Locator is function not static.");
            }

            var __cptarget = CpLuaStackControl.ToInstance(lua, 1) as WorldData;

		    lua.PushInteger(__cptarget.Locator);
            return 1;
        }
	    private static int Get_AreaLocator(ILuaState lua)
        {
            if(!lua.IsTable(1))
             {
                return lua.L_Error("Get_AreaLocator is function not static.");
            }

            var __cptarget = CpLuaStackControl.ToInstance(lua, 1) as WorldData;

		    lua.PushInteger(__cptarget.AreaLocator);
            return 1;
        }
	    private static int Get_IconImageName(ILuaState lua)
        {
            if(!lua.IsTable(1))
             {
                return lua.L_Error("Get_IconImageName is function not static.");
            }

            var __cptarget = CpLuaStackControl.ToInstance(lua, 1) as WorldData;

		    // Same null-to-nil rule as Get_WorldName, applied to the icon image name.
		    if(__cptarget.IconImageName == null)
            {
                lua.PushNil();
            }
            else
            {
                lua.PushString(__cptarget.IconImageName);
            }
		    return 1;
        }
	    private static int Get_PrefabName(ILuaState lua)
        {
            if(!lua.IsTable(1))
             {
                return lua.L_Error("Get_PrefabName is function not static.");
            }

            var __cptarget = CpLuaStackControl.ToInstance(lua, 1) as WorldData;

		    // Null prefab names become nil so scripts can tell "not set" apart from any string
		    // value.
		    if(__cptarget.PrefabName == null)
            {
                lua.PushNil();
            }
            else
            {
                lua.PushString(__cptarget.PrefabName);
            }
		    return 1;
        }
	    private static int Get_LocatorPrefabName(ILuaState lua)
        {
            if(!lua.IsTable(1))
             {
                return lua.L_Error("Get_LocatorPrefabName is function not static.");
            }

            var __cptarget = CpLuaStackControl.ToInstance(lua, 1) as WorldData;

		    // Null-to-nil mapping again, for the locator prefab name.
		    if(__cptarget.LocatorPrefabName == null)
            {
                lua.PushNil();
            }
            else
            {
                lua.PushString(__cptarget.LocatorPrefabName);
            }
		    return 1;
        }
	    private static int Get_OpenTime(ILuaState lua)
        {
            if(!lua.IsTable(1))
             {
                return lua.L_Error("Get_OpenTime is function not static.");
            }

            var __cptarget = CpLuaStackControl.ToInstance(lua, 1) as WorldData;

		    // The explicit ulong conversion lets the value use PushUInt64 whatever numeric type
		    // OpenTime has; the same pattern is used for CloseTime, CreateTime and UpdateTime.
		    lua.PushUInt64((ulong)__cptarget.OpenTime);
            return 1;
        }
	    private static int Get_CloseTime(ILuaState lua)
        {
            if(!lua.IsTable(1))
             {
                return lua.L_Error("Get_CloseTime is function not static.");
            }

            var __cptarget = CpLuaStackControl.ToInstance(lua, 1) as WorldData;

		    lua.PushUInt64((ulong)__cptarget.CloseTime);
            return 1;
        }
	    private static int Get_CreateTime(ILuaState lua)
        {
            if(!lua.IsTable(1))
             {
                return lua.L_Error("Get_CreateTime is function not static.");
            }

            var __cptarget = CpLuaStackControl.ToInstance(lua, 1) as WorldData;

		    lua.PushUInt64((ulong)__cptarget.CreateTime);
            return 1;
        }
	    private static int Get_CreateUserId(ILuaState lua)
        {
            if(!lua.IsTable(1))
             {
                return lua.L_Error("Get_CreateUserId is function not static.");
            }

            var __cptarget = CpLuaStackControl.ToInstance(lua, 1) as WorldData;

		    // CreateUserId is handled as a string, not a number, so it follows the null-to-nil
		    // rule rather than the integer push used for WorldId.
		    if(__cptarget.CreateUserId == null)
            {
                lua.PushNil();
            }
            else
            {
                lua.PushString(__cptarget.CreateUserId);
            }
		    return 1;
        }
	    private static int Get_UpdateTime(ILuaState lua)
        {
            if(!lua.IsTable(1))
             {
                return lua.L_Error("Get_UpdateTime is function not static.");
            }

            var __cptarget = CpLuaStackControl.ToInstance(lua, 1) as WorldData;

		    // Converted to ulong before pushing, like the other time getters.
		    lua.PushUInt64((ulong)__cptarget.UpdateTime);
            return 1;
        }
	    private static int Get_DeleteFlg(ILuaState lua)
        {
            if(!lua.IsTable(1))
             {
                return lua.L_Error("Get_DeleteFlg is function not static.");
            }

            var __cptarget = CpLuaStackControl.ToInstance(lua, 1) as WorldData;

		    // Pushed as a Lua boolean, so scripts test it directly rather than comparing against 0
		    // or 1.
		    lua.PushBoolean(__cptarget.DeleteFlg);
            return 1;
        }
	
    }
