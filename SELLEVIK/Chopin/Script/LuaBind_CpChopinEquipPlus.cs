/*
 * Exposes the eight integer bonus properties of CpChopinEquipPlus to Lua scripts as paired Get_
 * and Set_ functions, plus a New constructor. OpenLib builds one library table holding every
 * function and makes it its own __index, so method lookups on an object whose metatable is this
 * table fall through to these functions. New wraps a fresh CpChopinEquipPlus with
 * CpLuaStackControl.PushInstance. Every accessor then expects that wrapped object as its first
 * argument, recovers it with ToInstance and reads or writes the matching property. Getters return
 * one integer to Lua and setters return nothing.
 */
using System;
using UnityEngine;
using UniLua;
using SELLEVIK.Chopin;
namespace SELLEVIK.Chopin.Script
{
	public sealed class LuaBind_CpChopinEquipPlus : ICpLuaModule
	{
		/// <summary>
		/// The same string New passes to PushInstance.
		/// </summary>
		public string Name
		{
			get
			{
				return "ChopinEquipPlus";
			}
		}
		
		/// <summary>
		/// Reports CpChopinEquipPlus, the type every handler here casts its self argument to.
		/// </summary>
		public Type OriginalType
		{
			get
			{
				return typeof( CpChopinEquipPlus );
			}
		}
		
		public int OpenLib( ILuaState lua )
		{
			// Each pair maps a Lua-visible name to a static handler; a handler whose name is left
			// out of this array cannot be reached from Lua.
			NameFuncPair[] define = new NameFuncPair[]
			{
				new NameFuncPair( "Get_PlusHP", _get_PlusHP ),
				new NameFuncPair( "Set_PlusHP", _set_PlusHP ),
				new NameFuncPair( "Get_PlusMP", _get_PlusMP ),
				new NameFuncPair( "Set_PlusMP", _set_PlusMP ),
				new NameFuncPair( "Get_PlusStr", _get_PlusStr ),
				new NameFuncPair( "Set_PlusStr", _set_PlusStr ),
				new NameFuncPair( "Get_PlusVit", _get_PlusVit ),
				new NameFuncPair( "Set_PlusVit", _set_PlusVit ),
				new NameFuncPair( "Get_PlusInt", _get_PlusInt ),
				new NameFuncPair( "Set_PlusInt", _set_PlusInt ),
				new NameFuncPair( "Get_PlusAgi", _get_PlusAgi ),
				new NameFuncPair( "Set_PlusAgi", _set_PlusAgi ),
				new NameFuncPair( "Get_PlusHit", _get_PlusHit ),
				new NameFuncPair( "Set_PlusHit", _set_PlusHit ),
				new NameFuncPair( "Get_PlusWeight", _get_PlusWeight ),
				new NameFuncPair( "Set_PlusWeight", _set_PlusWeight ),
				new NameFuncPair( "New", __New ),
			};
			
			// L_NewLib leaves one new table holding these functions on top of the stack.
			lua.L_NewLib( define );
			// set metatable __index
			lua.PushValue( -1 );
			// PushValue made a copy of the table, and SetField pops that copy into the original's
			// __index field, so the table points at itself and remains alone on the stack.
			lua.SetField( -2, "__index" );
			// That table is the single value handed back to the code that opens the library.
			return 1;
		}
		
		public static int __New( ILuaState lua )
		{
			// The new object holds whatever values its constructor sets, and its wrapper is the
			// only returned value.
			CpLuaStackControl.PushInstance( lua, "ChopinEquipPlus", new CpChopinEquipPlus() );
			return 1;
		}
		
