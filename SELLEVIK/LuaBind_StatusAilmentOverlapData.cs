//**************************************************
// Description: Lua へバインドする helper を仮想で実装
//
// 自動生成のため修正しないでください
//**************************************************

using System;

using SELLEVIK.Chopin;
using static SELLEVIK.Chopin.StatusAilmentOverlapTable;
using SELLEVIK.Chopin.Script;
using UniLua;

public sealed class LuaBind_StatusAilmentOverlapData : ICpLuaModule
{
	/// <summary>
	/// Registered library name; __New passes the same string to PushInstance when it creates
	/// instances.
	/// </summary>
	public string Name
	{
		get { return "StatusAilmentOverlapData"; }
	}

	public Type OriginalType
	{
		get { return typeof(StatusAilmentOverlapData); }
	}

    /// <summary>
    /// Builds one table that holds the five getters and New, and returns it as the single result
    /// left on top of the stack.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        NameFuncPair[] funcs = 
        {
            new NameFuncPair("Get_StatusAilmentOverlapId", _luaget_StatusAilmentOverlapId),
            new NameFuncPair("Get_StatusAilmentOverlapName", _luaget_StatusAilmentOverlapName),
            new NameFuncPair("Get_CreateUserId", _luaget_CreateUserId),
            new NameFuncPair("Get_UpdateUserId", _luaget_UpdateUserId),
            new NameFuncPair("Get_DeleteFlg", _luaget_DeleteFlg),
            new NameFuncPair("New", __New),
        };

        lua.L_NewLib(funcs);

        // PushValue(-1) copies the table so SetField(-2, "__index") can store the table inside
        // itself, leaving only the original on the stack. Any table that uses it as a metatable
        // then finds Get_* and New through __index.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");

        return 1;
    }

    /// <summary>
    /// Reads no arguments and pushes a new, default-constructed StatusAilmentOverlapData as the
    /// only return value.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua, "StatusAilmentOverlapData", new StatusAilmentOverlapData());

		return 1;
    }


	// StatusAilmentOverlapId
	private static int _luaget_StatusAilmentOverlapId(ILuaState lua)
	{
		// Index 1 must hold the receiver, so scripts call obj:Get_StatusAilmentOverlapId(); a dot
		// call with no table first raises a Lua error instead of returning a value.
		if (lua.IsTable(1) == false)
		{
			return lua.L_Error("Get_StatusAilmentOverlapId is function not static.");
		}

		StatusAilmentOverlapData self = CpLuaStackControl.ToInstance(lua, 1) as StatusAilmentOverlapData;
		
		// The id reaches Lua as an integer, with the receiver still on the stack below it; only
		// the topmost value is returned.
		lua.PushInteger(self.StatusAilmentOverlapId);
		return 1;
	}

	// StatusAilmentOverlapName
	private static int _luaget_StatusAilmentOverlapName(ILuaState lua)
	{
		if (lua.IsTable(1) == false)
		{
			return lua.L_Error("Get_StatusAilmentOverlapName is function not static.");
		}

		StatusAilmentOverlapData self = CpLuaStackControl.ToInstance(lua, 1) as StatusAilmentOverlapData;
		
		// A null name becomes nil in Lua, not an empty string, so a script can tell "unset" apart
		// with == nil.
		if (self.StatusAilmentOverlapName == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(self.StatusAilmentOverlapName);
		}
		return 1;
	}

	// CreateUserId
	private static int _luaget_CreateUserId(ILuaState lua)
	{
		if (lua.IsTable(1) == false)
		{
			return lua.L_Error("Get_CreateUserId is function not static.");
		}

		StatusAilmentOverlapData self = CpLuaStackControl.ToInstance(lua, 1) as StatusAilmentOverlapData;
		
		// CreateUserId follows the same null-to-nil rule as the name getter.
		if (self.CreateUserId == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(self.CreateUserId);
		}
		return 1;
	}

	// UpdateUserId
	private static int _luaget_UpdateUserId(ILuaState lua)
	{
		if (lua.IsTable(1) == false)
		{
			return lua.L_Error("Get_UpdateUserId is function not static.");
		}

		StatusAilmentOverlapData self = CpLuaStackControl.ToInstance(lua, 1) as StatusAilmentOverlapData;
		
		if (self.UpdateUserId == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(self.UpdateUserId);
		}
		return 1;
	}

	// DeleteFlg
	private static int _luaget_DeleteFlg(ILuaState lua)
	{
		if (lua.IsTable(1) == false)
		{
			return lua.L_Error("Get_DeleteFlg is function not static.");
		}

		StatusAilmentOverlapData self = CpLuaStackControl.ToInstance(lua, 1) as StatusAilmentOverlapData;
		
		// DeleteFlg is pushed as an integer, so Lua sees the flag as a number rather than a
		// boolean.
		lua.PushInteger(self.DeleteFlg);
		return 1;
	}


}
