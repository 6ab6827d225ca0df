using System;
using System.Linq;
using SELLEVIK.Chopin.Script;
using UniLua;

/// <summary>
/// Lua module that publishes CpEquipmentStatusInfo to scripts under the name given by Name; every
/// entry except New expects the instance table as argument 1, so scripts call them with colon
/// syntax.
/// </summary>
public sealed class LuaBind_CpEquipmentStatusInfo : ICpLuaModule
{
	#region Interface
	public string Name
	{
		get
		{
			return "ChopinEquipmentStatusInfo";
		}
	}

	public Type OriginalType
	{
		get
		{
			return typeof(SELLEVIK.Chopin.CpEquipmentStatusInfo);
		}
	}

	/// <summary>
	/// Registers the functions below, makes the library its own __index, and attaches the GET_ROUTE
	/// code table; the names in reg are the script-facing names, so renaming one breaks every
	/// script that calls it.
	/// </summary>
	public int OpenLib(ILuaState lua)
	{
		NameFuncPair[] reg = new NameFuncPair[] {
			#region Methods
			new UniLua.NameFuncPair("IsValid", IsValid),
			#endregion
			#region Properties_Getter
			new UniLua.NameFuncPair("Get_UserEquipmentId", Get_UserEquipmentId),
			new UniLua.NameFuncPair("Get_EquipmentId", Get_EquipmentId),
			new UniLua.NameFuncPair("Get_LimitBreakRank", Get_LimitBreakRank),
			new UniLua.NameFuncPair("Get_Exp", Get_Exp),
			new UniLua.NameFuncPair("Get_Level", Get_Level),
			new UniLua.NameFuncPair("Get_IsEquiped", Get_IsEquiped),
			new UniLua.NameFuncPair("Set_IsEquiped", Set_IsEquiped),
			new UniLua.NameFuncPair("Get_IsFavorite", Get_IsFavorite),
			new UniLua.NameFuncPair("Set_IsFavorite", Set_IsFavorite),
			new UniLua.NameFuncPair("Get_GetRoute", Get_GetRoute),
			new UniLua.NameFuncPair("Get_Element", Get_Element),
			new UniLua.NameFuncPair("Get_AssetCategory", Get_AssetCategory),
			new UniLua.NameFuncPair("Get_IsSpecial", Get_IsSpecial),
			new UniLua.NameFuncPair("Get_EquipmentData", Get_EquipmentData),
			new UniLua.NameFuncPair("Get_ElementData", Get_ElementData),
			new UniLua.NameFuncPair("Get_EquipmentKind", Get_EquipmentKind),
			new UniLua.NameFuncPair("Get_EquipmentKindPos", Get_EquipmentKindPos),
			new UniLua.NameFuncPair("Get_IsSpecialRoute", Get_IsSpecialRoute),
			new UniLua.NameFuncPair("Get_MaxExp", Get_MaxExp),
			new UniLua.NameFuncPair("Get_MaxLevel", Get_MaxLevel),
			new UniLua.NameFuncPair("Get_IsLevelMax", Get_IsLevelMax),
			new UniLua.NameFuncPair("Get_HaveMaterialsForEvolution", Get_HaveMaterialsForEvolution),
			new UniLua.NameFuncPair("Get_MaxLimitBrakeRank", Get_MaxLimitBrakeRank),
			new UniLua.NameFuncPair("Get_IsLimitBrakeRankMax", Get_IsLimitBrakeRankMax),
			new UniLua.NameFuncPair("Get_HaveMaterialsForLimitbreak", Get_HaveMaterialsForLimitbreak),
			new UniLua.NameFuncPair("Get_Description", Get_Description),
			new UniLua.NameFuncPair("Get_ThumbnailPath", Get_ThumbnailPath),
			new UniLua.NameFuncPair("Get_Status", Get_Status),
			new UniLua.NameFuncPair("Get_RarityId", Get_RarityId),
			new UniLua.NameFuncPair("Get_IsInCloset", Get_IsInCloset),
			new UniLua.NameFuncPair("Set_IsInCloset", Set_IsInCloset),
			new UniLua.NameFuncPair("Get_IsInAvatar", Get_IsInAvatar),
			new UniLua.NameFuncPair("Set_IsInAvatar", Set_IsInAvatar),
			new UniLua.NameFuncPair("Get_IsInAuxiliary", Get_IsInAuxiliary),
			new UniLua.NameFuncPair("Set_IsInAuxiliary", Set_IsInAuxiliary),
			new UniLua.NameFuncPair("Get_CanSelectMaterial", Get_CanSelectMaterial),
			#endregion
			#region Constructors
			new UniLua.NameFuncPair("New", __New)
			#endregion
		};

		lua.L_NewLib(reg);

		// set library metatable
		lua.PushValue(-1);
		// The library table is its own metatable's __index source: PushValue duplicates the table,
		// and SetField(-2) stores that copy as the table's own "__index" field, so instances whose
		// metatable is this table resolve methods such as Get_Level through it.
		lua.SetField(-2, "__index");	

		// set GET_ROUTE enum table
		lua.NewTable();
		// The integers here must match the numeric values of the GetRoute enum, because
		// Get_GetRoute pushes the raw cast (int) of that enum; renumbering either side without the
		// other makes script comparisons against GET_ROUTE silently wrong.
		lua.PushInteger(0);
		lua.SetField(-2, "INVALID");
		lua.PushInteger(1);
		lua.SetField(-2, "JEM_GACHA");
		lua.PushInteger(2);
		lua.SetField(-2, "GILL_GACHA");
		lua.PushInteger(3);
		lua.SetField(-2, "CHICKET_GACHA");
		lua.PushInteger(4);
		lua.SetField(-2, "FREE_GACHA");
		lua.PushInteger(5);
		lua.SetField(-2, "SERVICE_GACHA");
		lua.PushInteger(6);
		lua.SetField(-2, "BUI_JEM_SERVICE");
		lua.PushInteger(7);
		lua.SetField(-2, "QUEST_DROP");
		lua.PushInteger(8);
		lua.SetField(-2, "BATTLE_DROP");
		lua.PushInteger(9);
		lua.SetField(-2, "ITEM_EXCHANGE");
		lua.PushInteger(10);
		lua.SetField(-2, "SRARE_EXCHANGE");
		// Stores the route table, built on top of the library table, under GET_ROUTE and pops it,
		// leaving only the library table on the stack for the single return value.
		lua.SetField(-2, "GET_ROUTE");

		// One result: the library table left on top of the stack by L_NewLib.
		return 1;
	}

