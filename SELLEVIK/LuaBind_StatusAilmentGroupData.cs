/*
 * Binds StatusAilmentGroupTable.StatusAilmentGroupData records into UniLua as a read-only module
 * table named StatusAilmentGroupData. OpenLib registers twelve getters and a New function into one
 * table and makes that table its own __index. Lua code therefore calls them with colon syntax on
 * an object. New wraps a fresh record through CpLuaStackControl.PushInstance; each getter recovers
 * the record from its first argument with CpLuaStackControl.ToInstance and pushes one field.
 * String fields map null to nil, the integer DeleteFlg maps to a boolean, and time fields are
 * pushed as unsigned 64-bit values.
 */
using System;
using UniLua;
using SELLEVIK.Chopin.Script;

/// <summary>
/// Stateless wrapper: nothing is stored on the instance, so every call works only from the Lua
/// stack it receives.
/// </summary>
public sealed class LuaBind_StatusAilmentGroupData : ICpLuaModule
{
	public LuaBind_StatusAilmentGroupData()
	{
	}

	/// <summary>
	/// Name reported through ICpLuaModule; the same literal is passed to PushInstance in __New.
	/// </summary>
	public string Name
	{
		get
		{
			return "StatusAilmentGroupData";
		}
	}

	/// <summary>
	/// The group record type that __New constructs and the getters read.
	/// </summary>
	public Type OriginalType
	{
		get
		{
			return typeof(SELLEVIK.Chopin.StatusAilmentGroupTable.StatusAilmentGroupData);
		}
	}

	/// <summary>
	/// Registers the function table and returns 1 because one value, that table, is left for the
	/// caller.
	/// </summary>
	public int OpenLib(ILuaState lua)
	{
		NameFuncPair[] l = new NameFuncPair[]
		{
			new NameFuncPair("Get_StatusAilmentGroupId", new CSharpFunctionDelegate(LuaBind_StatusAilmentGroupData.Get_StatusAilmentGroupId)),
			new NameFuncPair("Get_StatusAilmentName", new CSharpFunctionDelegate(LuaBind_StatusAilmentGroupData.Get_StatusAilmentName)),
			new NameFuncPair("Get_StatusAilmentProgramName", new CSharpFunctionDelegate(LuaBind_StatusAilmentGroupData.Get_StatusAilmentProgramName)),
			new NameFuncPair("Get_Discription", new CSharpFunctionDelegate(LuaBind_StatusAilmentGroupData.Get_Discription)),
			new NameFuncPair("Get_StatusAilmentKindId", new CSharpFunctionDelegate(LuaBind_StatusAilmentGroupData.Get_StatusAilmentKindId)),
			new NameFuncPair("Get_StatusAilmentOverlapId", new CSharpFunctionDelegate(LuaBind_StatusAilmentGroupData.Get_StatusAilmentOverlapId)),
			new NameFuncPair("Get_AilmentImage", new CSharpFunctionDelegate(LuaBind_StatusAilmentGroupData.Get_AilmentImage)),
			new NameFuncPair("Get_CreateTime", new CSharpFunctionDelegate(LuaBind_StatusAilmentGroupData.Get_CreateTime)),
			new NameFuncPair("Get_CreateUserId", new CSharpFunctionDelegate(LuaBind_StatusAilmentGroupData.Get_CreateUserId)),
			new NameFuncPair("Get_UpdateTime", new CSharpFunctionDelegate(LuaBind_StatusAilmentGroupData.Get_UpdateTime)),
			new NameFuncPair("Get_UpdateUserId", new CSharpFunctionDelegate(LuaBind_StatusAilmentGroupData.Get_UpdateUserId)),
			new NameFuncPair("Get_DeleteFlg", new CSharpFunctionDelegate(LuaBind_StatusAilmentGroupData.Get_DeleteFlg)),
			new NameFuncPair("New", new CSharpFunctionDelegate(LuaBind_StatusAilmentGroupData.__New))
		};
		// L_NewLib builds the table from the pairs and pushes it.
		lua.L_NewLib(l);
		// Pushes a second reference to the same table so the next call can store it into itself.
		lua.PushValue(-1);
		// Assigns the copy at -1 to field __index of the table at -2 and pops the copy, leaving
		// one table on the stack.
		lua.SetField(-2, "__index");
		return 1;
	}

	/// <summary>
	/// Lua-side constructor: ignores any arguments, pushes a default group record, and returns 1
	/// for that single result.
	/// </summary>
	public static int __New(ILuaState lua)
	{
		CpLuaStackControl.PushInstance(lua, "StatusAilmentGroupData", new SELLEVIK.Chopin.StatusAilmentGroupTable.StatusAilmentGroupData());
		return 1;
	}

