/*
 * Binds AiAbilitySlotTable.AiAbilitySlotData for Lua with two getters and a constructor. OpenLib
 * returns a table that is its own __index. New pushes a default record, and the getters read
 * SlotId and Description from the record passed as argument 1.
 */
using UnityEngine;
using System;
using UniLua;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;

public sealed class LuaBind_AiAbilitySlotData : global::SELLEVIK.Chopin.Script.ICpLuaModule
{
	public LuaBind_AiAbilitySlotData()
	{
	}

	public string Name
	{
		get
		{
			return "AiAbilitySlotData";
		}
	}

	public Type OriginalType
	{
		get
		{
			return typeof(global::SELLEVIK.Chopin.AiAbilitySlotTable.AiAbilitySlotData);
		}
	}

	public int OpenLib(ILuaState lua)
	{
		NameFuncPair[] l = new NameFuncPair[]
		{
			new NameFuncPair("Get_SlotId", Get_SlotId),
			new NameFuncPair("Get_Description", Get_Description),
			new NameFuncPair("New", __New)
		};
		// L_NewLib leaves the table on top of the stack. Its duplicate becomes the __index field,
		// and the original is the one returned value.
		lua.L_NewLib(l);
		lua.PushValue(-1);
		lua.SetField(-2, "__index");
		return 1;
	}

	public static int __New(ILuaState lua)
	{
		CpLuaStackControl.PushInstance(lua, "AiAbilitySlotData", new global::SELLEVIK.Chopin.AiAbilitySlotTable.AiAbilitySlotData());
		return 1;
	}

	private static int Get_SlotId(ILuaState lua)
	{
		// This rejects calls without a table at argument 1. L_Error does not return normally.
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_SlotId is function not static.");
		}
		global::SELLEVIK.Chopin.AiAbilitySlotTable.AiAbilitySlotData aiAbilitySlotData = CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.AiAbilitySlotTable.AiAbilitySlotData;
		lua.PushInteger(aiAbilitySlotData.SlotId);
		return 1;
	}

	private static int Get_Description(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Description is function not static.");
		}
		global::SELLEVIK.Chopin.AiAbilitySlotTable.AiAbilitySlotData aiAbilitySlotData = CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.AiAbilitySlotTable.AiAbilitySlotData;
		// A null description reaches Lua as nil.
		if (aiAbilitySlotData.Description == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(aiAbilitySlotData.Description);
		}
		return 1;
	}
}
