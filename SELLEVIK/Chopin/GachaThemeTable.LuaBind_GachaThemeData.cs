/*
 * Lets Lua scripts create gacha theme records and read their fields through UniLua. OpenLib puts
 * New and one getter per field into a single library table that is also its own __index, so a
 * table whose metatable is this library finds the getters through method lookup. Each getter takes
 * the record as argument 1 and raises a Lua error if that argument is not a table. It then gets
 * the C# object back through CpLuaStackControl.ToInstance and pushes one value. Ids, counts and
 * flags go out as integers, and Name and Description as a string or nil. ValidOpenTime and
 * ValidCloseTime go out as strings, and the create, update and delete times as unsigned 64-bit
 * numbers. No setter is registered, so this module gives Lua no way to change a field.
 */
using System;
using SELLEVIK.Chopin.Script;
using UniLua;

namespace SELLEVIK.Chopin
{
    public partial class GachaThemeTable
    {
        /// <summary>
        /// Has no fields, so each Lua call works only with the arguments on the Lua stack. Name
        /// gives the registration name and OriginalType gives the record class it reads.
        /// </summary>
        public sealed class LuaBind_GachaThemeData : ICpLuaModule
        {
		
            /// <summary>
            /// Module name; __New passes the same string to CpLuaStackControl.PushInstance when it
            /// wraps a new record.
            /// </summary>
            public  string Name
            {
                get { return "GachaThemeData";}
            }
		
            /// <summary>
            /// The C# record type behind this binding; each getter casts the object from ToInstance
            /// to this type.
            /// </summary>
            public  Type  OriginalType
            {
                get { return typeof(SELLEVIK.Chopin.GachaThemeTable.GachaThemeData); }
            }
		
            public int OpenLib(ILuaState lua)
            {
                // Maps Lua-visible names to handlers. The Lua name New goes to __New, and every
                // other name matches its handler. A handler left out of this array cannot be
                // reached from Lua.
                NameFuncPair[] funcs = 
                {
                    new NameFuncPair("Get_GachaThemeId", Get_GachaThemeId),
                    new NameFuncPair("Get_GachaId", Get_GachaId),
                    new NameFuncPair("Get_Name", Get_Name),
                    new NameFuncPair("Get_Description", Get_Description),
                    new NameFuncPair("Get_LotTimes", Get_LotTimes),
                    new NameFuncPair("Get_AssetCategoryId", Get_AssetCategoryId),
                    new NameFuncPair("Get_AssetId", Get_AssetId),
                    new NameFuncPair("Get_AssetPrice", Get_AssetPrice),
                    new NameFuncPair("Get_ApologyRarity", Get_ApologyRarity),
                    new NameFuncPair("Get_PlayMode", Get_PlayMode),
                    new NameFuncPair("Get_CanPlayTimes", Get_CanPlayTimes),
                    new NameFuncPair("Get_ValidOpenTime", Get_ValidOpenTime),
                    new NameFuncPair("Get_ValidCloseTime", Get_ValidCloseTime),
                    new NameFuncPair("Get_CreateTime", Get_CreateTime),
                    new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
                    new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
                    new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
                    new NameFuncPair("Get_DeleteTime", Get_DeleteTime),
                    new NameFuncPair("Get_DeleteUserId", Get_DeleteUserId),
                    new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
                    new NameFuncPair("New", __New),
                };
                // Builds a new table that holds these functions and leaves it on top of the stack.
                lua.L_NewLib(funcs);
                // Copies the table reference so that SetField can use up the copy while the
                // original stays on the stack.
                lua.PushValue (-1);
                // Sets lib.__index = lib and pops the copy, so rec:Get_Name() on a table with this
                // metatable resolves to the getter here.
                lua.SetField (-2, "__index");
                // One result: the library table, which is still on top of the stack after the copy
                // was popped.
                return 1;
            }
		
