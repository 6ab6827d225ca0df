/*
 * Makes GachaData objects readable from Lua scripts through UniLua. OpenLib registers a library
 * table of getter functions plus a "New" constructor, and sets that table as its own __index so it
 * can also serve as a metatable whose lookups fall back to itself. __New wraps a
 * default-constructed GachaData under the type name "GachaData". Each getter takes the wrapped
 * instance as argument 1, as in obj:Get_GachaId(). It unwraps the C# object, pushes one field
 * value and returns a single result. The getters share no state; every call reads straight from
 * the instance passed in.
 */
using System;
using UniLua;
using SELLEVIK.Chopin.Script;
using static SELLEVIK.Chopin.GachaTable;

/// <summary>
/// Module wrapper for GachaData; Name gives the module's key and OriginalType links it to the C#
/// type it exposes.
/// </summary>
public sealed class LuaBind_GachaData : SELLEVIK.Chopin.Script.ICpLuaModule
{
	public LuaBind_GachaData()
	{
	}

	/// <summary>
	/// Must stay equal to the type name string that __New passes to CpLuaStackControl.PushInstance,
	/// so both refer to the same Lua-side name.
	/// </summary>
	public string Name
	{
		get
		{
			return "GachaData";
		}
	}

	public Type OriginalType
	{
		get
		{
			return typeof(GachaData);
		}
	}

	/// <summary>
	/// Builds the module table and returns 1, the count of values left on the Lua stack. A new
	/// GachaData field is visible to Lua only once it has a getter and a matching entry in this
	/// array.
	/// </summary>
	public int OpenLib(ILuaState lua)
	{
		// 27 entries: 26 getters plus "New", which maps to the C# method __New. The strings on the
		// left are the names scripts call.
		NameFuncPair[] l = new NameFuncPair[]
		{
			new NameFuncPair("Get_GachaId", Get_GachaId),
			new NameFuncPair("Get_Name", Get_Name),
			new NameFuncPair("Get_EquipmentGroupId", Get_EquipmentGroupId),
			new NameFuncPair("Get_JobId", Get_JobId),
			new NameFuncPair("Get_PicupEquipmentId", Get_PicupEquipmentId),
			new NameFuncPair("Get_PicupAbilityId", Get_PicupAbilityId),
			new NameFuncPair("Get_PanelBgImagePath", Get_PanelBgImagePath),
			new NameFuncPair("Get_PanelFrontImagePath", Get_PanelFrontImagePath),
			new NameFuncPair("Get_PanelCharaImagePath", Get_PanelCharaImagePath),
			new NameFuncPair("Get_LinkUrl", Get_LinkUrl),
			new NameFuncPair("Get_ModelEnable", Get_ModelEnable),
			new NameFuncPair("Get_MainWeaponId", Get_MainWeaponId),
			new NameFuncPair("Get_ShieldEquipId", Get_ShieldEquipId),
			new NameFuncPair("Get_HeadEquipId", Get_HeadEquipId),
			new NameFuncPair("Get_ArmorEquipId", Get_ArmorEquipId),
			new NameFuncPair("Get_BootsEquipId", Get_BootsEquipId),
			new NameFuncPair("Get_GantletEquipId", Get_GantletEquipId),
			new NameFuncPair("Get_NpcId", Get_NpcId),
			new NameFuncPair("Get_ThumbPath", Get_ThumbPath),
			new NameFuncPair("Get_OpenDateTime", Get_OpenDateTime),
			new NameFuncPair("Get_CloseDateTime", Get_CloseDateTime),
			new NameFuncPair("Get_GachaPageId", Get_GachaPageId),
			new NameFuncPair("Get_DisplayOrder", Get_DisplayOrder),
			new NameFuncPair("Get_PlayType", Get_PlayType),
			new NameFuncPair("Get_SpentType", Get_SpentType),
			new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
			new NameFuncPair("New", __New)
		};
		// Stack after each step: L_NewLib leaves [lib]; PushValue(-1) makes it [lib, lib];
		// SetField(-2, "__index") pops the top copy and stores lib.__index = lib, leaving [lib]
		// for the return.
		lua.L_NewLib(l);
		lua.PushValue(-1);
		lua.SetField(-2, "__index");
		return 1;
	}

	/// <summary>
	/// Ignores any arguments and always creates a GachaData with default field values. Its Lua name
	/// is "New", not "__New".
	/// </summary>
	public static int __New(ILuaState lua)
	{
		CpLuaStackControl.PushInstance(lua, "GachaData", new GachaData());
		return 1;
	}

