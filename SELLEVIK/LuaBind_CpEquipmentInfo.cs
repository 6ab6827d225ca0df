/*
 * Lets Lua scripts create CpEquipmentInfo objects and read or write their equipment index members.
 * OpenLib builds a single function table that holds a Get_/Set_ pair for each integer slot,
 * getters for the two array members, and New. It then makes that table its own __index, so any
 * table that uses it as a metatable falls back to these functions. New pushes a fresh object
 * through CpLuaStackControl.PushInstance. Each accessor takes that value as argument 1, recovers
 * the C# object with CpLuaStackControl.ToInstance, and touches one member, returning one result
 * for a getter and none for a setter.
 */
using UnityEngine;
using UniLua;

using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;



public sealed class LuaBind_CpEquipmentInfo : ICpLuaModule
{
	public LuaBind_CpEquipmentInfo () {}

	/// <summary>
	/// Returns the same literal that __New passes to PushInstance; OriginalType reports the wrapped
	/// C# type.
	/// </summary>
	public string Name {
		get{ return "CpEquipmentInfo"; }
	}

	public System.Type OriginalType {
		get{ return typeof( CpEquipmentInfo ); }
	}

	/// <summary>
	/// Leaves exactly one value, the library table, on the Lua stack, and returns 1 to report that
	/// single result.
	/// </summary>
	public int OpenLib( ILuaState lua )
	{
		// These strings are the keys Lua code calls. The two arrays get no Set_ entry, so this
		// module offers no way to replace them from Lua.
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
			new NameFuncPair( "Get_ShieldEquipIndex", Get_ShieldEquipIndex ),
			new NameFuncPair( "Set_ShieldEquipIndex", Set_ShieldEquipIndex ),
			new NameFuncPair( "Get_MainWeaponIndex", Get_MainWeaponIndex ),
			new NameFuncPair( "Set_MainWeaponIndex", Set_MainWeaponIndex ),
			new NameFuncPair( "Get_SubWeaponIndex1", Get_SubWeaponIndex1 ),
			new NameFuncPair( "Set_SubWeaponIndex1", Set_SubWeaponIndex1 ),
			new NameFuncPair( "Get_SubWeaponIndex2", Get_SubWeaponIndex2 ),
			new NameFuncPair( "Set_SubWeaponIndex2", Set_SubWeaponIndex2 ),
			new NameFuncPair( "Get_SubWeaponIndex3", Get_SubWeaponIndex3 ),
			new NameFuncPair( "Set_SubWeaponIndex3", Set_SubWeaponIndex3 ),
			new NameFuncPair( "Get_SubWeaponIndex4", Get_SubWeaponIndex4 ),
			new NameFuncPair( "Set_SubWeaponIndex4", Set_SubWeaponIndex4 ),
			new NameFuncPair( "Get_SubWeaponIndexArray", Get_SubWeaponIndexArray ),
			new NameFuncPair( "Get_AuxiliaryEquipmentIndexArray", Get_AuxiliaryEquipmentIndexArray ),
			//! コンストラクタ( インスタンス生成 ).
			new NameFuncPair( "New", __New ),
		};
		lua.L_NewLib( memberFuncs );
		// The table is duplicated first because SetField pops the value it stores: stack [t]
		// becomes [t, t], SetField writes t.__index = t and pops the copy, and [t] remains as the
		// return value.
		lua.PushValue( -1 );
		lua.SetField( -2, "__index" );
		return 1;
	}
	/// <summary>
	/// Ignores any arguments and always builds a default-constructed object, which is pushed as the
	/// single result.
	/// </summary>
	public static int __New( ILuaState lua )
	{
		CpLuaStackControl.PushInstance( lua, "CpEquipmentInfo",  new CpEquipmentInfo() );
		return 1;
	}
	/// <summary>
	/// Argument 1 must be the object itself, as supplied by a colon call such as
	/// obj:Get_HeadEquipIndex(). A call with no table in that position raises a Lua error through
	/// L_Error, whose return value is passed back as this function's result.
	/// </summary>
	private static int Get_HeadEquipIndex( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Get_HeadEquipIndex is function not static." ); }
		// Only the type of argument 1 is tested above; ToInstance does the lookup of the C# object
		// behind that table.
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentInfo;
		// The single pushed integer is the value Lua receives.
		lua.PushInteger( _instance.HeadEquipIndex );
		return 1;
	}
	/// <summary>
	/// Takes (object, value). For example, obj:Set_HeadEquipIndex(3) stores 3 in HeadEquipIndex.
	/// </summary>
	private static int Set_HeadEquipIndex( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Set_HeadEquipIndex is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentInfo;
		// ToInteger converts argument 2 without rejecting non-numbers, and no range check happens
		// here, so whatever integer results is stored as-is.
		_instance.HeadEquipIndex = lua.ToInteger( 2 );
		// Zero results, because a setter pushes nothing back to Lua.
		return 0;
	}
	private static int Get_ArmorEquipIndex( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Get_ArmorEquipIndex is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentInfo;
		lua.PushInteger( _instance.ArmorEquipIndex );
		return 1;
	}
	private static int Set_ArmorEquipIndex( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Set_ArmorEquipIndex is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentInfo;
		_instance.ArmorEquipIndex = lua.ToInteger( 2 );
		return 0;
	}
	private static int Get_GauntletEquipIndex( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Get_GauntletEquipIndex is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentInfo;
		lua.PushInteger( _instance.GauntletEquipIndex );
		return 1;
	}
	private static int Set_GauntletEquipIndex( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Set_GauntletEquipIndex is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentInfo;
		_instance.GauntletEquipIndex = lua.ToInteger( 2 );
		return 0;
	}
	private static int Get_BootsEquipIndex( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Get_BootsEquipIndex is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentInfo;
		lua.PushInteger( _instance.BootsEquipIndex );
		return 1;
	}
	private static int Set_BootsEquipIndex( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Set_BootsEquipIndex is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentInfo;
		_instance.BootsEquipIndex = lua.ToInteger( 2 );
		return 0;
	}
	private static int Get_ShieldEquipIndex( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Get_ShieldEquipIndex is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentInfo;
		lua.PushInteger( _instance.ShieldEquipIndex );
		return 1;
	}
	private static int Set_ShieldEquipIndex( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Set_ShieldEquipIndex is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentInfo;
		_instance.ShieldEquipIndex = lua.ToInteger( 2 );
		return 0;
	}
	/// <summary>
	/// The main weapon slot follows the same get/set pattern as the armour slots.
	/// </summary>
	private static int Get_MainWeaponIndex( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Get_MainWeaponIndex is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentInfo;
		lua.PushInteger( _instance.MainWeaponIndex );
		return 1;
	}
	private static int Set_MainWeaponIndex( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Set_MainWeaponIndex is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentInfo;
		_instance.MainWeaponIndex = lua.ToInteger( 2 );
		return 0;
	}
	/// <summary>
	/// The four numbered sub-weapon slots are separate members, each bound by its own accessor
	/// pair. These are distinct from SubWeaponIndexArray below.
	/// </summary>
	private static int Get_SubWeaponIndex1( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Get_SubWeaponIndex1 is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentInfo;
		lua.PushInteger( _instance.SubWeaponIndex1 );
		return 1;
	}
	private static int Set_SubWeaponIndex1( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Set_SubWeaponIndex1 is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentInfo;
		_instance.SubWeaponIndex1 = lua.ToInteger( 2 );
		return 0;
	}
	private static int Get_SubWeaponIndex2( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Get_SubWeaponIndex2 is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentInfo;
		lua.PushInteger( _instance.SubWeaponIndex2 );
		return 1;
	}
	private static int Set_SubWeaponIndex2( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Set_SubWeaponIndex2 is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentInfo;
		_instance.SubWeaponIndex2 = lua.ToInteger( 2 );
		return 0;
	}
	private static int Get_SubWeaponIndex3( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Get_SubWeaponIndex3 is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentInfo;
		lua.PushInteger( _instance.SubWeaponIndex3 );
		return 1;
	}
	private static int Set_SubWeaponIndex3( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Set_SubWeaponIndex3 is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentInfo;
		_instance.SubWeaponIndex3 = lua.ToInteger( 2 );
		return 0;
	}
	private static int Get_SubWeaponIndex4( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Get_SubWeaponIndex4 is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentInfo;
		lua.PushInteger( _instance.SubWeaponIndex4 );
		return 1;
	}
	private static int Set_SubWeaponIndex4( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Set_SubWeaponIndex4 is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentInfo;
		_instance.SubWeaponIndex4 = lua.ToInteger( 2 );
		return 0;
	}
	/// <summary>
	/// A null array comes back as nil. Otherwise Lua receives the array as light userdata, not as a
	/// table of its elements.
	/// </summary>
	private static int Get_SubWeaponIndexArray( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Get_SubWeaponIndexArray is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentInfo;
		// Pushing nil for null lets scripts test the result with == nil before using it.
		if( _instance.SubWeaponIndexArray == null ){ lua.PushNil(); }
		else{ lua.PushLightUserData( _instance.SubWeaponIndexArray ); }
		return 1;
	}
	/// <summary>
	/// Follows the same null-to-nil / light-userdata rule as Get_SubWeaponIndexArray, applied to
	/// AuxiliaryEquipmentIndexArray.
	/// </summary>
	private static int Get_AuxiliaryEquipmentIndexArray( ILuaState lua )
	{
		if(!lua.IsTable(1)){ return lua.L_Error( "Get_AuxiliaryEquipmentIndexArray is function not static." ); }
		var _instance = CpLuaStackControl.ToInstance( lua, 1 ) as CpEquipmentInfo;
		if( _instance.AuxiliaryEquipmentIndexArray == null ){ lua.PushNil(); }
		else{ lua.PushLightUserData( _instance.AuxiliaryEquipmentIndexArray ); }
		return 1;
	}
}