            /// <summary>
            /// Called from Lua as New(). It reads no arguments, so any that are passed are ignored.
            /// The record comes from the parameterless constructor, so every field holds whatever
            /// that constructor sets.
            /// </summary>
            public static int __New(ILuaState lua)
            {
                SELLEVIK.Chopin.GachaThemeTable.GachaThemeData val = new SELLEVIK.Chopin.GachaThemeTable.GachaThemeData();
                // Wraps the record for Lua under the module's name and leaves it as the single
                // return value.
                CpLuaStackControl.PushInstance(lua, "GachaThemeData", val);
                return 1;
            }
		
			 /// <summary>
			 /// Each getter follows the same steps: check argument 1, get the record back, push one
			 /// field, and return 1 as the count of results.
			 /// </summary>
			 private static int Get_GachaThemeId(ILuaState lua)
            {
                // Argument 1 must be the record, as the colon call rec:Get_GachaThemeId()
                // supplies. The dot call rec.Get_GachaThemeId() passes nothing, so slot 1 is none
                // and the check fails.
                if (!lua.IsTable(1))
                {
                    // Reports the misuse as a Lua error carrying this message instead of reading
                    // any field.
                    return lua.L_Error ("Get_GachaThemeId is function not static.");
                }
				
				// Gets back the C# object behind the table in slot 1 and views it as a gacha theme
				// record.
				SELLEVIK.Chopin.GachaThemeTable.GachaThemeData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GachaThemeTable.GachaThemeData;
                lua.PushInteger(val.GachaThemeId);
                return 1;
			}
			 private static int Get_GachaId(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_GachaId is function not static.");
                }
				
				SELLEVIK.Chopin.GachaThemeTable.GachaThemeData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GachaThemeTable.GachaThemeData;
                lua.PushInteger(val.GachaId);
                return 1;
			}
			 private static int Get_Name(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_Name is function not static.");
                }
				
				SELLEVIK.Chopin.GachaThemeTable.GachaThemeData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GachaThemeTable.GachaThemeData;
                // Name may be null. A null is sent as nil, so a script can test rec:Get_Name() ==
                // nil instead of getting a string.
                if (val.Name == null)
				{
					lua.PushNil();
				}
				else
				{
                	lua.PushString(val.Name);
				}
                return 1;
			}
			 private static int Get_Description(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_Description is function not static.");
                }
				
