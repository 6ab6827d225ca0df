//**************************************************
// Description: Lua へバインドする helper を仮想で実装
//
// 自動生成のため修正しないでください
//**************************************************

using System;

using SELLEVIK.Chopin;
using static SELLEVIK.Chopin.CpBattleCharaCurrentParameter;
using SELLEVIK.Chopin.Script;
using UniLua;

public sealed class LuaBind_StatusTable : ICpLuaModule
{
	/// <summary>
	/// Scripts know this type as StatusStateResist, not StatusTable. __New uses the same string for
	/// new instances, so the two strings are kept identical.
	/// </summary>
	public string Name
	{
		get { return "StatusStateResist"; }
	}

	public Type OriginalType
	{
		get { return typeof(StatusTable); }
	}

    /// <summary>
    /// The library holds Init, ten Get* readers, ten matching Add* writers and New, all in one
    /// table that is returned as the single result.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        NameFuncPair[] funcs = 
        {
            new NameFuncPair("Init", Init),
            new NameFuncPair("GetPoison", GetPoison),
            new NameFuncPair("GetBlind", GetBlind),
            new NameFuncPair("GetSlow", GetSlow),
            new NameFuncPair("GetParalysis", GetParalysis),
            new NameFuncPair("GetSilence", GetSilence),
            new NameFuncPair("GetMute", GetMute),
            new NameFuncPair("GetConfusion", GetConfusion),
            new NameFuncPair("GetSleep", GetSleep),
            new NameFuncPair("GetPetrification", GetPetrification),
            new NameFuncPair("GetStun", GetStun),
            new NameFuncPair("AddPoison", AddPoison),
            new NameFuncPair("AddBlind", AddBlind),
            new NameFuncPair("AddSlow", AddSlow),
            new NameFuncPair("AddParalysis", AddParalysis),
            new NameFuncPair("AddSilence", AddSilence),
            new NameFuncPair("AddMute", AddMute),
            new NameFuncPair("AddConfusion", AddConfusion),
            new NameFuncPair("AddSleep", AddSleep),
            new NameFuncPair("AddPetrification", AddPetrification),
            new NameFuncPair("AddStun", AddStun),
            new NameFuncPair("New", __New),
        };

        lua.L_NewLib(funcs);

        // The table becomes its own __index through a copy on the stack. This lets method lookups
        // on tables that use it as a metatable reach these functions, and only one table is left
        // to return.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");