	/// <summary>
	/// Receiver-style getter: argument 1 must be the object table, as supplied by
	/// obj:Get_StatusAilmentGroupId().
	/// </summary>
	private static int Get_StatusAilmentGroupId(ILuaState lua)
	{
		// Without a table receiver, for example when called as a plain function with no arguments,
		// L_Error raises a Lua error instead of touching any record.
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_StatusAilmentGroupId is function not static.", new object[0]);
		}
		// Recovers the C# group record linked to the table at stack index 1.
		SELLEVIK.Chopin.StatusAilmentGroupTable.StatusAilmentGroupData statusAilmentGroupData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.StatusAilmentGroupTable.StatusAilmentGroupData;
		lua.PushInteger(statusAilmentGroupData.StatusAilmentGroupId);
		return 1;
	}

	private static int Get_StatusAilmentName(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_StatusAilmentName is function not static.", new object[0]);
		}
		SELLEVIK.Chopin.StatusAilmentGroupTable.StatusAilmentGroupData statusAilmentGroupData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.StatusAilmentGroupTable.StatusAilmentGroupData;
		// A null name is pushed as nil, so scripts can tell a missing name apart from an empty
		// string.
		if (statusAilmentGroupData.StatusAilmentName == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(statusAilmentGroupData.StatusAilmentName);
		}
		return 1;
	}

	private static int Get_StatusAilmentProgramName(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_StatusAilmentProgramName is function not static.", new object[0]);
		}
		SELLEVIK.Chopin.StatusAilmentGroupTable.StatusAilmentGroupData statusAilmentGroupData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.StatusAilmentGroupTable.StatusAilmentGroupData;
		// Same null-to-nil mapping as the other string getters.
		if (statusAilmentGroupData.StatusAilmentProgramName == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(statusAilmentGroupData.StatusAilmentProgramName);
		}
		return 1;
	}

	private static int Get_Discription(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Discription is function not static.", new object[0]);
		}
		SELLEVIK.Chopin.StatusAilmentGroupTable.StatusAilmentGroupData statusAilmentGroupData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.StatusAilmentGroupTable.StatusAilmentGroupData;
		if (statusAilmentGroupData.Discription == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(statusAilmentGroupData.Discription);
		}
		return 1;
	}

	private static int Get_StatusAilmentKindId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_StatusAilmentKindId is function not static.", new object[0]);
		}
		SELLEVIK.Chopin.StatusAilmentGroupTable.StatusAilmentGroupData statusAilmentGroupData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.StatusAilmentGroupTable.StatusAilmentGroupData;
		// Pushed with PushInteger, so the value reaches Lua as a number, not a string.
		lua.PushInteger(statusAilmentGroupData.StatusAilmentKindId);
		return 1;
	}

	private static int Get_StatusAilmentOverlapId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_StatusAilmentOverlapId is function not static.", new object[0]);
		}
		SELLEVIK.Chopin.StatusAilmentGroupTable.StatusAilmentGroupData statusAilmentGroupData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.StatusAilmentGroupTable.StatusAilmentGroupData;
		// Pushed as an integer, like the kind id.
		lua.PushInteger(statusAilmentGroupData.StatusAilmentOverlapId);
		return 1;
	}

	private static int Get_AilmentImage(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_AilmentImage is function not static.", new object[0]);
		}
		SELLEVIK.Chopin.StatusAilmentGroupTable.StatusAilmentGroupData statusAilmentGroupData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.StatusAilmentGroupTable.StatusAilmentGroupData;
		// Pushes the image field as a string when set; otherwise nil.
		if (statusAilmentGroupData.AilmentImage == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(statusAilmentGroupData.AilmentImage);
		}
		return 1;
	}

	private static int Get_CreateTime(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_CreateTime is function not static.", new object[0]);
		}
		SELLEVIK.Chopin.StatusAilmentGroupTable.StatusAilmentGroupData statusAilmentGroupData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.StatusAilmentGroupTable.StatusAilmentGroupData;
		// Widens the value to ulong for PushUInt64; a value such as 42 is pushed as 42.
		lua.PushUInt64((ulong)statusAilmentGroupData.CreateTime);
		return 1;
	}

	private static int Get_CreateUserId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_CreateUserId is function not static.", new object[0]);
		}
		SELLEVIK.Chopin.StatusAilmentGroupTable.StatusAilmentGroupData statusAilmentGroupData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.StatusAilmentGroupTable.StatusAilmentGroupData;
		if (statusAilmentGroupData.CreateUserId == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(statusAilmentGroupData.CreateUserId);
		}
		return 1;
	}

	private static int Get_UpdateTime(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_UpdateTime is function not static.", new object[0]);
		}
		SELLEVIK.Chopin.StatusAilmentGroupTable.StatusAilmentGroupData statusAilmentGroupData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.StatusAilmentGroupTable.StatusAilmentGroupData;
		lua.PushUInt64((ulong)statusAilmentGroupData.UpdateTime);
		return 1;
	}

	private static int Get_UpdateUserId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_UpdateUserId is function not static.", new object[0]);
		}
		SELLEVIK.Chopin.StatusAilmentGroupTable.StatusAilmentGroupData statusAilmentGroupData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.StatusAilmentGroupTable.StatusAilmentGroupData;
		if (statusAilmentGroupData.UpdateUserId == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(statusAilmentGroupData.UpdateUserId);
		}
		return 1;
	}

	private static int Get_DeleteFlg(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_DeleteFlg is function not static.", new object[0]);
		}
		SELLEVIK.Chopin.StatusAilmentGroupTable.StatusAilmentGroupData statusAilmentGroupData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.StatusAilmentGroupTable.StatusAilmentGroupData;
		// Collapses the integer flag to a boolean: 0 becomes false, and any non-zero value becomes
		// true.
		lua.PushBoolean(statusAilmentGroupData.DeleteFlg != 0);
		return 1;
	}
}
