/*
 * Exposes ModelCaptureData objects to UniLua scripts as read-only getters plus a New constructor.
 * OpenLib registers thirteen getters in one table that also serves as its own __index, and __New
 * wraps a fresh C# object through CpLuaStackControl. Each getter requires the instance table as
 * argument 1, maps it back to the C# object, and pushes one property. String properties map null
 * to nil. Position X and Y reach Lua as numbers, and the remaining position, rotation and scale
 * values reach it as integers.
 */
using static SELLEVIK.Chopin.ModelCaptureTable;
using SELLEVIK.Chopin.Script;
using System;
using System.IO;
using UniLua;
using UnityEngine;

public sealed class LuaBind_ModelCaptureData : ICpLuaModule {
	public LuaBind_ModelCaptureData() {
	}

	public string Name {
		get { return "ModelCaptureData"; }
	}

	public Type OriginalType {
		get { return typeof(ModelCaptureData); }
	}

	/// <summary>
	/// Builds the library: thirteen getters and New in one table, returned as the single value left
	/// on the stack.
	/// </summary>
	public int OpenLib(ILuaState lua) {
		NameFuncPair[] NameFuncs = {
new NameFuncPair("Get_Root", Get_Root),
new NameFuncPair("Get_Folder", Get_Folder),
new NameFuncPair("Get_File", Get_File),
new NameFuncPair("Get_PosX", Get_PosX),
new NameFuncPair("Get_PosY", Get_PosY),
new NameFuncPair("Get_PosZ", Get_PosZ),
new NameFuncPair("Get_RotX", Get_RotX),
new NameFuncPair("Get_RotY", Get_RotY),
new NameFuncPair("Get_RotZ", Get_RotZ),
new NameFuncPair("Get_ScaleX", Get_ScaleX),
new NameFuncPair("Get_ScaleY", Get_ScaleY),
new NameFuncPair("Get_ScaleZ", Get_ScaleZ),
new NameFuncPair("Get_Back", Get_Back),
new NameFuncPair("New", __New),
};

		lua.L_NewLib(NameFuncs);
		// Storing the table under its own __index lets it act as a metatable whose lookups fall
		// back to these functions; one copy stays on the stack for return 1.
		lua.PushValue(-1);
		lua.SetField(-2, "__index");
		return 1;
	}

	public static int __New(ILuaState lua) {
		// Takes no arguments and returns one wrapped, default-constructed ModelCaptureData,
		// registered under the same string as Name.
		CpLuaStackControl.PushInstance(lua, "ModelCaptureData", new ModelCaptureData());
		return 1;
	}

	private static int Get_Root(ILuaState lua) {
		// Argument 1 must be a table, as passed by colon syntax obj:Get_Root(); otherwise a Lua
		// error is raised with this message. The table must wrap a ModelCaptureData, since the as
		// cast yields null for any other object.
		if (!lua.IsTable(1))
			return lua.L_Error("Get_Root is function not static.");
		var self = CpLuaStackControl.ToInstance(lua, 1) as ModelCaptureData;
		// A null path is pushed as nil, so a script can test Root, Folder, File or Back with a
		// plain if instead of comparing strings.
		if (self.Root == null)
			{ lua.PushNil(); }
		else
			{ lua.PushString(self.Root); }
		return 1;
	}

	private static int Get_Folder(ILuaState lua) {
		if (!lua.IsTable(1))
			return lua.L_Error("Get_Folder is function not static.");
		var self = CpLuaStackControl.ToInstance(lua, 1) as ModelCaptureData;
		if (self.Folder == null)
			{ lua.PushNil(); }
		else
			{ lua.PushString(self.Folder); }
		return 1;
	}

	private static int Get_File(ILuaState lua) {
		if (!lua.IsTable(1))
			return lua.L_Error("Get_File is function not static.");
		var self = CpLuaStackControl.ToInstance(lua, 1) as ModelCaptureData;
		if (self.File == null)
			{ lua.PushNil(); }
		else
			{ lua.PushString(self.File); }
		return 1;
	}

	private static int Get_PosX(ILuaState lua) {
		if (!lua.IsTable(1))
			return lua.L_Error("Get_PosX is function not static.");
		var self = CpLuaStackControl.ToInstance(lua, 1) as ModelCaptureData;
		// PosX and PosY go through PushNumber, so Lua keeps any fractional part.
		lua.PushNumber(self.PosX);
		return 1;
	}

	private static int Get_PosY(ILuaState lua) {
		if (!lua.IsTable(1))
			return lua.L_Error("Get_PosY is function not static.");
		var self = CpLuaStackControl.ToInstance(lua, 1) as ModelCaptureData;
		lua.PushNumber(self.PosY);
		return 1;
	}

	private static int Get_PosZ(ILuaState lua) {
		if (!lua.IsTable(1))
			return lua.L_Error("Get_PosZ is function not static.");
		var self = CpLuaStackControl.ToInstance(lua, 1) as ModelCaptureData;
		// Unlike PosX and PosY, PosZ goes through PushInteger, so the script receives a whole
		// number.
		lua.PushInteger(self.PosZ);
		return 1;
	}

	private static int Get_RotX(ILuaState lua) {
		if (!lua.IsTable(1))
			return lua.L_Error("Get_RotX is function not static.");
		var self = CpLuaStackControl.ToInstance(lua, 1) as ModelCaptureData;
		// RotX through ScaleZ also go through PushInteger, so every rotation and scale value
		// reaches Lua as a whole number.
		lua.PushInteger(self.RotX);
		return 1;
	}

	private static int Get_RotY(ILuaState lua) {
		if (!lua.IsTable(1))
			return lua.L_Error("Get_RotY is function not static.");
		var self = CpLuaStackControl.ToInstance(lua, 1) as ModelCaptureData;
		lua.PushInteger(self.RotY);
		return 1;
	}

	private static int Get_RotZ(ILuaState lua) {
		if (!lua.IsTable(1))
			return lua.L_Error("Get_RotZ is function not static.");
		var self = CpLuaStackControl.ToInstance(lua, 1) as ModelCaptureData;
		lua.PushInteger(self.RotZ);
		return 1;
	}

	private static int Get_ScaleX(ILuaState lua) {
		if (!lua.IsTable(1))
			return lua.L_Error("Get_ScaleX is function not static.");
		var self = CpLuaStackControl.ToInstance(lua, 1) as ModelCaptureData;
		lua.PushInteger(self.ScaleX);
		return 1;
	}

	private static int Get_ScaleY(ILuaState lua) {
		if (!lua.IsTable(1))
			return lua.L_Error("Get_ScaleY is function not static.");
		var self = CpLuaStackControl.ToInstance(lua, 1) as ModelCaptureData;
		lua.PushInteger(self.ScaleY);
		return 1;
	}

	private static int Get_ScaleZ(ILuaState lua) {
		if (!lua.IsTable(1))
			return lua.L_Error("Get_ScaleZ is function not static.");
		var self = CpLuaStackControl.ToInstance(lua, 1) as ModelCaptureData;
		lua.PushInteger(self.ScaleZ);
		return 1;
	}

	private static int Get_Back(ILuaState lua) {
		if (!lua.IsTable(1))
			return lua.L_Error("Get_Back is function not static.");
		var self = CpLuaStackControl.ToInstance(lua, 1) as ModelCaptureData;
		// Back follows the same null-to-nil rule as the other string getters.
		if (self.Back == null)
			{ lua.PushNil(); }
		else
			{ lua.PushString(self.Back); }
		return 1;
	}

}
