/*
 * Lets Lua scripts create world area records and read their fields through UniLua, using the same
 * layout as the gacha theme binding. OpenLib puts New and one getter per field into a table that
 * is its own __index, so method calls on a table with that metatable resolve to these getters.
 * Each getter requires the record as argument 1 and raises a Lua error otherwise, then pushes one
 * value. Ids go out as integers and CategoryType through an int cast. AreaName, PrefabName,
 * BannerPrefabName and CreateUserId go out as a string or nil, and OpenTime, CloseTime, CreateTime
 * and UpdateTime as unsigned 64-bit numbers.
 */
using System;
using SELLEVIK.Chopin.Script;
using UniLua;

namespace SELLEVIK.Chopin
{
    public partial class WorldAreaTable
    {
        /// <summary>
        /// Holds no state. It differs from the gacha theme binding only in its field list, which
        /// has no delete time or delete user id, only DeleteFlg.
        /// </summary>
        public sealed class LuaBind_WorldAreaData : ICpLuaModule
        {
		
            /// <summary>
            /// Matches the string that __New passes to PushInstance, so the two stay the same.
            /// </summary>
            public  string Name
            {
                get { return "WorldAreaData";}
            }
		
            public  Type  OriginalType
            {
                // Each getter casts the object from ToInstance to this type.
                get { return typeof(SELLEVIK.Chopin.WorldAreaTable.WorldAreaData); }
            }
		
            public int OpenLib(ILuaState lua)
            {
                // Each entry becomes a field of the library table. Adding a getter means writing
                // the handler and also listing it here.
                NameFuncPair[] funcs = 
                {
                    new NameFuncPair("Get_WorldAreaId", Get_WorldAreaId),
                    new NameFuncPair("Get_WorldId", Get_WorldId),
                    new NameFuncPair("Get_AreaId", Get_AreaId),
                    new NameFuncPair("Get_CategoryType", Get_CategoryType),
                    new NameFuncPair("Get_AreaName", Get_AreaName),
                    new NameFuncPair("Get_ProgresId", Get_ProgresId),
                    new NameFuncPair("Get_EventHolding", Get_EventHolding),
                    new NameFuncPair("Get_DescentId", Get_DescentId),
                    new NameFuncPair("Get_Attribute", Get_Attribute),
                    new NameFuncPair("Get_PrefabName", Get_PrefabName),
                    new NameFuncPair("Get_BannerPrefabName", Get_BannerPrefabName),
                    new NameFuncPair("Get_Locator", Get_Locator),
                    new NameFuncPair("Get_OpenTime", Get_OpenTime),
                    new NameFuncPair("Get_CloseTime", Get_CloseTime),
                    new NameFuncPair("Get_CreateTime", Get_CreateTime),
                    new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
                    new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
                    new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
                    new NameFuncPair("New", __New),
                };
                // Leaves the new library table on the stack. The next two calls point its __index
                // at itself, so it works as the method table for wrapped area records.
                lua.L_NewLib(funcs);
                lua.PushValue (-1);
                lua.SetField (-2, "__index");
                return 1;
            }
		
            /// <summary>
            /// Takes no arguments and returns one wrapped record built by the parameterless
            /// constructor.
            /// </summary>
            public static int __New(ILuaState lua)
            {
                SELLEVIK.Chopin.WorldAreaTable.WorldAreaData val = new SELLEVIK.Chopin.WorldAreaTable.WorldAreaData();
                CpLuaStackControl.PushInstance(lua, "WorldAreaData", val);
                return 1;
            }
		
			 /// <summary>
			 /// Same guard as every getter here. Argument 1 must be a table, which a colon call
			 /// such as area:Get_WorldAreaId() supplies and a dot call does not.
			 /// </summary>
			 private static int Get_WorldAreaId(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_WorldAreaId is function not static.");
                }
				
				// Gets back the C# object behind the table in slot 1 as a world area record.
				SELLEVIK.Chopin.WorldAreaTable.WorldAreaData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.WorldAreaTable.WorldAreaData;
                lua.PushInteger(val.WorldAreaId);
                return 1;
			}
			 private static int Get_WorldId(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_WorldId is function not static.");
                }
				
				SELLEVIK.Chopin.WorldAreaTable.WorldAreaData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.WorldAreaTable.WorldAreaData;
                lua.PushInteger(val.WorldId);
                return 1;
			}
			 private static int Get_AreaId(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_AreaId is function not static.");
                }
				