	/// <summary>
	/// Every getter follows this shape. A script calling GachaData.Get_GachaId() with no instance,
	/// or with a non-table first argument, gets this error instead of a value. The check only tests
	/// that argument 1 is a table before ToInstance unwraps it.
	/// </summary>
	private static int Get_GachaId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_GachaId is function not static.", new object[0]);
		}
		GachaData gachaData = CpLuaStackControl.ToInstance(lua, 1) as GachaData;
		// Integer fields go out through PushInteger, so scripts receive a Lua number.
		lua.PushInteger(gachaData.GachaId);
		return 1;
	}

	private static int Get_Name(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Name is function not static.", new object[0]);
		}
		GachaData gachaData = CpLuaStackControl.ToInstance(lua, 1) as GachaData;
		// A null C# string reaches Lua as nil, not an empty string, so scripts should test this
		// result with == nil.
		if (gachaData.Name == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(gachaData.Name);
		}
		return 1;
	}

	/// <summary>
	/// Integer getter of the same shape as Get_GachaId; no null handling is needed for value
	/// fields.
	/// </summary>
	private static int Get_EquipmentGroupId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_EquipmentGroupId is function not static.", new object[0]);
		}
		GachaData gachaData = CpLuaStackControl.ToInstance(lua, 1) as GachaData;
		lua.PushInteger(gachaData.EquipmentGroupId);
		return 1;
	}

	private static int Get_JobId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_JobId is function not static.", new object[0]);
		}
		GachaData gachaData = CpLuaStackControl.ToInstance(lua, 1) as GachaData;
		lua.PushInteger(gachaData.JobId);
		return 1;
	}

	private static int Get_PicupEquipmentId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_PicupEquipmentId is function not static.", new object[0]);
		}
		GachaData gachaData = CpLuaStackControl.ToInstance(lua, 1) as GachaData;
		lua.PushInteger(gachaData.PicupEquipmentId);
		return 1;
	}

	private static int Get_PicupAbilityId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_PicupAbilityId is function not static.", new object[0]);
		}
		GachaData gachaData = CpLuaStackControl.ToInstance(lua, 1) as GachaData;
		lua.PushInteger(gachaData.PicupAbilityId);
		return 1;
	}

	/// <summary>
	/// String getter; like Get_Name, a null path is returned to Lua as nil.
	/// </summary>
	private static int Get_PanelBgImagePath(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_PanelBgImagePath is function not static.", new object[0]);
		}
		GachaData gachaData = CpLuaStackControl.ToInstance(lua, 1) as GachaData;
		if (gachaData.PanelBgImagePath == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(gachaData.PanelBgImagePath);
		}
		return 1;
	}

	private static int Get_PanelFrontImagePath(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_PanelFrontImagePath is function not static.", new object[0]);
		}
		GachaData gachaData = CpLuaStackControl.ToInstance(lua, 1) as GachaData;
		if (gachaData.PanelFrontImagePath == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(gachaData.PanelFrontImagePath);
		}
		return 1;
	}

	private static int Get_PanelCharaImagePath(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_PanelCharaImagePath is function not static.", new object[0]);
		}
		GachaData gachaData = CpLuaStackControl.ToInstance(lua, 1) as GachaData;
		if (gachaData.PanelCharaImagePath == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(gachaData.PanelCharaImagePath);
		}
		return 1;
	}

	/// <summary>
	/// Same null-to-nil rule as the other string getters; a missing link shows up in Lua as nil.
	/// </summary>
	private static int Get_LinkUrl(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_LinkUrl is function not static.", new object[0]);
		}
		GachaData gachaData = CpLuaStackControl.ToInstance(lua, 1) as GachaData;
		if (gachaData.LinkUrl == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(gachaData.LinkUrl);
		}
		return 1;
	}

	/// <summary>
	/// The only getter that returns a Lua boolean. Scripts test it as true or false, not as 0 or 1.
	/// </summary>
	private static int Get_ModelEnable(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ModelEnable is function not static.", new object[0]);
		}
		GachaData gachaData = CpLuaStackControl.ToInstance(lua, 1) as GachaData;
		lua.PushBoolean(gachaData.ModelEnable);
		return 1;
	}

	private static int Get_MainWeaponId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_MainWeaponId is function not static.", new object[0]);
		}
		GachaData gachaData = CpLuaStackControl.ToInstance(lua, 1) as GachaData;
		lua.PushInteger(gachaData.MainWeaponId);
		return 1;
	}

	private static int Get_ShieldEquipId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ShieldEquipId is function not static.", new object[0]);
		}
		GachaData gachaData = CpLuaStackControl.ToInstance(lua, 1) as GachaData;
		lua.PushInteger(gachaData.ShieldEquipId);
		return 1;
	}

	private static int Get_HeadEquipId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_HeadEquipId is function not static.", new object[0]);
		}
		GachaData gachaData = CpLuaStackControl.ToInstance(lua, 1) as GachaData;
		lua.PushInteger(gachaData.HeadEquipId);
		return 1;
	}

	private static int Get_ArmorEquipId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ArmorEquipId is function not static.", new object[0]);
		}
		GachaData gachaData = CpLuaStackControl.ToInstance(lua, 1) as GachaData;
		lua.PushInteger(gachaData.ArmorEquipId);
		return 1;
	}

	private static int Get_BootsEquipId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_BootsEquipId is function not static.", new object[0]);
		}
		GachaData gachaData = CpLuaStackControl.ToInstance(lua, 1) as GachaData;
		lua.PushInteger(gachaData.BootsEquipId);
		return 1;
	}

	private static int Get_GantletEquipId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_GantletEquipId is function not static.", new object[0]);
		}
		GachaData gachaData = CpLuaStackControl.ToInstance(lua, 1) as GachaData;
		lua.PushInteger(gachaData.GantletEquipId);
		return 1;
	}

	private static int Get_NpcId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_NpcId is function not static.", new object[0]);
		}
		GachaData gachaData = CpLuaStackControl.ToInstance(lua, 1) as GachaData;
		lua.PushInteger(gachaData.NpcId);
		return 1;
	}

	/// <summary>
	/// String getter; a null thumbnail path comes back as nil.
	/// </summary>
	private static int Get_ThumbPath(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ThumbPath is function not static.", new object[0]);
		}
		GachaData gachaData = CpLuaStackControl.ToInstance(lua, 1) as GachaData;
		if (gachaData.ThumbPath == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(gachaData.ThumbPath);
		}
		return 1;
	}

	private static int Get_OpenDateTime(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_OpenDateTime is function not static.", new object[0]);
		}
		GachaData gachaData = CpLuaStackControl.ToInstance(lua, 1) as GachaData;
		// The field is cast explicitly to ulong before the unsigned 64-bit push. If the field is a
		// signed type, the default unchecked cast wraps negatives, so -1 would arrive as
		// 18446744073709551615.
		lua.PushUInt64((ulong)gachaData.OpenDateTime);
		return 1;
	}

	private static int Get_CloseDateTime(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_CloseDateTime is function not static.", new object[0]);
		}
		GachaData gachaData = CpLuaStackControl.ToInstance(lua, 1) as GachaData;
		// Same conversion as Get_OpenDateTime, so the two values can be compared directly in Lua.
		lua.PushUInt64((ulong)gachaData.CloseDateTime);
		return 1;
	}

	private static int Get_GachaPageId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_GachaPageId is function not static.", new object[0]);
		}
		GachaData gachaData = CpLuaStackControl.ToInstance(lua, 1) as GachaData;
		lua.PushInteger(gachaData.GachaPageId);
		return 1;
	}

	private static int Get_DisplayOrder(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_DisplayOrder is function not static.", new object[0]);
		}
		GachaData gachaData = CpLuaStackControl.ToInstance(lua, 1) as GachaData;
		lua.PushInteger(gachaData.DisplayOrder);
		return 1;
	}

	/// <summary>
	/// Returned as a raw integer; any meaning of its values is left to the calling script.
	/// </summary>
	private static int Get_PlayType(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_PlayType is function not static.", new object[0]);
		}
		GachaData gachaData = CpLuaStackControl.ToInstance(lua, 1) as GachaData;
		lua.PushInteger(gachaData.PlayType);
		return 1;
	}

	private static int Get_SpentType(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_SpentType is function not static.", new object[0]);
		}
		GachaData gachaData = CpLuaStackControl.ToInstance(lua, 1) as GachaData;
		lua.PushInteger(gachaData.SpentType);
		return 1;
	}

	/// <summary>
	/// Unlike ModelEnable, this flag is pushed as an integer, so scripts must compare it with a
	/// number instead of treating it as a boolean.
	/// </summary>
	private static int Get_DeleteFlg(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_DeleteFlg is function not static.", new object[0]);
		}
		GachaData gachaData = CpLuaStackControl.ToInstance(lua, 1) as GachaData;
		lua.PushInteger(gachaData.DeleteFlg);
		return 1;
	}
}