		private static int _get_PlusHP( ILuaState lua )
		{
			// Slot 1 must hold the object, which a colon call supplies: e:Get_PlusHP() puts e at
			// index 1, while e.Get_PlusHP() leaves index 1 empty, so this check raises the Lua
			// error instead.
			if( !lua.IsTable( 1 ) )
			{
				return lua.L_Error( "Get_PlusHP is function not static." );
			}

			// Self
			var _luaCp_self = CpLuaStackControl.ToInstance( lua, 1 ) as CpChopinEquipPlus;

			// call the C# method.
			lua.PushInteger( _luaCp_self.PlusHP );

			// The property value goes back as a Lua integer, the one result.
			return 1;
		}
		
		private static int _set_PlusHP( ILuaState lua )
		{
			// For e:Set_PlusHP(5) the stack holds e at 1 and 5 at 2, and ToInteger reads the 5; a
			// second argument that is missing, or is neither a number nor a numeric string, is
			// read as 0 and stored.
			if( !lua.IsTable( 1 ) )
			{
				return lua.L_Error( "Set_PlusHP is function not static." );
			}

			// Self
			var _luaCp_self = CpLuaStackControl.ToInstance( lua, 1 ) as CpChopinEquipPlus;

			// call the C# method.
			_luaCp_self.PlusHP = lua.ToInteger( 2 );

			// Nothing is pushed, so the script's call yields no values.
			return 0;
		}
		
		private static int _get_PlusMP( ILuaState lua )
		{
			// Reads PlusMP with the same self check and colon-call rule as Get_PlusHP.
			if( !lua.IsTable( 1 ) )
			{
				return lua.L_Error( "Get_PlusMP is function not static." );
			}

			// Self
			var _luaCp_self = CpLuaStackControl.ToInstance( lua, 1 ) as CpChopinEquipPlus;

			// call the C# method.
			lua.PushInteger( _luaCp_self.PlusMP );

			return 1;
		}
		
		private static int _set_PlusMP( ILuaState lua )
		{
			// Writes the second argument into PlusMP; as with PlusHP, a missing or non-numeric
			// value stores 0.
			if( !lua.IsTable( 1 ) )
			{
				return lua.L_Error( "Set_PlusMP is function not static." );
			}

			// Self
			var _luaCp_self = CpLuaStackControl.ToInstance( lua, 1 ) as CpChopinEquipPlus;

			// call the C# method.
			_luaCp_self.PlusMP = lua.ToInteger( 2 );

			return 0;
		}
		
		private static int _get_PlusStr( ILuaState lua )
		{
			// PlusStr, PlusVit, PlusInt, PlusAgi, PlusHit and PlusWeight follow the same getter
			// and setter shape, differing only in the property they touch.
			if( !lua.IsTable( 1 ) )
			{
				return lua.L_Error( "Get_PlusStr is function not static." );
			}

			// Self
			var _luaCp_self = CpLuaStackControl.ToInstance( lua, 1 ) as CpChopinEquipPlus;

			// call the C# method.
			lua.PushInteger( _luaCp_self.PlusStr );

			return 1;
		}
		
		private static int _set_PlusStr( ILuaState lua )
		{
			if( !lua.IsTable( 1 ) )
			{
				return lua.L_Error( "Set_PlusStr is function not static." );
			}

			// Self
			var _luaCp_self = CpLuaStackControl.ToInstance( lua, 1 ) as CpChopinEquipPlus;

			// call the C# method.
			_luaCp_self.PlusStr = lua.ToInteger( 2 );

			return 0;
		}
		
		private static int _get_PlusVit( ILuaState lua )
		{
			if( !lua.IsTable( 1 ) )
			{
				return lua.L_Error( "Get_PlusVit is function not static." );
			}

			// Self
			var _luaCp_self = CpLuaStackControl.ToInstance( lua, 1 ) as CpChopinEquipPlus;

			// call the C# method.
			lua.PushInteger( _luaCp_self.PlusVit );

			return 1;
		}
		
