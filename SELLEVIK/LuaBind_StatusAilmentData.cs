/*
 * Exposes read-only access to StatusAilmentTable.StatusAilmentData records to UniLua scripts as a
 * module table. OpenLib builds one table holding twelve Get_ functions plus New, and sets that
 * table as its own __index. __New wraps a fresh default record with
 * CpLuaStackControl.PushInstance. Each getter reads the record back from argument 1 with
 * CpLuaStackControl.ToInstance and pushes a single field. The module has no setters, so scripts
 * cannot change a record through it.
 */
using System;
using UniLua;
using SELLEVIK.Chopin.Script;

/// <summary>
/// Holds no fields; all state lives on the Lua stack and in the wrapped records, so the static
/// functions share nothing between calls.
/// </summary>
public sealed class LuaBind_StatusAilmentData : ICpLuaModule
{
	public LuaBind_StatusAilmentData()
	{
	}

	/// <summary>
	/// Module name reported through ICpLuaModule; __New passes this same literal to PushInstance.
	/// </summary>
	public string Name
	{
		get
		{
			return "StatusAilmentData";
		}
	}

	/// <summary>
	/// The C# type that __New instantiates and whose fields every getter reads.
	/// </summary>
	public Type OriginalType
	{
		get
		{
			return typeof(SELLEVIK.Chopin.StatusAilmentTable.StatusAilmentData);
		}
	}

	/// <summary>
	/// Leaves exactly one value, the library table, on the Lua stack and returns 1 to report that
	/// count.
	/// </summary>
	public int OpenLib(ILuaState lua)
	{
		NameFuncPair[] l = new NameFuncPair[]
		{
			new NameFuncPair("Get_StatusAilmentId", new CSharpFunctionDelegate(LuaBind_StatusAilmentData.Get_StatusAilmentId)),
			new NameFuncPair("Get_StatusAilmentName", new CSharpFunctionDelegate(LuaBind_StatusAilmentData.Get_StatusAilmentName)),
			new NameFuncPair("Get_StatusAilmentGroupId", new CSharpFunctionDelegate(LuaBind_StatusAilmentData.Get_StatusAilmentGroupId)),
			new NameFuncPair("Get_Discription", new CSharpFunctionDelegate(LuaBind_StatusAilmentData.Get_Discription)),
			new NameFuncPair("Get_StatusAilmentCount", new CSharpFunctionDelegate(LuaBind_StatusAilmentData.Get_StatusAilmentCount)),
			new NameFuncPair("Get_StatusAilmentTime", new CSharpFunctionDelegate(LuaBind_StatusAilmentData.Get_StatusAilmentTime)),
			new NameFuncPair("Get_LuaPathAilment", new CSharpFunctionDelegate(LuaBind_StatusAilmentData.Get_LuaPathAilment)),
			new NameFuncPair("Get_CreateTime", new CSharpFunctionDelegate(LuaBind_StatusAilmentData.Get_CreateTime)),
			new NameFuncPair("Get_CreateUserId", new CSharpFunctionDelegate(LuaBind_StatusAilmentData.Get_CreateUserId)),
			new NameFuncPair("Get_UpdateTime", new CSharpFunctionDelegate(LuaBind_StatusAilmentData.Get_UpdateTime)),
			new NameFuncPair("Get_UpdateUserId", new CSharpFunctionDelegate(LuaBind_StatusAilmentData.Get_UpdateUserId)),
			new NameFuncPair("Get_DeleteFlg", new CSharpFunctionDelegate(LuaBind_StatusAilmentData.Get_DeleteFlg)),
			new NameFuncPair("New", new CSharpFunctionDelegate(LuaBind_StatusAilmentData.__New))
		};
		// Creates a new table, stores each name/function pair in it, and leaves the table at the
		// top of the stack (index -1).
		lua.L_NewLib(l);
		// Duplicates the table reference, so the copy sits at -1 and the original at -2.
		lua.PushValue(-1);
		// Pops the copy and stores it as the original's __index field, giving table.__index ==
		// table. A key missed on an object using this table as its metatable then resolves to
		// Get_* or New.
		lua.SetField(-2, "__index");
		return 1;
	}

	/// <summary>
	/// Registered under the Lua name New. It reads no arguments, builds a default-constructed
	/// record, pushes it as the single return value and returns 1.
	/// </summary>
	public static int __New(ILuaState lua)
	{
		CpLuaStackControl.PushInstance(lua, "StatusAilmentData", new SELLEVIK.Chopin.StatusAilmentTable.StatusAilmentData());
		return 1;
	}

