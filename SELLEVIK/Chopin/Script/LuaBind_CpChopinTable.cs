/*
 * Binds CpChopinTable for Lua: New wraps a fresh instance, and five lookup functions each take
 * integer arguments after the self object, call the matching C# method and push back one result.
 * Equipment rows come back as PushInstance objects, ability rows as light userdata or nil,
 * constants as Lua numbers and bit checks as booleans.
 */
using System;
using UnityEngine;
using UniLua;
using SELLEVIK.Chopin;
namespace SELLEVIK.Chopin.Script
{
	public sealed class LuaBind_CpChopinTable : ICpLuaModule
	{
		public string Name
		{
			get
			{
				return "ChopinTable";
			}
		}
		
		public Type OriginalType
		{
			get
			{
				return typeof( CpChopinTable );
			}
		}
		
		public int OpenLib( ILuaState lua )
		{
			NameFuncPair[] define = new NameFuncPair[]
			{
				new NameFuncPair( "GetEquipmentTableFromId", _GetEquipmentTableFromId ),
				new NameFuncPair( "GetEquipmentInstallGroup", _GetEquipmentInstallGroup ),
				new NameFuncPair( "GetAbilityByStatusId", _GetAbilityByStatusId ),
				new NameFuncPair( "GetConstantNumberTableFromId", _GetConstantNumberTableFromId ),
				new NameFuncPair( "CheckBitFlg", _CheckBitFlg ),
				new NameFuncPair( "New", __New ),
			};
			
			// As in the other bindings, the table becomes its own __index, so the lookups resolve
			// through it.
			lua.L_NewLib( define );
			// set metatable __index
			lua.PushValue( -1 );
			lua.SetField( -2, "__index" );
			return 1;
		}
		
		public static int __New( ILuaState lua )
		{
			CpLuaStackControl.PushInstance( lua, "ChopinTable", new CpChopinTable() );
			return 1;
		}
		
		private static int _GetEquipmentTableFromId( ILuaState lua )
		{
			if( !lua.IsTable( 1 ) )
			{
				return lua.L_Error( "GetEquipmentTableFromId is function not static." );
			}

			// Self
			var _luaCp_self = CpLuaStackControl.ToInstance( lua, 1 ) as CpChopinTable;

			// Only the id is read here; the row found for it is later pushed with PushInstance
			// under the name "EquipmentData".
			int equipmentId = lua.ToInteger( 2 );

			// adjust stack positions.
			lua.SetTop( 0 );

			// call the C# method.
			EquipmentTable.EquipmentData result = _luaCp_self.GetEquipmentTableFromId( equipmentId );

			// return variable.
			CpLuaStackControl.PushInstance( lua, "EquipmentData", result );

			return 1;
		}
		
		private static int _GetEquipmentInstallGroup( ILuaState lua )
		{
			if( !lua.IsTable( 1 ) )
			{
				return lua.L_Error( "GetEquipmentInstallGroup is function not static." );
			}

			// Self
			var _luaCp_self = CpLuaStackControl.ToInstance( lua, 1 ) as CpChopinTable;

			int equipmentId = lua.ToInteger( 2 );

			// adjust stack positions.
			lua.SetTop( 0 );

			// call the C# method.
			int result = _luaCp_self.GetEquipmentInstallGroup( equipmentId );

			// return variable.
			lua.PushInteger( result );

			return 1;
		}
		
		private static int _GetAbilityByStatusId( ILuaState lua )
		{
			if( !lua.IsTable( 1 ) )
			{
				return lua.L_Error( "GetAbilityByStatusId is function not static." );
			}

			// Self
			var _luaCp_self = CpLuaStackControl.ToInstance( lua, 1 ) as CpChopinTable;

			int tableIndex = lua.ToInteger( 2 );

			// Slot 2 is the table index and slot 3 the status id, in the same order as the save
			// accessor's ability lookup.
			int statusId = lua.ToInteger( 3 );

			// adjust stack positions.
			lua.SetTop( 0 );

			// call the C# method.
			AbilityTable.AbilityData result = _luaCp_self.GetAbilityByStatusId( tableIndex, statusId );

			// return variable.
			if( result == null )
			{
				// A missing row becomes nil, so a script can branch on the return.
				lua.PushNil();
			}
			else
			{
				// A found row is handed over as light userdata rather than being wrapped by
				// PushInstance.
				lua.PushLightUserData( result );
			}

			return 1;
		}
		
		private static int _GetConstantNumberTableFromId( ILuaState lua )
		{
			if( !lua.IsTable( 1 ) )
			{
				return lua.L_Error( "GetConstantNumberTableFromId is function not static." );
			}

			// Self
			var _luaCp_self = CpLuaStackControl.ToInstance( lua, 1 ) as CpChopinTable;

			// PushNumber widens the float result to a double, so a constant of 0.1f reaches Lua as
			// roughly 0.10000000149, not 0.1.
			int id = lua.ToInteger( 2 );

			// adjust stack positions.
			lua.SetTop( 0 );

			// call the C# method.
			float result = _luaCp_self.GetConstantNumberTableFromId( id );

			// return variable.
			lua.PushNumber( result );

			return 1;
		}
		
		private static int _CheckBitFlg( ILuaState lua )
		{
			if( !lua.IsTable( 1 ) )
			{
				return lua.L_Error( "CheckBitFlg is function not static." );
			}

			// Self
			var _luaCp_self = CpLuaStackControl.ToInstance( lua, 1 ) as CpChopinTable;

			int bit = lua.ToInteger( 2 );

			// Both values are read with ToInteger in the order bit, then flag, and are passed to
			// CheckBitFlg unchanged; the answer returns as a Lua boolean, not as 0 or 1.
			int flag = lua.ToInteger( 3 );

			// adjust stack positions.
			lua.SetTop( 0 );

			// call the C# method.
			bool result = _luaCp_self.CheckBitFlg( bit, flag );

			// return variable.
			lua.PushBoolean( result );

			return 1;
		}
	}
}
