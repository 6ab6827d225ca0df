/*
 * Gives Lua scripts query access to equipment and ability data through CpChopinSaveAccessor.
 * OpenLib registers eight query functions plus New in one table that serves as its own __index.
 * Each query checks that slot 1 holds the wrapped accessor, copies its arguments off the stack,
 * empties the stack, calls the C# method and pushes one result. Results go back in four forms:
 * plain integers, an unsigned 64-bit id, an instance wrapped by PushInstance, and either light
 * userdata or nil.
 */
using System;
using UnityEngine;
using UniLua;
using SELLEVIK.Chopin;
namespace SELLEVIK.Chopin.Script
{
	public sealed class LuaBind_CpChopinSaveAccessor : ICpLuaModule
	{
		public string Name
		{
			get
			{
				return "ChopinSaveAccessor";
			}
		}
		
		public Type OriginalType
		{
			get
			{
				return typeof( CpChopinSaveAccessor );
			}
		}
		
		public int OpenLib( ILuaState lua )
		{
			NameFuncPair[] define = new NameFuncPair[]
			{
				new NameFuncPair( "GetEquipmentIdFromIndex", _GetEquipmentIdFromIndex ),
				new NameFuncPair( "GetEquipmentLevelFromIndex", _GetEquipmentLevelFromIndex ),
				new NameFuncPair( "GetEquipmentExpFromIndex", _GetEquipmentExpFromIndex ),
				new NameFuncPair( "GetEquipmentUserEquipmentId", _GetEquipmentUserEquipmentId ),
				new NameFuncPair( "GetMainWeaponIdFromIndex", _GetMainWeaponIdFromIndex ),
				new NameFuncPair( "GetLooksMainWeaponIdFromIndex", _GetLooksMainWeaponIdFromIndex ),
				new NameFuncPair( "GetEquipmentStatusInfo", _GetEquipmentStatusInfo ),
				new NameFuncPair( "GetAbilityStatusByStatusId", _GetAbilityStatusByStatusId ),
				new NameFuncPair( "New", __New ),
			};
			
			lua.L_NewLib( define );
			// set metatable __index
			lua.PushValue( -1 );
			lua.SetField( -2, "__index" );
			return 1;
		}
		
		public static int __New( ILuaState lua )
		{
			CpLuaStackControl.PushInstance( lua, "ChopinSaveAccessor", new CpChopinSaveAccessor() );
			return 1;
		}
		
		private static int _GetEquipmentIdFromIndex( ILuaState lua )
		{
			if( !lua.IsTable( 1 ) )
			{
				return lua.L_Error( "GetEquipmentIdFromIndex is function not static." );
			}

			// Self
			var _luaCp_self = CpLuaStackControl.ToInstance( lua, 1 ) as CpChopinSaveAccessor;

			// The index is read as an unsigned 64-bit value with ToUInt64, unlike the int slot
			// taken by the two weapon lookups below.
			ulong index = lua.ToUInt64( 2 );

			// adjust stack positions.
			lua.SetTop( 0 );

			// call the C# method.
			int result = _luaCp_self.GetEquipmentIdFromIndex( index );

			// return variable.
			lua.PushInteger( result );

			return 1;
		}
		
		private static int _GetEquipmentLevelFromIndex( ILuaState lua )
		{
			if( !lua.IsTable( 1 ) )
			{
				return lua.L_Error( "GetEquipmentLevelFromIndex is function not static." );
			}

			// Self
			var _luaCp_self = CpLuaStackControl.ToInstance( lua, 1 ) as CpChopinSaveAccessor;

			ulong index = lua.ToUInt64( 2 );

			// adjust stack positions.
			lua.SetTop( 0 );

			// call the C# method.
			int result = _luaCp_self.GetEquipmentLevelFromIndex( index );

			// return variable.
			lua.PushInteger( result );

			return 1;
		}
		
		private static int _GetEquipmentExpFromIndex( ILuaState lua )
		{
			if( !lua.IsTable( 1 ) )
			{
				return lua.L_Error( "GetEquipmentExpFromIndex is function not static." );
			}

			// Self
			var _luaCp_self = CpLuaStackControl.ToInstance( lua, 1 ) as CpChopinSaveAccessor;

			ulong index = lua.ToUInt64( 2 );

			// adjust stack positions.
			lua.SetTop( 0 );

			// call the C# method.
			int result = _luaCp_self.GetEquipmentExpFromIndex( index );

			// return variable.
			lua.PushInteger( result );

			return 1;
		}
		
