/*
 * Exposes AiTargetTable.AiTargetData to Lua with TargetId and Description getters and a New
 * constructor. OpenLib returns a table that is its own __index. New pushes a default record, and
 * each getter reads from the record passed as argument 1.
 */
using UnityEngine;
using System;
using UniLua;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;

public sealed class LuaBind_AiTargetData : global::SELLEVIK.Chopin.Script.ICpLuaModule
{
	public LuaBind_AiTargetData()
	{
	}

	public string Name
	{
		get
		{
			return "AiTargetData";
		}
	}

	public Type OriginalType
	{
		get
		{
			return typeof(global::SELLEVIK.Chopin.AiTargetTable.AiTargetData);
		}
	}

	public int OpenLib(ILuaState lua)
	{
		NameFuncPair[] l = new NameFuncPair[]
		{
			new NameFuncPair("Get_TargetId", Get_TargetId),
			new NameFuncPair("Get_Description", Get_Description),
			new NameFuncPair("New", __New)
		};
		// Table creation works as in the other data bindings: a self-referencing __index and one
		// returned value.
		lua.L_NewLib(l);
		lua.PushValue(-1);
		lua.SetField(-2, "__index");
		return 1;
	}

	public static int __New(ILuaState lua)
	{
		CpLuaStackControl.PushInstance(lua, "AiTargetData", new global::SELLEVIK.Chopin.AiTargetTable.AiTargetData());
		return 1;
	}

	private static int Get_TargetId(ILuaState lua)
	{
		// Argument 1 must be a table. Otherwise L_Error raises.
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_TargetId is function not static.");
		}
		global::SELLEVIK.Chopin.AiTargetTable.AiTargetData aiTargetData = CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.AiTargetTable.AiTargetData;
		lua.PushInteger(aiTargetData.TargetId);
		return 1;
	}

	private static int Get_Description(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Description is function not static.");
		}
		global::SELLEVIK.Chopin.AiTargetTable.AiTargetData aiTargetData = CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.AiTargetTable.AiTargetData;
		// A null description becomes nil for Lua.
		if (aiTargetData.Description == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(aiTargetData.Description);
		}
		return 1;
	}
}