	/// <summary>
	/// Constructor exposed as New; it ignores any arguments and always pushes a fresh default
	/// instance wrapped under the same type name as Name, so the wrapper resolves through this
	/// library.
	/// </summary>
	public static int __New(UniLua.ILuaState lua)
	{
		CpLuaStackControl.PushInstance(lua, "ChopinEquipmentStatusInfo", new SELLEVIK.Chopin.CpEquipmentStatusInfo());
		return 1;
	}
	#endregion

	#region Methods
#region IsValid
static private CSharpFunctionDelegate IsValid = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		// Argument 1 must be the instance table; calling with dot syntax (no self) or passing a
		// non-table raises a Lua error here instead of a null dereference further down.
		return lua.L_Error("{0} is function not static.", "IsValid");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;
	// Clears the whole stack before pushing the result, so the single return value is the boolean
	// and not leftover arguments.
	lua.SetTop(0);

	// Invoke Method
	bool bool__;
	// If argument 1 is a table that does not wrap this type, the as-cast yields null and this call
	// throws.
	bool__ = self__.IsValid();	

	// Set return value to stack
	lua.PushBoolean(bool__);

	return 1;
};
#endregion

#endregion

	#region Properties
#region Get_UserEquipmentId
static private CSharpFunctionDelegate Get_UserEquipmentId = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Get_UserEquipmentId");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;

	// Invoke Method
	ulong ulong__;
	// Pushed as a 64-bit unsigned value, so the full ulong range reaches the script without being
	// narrowed to int.
	ulong__ = self__.UserEquipmentId;	

	// Set return value to stack
	lua.PushUInt64(ulong__);

	return 1;
};
#endregion