	/// <summary>
	/// Every getter repeats one pattern: require a table receiver at argument 1, recover the
	/// wrapped record, push one field, return 1.
	/// </summary>
	private static int Get_StatusAilmentId(ILuaState lua)
	{
		// A dot call with no receiver, such as StatusAilmentData.Get_StatusAilmentId(), leaves
		// argument 1 empty. IsTable then fails, and a Lua error with this message is raised before
		// any field is read.
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_StatusAilmentId is function not static.", new object[0]);
		}
		SELLEVIK.Chopin.StatusAilmentTable.StatusAilmentData statusAilmentData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.StatusAilmentTable.StatusAilmentData;
		lua.PushInteger(statusAilmentData.StatusAilmentId);
		return 1;
	}

	private static int Get_StatusAilmentName(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_StatusAilmentName is function not static.", new object[0]);
		}
		SELLEVIK.Chopin.StatusAilmentTable.StatusAilmentData statusAilmentData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.StatusAilmentTable.StatusAilmentData;
		// A null string reaches Lua as nil rather than as an empty string.
		if (statusAilmentData.StatusAilmentName == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(statusAilmentData.StatusAilmentName);
		}
		return 1;
	}

	private static int Get_StatusAilmentGroupId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_StatusAilmentGroupId is function not static.", new object[0]);
		}
		SELLEVIK.Chopin.StatusAilmentTable.StatusAilmentData statusAilmentData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.StatusAilmentTable.StatusAilmentData;
		lua.PushInteger(statusAilmentData.StatusAilmentGroupId);
		return 1;
	}

	private static int Get_Discription(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Discription is function not static.", new object[0]);
		}
		SELLEVIK.Chopin.StatusAilmentTable.StatusAilmentData statusAilmentData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.StatusAilmentTable.StatusAilmentData;
		if (statusAilmentData.Discription == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(statusAilmentData.Discription);
		}
		return 1;
	}

	private static int Get_StatusAilmentCount(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_StatusAilmentCount is function not static.", new object[0]);
		}
		SELLEVIK.Chopin.StatusAilmentTable.StatusAilmentData statusAilmentData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.StatusAilmentTable.StatusAilmentData;
		// The count goes through PushNumber as a double, while the other numeric fields in this
		// module use PushInteger or PushUInt64.
		lua.PushNumber((double)statusAilmentData.StatusAilmentCount);
		return 1;
	}

	private static int Get_StatusAilmentTime(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_StatusAilmentTime is function not static.", new object[0]);
		}
		SELLEVIK.Chopin.StatusAilmentTable.StatusAilmentData statusAilmentData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.StatusAilmentTable.StatusAilmentData;
		lua.PushInteger(statusAilmentData.StatusAilmentTime);
		return 1;
	}

	private static int Get_LuaPathAilment(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_LuaPathAilment is function not static.", new object[0]);
		}
		SELLEVIK.Chopin.StatusAilmentTable.StatusAilmentData statusAilmentData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.StatusAilmentTable.StatusAilmentData;
		if (statusAilmentData.LuaPathAilment == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(statusAilmentData.LuaPathAilment);
		}
		return 1;
	}

	private static int Get_CreateTime(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_CreateTime is function not static.", new object[0]);
		}
		SELLEVIK.Chopin.StatusAilmentTable.StatusAilmentData statusAilmentData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.StatusAilmentTable.StatusAilmentData;
		// Casts the value to ulong before pushing; a non-negative value such as 1500 arrives
		// unchanged.
		lua.PushUInt64((ulong)statusAilmentData.CreateTime);
		return 1;
	}

	private static int Get_CreateUserId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_CreateUserId is function not static.", new object[0]);
		}
		SELLEVIK.Chopin.StatusAilmentTable.StatusAilmentData statusAilmentData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.StatusAilmentTable.StatusAilmentData;
		if (statusAilmentData.CreateUserId == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(statusAilmentData.CreateUserId);
		}
		return 1;
	}

	private static int Get_UpdateTime(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_UpdateTime is function not static.", new object[0]);
		}
		SELLEVIK.Chopin.StatusAilmentTable.StatusAilmentData statusAilmentData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.StatusAilmentTable.StatusAilmentData;
		lua.PushUInt64((ulong)statusAilmentData.UpdateTime);
		return 1;
	}

	private static int Get_UpdateUserId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_UpdateUserId is function not static.", new object[0]);
		}
		SELLEVIK.Chopin.StatusAilmentTable.StatusAilmentData statusAilmentData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.StatusAilmentTable.StatusAilmentData;
		if (statusAilmentData.UpdateUserId == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(statusAilmentData.UpdateUserId);
		}
		return 1;
	}

	private static int Get_DeleteFlg(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_DeleteFlg is function not static.", new object[0]);
		}
		SELLEVIK.Chopin.StatusAilmentTable.StatusAilmentData statusAilmentData = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.StatusAilmentTable.StatusAilmentData;
		// Turns the integer flag into a Lua boolean: 0 gives false, and any other value, such as 1
		// or 2, gives true.
		lua.PushBoolean(statusAilmentData.DeleteFlg != 0);
		return 1;
	}
}
