/*
 * Gives Lua read access to AgreementTable.AgreementData records and a way to create empty ones.
 * OpenLib returns one table holding the getters and New, with __index pointing back at the same
 * table. New pushes a default-constructed record. Each getter takes that record as argument 1 and
 * returns one field.
 */
using UnityEngine;
using System;
using UniLua;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;

public sealed class LuaBind_AgreementData : global::SELLEVIK.Chopin.Script.ICpLuaModule
{
	public LuaBind_AgreementData()
	{
	}

	/// <summary>
	/// PushInstance in __New is given this same literal.
	/// </summary>
	public string Name
	{
		get
		{
			return "AgreementData";
		}
	}

	public Type OriginalType
	{
		get
		{
			return typeof(global::SELLEVIK.Chopin.AgreementTable.AgreementData);
		}
	}

	public int OpenLib(ILuaState lua)
	{
		// There are nine field getters plus the constructor. Exposing another field means writing
		// a handler and adding its entry here.
		NameFuncPair[] l = new NameFuncPair[]
		{
			new NameFuncPair("Get_AgreementId", Get_AgreementId),
			new NameFuncPair("Get_AgreementTitle", Get_AgreementTitle),
			new NameFuncPair("Get_AgreementDetail", Get_AgreementDetail),
			new NameFuncPair("Get_DeviceType", Get_DeviceType),
			new NameFuncPair("Get_CreateTime", Get_CreateTime),
			new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
			new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
			new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
			new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
			new NameFuncPair("New", __New)
		};
		// The table is left on the stack, then duplicated. The copy is stored as its own __index,
		// and the original is the single return value.
		lua.L_NewLib(l);
		lua.PushValue(-1);
		lua.SetField(-2, "__index");
		return 1;
	}

	public static int __New(ILuaState lua)
	{
		// A default-constructed record is pushed under the module name, and the caller gets one
		// value back.
		CpLuaStackControl.PushInstance(lua, "AgreementData", new global::SELLEVIK.Chopin.AgreementTable.AgreementData());
		return 1;
	}

	private static int Get_AgreementId(ILuaState lua)
	{
		// This rejects calls that lack a table at argument 1, such as dot calls that omit the
		// instance. L_Error raises and does not return normally.
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_AgreementId is function not static.");
		}
		global::SELLEVIK.Chopin.AgreementTable.AgreementData agreementData = CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.AgreementTable.AgreementData;
		lua.PushInteger(agreementData.AgreementId);
		return 1;
	}

	private static int Get_AgreementTitle(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_AgreementTitle is function not static.");
		}
		global::SELLEVIK.Chopin.AgreementTable.AgreementData agreementData = CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.AgreementTable.AgreementData;
		// A null title becomes nil instead of a string.
		if (agreementData.AgreementTitle == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(agreementData.AgreementTitle);
		}
		return 1;
	}

	private static int Get_AgreementDetail(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_AgreementDetail is function not static.");
		}
		global::SELLEVIK.Chopin.AgreementTable.AgreementData agreementData = CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.AgreementTable.AgreementData;
		if (agreementData.AgreementDetail == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(agreementData.AgreementDetail);
		}
		return 1;
	}

	private static int Get_DeviceType(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_DeviceType is function not static.");
		}
		global::SELLEVIK.Chopin.AgreementTable.AgreementData agreementData = CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.AgreementTable.AgreementData;
		// DeviceType is pushed as a raw integer, and no mapping to names happens here.
		lua.PushInteger(agreementData.DeviceType);
		return 1;
	}

	private static int Get_CreateTime(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_CreateTime is function not static.");
		}
		global::SELLEVIK.Chopin.AgreementTable.AgreementData agreementData = CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.AgreementTable.AgreementData;
		// The timestamp is converted to ulong before PushUInt64, as is UpdateTime.
		lua.PushUInt64((ulong)agreementData.CreateTime);
		return 1;
	}

	private static int Get_CreateUserId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_CreateUserId is function not static.");
		}
		global::SELLEVIK.Chopin.AgreementTable.AgreementData agreementData = CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.AgreementTable.AgreementData;
		// Unlike AdvMotionData, user ids in this record go out as integers, with no nil case.
		lua.PushInteger(agreementData.CreateUserId);
		return 1;
	}

	private static int Get_UpdateTime(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_UpdateTime is function not static.");
		}
		global::SELLEVIK.Chopin.AgreementTable.AgreementData agreementData = CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.AgreementTable.AgreementData;
		lua.PushUInt64((ulong)agreementData.UpdateTime);
		return 1;
	}

	private static int Get_UpdateUserId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_UpdateUserId is function not static.");
		}
		global::SELLEVIK.Chopin.AgreementTable.AgreementData agreementData = CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.AgreementTable.AgreementData;
		lua.PushInteger(agreementData.UpdateUserId);
		return 1;
	}

	private static int Get_DeleteFlg(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_DeleteFlg is function not static.");
		}
		global::SELLEVIK.Chopin.AgreementTable.AgreementData agreementData = CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.AgreementTable.AgreementData;
		// The flag is returned as an integer rather than a boolean.
		lua.PushInteger(agreementData.DeleteFlg);
		return 1;
	}
}