		private static int _set_PlusVit( ILuaState lua )
		{
			if( !lua.IsTable( 1 ) )
			{
				return lua.L_Error( "Set_PlusVit is function not static." );
			}

			// Self
			var _luaCp_self = CpLuaStackControl.ToInstance( lua, 1 ) as CpChopinEquipPlus;

			// call the C# method.
			_luaCp_self.PlusVit = lua.ToInteger( 2 );

			return 0;
		}
		
		private static int _get_PlusInt( ILuaState lua )
		{
			if( !lua.IsTable( 1 ) )
			{
				return lua.L_Error( "Get_PlusInt is function not static." );
			}

			// Self
			var _luaCp_self = CpLuaStackControl.ToInstance( lua, 1 ) as CpChopinEquipPlus;

			// call the C# method.
			lua.PushInteger( _luaCp_self.PlusInt );

			return 1;
		}
		
		private static int _set_PlusInt( ILuaState lua )
		{
			if( !lua.IsTable( 1 ) )
			{
				return lua.L_Error( "Set_PlusInt is function not static." );
			}

			// Self
			var _luaCp_self = CpLuaStackControl.ToInstance( lua, 1 ) as CpChopinEquipPlus;

			// call the C# method.
			_luaCp_self.PlusInt = lua.ToInteger( 2 );

			return 0;
		}
		
		private static int _get_PlusAgi( ILuaState lua )
		{
			if( !lua.IsTable( 1 ) )
			{
				return lua.L_Error( "Get_PlusAgi is function not static." );
			}

			// Self
			var _luaCp_self = CpLuaStackControl.ToInstance( lua, 1 ) as CpChopinEquipPlus;

			// call the C# method.
			lua.PushInteger( _luaCp_self.PlusAgi );

			return 1;
		}
		
		private static int _set_PlusAgi( ILuaState lua )
		{
			if( !lua.IsTable( 1 ) )
			{
				return lua.L_Error( "Set_PlusAgi is function not static." );
			}

			// Self
			var _luaCp_self = CpLuaStackControl.ToInstance( lua, 1 ) as CpChopinEquipPlus;

			// call the C# method.
			_luaCp_self.PlusAgi = lua.ToInteger( 2 );

			return 0;
		}
		
		private static int _get_PlusHit( ILuaState lua )
		{
			if( !lua.IsTable( 1 ) )
			{
				return lua.L_Error( "Get_PlusHit is function not static." );
			}

			// Self
			var _luaCp_self = CpLuaStackControl.ToInstance( lua, 1 ) as CpChopinEquipPlus;

			// call the C# method.
			lua.PushInteger( _luaCp_self.PlusHit );

			return 1;
		}
		
		private static int _set_PlusHit( ILuaState lua )
		{
			if( !lua.IsTable( 1 ) )
			{
				return lua.L_Error( "Set_PlusHit is function not static." );
			}

			// Self
			var _luaCp_self = CpLuaStackControl.ToInstance( lua, 1 ) as CpChopinEquipPlus;

			// call the C# method.
			_luaCp_self.PlusHit = lua.ToInteger( 2 );

			return 0;
		}
		
		private static int _get_PlusWeight( ILuaState lua )
		{
			if( !lua.IsTable( 1 ) )
			{
				return lua.L_Error( "Get_PlusWeight is function not static." );
			}

			// Self
			var _luaCp_self = CpLuaStackControl.ToInstance( lua, 1 ) as CpChopinEquipPlus;

			// call the C# method.
			lua.PushInteger( _luaCp_self.PlusWeight );

			return 1;
		}
		
		private static int _set_PlusWeight( ILuaState lua )
		{
			if( !lua.IsTable( 1 ) )
			{
				// Each error text names its Lua function, so a failing dot call shows which
				// accessor was misused.
				return lua.L_Error( "Set_PlusWeight is function not static." );
			}

			// Self
			var _luaCp_self = CpLuaStackControl.ToInstance( lua, 1 ) as CpChopinEquipPlus;

			// call the C# method.
			_luaCp_self.PlusWeight = lua.ToInteger( 2 );

			return 0;
		}
	}
}