		private static int _GetEquipmentUserEquipmentId( ILuaState lua )
		{
			if( !lua.IsTable( 1 ) )
			{
				return lua.L_Error( "GetEquipmentUserEquipmentId is function not static." );
			}

			// Self
			var _luaCp_self = CpLuaStackControl.ToInstance( lua, 1 ) as CpChopinSaveAccessor;

			// Arguments sit at 2, 3 and 4 after self, matching a colon call such as
			// e:GetEquipmentUserEquipmentId(id, outer, ignore).
			int equipmentId = lua.ToInteger( 2 );

			bool getOuter;
			// ToBoolean follows Lua truth: nil and false give false, and any other value,
			// including 0, gives true.
			getOuter = lua.ToBoolean( 3 );

			CpLuaTable ignoreTable;
			// CpLuaStackControl converts the fourth argument before the stack is cleared, because
			// after SetTop(0) index 4 no longer exists.
			ignoreTable = CpLuaStackControl.ToTable( lua, 4 );

			// adjust stack positions.
			lua.SetTop( 0 );

			// call the C# method.
			ulong result = _luaCp_self.GetEquipmentUserEquipmentId( equipmentId, getOuter, ignoreTable );

			// return variable.
			lua.PushUInt64( result );

			// PushUInt64 returns the id in the same ulong form that GetEquipmentStatusInfo reads
			// with ToUInt64, so a script can pass this result straight to it.
			return 1;
		}
		
		private static int _GetMainWeaponIdFromIndex( ILuaState lua )
		{
			if( !lua.IsTable( 1 ) )
			{
				return lua.L_Error( "GetMainWeaponIdFromIndex is function not static." );
			}

			// Self
			var _luaCp_self = CpLuaStackControl.ToInstance( lua, 1 ) as CpChopinSaveAccessor;

			// The slot arrives as a plain int.
			int slot = lua.ToInteger( 2 );

			// adjust stack positions.
			lua.SetTop( 0 );

			// call the C# method.
			int result = _luaCp_self.GetMainWeaponIdFromIndex( slot );

			// return variable.
			lua.PushInteger( result );

			return 1;
		}
		
		private static int _GetLooksMainWeaponIdFromIndex( ILuaState lua )
		{
			if( !lua.IsTable( 1 ) )
			{
				return lua.L_Error( "GetLooksMainWeaponIdFromIndex is function not static." );
			}

			// Self
			var _luaCp_self = CpLuaStackControl.ToInstance( lua, 1 ) as CpChopinSaveAccessor;

			int slot = lua.ToInteger( 2 );

			// adjust stack positions.
			lua.SetTop( 0 );

			// call the C# method.
			int result = _luaCp_self.GetLooksMainWeaponIdFromIndex( slot );

			// return variable.
			lua.PushInteger( result );

			return 1;
		}
		
		private static int _GetEquipmentStatusInfo( ILuaState lua )
		{
			if( !lua.IsTable( 1 ) )
			{
				return lua.L_Error( "GetEquipmentStatusInfo is function not static." );
			}

			// Self
			var _luaCp_self = CpLuaStackControl.ToInstance( lua, 1 ) as CpChopinSaveAccessor;

			ulong userEquipmentId = lua.ToUInt64( 2 );

			// adjust stack positions.
			lua.SetTop( 0 );

			// call the C# method.
			CpEquipmentStatusInfo result = _luaCp_self.GetEquipmentStatusInfo( userEquipmentId );

			// return variable.
			CpLuaStackControl.PushInstance( lua, "ChopinEquipmentStatusInfo", result );

			// The status info is pushed through PushInstance under "ChopinEquipmentStatusInfo",
			// the same helper New uses, rather than as light userdata.
			return 1;
		}
		
		private static int _GetAbilityStatusByStatusId( ILuaState lua )
		{
			if( !lua.IsTable( 1 ) )
			{
				return lua.L_Error( "GetAbilityStatusByStatusId is function not static." );
			}

			// Self
			var _luaCp_self = CpLuaStackControl.ToInstance( lua, 1 ) as CpChopinSaveAccessor;

			int tableIndex = lua.ToInteger( 2 );

			// The table index is read from slot 2 and the status id from slot 3, so swapping them
			// in a script swaps the lookup keys.
			int statusId = lua.ToInteger( 3 );

			// adjust stack positions.
			lua.SetTop( 0 );

			// call the C# method.
			AbilityStatusTable.AbilityStatusData result = _luaCp_self.GetAbilityStatusByStatusId( tableIndex, statusId );

			// return variable.
			if( result == null )
			{
				// A null result becomes nil, so a script can test the return directly.
				lua.PushNil();
			}
			else
			{
				// A found row is pushed as light userdata rather than through PushInstance, so it
				// is not a table and fails the IsTable check if passed as self to these bindings.
				lua.PushLightUserData( result );
			}

			// Exactly one value is returned on both branches.
			return 1;
		}
	}
}