				SELLEVIK.Chopin.GachaThemeTable.GachaThemeData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GachaThemeTable.GachaThemeData;
                // Description gets the same null-to-nil handling as Name.
                if (val.Description == null)
				{
					lua.PushNil();
				}
				else
				{
                	lua.PushString(val.Description);
				}
                return 1;
			}
			 private static int Get_LotTimes(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_LotTimes is function not static.");
                }
				
				SELLEVIK.Chopin.GachaThemeTable.GachaThemeData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GachaThemeTable.GachaThemeData;
                lua.PushInteger(val.LotTimes);
                return 1;
			}
			 private static int Get_AssetCategoryId(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_AssetCategoryId is function not static.");
                }
				
				SELLEVIK.Chopin.GachaThemeTable.GachaThemeData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GachaThemeTable.GachaThemeData;
                lua.PushInteger(val.AssetCategoryId);
                return 1;
			}
			 private static int Get_AssetId(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_AssetId is function not static.");
                }
				
				SELLEVIK.Chopin.GachaThemeTable.GachaThemeData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GachaThemeTable.GachaThemeData;
                lua.PushInteger(val.AssetId);
                return 1;
			}
			 private static int Get_AssetPrice(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_AssetPrice is function not static.");
                }
				
				SELLEVIK.Chopin.GachaThemeTable.GachaThemeData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GachaThemeTable.GachaThemeData;
                // AssetPrice reaches Lua unchanged as an integer, so a script can do arithmetic on
                // it directly.
                lua.PushInteger(val.AssetPrice);
                return 1;
			}
			 private static int Get_ApologyRarity(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_ApologyRarity is function not static.");
                }
				
				SELLEVIK.Chopin.GachaThemeTable.GachaThemeData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GachaThemeTable.GachaThemeData;
                lua.PushInteger(val.ApologyRarity);
                return 1;
			}
			 private static int Get_PlayMode(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_PlayMode is function not static.");
                }
				
				SELLEVIK.Chopin.GachaThemeTable.GachaThemeData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GachaThemeTable.GachaThemeData;
                // PlayMode is pushed as a plain integer, so Lua scripts compare it against
                // numbers, not names.
                lua.PushInteger(val.PlayMode);
                return 1;
			}
			 private static int Get_CanPlayTimes(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_CanPlayTimes is function not static.");
                }
				
				SELLEVIK.Chopin.GachaThemeTable.GachaThemeData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GachaThemeTable.GachaThemeData;
                lua.PushInteger(val.CanPlayTimes);
                return 1;
			}
			 private static int Get_ValidOpenTime(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_ValidOpenTime is function not static.");
                }
				
				SELLEVIK.Chopin.GachaThemeTable.GachaThemeData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GachaThemeTable.GachaThemeData;
                // The validity times are strings in the table, so they reach Lua as strings.
                lua.PushString(val.ValidOpenTime);
                return 1;
			}
			 private static int Get_ValidCloseTime(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_ValidCloseTime is function not static.");
                }
				
				SELLEVIK.Chopin.GachaThemeTable.GachaThemeData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GachaThemeTable.GachaThemeData;
                lua.PushString(val.ValidCloseTime);
                return 1;
			}
			 private static int Get_CreateTime(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_CreateTime is function not static.");
                }
				
				SELLEVIK.Chopin.GachaThemeTable.GachaThemeData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GachaThemeTable.GachaThemeData;
                // The cast to ulong changes how the stored value is read. If the field is a signed
                // type holding a negative number, the default unchecked conversion wraps it, so -1
                // reaches Lua as 18446744073709551615.
                lua.PushUInt64((ulong)val.CreateTime);
                return 1;
			}
			 private static int Get_CreateUserId(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_CreateUserId is function not static.");
                }
				
				SELLEVIK.Chopin.GachaThemeTable.GachaThemeData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GachaThemeTable.GachaThemeData;
                // In this record the creating user's id is an integer and is pushed with
                // PushInteger.
                lua.PushInteger(val.CreateUserId);
                return 1;
			}
			 private static int Get_UpdateTime(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_UpdateTime is function not static.");
                }
				
				SELLEVIK.Chopin.GachaThemeTable.GachaThemeData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GachaThemeTable.GachaThemeData;
                // UpdateTime takes the same ulong conversion as CreateTime, including the wrap for
                // negative signed values.
                lua.PushUInt64((ulong)val.UpdateTime);
                return 1;
			}
			 private static int Get_UpdateUserId(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_UpdateUserId is function not static.");
                }
				
				SELLEVIK.Chopin.GachaThemeTable.GachaThemeData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GachaThemeTable.GachaThemeData;
                lua.PushInteger(val.UpdateUserId);
                return 1;
			}
			 private static int Get_DeleteTime(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_DeleteTime is function not static.");
                }
				
				SELLEVIK.Chopin.GachaThemeTable.GachaThemeData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GachaThemeTable.GachaThemeData;
                // DeleteTime also goes through the ulong cast, so it compares as an unsigned
                // number in Lua like the other time fields.
                lua.PushUInt64((ulong)val.DeleteTime);
                return 1;
			}
			 private static int Get_DeleteUserId(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_DeleteUserId is function not static.");
                }
				
				SELLEVIK.Chopin.GachaThemeTable.GachaThemeData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GachaThemeTable.GachaThemeData;
                lua.PushInteger(val.DeleteUserId);
                return 1;
			}
			 private static int Get_DeleteFlg(ILuaState lua)
            {
                if (!lua.IsTable(1))
                {
                    return lua.L_Error ("Get_DeleteFlg is function not static.");
                }
				
				SELLEVIK.Chopin.GachaThemeTable.GachaThemeData val = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.GachaThemeTable.GachaThemeData;
                // DeleteFlg arrives as a number, and 0 is truthy in Lua. So if rec:Get_DeleteFlg()
                // then holds even when the flag is 0, and a script must compare it with ==
                // instead.
                lua.PushInteger(val.DeleteFlg);
                return 1;
			}
			
        }
    }

}