#region Get_EquipmentId
static private CSharpFunctionDelegate Get_EquipmentId = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Get_EquipmentId");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;

	// Invoke Method
	int int__;
	int__ = self__.EquipmentId;	

	// Set return value to stack
	lua.PushInteger(int__);

	return 1;
};
#endregion

#region Get_LimitBreakRank
static private CSharpFunctionDelegate Get_LimitBreakRank = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Get_LimitBreakRank");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;

	// Invoke Method
	object object__;
	// LimitBreakRank, Exp, Level, ElementData and Status are pushed as light userdata holding the
	// boxed object, not as numbers; scripts receive an opaque handle and cannot do arithmetic on
	// it, and a null value comes through as nil.
	object__ = self__.LimitBreakRank;	

	// Set return value to stack
	if(object__ == null) {
		lua.PushNil();
	} else {
		lua.PushLightUserData(object__);
	}

	return 1;
};
#endregion

#region Get_Exp
static private CSharpFunctionDelegate Get_Exp = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Get_Exp");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;

	// Invoke Method
	object object__;
	object__ = self__.Exp;	

	// Set return value to stack
	if(object__ == null) {
		lua.PushNil();
	} else {
		lua.PushLightUserData(object__);
	}

	return 1;
};
#endregion

#region Get_Level
static private CSharpFunctionDelegate Get_Level = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Get_Level");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;

	// Invoke Method
	object object__;
	object__ = self__.Level;	

	// Set return value to stack
	if(object__ == null) {
		lua.PushNil();
	} else {
		lua.PushLightUserData(object__);
	}

	return 1;
};
#endregion

#region Get_IsEquiped
static private CSharpFunctionDelegate Get_IsEquiped = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Get_IsEquiped");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;

	// Invoke Method
	bool bool__;
	bool__ = self__.IsEquiped;	

	// Set return value to stack
	lua.PushBoolean(bool__);

	return 1;
};
#endregion

#region Set_IsEquiped
static private CSharpFunctionDelegate Set_IsEquiped = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Set_IsEquiped");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;
	bool bool__;
	// ToBoolean follows Lua truthiness: only nil and false give false, so a missing argument
	// clears the flag while 0 or an empty string set it.
	bool__ = lua.ToBoolean(2);

	// Invoke Method
	self__.IsEquiped = bool__;	

	// Setters return no values to the script.
	return 0;
};
#endregion

#region Get_IsFavorite
static private CSharpFunctionDelegate Get_IsFavorite = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Get_IsFavorite");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;

	// Invoke Method
	bool bool__;
	bool__ = self__.IsFavorite;	

	// Set return value to stack
	lua.PushBoolean(bool__);

	return 1;
};
#endregion

#region Set_IsFavorite
static private CSharpFunctionDelegate Set_IsFavorite = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Set_IsFavorite");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;
	bool bool__;
	bool__ = lua.ToBoolean(2);

	// Invoke Method
	self__.IsFavorite = bool__;	

	return 0;
};
#endregion

#region Get_GetRoute
static private CSharpFunctionDelegate Get_GetRoute = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Get_GetRoute");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;

	// Invoke Method
	int int__;
	// Enum values cross into Lua as plain integers; scripts compare the result against the
	// GET_ROUTE table, where INVALID is 0.
	int__ = self__.GetRoute;	

	// Set return value to stack
	lua.PushInteger(int__);

	return 1;
};
#endregion

#region Get_Element
static private CSharpFunctionDelegate Get_Element = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Get_Element");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;

	// Invoke Method
	int int__;
	// Element, AssetCategory, EquipmentKind and EquipmentKindPos are likewise pushed as their
	// integer enum values, with no name table registered for them here.
	int__ = (int)self__.Element;	

	// Set return value to stack
	lua.PushInteger(int__);

	return 1;
};
#endregion

#region Get_AssetCategory
static private CSharpFunctionDelegate Get_AssetCategory = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Get_AssetCategory");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;

	// Invoke Method
	int int__;
	int__ = (int)self__.AssetCategory;	

	// Set return value to stack
	lua.PushInteger(int__);

	return 1;
};
#endregion

#region Get_IsSpecial
static private CSharpFunctionDelegate Get_IsSpecial = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Get_IsSpecial");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;

	// Invoke Method
	bool bool__;
	bool__ = self__.IsSpecial;	

	// Set return value to stack
	lua.PushBoolean(bool__);

	return 1;
};
#endregion

