/*
 * Exposes BattleActionLuaFunction to Lua as a library with a constructor and an AddLuaRequest
 * method that takes an instance as its first argument.
 */
using System;
using UniLua;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;

// LuaScriptBinderにより生成
public sealed class LuaBind_BattleActionLuaFunction : ICpLuaModule
{
	public string Name { get { return "BattleActionLuaFunction"; } }
	public Type OriginalType { get { return typeof(BattleActionLuaFunction); } }
	public int OpenLib(ILuaState lua)
	{
		var array = new NameFuncPair[]
		{
			new NameFuncPair( "AddLuaRequest", AddLuaRequest ),
			new NameFuncPair( "New", __New ),
		};

		lua.L_NewLib( array );
		// Sets the library's __index to the table itself and leaves that table on the stack as the
		// single return value.
		lua.PushValue( -1 );
		lua.SetField( -2, "__index" );
		return 1;
	}

	public static int __New( ILuaState lua )
	{
		CpLuaStackControl.PushInstance( lua, "BattleActionLuaFunction", new BattleActionLuaFunction() );
		return 1;
	}


	private static int AddLuaRequest( ILuaState lua )
	{
		// Argument 1 must be the instance table, as with colon call syntax; argument 2 is read as
		// the request table.
		if ( lua.IsTable( 1 ) == false ) { return lua.L_Error( "AddLuaRequest is function not static.");}

		var self = CpLuaStackControl.ToInstance( lua, 1 ) as BattleActionLuaFunction;
		var request1 = CpLuaStackControl.ToTable( lua, 2 );

		// The stack is cleared before calling into C#, and no Lua values are returned.
		lua.SetTop(0);
		self.AddLuaRequest( lua, request1 );

		return 0;
	}

}
