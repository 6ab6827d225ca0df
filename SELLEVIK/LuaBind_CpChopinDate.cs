/*
 * Exposes date helpers to Lua: a function table that is its own __index, a New that wraps a fresh
 * CpChopinDate, and wrappers that take the instance as argument 1 and forward to it. Results come
 * back as a string, nil when null, or as an integer.
 */
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;
using System;
using UniLua;

public sealed class LuaBind_CpChopinDate : ICpLuaModule
{
	public string Name
	{
		get
		{
			// Matches the name __New passes to PushInstance.
			return "ChopinDate";
		}
	}
	public Type OriginalType
	{
		get
		{
			return typeof(CpChopinDate);
		}
	}

	public int OpenLib(ILuaState lua)
	{
		NameFuncPair[] l = new NameFuncPair[]
		{
			new NameFuncPair("GetCurrentDate", GetCurrentDate),
			new NameFuncPair("GetCurrentDateToInt", GetCurrentDateToInt),
			new NameFuncPair("DateToInt", DateToInt),
			new NameFuncPair("New", __New)
		};
		lua.L_NewLib(l);
		lua.PushValue(-1);
		lua.SetField(-2, "__index");
		return 1;
	}

	public static int __New(ILuaState lua)
	{
		CpLuaStackControl.PushInstance(lua, "ChopinDate", new CpChopinDate());
		return 1;
	}

	private static int GetCurrentDate(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetCurrentDate is function not static.", new object[0]);
		}
		CpChopinDate cpChopinDate = CpLuaStackControl.ToInstance(lua, 1) as CpChopinDate;
		lua.SetTop(0);
		string currentDate = cpChopinDate.GetCurrentDate();
		// A null date string is pushed as nil so the script can test for it.
		if (currentDate == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(currentDate);
		}
		return 1;
	}

	private static int GetCurrentDateToInt(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetCurrentDateToInt is function not static.", new object[0]);
		}
		CpChopinDate cpChopinDate = CpLuaStackControl.ToInstance(lua, 1) as CpChopinDate;
		lua.SetTop(0);
		int currentDateToInt = cpChopinDate.GetCurrentDateToInt();
		lua.PushInteger(currentDateToInt);
		return 1;
	}

	private static int DateToInt(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("DateToInt is function not static.", new object[0]);
		}
		CpChopinDate cpChopinDate = CpLuaStackControl.ToInstance(lua, 1) as CpChopinDate;
		// The target date is read as a string before SetTop(0) clears the stack, then converted by
		// the instance's DateToInt.
		string targetDate = lua.ToString(2);
		lua.SetTop(0);
		int value = cpChopinDate.DateToInt(targetDate);
		lua.PushInteger(value);
		return 1;
	}
}
