/*
 * Publishes StatusAilmentKindTable.StatusAilmentKindData to UniLua as a module table named
 * StatusAilmentKindData. It offers five read-only getters and New. OpenLib makes the table its own
 * __index for colon-style calls. New and the getters move records across the boundary through
 * CpLuaStackControl.PushInstance and ToInstance.
 */
using System;
using UniLua;
using SELLEVIK.Chopin.Script;

/// <summary>
/// Has no fields; every function works only through the ILuaState it receives.
/// </summary>
public sealed class LuaBind_StatusAilmentKindData : ICpLuaModule
{
	public LuaBind_StatusAilmentKindData()
	{
	}

	public string Name
	{
		get
		{
			return "StatusAilmentKindData";
		}
	}

	public Type OriginalType
	{
		get
		{
			return typeof(SELLEVIK.Chopin.StatusAilmentKindTable.StatusAilmentKindData);
		}
	}

	/// <summary>
	/// Builds the table, sets table.__index to the table itself, and returns 1 for that single
	/// pushed value.
	/// </summary>
	public int OpenLib(ILuaState lua)
	{
		NameFuncPair[] l = new NameFuncPair[]
		{
			new NameFuncPair("Get_StatusAilmentKindId", new CSharpFunctionDelegate(LuaBind_StatusAilmentKindData.Get_StatusAilmentKindId)),
			new NameFuncPair("Get_StatusAilmentKindName", new CSharpFunctionDelegate(LuaBind_StatusAilmentKindData.Get_StatusAilmentKindName)),
			new NameFuncPair("Get_CreateUserId", new CSharpFunctionDelegate(LuaBind_StatusAilmentKindData.Get_CreateUserId)),
			new NameFuncPair("Get_UpdateUserId", new CSharpFunctionDelegate(LuaBind_StatusAilmentKindData.Get_UpdateUserId)),
			new NameFuncPair("Get_DeleteFlg", new CSharpFunctionDelegate(LuaBind_StatusAilmentKindData.Get_DeleteFlg)),
			new NameFuncPair("New", new CSharpFunctionDelegate(LuaBind_StatusAilmentKindData.__New))
		};
		lua.L_NewLib(l);
		lua.PushValue(-1);
		lua.SetField(-2, "__index");
		return 1;
	}

	/// <summary>
	/// Pushes a default-constructed kind record as New's only return value.
	/// </summary>
	public static int __New(ILuaState lua)
	{
		CpLuaStackControl.PushInstance(lua, "StatusAilmentKindData", new SELLEVIK.Chopin.StatusAilmentKindTable.StatusAilmentKindData());
		return 1;
	}

	/// <summary>
	/// Requires the object table at argument 1, otherwise raises a Lua error; then pushes the kind
	/// id as an integer.
	/// </summary>
	private static int Get_StatusAilmentKindId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_StatusAilmentKindId is function not static.", new object[0]);
		}
		SELLEVIK.Chopin.StatusAilmentKindTable.StatusAilmentKindData statusAilmentKindData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.StatusAilmentKindTable.StatusAilmentKindData;
		lua.PushInteger(statusAilmentKindData.StatusAilmentKindId);
		return 1;
	}

	private static int Get_StatusAilmentKindName(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_StatusAilmentKindName is function not static.", new object[0]);
		}
		SELLEVIK.Chopin.StatusAilmentKindTable.StatusAilmentKindData statusAilmentKindData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.StatusAilmentKindTable.StatusAilmentKindData;
		// Maps a null kind name to nil; any other value is pushed as a string.
		if (statusAilmentKindData.StatusAilmentKindName == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(statusAilmentKindData.StatusAilmentKindName);
		}
		return 1;
	}

	private static int Get_CreateUserId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_CreateUserId is function not static.", new object[0]);
		}
		SELLEVIK.Chopin.StatusAilmentKindTable.StatusAilmentKindData statusAilmentKindData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.StatusAilmentKindTable.StatusAilmentKindData;
		if (statusAilmentKindData.CreateUserId == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(statusAilmentKindData.CreateUserId);
		}
		return 1;
	}

	private static int Get_UpdateUserId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_UpdateUserId is function not static.", new object[0]);
		}
		SELLEVIK.Chopin.StatusAilmentKindTable.StatusAilmentKindData statusAilmentKindData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.StatusAilmentKindTable.StatusAilmentKindData;
		if (statusAilmentKindData.UpdateUserId == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(statusAilmentKindData.UpdateUserId);
		}
		return 1;
	}

	private static int Get_DeleteFlg(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_DeleteFlg is function not static.", new object[0]);
		}
		SELLEVIK.Chopin.StatusAilmentKindTable.StatusAilmentKindData statusAilmentKindData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.StatusAilmentKindTable.StatusAilmentKindData;
		// Here DeleteFlg is pushed as an integer, so a script gets 0 or 1 rather than the boolean
		// that the status ailment and group modules return.
		lua.PushInteger(statusAilmentKindData.DeleteFlg);
		return 1;
	}
}
