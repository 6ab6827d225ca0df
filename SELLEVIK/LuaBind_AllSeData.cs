using UnityEngine;
using System;
using UnityEngine.Profiling;

using UniLua;
using SELLEVIK.Chopin.Script;

public sealed class LuaBind_AllSeData : ICpLuaModule
{
	public string Name
	{
		get
		{
			return "AllSeData";
		}
	}

	public System.Type OriginalType
	{
		get
		{
			return typeof(SELLEVIK.Chopin.AllSeTable.AllSeData);
		}
	}

	public int OpenLib(ILuaState lua)
	{
		NameFuncPair[] define_funcs = 
		{
			new NameFuncPair("Get_SeId", Get_SeId),
			new NameFuncPair("Get_SePath", Get_SePath),
			new NameFuncPair("Get_SeKey", Get_SeKey),
			new NameFuncPair("Get_Filename", Get_Filename),
			new NameFuncPair("Get_CreateTime", Get_CreateTime),
			new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
			new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
			new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
			new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
			new NameFuncPair("New", __New),
		};

		lua.L_NewLib(define_funcs);
		lua.PushValue(-1);
		lua.SetField(-2, "__index");

		return 1;
	}

	public static int __New(ILuaState lua)
	{
		CpLuaStackControl.PushInstance(lua, "AllSeData", new SELLEVIK.Chopin.AllSeTable.AllSeData());
		return 1;
	}

	private static int Get_SeId(ILuaState lua)
	{
		// Only a table at argument 1 is accepted, which is what a colon call supplies. Anything
		// else raises a Lua error, and the return exists only for the C# signature.
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_SeId is function not static.");
		}

		SELLEVIK.Chopin.AllSeTable.AllSeData instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AllSeTable.AllSeData;

		lua.PushInteger(instance.SeId);
		return 1;
	}
	private static int Get_SePath(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_SePath is function not static.");
		}

		SELLEVIK.Chopin.AllSeTable.AllSeData instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AllSeTable.AllSeData;

		// When SePath is null, Lua receives nil rather than a string.
		if (instance.SePath == null)
		{
			lua.PushNil();
		}
		else
		{
		lua.PushString(instance.SePath);
		}
		return 1;
	}
	private static int Get_SeKey(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_SeKey is function not static.");
		}

		SELLEVIK.Chopin.AllSeTable.AllSeData instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AllSeTable.AllSeData;

		if (instance.SeKey == null)
		{
			lua.PushNil();
		}
		else
		{
		lua.PushString(instance.SeKey);
		}
		return 1;
	}
	private static int Get_Filename(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Filename is function not static.");
		}

		SELLEVIK.Chopin.AllSeTable.AllSeData instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AllSeTable.AllSeData;

		if (instance.Filename == null)
		{
			lua.PushNil();
		}
		else
		{
		lua.PushString(instance.Filename);
		}
		return 1;
	}
	private static int Get_CreateTime(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_CreateTime is function not static.");
		}

		SELLEVIK.Chopin.AllSeTable.AllSeData instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AllSeTable.AllSeData;

		// The cast to ulong picks PushUInt64. If CreateTime is a signed type, a value of -1 would
		// arrive as 18446744073709551615.
		lua.PushUInt64((ulong)instance.CreateTime);
		return 1;
	}
	private static int Get_CreateUserId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_CreateUserId is function not static.");
		}

		SELLEVIK.Chopin.AllSeTable.AllSeData instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AllSeTable.AllSeData;

		lua.PushInteger(instance.CreateUserId);
		return 1;
	}
	private static int Get_UpdateTime(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_UpdateTime is function not static.");
		}

		SELLEVIK.Chopin.AllSeTable.AllSeData instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AllSeTable.AllSeData;

		// UpdateTime gets the same ulong conversion as CreateTime.
		lua.PushUInt64((ulong)instance.UpdateTime);
		return 1;
	}
	private static int Get_UpdateUserId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_UpdateUserId is function not static.");
		}

		SELLEVIK.Chopin.AllSeTable.AllSeData instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AllSeTable.AllSeData;

		// The user id is numeric here, unlike AssetCategoryData, where it is a nullable string.
		lua.PushInteger(instance.UpdateUserId);
		return 1;
	}
	private static int Get_DeleteFlg(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_DeleteFlg is function not static.");
		}

		SELLEVIK.Chopin.AllSeTable.AllSeData instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AllSeTable.AllSeData;

		// DeleteFlg reaches Lua as a real boolean, so it can be tested directly in an if.
		lua.PushBoolean(instance.DeleteFlg);
		return 1;
	}
}