        return 1;
    }

    /// <summary>
    /// Reads no arguments and pushes one fresh StatusTable, with no Init call made on it.
    /// </summary>
    public static int __New(ILuaState lua)
    {
        CpLuaStackControl.PushInstance(lua, "StatusStateResist", new StatusTable());

		return 1;
    }


	// Init
	private static int Init(ILuaState lua)
    {
        // Every method here expects the receiver at index 1, as supplied by colon syntax such as
        // obj:Init(a, b).
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("Init is function not static.");
        }
		
        StatusTable self = CpLuaStackControl.ToInstance(lua, 1) as StatusTable;

		// Arguments 2 and 3 are read as raw objects and cast directly, so the cast succeeds only
		// if each already holds a boxed STATUS_STATE_RESIST value.
		SELLEVIK.Chopin.CpBattleCharaParameter.STATUS_STATE_RESIST arg1 = (SELLEVIK.Chopin.CpBattleCharaParameter.STATUS_STATE_RESIST)lua.ToObject(2);
		SELLEVIK.Chopin.CpBattleCharaParameter.STATUS_STATE_RESIST arg2 = (SELLEVIK.Chopin.CpBattleCharaParameter.STATUS_STATE_RESIST)lua.ToObject(3);
		
		// Both arguments are read before the stack is cleared. Returning 0 after the call gives
		// the script no results.
		lua.SetTop(0);

		self.Init(arg1, arg2);
		
		return 0;
	}

	// GetPoison
	private static int GetPoison(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("GetPoison is function not static.");
        }
		
        StatusTable self = CpLuaStackControl.ToInstance(lua, 1) as StatusTable;

		
		
		// Clearing the stack makes the integer pushed after the call its only value, which is what
		// return 1 hands back; any extra script arguments are discarded.
		lua.SetTop(0);

		// Example: if GetPoison returns 20, then obj:GetPoison() yields 20 in Lua.
		int ret = self.GetPoison();
		lua.PushInteger(ret);
		return 1;
	}
	// GetBlind
	private static int GetBlind(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("GetBlind is function not static.");
        }
		
        StatusTable self = CpLuaStackControl.ToInstance(lua, 1) as StatusTable;

		
		
		lua.SetTop(0);

		// Like the other readers, it takes no arguments beyond the receiver.
		int ret = self.GetBlind();
		lua.PushInteger(ret);
		return 1;
	}
	// GetSlow
	private static int GetSlow(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("GetSlow is function not static.");
        }
		
        StatusTable self = CpLuaStackControl.ToInstance(lua, 1) as StatusTable;

		
		
		lua.SetTop(0);

		int ret = self.GetSlow();
		lua.PushInteger(ret);
		return 1;
	}
	// GetParalysis
	private static int GetParalysis(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("GetParalysis is function not static.");
        }
		
        StatusTable self = CpLuaStackControl.ToInstance(lua, 1) as StatusTable;

		
		
		lua.SetTop(0);

		// The C# int result is pushed as a Lua integer without conversion.
		int ret = self.GetParalysis();
		lua.PushInteger(ret);
		return 1;
	}
	// GetSilence
	private static int GetSilence(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("GetSilence is function not static.");
        }
		
        StatusTable self = CpLuaStackControl.ToInstance(lua, 1) as StatusTable;

		
		
		lua.SetTop(0);

		int ret = self.GetSilence();
		lua.PushInteger(ret);
		return 1;
	}
	// GetMute
	private static int GetMute(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("GetMute is function not static.");
        }
		
        StatusTable self = CpLuaStackControl.ToInstance(lua, 1) as StatusTable;

		
		
		lua.SetTop(0);

		// The stack was already emptied, so this result is returned alone.
		int ret = self.GetMute();
		lua.PushInteger(ret);
		return 1;
	}
	// GetConfusion
	private static int GetConfusion(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("GetConfusion is function not static.");
        }
		
        StatusTable self = CpLuaStackControl.ToInstance(lua, 1) as StatusTable;

		
		
		lua.SetTop(0);

		int ret = self.GetConfusion();
		lua.PushInteger(ret);
		return 1;
	}
	// GetSleep
	private static int GetSleep(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("GetSleep is function not static.");
        }
		
        StatusTable self = CpLuaStackControl.ToInstance(lua, 1) as StatusTable;

		
		
		lua.SetTop(0);

		// Same reader shape: clear the stack, call the method, push one integer, return 1.
		int ret = self.GetSleep();
		lua.PushInteger(ret);
		return 1;
	}
	// GetPetrification
	private static int GetPetrification(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("GetPetrification is function not static.");
        }
		
        StatusTable self = CpLuaStackControl.ToInstance(lua, 1) as StatusTable;

		
		
		lua.SetTop(0);

		int ret = self.GetPetrification();
		lua.PushInteger(ret);
		return 1;
	}
	// GetStun
	private static int GetStun(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("GetStun is function not static.");
        }
		
        StatusTable self = CpLuaStackControl.ToInstance(lua, 1) as StatusTable;

		
		
		lua.SetTop(0);

		// Last of the ten readers; each maps one-to-one to a same-named StatusTable method.
		int ret = self.GetStun();
		lua.PushInteger(ret);
		return 1;
	}
	// AddPoison
	private static int AddPoison(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("AddPoison is function not static.");
        }
		
        StatusTable self = CpLuaStackControl.ToInstance(lua, 1) as StatusTable;

		// For obj:AddPoison(5, 3), index 1 holds obj, index 2 holds 5 and index 3 holds 3, so
		// self.AddPoison(5, 3) is called. As with lua_tointeger, a missing or non-numeric argument
		// reads as 0.
		int arg1 = lua.ToInteger(2);
		int arg2 = lua.ToInteger(3);
		
		lua.SetTop(0);

		// No value goes back to Lua, so any effect shows only through later Get* calls on the same
		// instance.
		self.AddPoison(arg1, arg2);
		
		return 0;
	}

	// AddBlind
	private static int AddBlind(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("AddBlind is function not static.");
        }
		
        StatusTable self = CpLuaStackControl.ToInstance(lua, 1) as StatusTable;

		// The two integers are passed to the method in the order the script gave them.
		int arg1 = lua.ToInteger(2);
		int arg2 = lua.ToInteger(3);
		
		lua.SetTop(0);

		self.AddBlind(arg1, arg2);
		
		return 0;
	}

	// AddSlow
	private static int AddSlow(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("AddSlow is function not static.");
        }
		
        StatusTable self = CpLuaStackControl.ToInstance(lua, 1) as StatusTable;

		int arg1 = lua.ToInteger(2);
		int arg2 = lua.ToInteger(3);
		
		lua.SetTop(0);

		// The stack was cleared beforehand, and return 0 matches that empty stack.
		self.AddSlow(arg1, arg2);
		
		return 0;
	}

	// AddParalysis
	private static int AddParalysis(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("AddParalysis is function not static.");
        }
		
        StatusTable self = CpLuaStackControl.ToInstance(lua, 1) as StatusTable;

		int arg1 = lua.ToInteger(2);
		int arg2 = lua.ToInteger(3);
		
		lua.SetTop(0);

		self.AddParalysis(arg1, arg2);
		
		return 0;
	}

	// AddSilence
	private static int AddSilence(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("AddSilence is function not static.");
        }
		
        StatusTable self = CpLuaStackControl.ToInstance(lua, 1) as StatusTable;

		// Both values are read before SetTop(0), because clearing first would make them read as 0.
		int arg1 = lua.ToInteger(2);
		int arg2 = lua.ToInteger(3);
		
		lua.SetTop(0);

		self.AddSilence(arg1, arg2);
		
		return 0;
	}

	// AddMute
	private static int AddMute(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("AddMute is function not static.");
        }
		
        StatusTable self = CpLuaStackControl.ToInstance(lua, 1) as StatusTable;

		int arg1 = lua.ToInteger(2);
		int arg2 = lua.ToInteger(3);
		
		lua.SetTop(0);

		self.AddMute(arg1, arg2);
		
		return 0;
	}

	// AddConfusion
	private static int AddConfusion(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("AddConfusion is function not static.");
        }
		
        StatusTable self = CpLuaStackControl.ToInstance(lua, 1) as StatusTable;

		int arg1 = lua.ToInteger(2);
		int arg2 = lua.ToInteger(3);
		
		lua.SetTop(0);

		// Each Add* writer has the same shape: two integers in, nothing out.
		self.AddConfusion(arg1, arg2);
		
		return 0;
	}

	// AddSleep
	private static int AddSleep(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("AddSleep is function not static.");
        }
		
        StatusTable self = CpLuaStackControl.ToInstance(lua, 1) as StatusTable;

		int arg1 = lua.ToInteger(2);
		int arg2 = lua.ToInteger(3);
		
		lua.SetTop(0);

		self.AddSleep(arg1, arg2);
		
		return 0;
	}

	// AddPetrification
	private static int AddPetrification(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("AddPetrification is function not static.");
        }
		
        StatusTable self = CpLuaStackControl.ToInstance(lua, 1) as StatusTable;

		int arg1 = lua.ToInteger(2);
		int arg2 = lua.ToInteger(3);
		
		lua.SetTop(0);

		// The receiver is not checked for null after the cast, so it relies on ToInstance giving
		// back a StatusTable.
		self.AddPetrification(arg1, arg2);
		
		return 0;
	}

	// AddStun
	private static int AddStun(ILuaState lua)
    {
        if (lua.IsTable(1) == false)
        {
            return lua.L_Error("AddStun is function not static.");
        }
		
        StatusTable self = CpLuaStackControl.ToInstance(lua, 1) as StatusTable;

		// Last writer; it pairs with GetStun for reading back the stored value.
		int arg1 = lua.ToInteger(2);
		int arg2 = lua.ToInteger(3);
		
		lua.SetTop(0);

		self.AddStun(arg1, arg2);
		
		return 0;
	}


}
