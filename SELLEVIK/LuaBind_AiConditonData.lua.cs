/*
 * Lets Lua scripts read AiConditonTable.AiConditonData records and create blank ones. OpenLib
 * publishes getters for ConditionId, Description and ParamType, plus New, in a table that serves
 * as its own __index. New pushes a default-constructed record. Each getter takes that record as
 * argument 1 and returns one value.
 */
using UnityEngine;
using System;
using UniLua;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;

public sealed class LuaBind_AiConditonData : global::SELLEVIK.Chopin.Script.ICpLuaModule
{
	public LuaBind_AiConditonData()
	{
	}

	/// <summary>
	/// This string matches the literal passed to PushInstance in __New, including its spelling.
	/// </summary>
	public string Name
	{
		get
		{
			return "AiConditonData";
		}
	}

	public Type OriginalType
	{
		get
		{
			return typeof(global::SELLEVIK.Chopin.AiConditonTable.AiConditonData);
		}
	}

	public int OpenLib(ILuaState lua)
	{
		NameFuncPair[] l = new NameFuncPair[]
		{
			new NameFuncPair("Get_ConditionId", Get_ConditionId),
			new NameFuncPair("Get_Description", Get_Description),
			new NameFuncPair("Get_ParamType", Get_ParamType),
			new NameFuncPair("New", __New)
		};
		// The new table is duplicated and the copy stored as its own __index, leaving one table to
		// return.
		lua.L_NewLib(l);
		lua.PushValue(-1);
		lua.SetField(-2, "__index");
		return 1;
	}

	public static int __New(ILuaState lua)
	{
		CpLuaStackControl.PushInstance(lua, "AiConditonData", new global::SELLEVIK.Chopin.AiConditonTable.AiConditonData());
		return 1;
	}

	private static int Get_ConditionId(ILuaState lua)
	{
		// This fails with a Lua error when argument 1 is not a table, as happens with a dot call
		// that omits the instance.
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ConditionId is function not static.");
		}
		global::SELLEVIK.Chopin.AiConditonTable.AiConditonData aiConditonData = CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.AiConditonTable.AiConditonData;
		lua.PushInteger(aiConditonData.ConditionId);
		return 1;
	}

	private static int Get_Description(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Description is function not static.");
		}
		global::SELLEVIK.Chopin.AiConditonTable.AiConditonData aiConditonData = CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.AiConditonTable.AiConditonData;
		// A null description surfaces as nil.
		if (aiConditonData.Description == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(aiConditonData.Description);
		}
		return 1;
	}

	private static int Get_ParamType(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ParamType is function not static.");
		}
		global::SELLEVIK.Chopin.AiConditonTable.AiConditonData aiConditonData = CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.AiConditonTable.AiConditonData;
		// ParamType is pushed as an integer code.
		lua.PushInteger(aiConditonData.ParamType);
		return 1;
	}
}
