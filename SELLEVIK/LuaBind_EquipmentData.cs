/*
 * Exposes EquipmentData records to Lua scripts running on UniLua as a library table of getter
 * functions plus a constructor. OpenLib registers every getter and New in one table whose __index
 * field points back at that same table, then leaves the table on the stack as its single result.
 * Scripts receive or create wrapped instances through CpLuaStackControl and call a getter with the
 * instance as the first argument. The getter unwraps the instance with ToInstance, reads one
 * property and pushes it back: as an integer, or as a string or nil for the three text fields. No
 * setter is registered, so these functions only read values.
 */
using UniLua;
using static SELLEVIK.Chopin.EquipmentTable;

/// <summary>
/// Module descriptor for the EquipmentData binding: Name and OriginalType identify it, and OpenLib
/// builds the Lua-side table.
/// </summary>
public sealed class LuaBind_EquipmentData : SELLEVIK.Chopin.Script.ICpLuaModule
{
	/// <summary>
	/// Library name reported for this module; the same literal is the type name __New passes to
	/// PushInstance.
	/// </summary>
	public string Name
	{
		get { return "EquipmentData"; }
	}
	/// <summary>
	/// The CLR type this binding exposes, which is the type every getter casts its first argument
	/// to.
	/// </summary>
	public System.Type OriginalType
	{
		get { return typeof(SELLEVIK.Chopin.EquipmentTable.EquipmentData); }
	}
	/// <summary>
	/// Runs with the caller's stack and leaves exactly one value on it, the finished library table,
	/// as the return of 1 reports.
	/// </summary>
	public int OpenLib(ILuaState lua)
	{
		// Maps each script-visible name to its C# handler. Getters are reachable from Lua only
		// through this array because the methods themselves are private, and the constructor is
		// exposed as "New" rather than "__New".
		NameFuncPair[] reg = new NameFuncPair[]
		{
				new NameFuncPair("Get_EquipmentId", Get_EquipmentId),
				new NameFuncPair("Get_Name", Get_Name),
				new NameFuncPair("Get_EquipmentPrefabId", Get_EquipmentPrefabId),
				new NameFuncPair("Get_Description", Get_Description),
				new NameFuncPair("Get_ParameterLevel", Get_ParameterLevel),
				new NameFuncPair("Get_EquipmentType", Get_EquipmentType),
				new NameFuncPair("Get_EquipmentKind", Get_EquipmentKind),
				new NameFuncPair("Get_EquipmentPosition", Get_EquipmentPosition),
				new NameFuncPair("Get_EquipmentInstallGroup", Get_EquipmentInstallGroup),
				new NameFuncPair("Get_TribeId", Get_TribeId),
				new NameFuncPair("Get_GenderId", Get_GenderId),
				new NameFuncPair("Get_ModelType", Get_ModelType),
				new NameFuncPair("Get_RarityId", Get_RarityId),
				new NameFuncPair("Get_EquippingFlag", Get_EquippingFlag),
				new NameFuncPair("Get_MinHp", Get_MinHp),
				new NameFuncPair("Get_MinStr", Get_MinStr),
				new NameFuncPair("Get_MinInt", Get_MinInt),
				new NameFuncPair("Get_MinVit", Get_MinVit),
				new NameFuncPair("Get_MinMnd", Get_MinMnd),
				new NameFuncPair("Get_MinAgi", Get_MinAgi),
				new NameFuncPair("Get_MinHit", Get_MinHit),
				new NameFuncPair("Get_MinDodge", Get_MinDodge),
				new NameFuncPair("Get_MinCri", Get_MinCri),
				new NameFuncPair("Get_MaxHp", Get_MaxHp),
				new NameFuncPair("Get_MaxStr", Get_MaxStr),
				new NameFuncPair("Get_MaxInt", Get_MaxInt),
				new NameFuncPair("Get_MaxVit", Get_MaxVit),
				new NameFuncPair("Get_MaxMnd", Get_MaxMnd),
				new NameFuncPair("Get_MaxAgi", Get_MaxAgi),
				new NameFuncPair("Get_MaxHit", Get_MaxHit),
				new NameFuncPair("Get_MaxDodge", Get_MaxDodge),
				new NameFuncPair("Get_MaxCri", Get_MaxCri),
				new NameFuncPair("Get_SpentType", Get_SpentType),
				new NameFuncPair("Get_EquipmentElementGroup", Get_EquipmentElementGroup),
				new NameFuncPair("Get_ThumbPath", Get_ThumbPath),
				new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
				new NameFuncPair("New", __New),
		};
		// Creates a fresh table holding every pair from reg and pushes it, so the library table
		// sits at the top of the stack.
		lua.L_NewLib(reg);
		// Duplicates the table reference, because SetField consumes the value on top and the
		// original must stay behind as the return value.
		lua.PushValue(-1);
		// Sets table.__index = table and pops the copy, leaving only the table. If the table is
		// used as a metatable, any key missing from an instance is then looked up here, so
		// obj:Get_Name() resolves to the function registered above.
		lua.SetField(-2, "__index");
		// One result: the library table left on the stack by L_NewLib.
		return 1;
	}
	/// <summary>
	/// Lua-visible constructor, called as EquipmentData.New() with no arguments. Stack arguments
	/// are ignored, and the new object holds whatever defaults its parameterless constructor sets.
	/// </summary>
	public static int __New(ILuaState lua)
	{
		// Wraps the new object as a Lua instance tagged "EquipmentData" and pushes it, so scripts
		// can pass it to the getters as argument 1.
		SELLEVIK.Chopin.Script.CpLuaStackControl.PushInstance(lua, "EquipmentData", new SELLEVIK.Chopin.EquipmentTable.EquipmentData());
		// Reports one return value, the wrapped instance.
		return 1;
	}
	/// <summary>
	/// Template for every getter below: check that argument 1 is a table, unwrap it, push one
	/// property and return 1. Called as obj:Get_EquipmentId(); with dot syntax and no self, slot 1
	/// is empty or not a table and the check fails.
	/// </summary>
	static int Get_EquipmentId(ILuaState lua)
	{
		// Slot 1 must hold the wrapped instance. A call without it, such as
		// EquipmentData.Get_EquipmentId(), is rejected here before any cast is attempted.
		if (!lua.IsTable(1))
		{
			// L_Error reports the message as a Lua error to the calling script; its result is
			// returned only to satisfy the int signature.
			return lua.L_Error("Get_EquipmentId is function not static.");
		}
		// The as cast yields null rather than throwing when ToInstance returns something other
		// than an EquipmentData.
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		// Pushed as a Lua integer with no range check or conversion beyond what PushInteger
		// accepts.
		lua.PushInteger(obj.EquipmentId);
		// One value returned to Lua, the property just pushed.
		return 1;
	}
	/// <summary>
	/// One of three text getters (with Description and ThumbPath) that map a null string to nil
	/// instead of pushing it.
	/// </summary>
	static int Get_Name(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Name is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		// A null Name becomes nil, so a script can test it with `if obj:Get_Name() then`. An empty
		// string is not null and is pushed as "", which Lua treats as true.
		if (obj.Name == null)
		{
			lua.PushNil();
		}
		else
		{
			// Non-null names are pushed as Lua strings; a script calling Get_Name therefore sees
			// either a string or nil.
			lua.PushString(obj.Name);
		}
		return 1;
	}
	static int Get_EquipmentPrefabId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_EquipmentPrefabId is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		lua.PushInteger(obj.EquipmentPrefabId);
		return 1;
	}
	static int Get_Description(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Description is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		// Same null-to-nil rule as Get_Name: a missing description reaches Lua as nil rather than
		// as an error or an empty string.
		if (obj.Description == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(obj.Description);
		}
		return 1;
	}
	static int Get_ParameterLevel(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ParameterLevel is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		// The remaining integer getters repeat the Get_EquipmentId pattern exactly; only the
		// property read and the error message change.
		lua.PushInteger(obj.ParameterLevel);
		return 1;
	}
	static int Get_EquipmentType(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_EquipmentType is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		lua.PushInteger(obj.EquipmentType);
		return 1;
	}
	static int Get_EquipmentKind(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_EquipmentKind is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		lua.PushInteger(obj.EquipmentKind);
		return 1;
	}
	static int Get_EquipmentPosition(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_EquipmentPosition is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		lua.PushInteger(obj.EquipmentPosition);
		return 1;
	}
	static int Get_EquipmentInstallGroup(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_EquipmentInstallGroup is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		lua.PushInteger(obj.EquipmentInstallGroup);
		return 1;
	}
	static int Get_TribeId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_TribeId is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		lua.PushInteger(obj.TribeId);
		return 1;
	}
	static int Get_GenderId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_GenderId is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		lua.PushInteger(obj.GenderId);
		return 1;
	}
	static int Get_ModelType(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ModelType is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		lua.PushInteger(obj.ModelType);
		return 1;
	}
	static int Get_RarityId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_RarityId is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		lua.PushInteger(obj.RarityId);
		return 1;
	}
	static int Get_EquippingFlag(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_EquippingFlag is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		// The flag arrives in Lua as a number, not a boolean. In Lua only nil and false are false,
		// so a script must compare it, for example `obj:Get_EquippingFlag() ~= 0`, because a flag
		// of 0 still counts as true in an if.
		lua.PushInteger(obj.EquippingFlag);
		return 1;
	}
	static int Get_MinHp(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_MinHp is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		// Min and Max stat getters read independent properties. Nothing here relates a Min value
		// to its Max counterpart, so a script wanting the range calls both, for example Get_MinHp
		// and Get_MaxHp.
		lua.PushInteger(obj.MinHp);
		return 1;
	}
	static int Get_MinStr(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_MinStr is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		lua.PushInteger(obj.MinStr);
		return 1;
	}
	static int Get_MinInt(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_MinInt is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		lua.PushInteger(obj.MinInt);
		return 1;
	}
	static int Get_MinVit(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_MinVit is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		lua.PushInteger(obj.MinVit);
		return 1;
	}
	static int Get_MinMnd(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_MinMnd is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		lua.PushInteger(obj.MinMnd);
		return 1;
	}
	static int Get_MinAgi(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_MinAgi is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		lua.PushInteger(obj.MinAgi);
		return 1;
	}
	static int Get_MinHit(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_MinHit is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		lua.PushInteger(obj.MinHit);
		return 1;
	}
	static int Get_MinDodge(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_MinDodge is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		lua.PushInteger(obj.MinDodge);
		return 1;
	}
	static int Get_MinCri(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_MinCri is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		lua.PushInteger(obj.MinCri);
		return 1;
	}
	static int Get_MaxHp(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_MaxHp is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		// Upper bound of the HP pair; it is read and pushed exactly like Get_MinHp.
		lua.PushInteger(obj.MaxHp);
		return 1;
	}
	static int Get_MaxStr(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_MaxStr is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		lua.PushInteger(obj.MaxStr);
		return 1;
	}
	static int Get_MaxInt(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_MaxInt is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		lua.PushInteger(obj.MaxInt);
		return 1;
	}
	static int Get_MaxVit(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_MaxVit is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		lua.PushInteger(obj.MaxVit);
		return 1;
	}
	static int Get_MaxMnd(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_MaxMnd is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		lua.PushInteger(obj.MaxMnd);
		return 1;
	}
	static int Get_MaxAgi(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_MaxAgi is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		lua.PushInteger(obj.MaxAgi);
		return 1;
	}
	static int Get_MaxHit(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_MaxHit is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		lua.PushInteger(obj.MaxHit);
		return 1;
	}
	static int Get_MaxDodge(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_MaxDodge is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		lua.PushInteger(obj.MaxDodge);
		return 1;
	}
	static int Get_MaxCri(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_MaxCri is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		lua.PushInteger(obj.MaxCri);
		return 1;
	}
	static int Get_SpentType(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_SpentType is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		lua.PushInteger(obj.SpentType);
		return 1;
	}
	static int Get_EquipmentElementGroup(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_EquipmentElementGroup is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		lua.PushInteger(obj.EquipmentElementGroup);
		return 1;
	}
	static int Get_ThumbPath(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ThumbPath is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		// Third text field: a null path reaches Lua as nil, and any other path, including an empty
		// one, as a string.
		if (obj.ThumbPath == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(obj.ThumbPath);
		}
		return 1;
	}
	static int Get_DeleteFlg(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_DeleteFlg is function not static.");
		}
		SELLEVIK.Chopin.EquipmentTable.EquipmentData obj = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.EquipmentTable.EquipmentData;
		// Like EquippingFlag, this is pushed as a number. A script testing `if obj:Get_DeleteFlg()
		// then` gets true even for 0, so it has to compare against a value.
		lua.PushInteger(obj.DeleteFlg);
		return 1;
	}
}
