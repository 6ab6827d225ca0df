/*
 * Lets Lua scripts create CpEquipmentLooksInfo objects and read or write their four integer slot
 * indices and four visibility flags, each with a getter and a setter. OpenLib registers all
 * accessors plus New in one table and sets that table as its own __index. New hands a fresh object
 * to CpLuaStackControl.PushInstance. Every accessor expects that object as argument 1 and resolves
 * it with CpLuaStackControl.ToInstance. The flag accessors are registered as IsInVisible… while
 * the C# properties are spelled IsInvisible…, so scripts must use the registered spelling.
 */
using UnityEngine;
using UniLua;

using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;



public sealed class LuaBind_CpEquipmentLooksInfo : ICpLuaModule
{
	public LuaBind_CpEquipmentLooksInfo () {}

	/// <summary>
	/// Same literal as the one __New passes to PushInstance; OriginalType names the wrapped C#
	/// type.
	/// </summary>
	public string Name {
		get{ return "CpEquipmentLooksInfo"; }
	}

	public System.Type OriginalType {
		get{ return typeof( CpEquipmentLooksInfo ); }
	}

	/// <summary>
	/// Returns 1 because the library table is the only value left on the stack.
	/// </summary>
	public int OpenLib( ILuaState lua )
	{
		// The Lua-facing names listed here are the only spelling scripts can use, including the
		// capital V in IsInVisible.
		NameFuncPair[] memberFuncs = new NameFuncPair[]
		{
			//! フィールド操作関係.
			new NameFuncPair( "Get_HeadEquipIndex", Get_HeadEquipIndex ),
			new NameFuncPair( "Set_HeadEquipIndex", Set_HeadEquipIndex ),
			new NameFuncPair( "Get_ArmorEquipIndex", Get_ArmorEquipIndex ),
			new NameFuncPair( "Set_ArmorEquipIndex", Set_ArmorEquipIndex ),
			new NameFuncPair( "Get_GauntletEquipIndex", Get_GauntletEquipIndex ),
			new NameFuncPair( "Set_GauntletEquipIndex", Set_GauntletEquipIndex ),
			new NameFuncPair( "Get_BootsEquipIndex", Get_BootsEquipIndex ),
			new NameFuncPair( "Set_BootsEquipIndex", Set_BootsEquipIndex ),
			new NameFuncPair( "Get_IsInVisibleHead", Get_IsInVisibleHead ),
			new NameFuncPair( "Set_IsInVisibleHead", Set_IsInVisibleHead ),
			new NameFuncPair( "Get_IsInVisibleArmor", Get_IsInVisibleArmor ),
			new NameFuncPair( "Set_IsInVisibleArmor", Set_IsInVisibleArmor ),
			new NameFuncPair( "Get_IsInVisibleGauntlet", Get_IsInVisibleGauntlet ),
			new NameFuncPair( "Set_IsInVisibleGauntlet", Set_IsInVisibleGauntlet ),
			new NameFuncPair( "Get_IsInVisibleBoots", Get_IsInVisibleBoots ),
			new NameFuncPair( "Set_IsInVisibleBoots", Set_IsInVisibleBoots ),
			//! コンストラクタ( インスタンス生成 ).
			new NameFuncPair( "New", __New ),
		};
		lua.L_NewLib( memberFuncs );
		// The table is copied so that SetField can pop the copy while storing t.__index = t,
		// leaving the original as the result.
		lua.PushValue( -1 );
		lua.SetField( -2, "__index" );
		return 1;
	}
	/// <summary>
	/// Takes no arguments from Lua; always pushes one default-constructed object.
	/// </summary>
	public static int __New( ILuaState lua )
	{
		CpLuaStackControl.PushInstance( lua, "CpEquipmentLooksInfo",  new CpEquipmentLooksInfo() );
		return 1;
	}
	private static int Get_HeadEquipIndex( ILuaState lua )
	{
		// A call without the object as argument 1, such as a dot call missing self, stops here
		// with a Lua error.
		if(!lua.IsTable(1)){ return lua.L_Error( "Get_HeadEquipIndex is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentLooksInfo;
		lua.PushInteger( _instance.HeadEquipIndex );
		return 1;
	}
	private static int Set_HeadEquipIndex( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Set_HeadEquipIndex is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentLooksInfo;
		// Argument 2 is converted by ToInteger and stored without any range check.
		_instance.HeadEquipIndex = lua.ToInteger( 2 );
		// Setters return 0 because they push no results.
		return 0;
	}
	private static int Get_ArmorEquipIndex( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Get_ArmorEquipIndex is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentLooksInfo;
		lua.PushInteger( _instance.ArmorEquipIndex );
		return 1;
	}
	private static int Set_ArmorEquipIndex( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Set_ArmorEquipIndex is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentLooksInfo;
		_instance.ArmorEquipIndex = lua.ToInteger( 2 );
		return 0;
	}
	private static int Get_GauntletEquipIndex( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Get_GauntletEquipIndex is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentLooksInfo;
		lua.PushInteger( _instance.GauntletEquipIndex );
		return 1;
	}
	private static int Set_GauntletEquipIndex( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Set_GauntletEquipIndex is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentLooksInfo;
		_instance.GauntletEquipIndex = lua.ToInteger( 2 );
		return 0;
	}
	private static int Get_BootsEquipIndex( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Get_BootsEquipIndex is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentLooksInfo;
		lua.PushInteger( _instance.BootsEquipIndex );
		return 1;
	}
	private static int Set_BootsEquipIndex( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Set_BootsEquipIndex is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentLooksInfo;
		_instance.BootsEquipIndex = lua.ToInteger( 2 );
		return 0;
	}
	/// <summary>
	/// The visibility getters push Lua booleans, so scripts receive true/false rather than numbers.
	/// </summary>
	private static int Get_IsInVisibleHead( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Get_IsInVisibleHead is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentLooksInfo;
		lua.PushBoolean( _instance.IsInvisibleHead );
		return 1;
	}
	private static int Set_IsInVisibleHead( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Set_IsInVisibleHead is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentLooksInfo;
		// ToBoolean uses Lua truthiness: only nil and false give false. Passing 0 therefore sets
		// the flag to true, and omitting the argument sets it to false.
		_instance.IsInvisibleHead = lua.ToBoolean( 2 );
		return 0;
	}
	private static int Get_IsInVisibleArmor( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Get_IsInVisibleArmor is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentLooksInfo;
		lua.PushBoolean( _instance.IsInvisibleArmor );
		return 1;
	}
	private static int Set_IsInVisibleArmor( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Set_IsInVisibleArmor is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentLooksInfo;
		_instance.IsInvisibleArmor = lua.ToBoolean( 2 );
		return 0;
	}
	private static int Get_IsInVisibleGauntlet( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Get_IsInVisibleGauntlet is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentLooksInfo;
		lua.PushBoolean( _instance.IsInvisibleGauntlet );
		return 1;
	}
	private static int Set_IsInVisibleGauntlet( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Set_IsInVisibleGauntlet is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentLooksInfo;
		_instance.IsInvisibleGauntlet = lua.ToBoolean( 2 );
		return 0;
	}
	private static int Get_IsInVisibleBoots( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Get_IsInVisibleBoots is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentLooksInfo;
		lua.PushBoolean( _instance.IsInvisibleBoots );
		return 1;
	}
	private static int Set_IsInVisibleBoots( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Set_IsInVisibleBoots is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentLooksInfo;
		// Same truthiness rule as the other flag setters; obj:Set_IsInVisibleBoots(nil) clears the
		// flag.
		_instance.IsInvisibleBoots = lua.ToBoolean( 2 );
		return 0;
	}
}
