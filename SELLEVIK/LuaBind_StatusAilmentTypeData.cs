//**************************************************
// Description: Lua へバインドする helper を仮想で実装
//
// 自動生成のため修正しないでください
//**************************************************

using System;

using SELLEVIK.Chopin;
using static SELLEVIK.Chopin.StatusAilmentTypeTable;
using SELLEVIK.Chopin.Script;
using UniLua;

public sealed class LuaBind_StatusAilmentTypeData : ICpLuaModule
{
	/// <summary>
	/// Library name under which scripts find this type; __New passes the same string to
	/// PushInstance.
	/// </summary>
	public string Name
	{
		get { return "StatusAilmentTypeData"; }
	}

	public Type OriginalType
	{
		get { return typeof(StatusAilmentTypeData); }
	}

    /// <summary>
    /// Collects the getters and New into one library table and returns that table as the single
    /// result.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        NameFuncPair[] funcs = 
        {
            new NameFuncPair("Get_StatusAilmentTypeId", _luaget_StatusAilmentTypeId),
            new NameFuncPair("Get_StatusAilmentTypeName", _luaget_StatusAilmentTypeName),
            new NameFuncPair("Get_CreateUserId", _luaget_CreateUserId),
            new NameFuncPair("Get_UpdateUserId", _luaget_UpdateUserId),
            new NameFuncPair("Get_DeleteFlg", _luaget_DeleteFlg),
            new NameFuncPair("New", __New),
        };

        lua.L_NewLib(funcs);

        // The copy made by PushValue(-1) is consumed by SetField(-2, "__index"), which makes the
        // table its own __index so that tables with it as metatable resolve these functions; one
        // table remains on the stack.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");

        return 1;
    }

    /// <summary>
    /// Takes no arguments and returns exactly one new StatusAilmentTypeData.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua, "StatusAilmentTypeData", new StatusAilmentTypeData());

		return 1;
    }


	// StatusAilmentTypeId
	private static int _luaget_StatusAilmentTypeId(ILuaState lua)
	{
		// The receiver is expected at index 1, so obj:Get_StatusAilmentTypeId() works, but a call
		// without a table argument errors.
		if (lua.IsTable(1) == false)
		{
			return lua.L_Error("Get_StatusAilmentTypeId is function not static.");
		}

		StatusAilmentTypeData self = CpLuaStackControl.ToInstance(lua, 1) as StatusAilmentTypeData;
		
		lua.PushInteger(self.StatusAilmentTypeId);
		return 1;
	}

	// StatusAilmentTypeName
	private static int _luaget_StatusAilmentTypeName(ILuaState lua)
	{
		if (lua.IsTable(1) == false)
		{
			return lua.L_Error("Get_StatusAilmentTypeName is function not static.");
		}

		StatusAilmentTypeData self = CpLuaStackControl.ToInstance(lua, 1) as StatusAilmentTypeData;
		
		// A null name is pushed as nil, so scripts receive nil rather than an empty string.
		if (self.StatusAilmentTypeName == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(self.StatusAilmentTypeName);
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

		StatusAilmentTypeData self = CpLuaStackControl.ToInstance(lua, 1) as StatusAilmentTypeData;
		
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

		StatusAilmentTypeData self = CpLuaStackControl.ToInstance(lua, 1) as StatusAilmentTypeData;
		
		// UpdateUserId uses the same null-to-nil rule as CreateUserId.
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

		StatusAilmentTypeData self = CpLuaStackControl.ToInstance(lua, 1) as StatusAilmentTypeData;
		
		// DeleteFlg goes to Lua as an integer, so scripts compare it with numbers, not with true
		// or false.
		lua.PushInteger(self.DeleteFlg);
		return 1;
	}


}
