/*
 * Exposes AiConditionParamTable.AiConditionParamData to Lua. OpenLib builds a library table that
 * is its own __index. New pushes a default-constructed record under the name
 * "AiConditionParamData". The getters for Description and ParamId read the record passed as
 * argument 1.
 */
using UnityEngine;
using System;
using UniLua;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;

public sealed class LuaBind_AiConditionParamData : global::SELLEVIK.Chopin.Script.ICpLuaModule
{
	public LuaBind_AiConditionParamData()
	{
	}

	public string Name
	{
		get
		{
			return "AiConditionParamData";
		}
	}

	public Type OriginalType
	{
		get
		{
			return typeof(global::SELLEVIK.Chopin.AiConditionParamTable.AiConditionParamData);
		}
	}

	public int OpenLib(ILuaState lua)
	{
		// Functions are registered by name, so Description appearing before ParamId here has no
		// effect on lookups.
		NameFuncPair[] l = new NameFuncPair[]
		{
			new NameFuncPair("Get_Description", Get_Description),
			new NameFuncPair("Get_ParamId", Get_ParamId),
			new NameFuncPair("New", __New)
		};
		// Stack steps: create the table, duplicate it, store the copy as __index, and return the
		// original.
		lua.L_NewLib(l);
		lua.PushValue(-1);
		lua.SetField(-2, "__index");
		return 1;
	}

	public static int __New(ILuaState lua)
	{
		CpLuaStackControl.PushInstance(lua, "AiConditionParamData", new global::SELLEVIK.Chopin.AiConditionParamTable.AiConditionParamData());
		return 1;
	}

	private static int Get_Description(ILuaState lua)
	{
		// A method-style call is required. If argument 1 is not a table, L_Error raises.
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Description is function not static.");
		}
		global::SELLEVIK.Chopin.AiConditionParamTable.AiConditionParamData aiConditionParamData = CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.AiConditionParamTable.AiConditionParamData;
		// A null description maps to nil.
		if (aiConditionParamData.Description == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(aiConditionParamData.Description);
		}
		return 1;
	}

	private static int Get_ParamId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ParamId is function not static.");
		}
		global::SELLEVIK.Chopin.AiConditionParamTable.AiConditionParamData aiConditionParamData = CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.AiConditionParamTable.AiConditionParamData;
		// ParamId is returned as a Lua integer, one value.
		lua.PushInteger(aiConditionParamData.ParamId);
		return 1;
	}
}