#region Get_EquipmentData
static private CSharpFunctionDelegate Get_EquipmentData = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Get_EquipmentData");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;

	// Invoke Method
	object object__;
	object__ = self__.EquipmentData;	

	// Set return value to stack
	CpLuaStackControl.PushInstance(lua, "EquipmentData", object__);

	return 1;
};
#endregion

#region Get_ElementData
static private CSharpFunctionDelegate Get_ElementData = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Get_ElementData");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;

	// Invoke Method
	object object__;
	object__ = self__.ElementData;	

	// Set return value to stack
	if(object__ == null) {
		lua.PushNil();
	} else {
		lua.PushLightUserData(object__);
	}

	return 1;
};
#endregion

#region Get_EquipmentKind
static private CSharpFunctionDelegate Get_EquipmentKind = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Get_EquipmentKind");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;

	// Invoke Method
	int int__;
	int__ = (int)self__.EquipmentKind;	

	// Set return value to stack
	lua.PushInteger(int__);

	return 1;
};
#endregion

#region Get_EquipmentKindPos
static private CSharpFunctionDelegate Get_EquipmentKindPos = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Get_EquipmentKindPos");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;

	// Invoke Method
	int int__;
	int__ = (int)self__.EquipmentKindPos;	

	// Set return value to stack
	lua.PushInteger(int__);

	return 1;
};
#endregion

#region Get_IsSpecialRoute
static private CSharpFunctionDelegate Get_IsSpecialRoute = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Get_IsSpecialRoute");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;

	// Invoke Method
	bool bool__;
	bool__ = self__.IsSpecialRoute;	

	// Set return value to stack
	lua.PushBoolean(bool__);

	return 1;
};
#endregion

#region Get_MaxExp
static private CSharpFunctionDelegate Get_MaxExp = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Get_MaxExp");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;

	// Invoke Method
	int int__;
	int__ = self__.MaxExp;	

	// Set return value to stack
	lua.PushInteger(int__);

	return 1;
};
#endregion

#region Get_MaxLevel
static private CSharpFunctionDelegate Get_MaxLevel = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Get_MaxLevel");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;

	// Invoke Method
	int int__;
	int__ = self__.MaxLevel;	

	// Set return value to stack
	lua.PushInteger(int__);

	return 1;
};
#endregion

#region Get_IsLevelMax
static private CSharpFunctionDelegate Get_IsLevelMax = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Get_IsLevelMax");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;

	// Invoke Method
	bool bool__;
	bool__ = self__.IsLevelMax;	

	// Set return value to stack
	lua.PushBoolean(bool__);

	return 1;
};
#endregion

#region Get_HaveMaterialsForEvolution
static private CSharpFunctionDelegate Get_HaveMaterialsForEvolution = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Get_HaveMaterialsForEvolution");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;

	// Invoke Method
	bool bool__;
	bool__ = self__.HaveMaterialsForEvolution;	

	// Set return value to stack
	lua.PushBoolean(bool__);

	return 1;
};
#endregion

#region Get_MaxLimitBrakeRank
static private CSharpFunctionDelegate Get_MaxLimitBrakeRank = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Get_MaxLimitBrakeRank");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;

	// Invoke Method
	int int__;
	int__ = self__.MaxLimitBrakeRank;	

	// Set return value to stack
	lua.PushInteger(int__);

	return 1;
};
#endregion

#region Get_IsLimitBrakeRankMax
static private CSharpFunctionDelegate Get_IsLimitBrakeRankMax = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Get_IsLimitBrakeRankMax");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;

	// Invoke Method
	bool bool__;
	bool__ = self__.IsLimitBrakeRankMax;	

	// Set return value to stack
	lua.PushBoolean(bool__);

	return 1;
};
#endregion

#region Get_HaveMaterialsForLimitbreak
static private CSharpFunctionDelegate Get_HaveMaterialsForLimitbreak = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Get_HaveMaterialsForLimitbreak");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;

	// Invoke Method
	bool bool__;
	bool__ = self__.HaveMaterialsForLimitbreak;	

	// Set return value to stack
	lua.PushBoolean(bool__);

	return 1;
};
#endregion

