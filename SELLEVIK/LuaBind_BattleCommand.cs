/*
 * Exposes CpBattleCommandContainer.BattleCommand to Lua with a constructor and GetTargetList,
 * which returns the target ids as a Lua array.
 */
using System;
using UniLua;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;

// LuaScriptBinderにより生成
public sealed class LuaBind_BattleCommand : ICpLuaModule
{
	public string Name { get { return "BattleCommand"; } }
	public Type OriginalType { get { return typeof(CpBattleCommandContainer.BattleCommand); } }
	public int OpenLib(ILuaState lua)
	{
		var array = new NameFuncPair[]
		{
			new NameFuncPair( "GetTargetList", GetTargetList ),
			new NameFuncPair( "New", __New ),
		};

		lua.L_NewLib( array );
		lua.PushValue( -1 );
		lua.SetField( -2, "__index" );
		return 1;
	}

	public static int __New( ILuaState lua )
	{
		CpLuaStackControl.PushInstance( lua, "BattleCommand", new CpBattleCommandContainer.BattleCommand() );
		return 1;
	}


	private static int GetTargetList( ILuaState lua )
	{
		// Requires the instance as argument 1, so Lua must call it as cmd:GetTargetList().
		if ( lua.IsTable( 1 ) == false ) { return lua.L_Error( "GetTargetList is function not static.");}

		var self = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleCommandContainer.BattleCommand;

		lua.SetTop(0);
		long[] retValue1 = self.GetTargetList(  );
		// A null list becomes nil in Lua, which differs from an empty array.
		if ( retValue1 == null )
		{
			lua.PushNil();
			return 1;
		}
		// Each long is boxed into object[] for PushArray, e.g. {3, 7} becomes a two-element Lua
		// array.
		object[] values = new object[ retValue1.Length ];
		for ( int i = 0; i < retValue1.Length; ++i )
		{
			values[ i ] = retValue1[ i ];
		}

		CpLuaStackControl.PushArray( lua, values );
		return 1;
	}
}
