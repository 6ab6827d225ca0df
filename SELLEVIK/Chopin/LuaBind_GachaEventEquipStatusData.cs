/*
 * Exposes GachaEventEquipStatusData records, including their equipment stat fields, to Lua scripts
 * as a read-only library. OpenLib builds a table of getters plus a New constructor and makes that
 * table its own __index, so it can serve as a metatable for wrapped records. __New creates an
 * empty record and hands it to CpLuaStackControl.PushInstance under the string returned by Name.
 * Every getter takes the record as Lua argument 1, raises a Lua error when that argument is not a
 * table, unwraps it through CpLuaStackControl.ToInstance, and pushes exactly one value. The
 * binding has no setters, so Lua code cannot change a record through these functions.
 */
#pragma warning disable 436
using System;
using SELLEVIK.Chopin.Script;
using UnityEngine;
using UniLua;

namespace SELLEVIK.Chopin {
	using GachaEventEquipStatusData = SELLEVIK.Chopin.GachaEventEquipStatusTable.GachaEventEquipStatusData;
	public sealed class LuaBind_GachaEventEquipStatusData : ICpLuaModule
	{
		/// <summary>
		/// Must stay equal to the literal passed to PushInstance in __New, since both name the same
		/// Lua type.
		/// </summary>
		public string Name{ get { return "GachaEventEquipStatusData"; } }
		/// <summary>
		/// Reports the nested table record type that these functions read, the same type the alias
		/// above refers to.
		/// </summary>
		public Type OriginalType{ get { return typeof(SELLEVIK.Chopin.GachaEventEquipStatusTable.GachaEventEquipStatusData);  } }
		public int OpenLib(ILuaState lua)
		{
			// Lua sees these string keys; New maps to the C# method __New, and every other entry
			// is a Get_ accessor.
			var l_Reg = new NameFuncPair[]
			{
				  new NameFuncPair("Get_GachaEventEquipStatusId", Get_GachaEventEquipStatusId),
				  new NameFuncPair("Get_GachaEventId", Get_GachaEventId),
				  new NameFuncPair("Get_GachaId", Get_GachaId),
				  new NameFuncPair("Get_RarityId", Get_RarityId),
				  new NameFuncPair("Get_ValuableDegree", Get_ValuableDegree),
				  new NameFuncPair("Get_Description", Get_Description),
				  new NameFuncPair("Get_EquipmentId", Get_EquipmentId),
				  new NameFuncPair("Get_Exp", Get_Exp),
				  new NameFuncPair("Get_Hp", Get_Hp),
				  new NameFuncPair("Get_Str", Get_Str),
				  new NameFuncPair("Get_Int", Get_Int),
				  new NameFuncPair("Get_Vit", Get_Vit),
				  new NameFuncPair("Get_Mnd", Get_Mnd),
				  new NameFuncPair("Get_Agi", Get_Agi),
				  new NameFuncPair("Get_Hit", Get_Hit),
				  new NameFuncPair("Get_Dodge", Get_Dodge),
				  new NameFuncPair("Get_Cri", Get_Cri),
				  new NameFuncPair("Get_CreateTime", Get_CreateTime),
				  new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
				  new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
				  new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
				  new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
				  new NameFuncPair("New",__New),
			};

			// Creates a table from the registration array and pushes it.
			lua.L_NewLib(l_Reg);
			// The duplicate is consumed by SetField, which stores the table as its own __index;
			// lookups of missing keys on values using this table as metatable then find the
			// getters.
			lua.PushValue(-1);
			lua.SetField(-2, "__index");

			// The library table is the one value OpenLib returns to Lua.
			return 1;
		}
		/// <summary>
		/// Ignores any Lua arguments and returns one value, a wrapped record whose fields all hold
		/// their default values.
		/// </summary>
		public static int __New(ILuaState lua)
		{
			object instance = new GachaEventEquipStatusData();
			CpLuaStackControl.PushInstance(lua, "GachaEventEquipStatusData", instance);
			return 1;
		}
		private static int Get_GachaEventEquipStatusId( ILuaState lua )
		{
			// Guards against dot-syntax calls such as Data.Get_X(), where no table sits at index
			// 1; the message is raised as a Lua error.
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_GachaEventEquipStatusId is function not static." );
			}