#region Get_Description
static private CSharpFunctionDelegate Get_Description = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Get_Description");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;

	// Invoke Method
	string string__;
	string__ = self__.Description;	

	// Set return value to stack
	if(string__ == null) {
		lua.PushNil();
	} else {
		lua.PushString(string__);
	}

	return 1;
};
#endregion

#region Get_ThumbnailPath
static private CSharpFunctionDelegate Get_ThumbnailPath = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Get_ThumbnailPath");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;

	// Invoke Method
	string string__;
	string__ = self__.ThumbnailPath;	

	// Set return value to stack
	if(string__ == null) {
		lua.PushNil();
	} else {
		lua.PushString(string__);
	}

	return 1;
};
#endregion

#region Get_Status
static private CSharpFunctionDelegate Get_Status = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Get_Status");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;

	// Invoke Method
	object object__;
	object__ = self__.Status;	

	// Set return value to stack
	if(object__ == null) {
		lua.PushNil();
	} else {
		lua.PushLightUserData(object__);
	}

	return 1;
};
#endregion

#region Get_RarityId
static private CSharpFunctionDelegate Get_RarityId = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Get_RarityId");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;

	// Invoke Method
	int int__;
	int__ = self__.RarityId;	

	// Set return value to stack
	lua.PushInteger(int__);

	return 1;
};
#endregion

#region Get_IsInCloset
static private CSharpFunctionDelegate Get_IsInCloset = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Get_IsInCloset");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;

	// Invoke Method
	bool bool__;
	bool__ = self__.IsInCloset;	

	// Set return value to stack
	lua.PushBoolean(bool__);

	return 1;
};
#endregion

#region Set_IsInCloset
static private CSharpFunctionDelegate Set_IsInCloset = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Set_IsInCloset");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;
	bool bool__;
	// Same truthiness rule as Set_IsEquiped: omitting the value argument sets IsInCloset to false.
	bool__ = lua.ToBoolean(2);

	// Invoke Method
	self__.IsInCloset = bool__;	

	return 0;
};
#endregion

#region Get_IsInAvatar
static private CSharpFunctionDelegate Get_IsInAvatar = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Get_IsInAvatar");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;

	// Invoke Method
	bool bool__;
	bool__ = self__.IsInAvatar;	

	// Set return value to stack
	lua.PushBoolean(bool__);

	return 1;
};
#endregion

#region Set_IsInAvatar
static private CSharpFunctionDelegate Set_IsInAvatar = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Set_IsInAvatar");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;
	bool bool__;
	// Same truthiness rule: omitting the value argument sets IsInAvatar to false.
	bool__ = lua.ToBoolean(2);

	// Invoke Method
	self__.IsInAvatar = bool__;	

	return 0;
};
#endregion

#region Get_IsInAuxiliary
static private CSharpFunctionDelegate Get_IsInAuxiliary = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Get_IsInAuxiliary");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;

	// Invoke Method
	bool bool__;
	bool__ = self__.IsInAuxiliary;	

	// Set return value to stack
	lua.PushBoolean(bool__);

	return 1;
};
#endregion

#region Set_IsInAuxiliary
static private CSharpFunctionDelegate Set_IsInAuxiliary = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Set_IsInAuxiliary");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;
	bool bool__;
	// Same truthiness rule: omitting the value argument sets IsInAuxiliary to false.
	bool__ = lua.ToBoolean(2);

	// Invoke Method
	self__.IsInAuxiliary = bool__;	

	return 0;
};
#endregion

#region Get_CanSelectMaterial
static private CSharpFunctionDelegate Get_CanSelectMaterial = (lua) =>
{
	// Validate arguments
	if(!lua.IsTable(1)) {
		return lua.L_Error("{0} is function not static.", "Get_CanSelectMaterial");
	}

	// Pop arguments from stack
	SELLEVIK.Chopin.CpEquipmentStatusInfo self__ = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpEquipmentStatusInfo;

	// Invoke Method
	bool bool__;
	bool__ = self__.CanSelectMaterial;	

	// Set return value to stack
	lua.PushBoolean(bool__);

	return 1;
};
#endregion

	#endregion
}