				SELLEVIK.Chopin.WorldAreaTable.WorldAreaData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.WorldAreaTable.WorldAreaData;
                lua.PushInteger(val.AreaId);
                return 1;
			}
			 private static int Get_CategoryType(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_CategoryType is function not static.");
                }
				
				SELLEVIK.Chopin.WorldAreaTable.WorldAreaData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.WorldAreaTable.WorldAreaData;
                // The explicit int cast turns CategoryType into its numeric value, so Lua gets a
                // number rather than a name and scripts compare against numbers.
                lua.PushInteger((int)val.CategoryType);
                return 1;
			}
			 private static int Get_AreaName(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_AreaName is function not static.");
                }
				
				SELLEVIK.Chopin.WorldAreaTable.WorldAreaData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.WorldAreaTable.WorldAreaData;
                // A null AreaName is sent as nil, so a script tests for a missing name with ==
                // nil.
                if (val.AreaName == null)
				{
					lua.PushNil();
				}
				else
				{
                	lua.PushString(val.AreaName);
				}
                return 1;
			}
			 private static int Get_ProgresId(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_ProgresId is function not static.");
                }
				
				SELLEVIK.Chopin.WorldAreaTable.WorldAreaData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.WorldAreaTable.WorldAreaData;
                lua.PushInteger(val.ProgresId);
                return 1;
			}
			 private static int Get_EventHolding(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_EventHolding is function not static.");
                }
				
				SELLEVIK.Chopin.WorldAreaTable.WorldAreaData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.WorldAreaTable.WorldAreaData;
                lua.PushInteger(val.EventHolding);
                return 1;
			}
			 private static int Get_DescentId(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_DescentId is function not static.");
                }
				
				SELLEVIK.Chopin.WorldAreaTable.WorldAreaData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.WorldAreaTable.WorldAreaData;
                lua.PushInteger(val.DescentId);
                return 1;
			}
			 private static int Get_Attribute(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_Attribute is function not static.");
                }
				
				SELLEVIK.Chopin.WorldAreaTable.WorldAreaData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.WorldAreaTable.WorldAreaData;
                lua.PushInteger(val.Attribute);
                return 1;
			}
			 private static int Get_PrefabName(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_PrefabName is function not static.");
                }
				
				SELLEVIK.Chopin.WorldAreaTable.WorldAreaData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.WorldAreaTable.WorldAreaData;
                // PrefabName uses the same null-to-nil rule as AreaName.
                if (val.PrefabName == null)
				{
					lua.PushNil();
				}
				else
				{
                	lua.PushString(val.PrefabName);
				}
                return 1;
			}
			 private static int Get_BannerPrefabName(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_BannerPrefabName is function not static.");
                }
				
				SELLEVIK.Chopin.WorldAreaTable.WorldAreaData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.WorldAreaTable.WorldAreaData;
                // BannerPrefabName follows the same rule, so each of the three name fields can be
                // nil in Lua.
                if (val.BannerPrefabName == null)
				{
					lua.PushNil();
				}
				else
				{
                	lua.PushString(val.BannerPrefabName);
				}
                return 1;
			}
			 private static int Get_Locator(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_Locator is function not static.");
                }
				
				SELLEVIK.Chopin.WorldAreaTable.WorldAreaData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.WorldAreaTable.WorldAreaData;
                lua.PushInteger(val.Locator);
                return 1;
			}
			 private static int Get_OpenTime(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_OpenTime is function not static.");
                }
				
				SELLEVIK.Chopin.WorldAreaTable.WorldAreaData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.WorldAreaTable.WorldAreaData;
                // The ulong cast changes how the value is read. If OpenTime is a signed type
                // holding a negative number, it wraps under the default unchecked conversion, so
                // -1 reaches Lua as 18446744073709551615.
                lua.PushUInt64((ulong)val.OpenTime);
                return 1;
			}
			 private static int Get_CloseTime(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_CloseTime is function not static.");
                }
				
				SELLEVIK.Chopin.WorldAreaTable.WorldAreaData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.WorldAreaTable.WorldAreaData;
                // CloseTime goes through the same conversion, so both ends of the open window
                // reach Lua as unsigned numbers and compare numerically.
                lua.PushUInt64((ulong)val.CloseTime);
                return 1;
			}
			 private static int Get_CreateTime(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_CreateTime is function not static.");
                }
				
				SELLEVIK.Chopin.WorldAreaTable.WorldAreaData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.WorldAreaTable.WorldAreaData;
                // CreateTime follows the same ulong conversion as OpenTime and CloseTime.
                lua.PushUInt64((ulong)val.CreateTime);
                return 1;
			}
			 private static int Get_CreateUserId(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_CreateUserId is function not static.");
                }
				
				SELLEVIK.Chopin.WorldAreaTable.WorldAreaData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.WorldAreaTable.WorldAreaData;
                // Here CreateUserId is text. It is pushed as a string or nil, whereas the gacha
                // theme binding pushes it as an integer.
                if (val.CreateUserId == null)
				{
					lua.PushNil();
				}
				else
				{
                	lua.PushString(val.CreateUserId);
				}
                return 1;
			}
			 private static int Get_UpdateTime(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_UpdateTime is function not static.");
                }
				
				SELLEVIK.Chopin.WorldAreaTable.WorldAreaData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.WorldAreaTable.WorldAreaData;
                // UpdateTime uses the same unsigned conversion as the other three time fields in
                // this record.
                lua.PushUInt64((ulong)val.UpdateTime);
                return 1;
			}
			 private static int Get_DeleteFlg(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_DeleteFlg is function not static.");
                }
				
				SELLEVIK.Chopin.WorldAreaTable.WorldAreaData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.WorldAreaTable.WorldAreaData;
                // DeleteFlg reaches Lua as a number, and 0 is truthy there. Scripts should test it
                // with == 0 or == 1 rather than using it directly as a condition.
                lua.PushInteger(val.DeleteFlg);
                return 1;
			}
			
        }
    }

}