			// ToInstance returns an object; the as cast makes it null for any other type, and the
			// next line then throws NullReferenceException instead of raising a Lua error.
			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventEquipStatusData;
			lua.PushInteger( instance.GachaEventEquipStatusId );
			return 1;
		}
		private static int Get_GachaEventId( ILuaState lua )
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_GachaEventId is function not static." );
			}

			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventEquipStatusData;
			lua.PushInteger( instance.GachaEventId );
			return 1;
		}
		private static int Get_GachaId( ILuaState lua )
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_GachaId is function not static." );
			}

			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventEquipStatusData;
			lua.PushInteger( instance.GachaId );
			return 1;
		}
		private static int Get_RarityId( ILuaState lua )
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_RarityId is function not static." );
			}

			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventEquipStatusData;
			lua.PushInteger( instance.RarityId );
			return 1;
		}
		private static int Get_ValuableDegree( ILuaState lua )
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_ValuableDegree is function not static." );
			}

			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventEquipStatusData;
			lua.PushInteger( instance.ValuableDegree );
			return 1;
		}
		private static int Get_Description( ILuaState lua )
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_Description is function not static." );
			}

			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventEquipStatusData;
			// Description is the only string field here; null is mapped to nil so Lua receives no
			// string at all.
			if ( instance.Description == null )
			{
				lua.PushNil();
			}else{
				lua.PushString( instance.Description );
			}
			return 1;
		}
		private static int Get_EquipmentId( ILuaState lua )
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_EquipmentId is function not static." );
			}

			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventEquipStatusData;
			lua.PushInteger( instance.EquipmentId );
			return 1;
		}
		private static int Get_Exp( ILuaState lua )
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_Exp is function not static." );
			}

			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventEquipStatusData;
			// Exp and the stat fields that follow (Hp, Str, Int, Vit, Mnd, Agi, Hit, Dodge, Cri)
			// are each pushed as a Lua integer through PushInteger.
			lua.PushInteger( instance.Exp );
			return 1;
		}
		private static int Get_Hp( ILuaState lua )
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_Hp is function not static." );
			}

			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventEquipStatusData;
			lua.PushInteger( instance.Hp );
			return 1;
		}
		private static int Get_Str( ILuaState lua )
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_Str is function not static." );
			}

			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventEquipStatusData;
			lua.PushInteger( instance.Str );
			return 1;
		}
		private static int Get_Int( ILuaState lua )
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_Int is function not static." );
			}

			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventEquipStatusData;
			lua.PushInteger( instance.Int );
			return 1;
		}
		private static int Get_Vit( ILuaState lua )
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_Vit is function not static." );
			}

			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventEquipStatusData;
			lua.PushInteger( instance.Vit );
			return 1;
		}
		private static int Get_Mnd( ILuaState lua )
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_Mnd is function not static." );
			}

			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventEquipStatusData;
			lua.PushInteger( instance.Mnd );
			return 1;
		}
		private static int Get_Agi( ILuaState lua )
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_Agi is function not static." );
			}

			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventEquipStatusData;
			lua.PushInteger( instance.Agi );
			return 1;
		}
		private static int Get_Hit( ILuaState lua )
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_Hit is function not static." );
			}

			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventEquipStatusData;
			lua.PushInteger( instance.Hit );
			return 1;
		}
		private static int Get_Dodge( ILuaState lua )
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_Dodge is function not static." );
			}

			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventEquipStatusData;
			lua.PushInteger( instance.Dodge );
			return 1;
		}
		private static int Get_Cri( ILuaState lua )
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_Cri is function not static." );
			}

			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventEquipStatusData;
			lua.PushInteger( instance.Cri );
			return 1;
		}
		private static int Get_CreateTime( ILuaState lua )
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_CreateTime is function not static." );
			}

			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventEquipStatusData;
			// The timestamp is cast to ulong and sent through PushUInt64, the only getters in this
			// binding that do not use PushInteger.
			lua.PushUInt64( (ulong)instance.CreateTime );
			return 1;
		}
		private static int Get_CreateUserId( ILuaState lua )
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_CreateUserId is function not static." );
			}

			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventEquipStatusData;
			lua.PushInteger( instance.CreateUserId );
			return 1;
		}
		private static int Get_UpdateTime( ILuaState lua )
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_UpdateTime is function not static." );
			}

			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventEquipStatusData;
			// Uses the same ulong cast and PushUInt64 as Get_CreateTime.
			lua.PushUInt64( (ulong)instance.UpdateTime );
			return 1;
		}
		private static int Get_UpdateUserId( ILuaState lua )
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_UpdateUserId is function not static." );
			}

			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventEquipStatusData;
			lua.PushInteger( instance.UpdateUserId );
			return 1;
		}
		private static int Get_DeleteFlg( ILuaState lua )
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error( "Get_DeleteFlg is function not static." );
			}

			var instance = CpLuaStackControl.ToInstance( lua, 1) as GachaEventEquipStatusData;
			// DeleteFlg is pushed as an integer, not a Lua boolean, so scripts have to compare it
			// against numbers.
			lua.PushInteger( instance.DeleteFlg );
			return 1;
		}
	}
}
