/*
 * Lets Lua scripts create a CpChopinRandom through New and call GetRandom on it with a colon call.
 * GetRandom reads one integer argument, forwards it to the C# method and returns that method's
 * integer result.
 */
using System;
using UnityEngine;
using UniLua;
using SELLEVIK.Chopin;
namespace SELLEVIK.Chopin.Script
{
	public sealed class LuaBind_CpChopinRandom : ICpLuaModule
	{
		public string Name
		{
			get
			{
				return "ChopinRandom";
			}
		}
		
		public Type OriginalType
		{
			get
			{
				return typeof( CpChopinRandom );
			}
		}
		
		public int OpenLib( ILuaState lua )
		{
			NameFuncPair[] define = new NameFuncPair[]
			{
				new NameFuncPair( "GetRandom", _GetRandom ),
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
			CpLuaStackControl.PushInstance( lua, "ChopinRandom", new CpChopinRandom() );
			return 1;
		}
		
		private static int _GetRandom( ILuaState lua )
		{
			if( !lua.IsTable( 1 ) )
			{
				return lua.L_Error( "GetRandom is function not static." );
			}

			// Self
			var _luaCp_self = CpLuaStackControl.ToInstance( lua, 1 ) as CpChopinRandom;

			// The argument is copied into a local before SetTop(0) empties the stack, so the
			// pushed result is the only value left when the function returns.
			int max = lua.ToInteger( 2 );

			// adjust stack positions.
			lua.SetTop( 0 );

			// call the C# method.
			int result = _luaCp_self.GetRandom( max );

			// return variable.
			lua.PushInteger( result );

			return 1;
		}
	}
}
