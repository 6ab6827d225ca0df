/*
 * Makes FundsSettlementData records readable from Lua through a library table of getter functions
 * and a New constructor. The table is its own __index, so a wrapped object can reach the getters
 * by method call. Each getter checks that argument 1 is a table, recovers the C# object with
 * CpLuaStackControl.ToInstance and pushes one property. The title and detail getters are the only
 * ones that can yield nil.
 */
using UniLua;
using System;
using SELLEVIK.Chopin.Script;
using static SELLEVIK.Chopin.FundsSettlementTable;

public sealed class LuaBind_FundsSettlementData : ICpLuaModule
{
	public string Name { get { return "FundsSettlementData"; } }
	public Type OriginalType { get { return typeof(FundsSettlementData); } }

	public int OpenLib(ILuaState lua)
	{
		// Only the functions listed here are reachable through the library table; New maps to
		// __New.
		var l = new NameFuncPair[]
		{
			new NameFuncPair("Get_FundsSettlementId", Get_FundsSettlementId),
			new NameFuncPair("Get_FundsSettlementTitle", Get_FundsSettlementTitle),
			new NameFuncPair("Get_FundsSettlementDetail", Get_FundsSettlementDetail),
			new NameFuncPair("Get_DeviceType", Get_DeviceType),
			new NameFuncPair("Get_CreateTime", Get_CreateTime),
			new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
			new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
			new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
			new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
			new NameFuncPair("New", __New)
		};

		lua.L_NewLib(l);

		// Duplicate the table so SetField can consume the copy and leave the original on the stack
		// as the value OpenLib returns.
		lua.PushValue(-1);
		lua.SetField(-2, "__index");

		return 1;
	}

	/// <summary>
	/// __New ignores its arguments and returns one new object built by the parameterless
	/// constructor, wrapped under the FundsSettlementData name.
	/// </summary>
	public static int __New(ILuaState lua)
	{
		CpLuaStackControl.PushInstance(lua, "FundsSettlementData", new FundsSettlementData());
		return 1;
	}

	private static int Get_FundsSettlementId(ILuaState lua)
	{
		// Rejects dot calls without an object: argument 1 must be the table a script passes
		// implicitly with obj:Get_FundsSettlementId().
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_FundsSettlementId is function not static.");
		}

		var instance = CpLuaStackControl.ToInstance(lua, 1) as FundsSettlementData;
		lua.PushInteger(instance.FundsSettlementId);
		return 1;
	}

	private static int Get_FundsSettlementTitle(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_FundsSettlementTitle is function not static.");
		}

		var instance = CpLuaStackControl.ToInstance(lua, 1) as FundsSettlementData;
		// A null title is pushed as nil rather than passed to PushString, so scripts test for nil
		// when the record has no title.
		if (instance.FundsSettlementTitle != null)
		{
			lua.PushString(instance.FundsSettlementTitle);
		}
		else
		{
			lua.PushNil();
		}
		return 1;
	}

	private static int Get_FundsSettlementDetail(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_FundsSettlementDetail is function not static.");
		}

		var instance = CpLuaStackControl.ToInstance(lua, 1) as FundsSettlementData;
		// Same null-to-nil handling as the title.
		if (instance.FundsSettlementDetail != null)
		{
			lua.PushString(instance.FundsSettlementDetail);
		}
		else
		{
			lua.PushNil();
		}
		return 1;
	}

	private static int Get_DeviceType(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_DeviceType is function not static.");
		}

		var instance = CpLuaStackControl.ToInstance(lua, 1) as FundsSettlementData;
		lua.PushInteger(instance.DeviceType);
		return 1;
	}

	private static int Get_CreateTime(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_CreateTime is function not static.");
		}

		var instance = CpLuaStackControl.ToInstance(lua, 1) as FundsSettlementData;
		// The time is cast to ulong before PushUInt64; a negative value, if the type allows one,
		// would wrap, for example -1 becomes 18446744073709551615.
		lua.PushUInt64((ulong)instance.CreateTime);
		return 1;
	}

	private static int Get_CreateUserId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_CreateUserId is function not static.");
		}

		var instance = CpLuaStackControl.ToInstance(lua, 1) as FundsSettlementData;
		lua.PushInteger(instance.CreateUserId);
		return 1;
	}

	private static int Get_UpdateTime(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_UpdateTime is function not static.");
		}

		var instance = CpLuaStackControl.ToInstance(lua, 1) as FundsSettlementData;
		lua.PushUInt64((ulong)instance.UpdateTime);
		return 1;
	}

	private static int Get_UpdateUserId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_UpdateUserId is function not static.");
		}

		var instance = CpLuaStackControl.ToInstance(lua, 1) as FundsSettlementData;
		lua.PushInteger(instance.UpdateUserId);
		return 1;
	}

	private static int Get_DeleteFlg(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_DeleteFlg is function not static.");
		}

		var instance = CpLuaStackControl.ToInstance(lua, 1) as FundsSettlementData;
		// DeleteFlg goes out through PushInteger, so here scripts receive a number, whereas the
		// friend-invite reward binding pushes its DeleteFlg as a boolean.
		lua.PushInteger(instance.DeleteFlg);
		return 1;
	}
}
