/*
 * Exposes GachaEventDiscountData records to Lua scripts as a read-only library. OpenLib registers
 * one getter per field plus a New constructor in a table that is its own __index. __New wraps a
 * fresh record with CpLuaStackControl.PushInstance under the same string that Name returns. Each
 * getter expects the record as its first Lua argument (called as obj:Get_X()), raises a Lua error
 * when that argument is not a table, unwraps it with CpLuaStackControl.ToInstance, pushes one
 * field and returns one result. No setters are registered, so these functions can only read
 * fields.
 */
#pragma warning disable 436
using System;
using SELLEVIK.Chopin.Script;
using UnityEngine;
using UniLua;

namespace SELLEVIK.Chopin {
	using GachaEventDiscountData = SELLEVIK.Chopin.GachaEventDiscountTable.GachaEventDiscountData;
	public sealed class LuaBind_GachaEventDiscountData : ICpLuaModule
	{
		/// <summary>
		/// The Lua-side name; __New passes the same literal to PushInstance, so a rename has to
		/// change both places.
		/// </summary>
		public string Name{ get { return "GachaEventDiscountData"; } }
		public Type OriginalType{ get { return typeof(SELLEVIK.Chopin.GachaEventDiscountTable.GachaEventDiscountData);  } }
		public int OpenLib(ILuaState lua)
		{
			// Each string is the key Lua code looks up; the constructor is exposed as New while
			// the C# method is named __New.
			var l_Reg = new NameFuncPair[]
			{
				  new NameFuncPair("Get_GachaEventDiscountId", Get_GachaEventDiscountId),
				  new NameFuncPair("Get_GachaEventId", Get_GachaEventId),
				  new NameFuncPair("Get_GachaId", Get_GachaId),
				  new NameFuncPair("Get_GachaThemeId", Get_GachaThemeId),
				  new NameFuncPair("Get_Description", Get_Description),
				  new NameFuncPair("Get_DiscountWay", Get_DiscountWay),
				  new NameFuncPair("Get_ExecuteTimes", Get_ExecuteTimes),
				  new NameFuncPair("Get_PriceAfterDiscount", Get_PriceAfterDiscount),
				  new NameFuncPair("Get_CreateTime", Get_CreateTime),
				  new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
				  new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
				  new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
				  new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
				  new NameFuncPair("New",__New),
			};

			// L_NewLib leaves a new table holding these functions on top of the stack.
			lua.L_NewLib(l_Reg);
			// Copying the table and storing the copy in its own __index field lets the table act
			// as a metatable whose missing-key lookups fall back to these functions; SetField pops
			// the copy, leaving the one table on the stack.
			lua.PushValue(-1);
			lua.SetField(-2, "__index");

			// One result is returned: the library table left on the stack.
			return 1;
		}
		/// <summary>
		/// Reads no arguments from Lua; creates a default-constructed record and pushes it as the
		/// single result.
		/// </summary>
		public static int __New(ILuaState lua)
		{
			object instance = new GachaEventDiscountData();
			CpLuaStackControl.PushInstance(lua, "GachaEventDiscountData", instance);
			return 1;
		}
		private static int Get_GachaEventDiscountId( ILuaState lua )
		{
			// Index 1 is the receiver; a dot-syntax call without an object leaves index 1 missing
			// or not a table, so a Lua error with this message is raised.
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_GachaEventDiscountId is function not static." );
			}

			// If the value at index 1 is not a GachaEventDiscountData, the as cast yields null and
			// the property read below throws NullReferenceException.
			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventDiscountData;
			lua.PushInteger( instance.GachaEventDiscountId );
			return 1;
		}
		private static int Get_GachaEventId( ILuaState lua )
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_GachaEventId is function not static." );
			}

			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventDiscountData;
			lua.PushInteger( instance.GachaEventId );
			return 1;
		}
		private static int Get_GachaId( ILuaState lua )
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_GachaId is function not static." );
			}

			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventDiscountData;
			lua.PushInteger( instance.GachaId );
			return 1;
		}
		private static int Get_GachaThemeId( ILuaState lua )
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_GachaThemeId is function not static." );
			}

			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventDiscountData;
			lua.PushInteger( instance.GachaThemeId );
			return 1;
		}
		private static int Get_Description( ILuaState lua )
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_Description is function not static." );
			}

			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventDiscountData;
			// A null Description becomes Lua nil rather than a string, so scripts must test for
			// nil before using it.
			if ( instance.Description == null )
			{
				lua.PushNil();
			}else{
				lua.PushString( instance.Description );
			}
			return 1;
		}
		private static int Get_DiscountWay( ILuaState lua )
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_DiscountWay is function not static." );
			}

			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventDiscountData;
			lua.PushInteger( instance.DiscountWay );
			return 1;
		}
		private static int Get_ExecuteTimes( ILuaState lua )
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_ExecuteTimes is function not static." );
			}

			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventDiscountData;
			lua.PushInteger( instance.ExecuteTimes );
			return 1;
		}
		private static int Get_PriceAfterDiscount( ILuaState lua )
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_PriceAfterDiscount is function not static." );
			}

			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventDiscountData;
			lua.PushInteger( instance.PriceAfterDiscount );
			return 1;
		}
		private static int Get_CreateTime( ILuaState lua )
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_CreateTime is function not static." );
			}

			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventDiscountData;
			// Time fields are cast to ulong and pushed with PushUInt64, unlike the other fields,
			// which go through PushInteger.
			lua.PushUInt64( (ulong)instance.CreateTime );
			return 1;
		}
		private static int Get_CreateUserId( ILuaState lua )
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_CreateUserId is function not static." );
			}

			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventDiscountData;
			lua.PushInteger( instance.CreateUserId );
			return 1;
		}
		private static int Get_UpdateTime( ILuaState lua )
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_UpdateTime is function not static." );
			}

			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventDiscountData;
			// Same ulong conversion as Get_CreateTime.
			lua.PushUInt64( (ulong)instance.UpdateTime );
			return 1;
		}
		private static int Get_UpdateUserId( ILuaState lua )
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_UpdateUserId is function not static." );
			}

			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventDiscountData;
			lua.PushInteger( instance.UpdateUserId );
			return 1;
		}
		private static int Get_DeleteFlg( ILuaState lua )
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_DeleteFlg is function not static." );
			}

			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventDiscountData;
			lua.PushInteger( instance.DeleteFlg );
			return 1;
		}
	}
}
