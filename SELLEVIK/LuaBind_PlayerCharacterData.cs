/////////////////////////////////////////////////////////////////////////
///                                                                   ///
///                       Compiled Static Binding                     ///
///                                                                   ///
/////////////////////////////////////////////////////////////////////////
using System;
using UniLua;
using SELLEVIK.Chopin.Script;
using static SELLEVIK.Chopin.PlayerCharacterTable;



/// <summary>
/// Exposes a PlayerCharacterData record to UniLua scripts as a read-only library table. OpenLib
/// puts a constructor and one getter per field into a single table and makes that table its own
/// __index, so the same table can serve as a metatable through which wrapped instances reach the
/// getters. Each getter expects the wrapped instance as argument 1. It unwraps the instance through
/// CpLuaStackControl.ToInstance, pushes one field value and returns 1. New creates a fresh record
/// and pushes it through CpLuaStackControl.PushInstance under the same name this module reports. No
/// function here writes back to the record.
/// </summary>
public sealed class LuaBind_PlayerCharacterData : ICpLuaModule
{
	/// <summary>
	/// Holds no state, since every Lua function below is static and reads only its Lua arguments.
	/// </summary>
	public LuaBind_PlayerCharacterData()
	{
	}

	/// <summary>
	/// Module name, which matches the type name that __New passes to PushInstance, so the two
	/// strings have to be changed together.
	/// </summary>
	public string Name {
		get {
			return "PlayerCharacterData";
		}
	}

	/// <summary>
	/// The C# type whose fields the getters read, reported through ICpLuaModule alongside Name.
	/// </summary>
	public Type OriginalType {
		get {
			return typeof(SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData);
		}
	}

	/// <summary>
	/// Builds the library table and leaves it on the Lua stack as the single result. The key
	/// strings are the names scripts call and are separate from the C# method names, so renaming
	/// only one side breaks existing scripts.
	/// </summary>
	public int OpenLib(ILuaState lua)
	{
		// One entry per getter plus the constructor. A getter method written below but not listed
		// here cannot be reached from Lua.
		NameFuncPair[] define_functions = new NameFuncPair[] {
		new NameFuncPair("Get_CharacterId", Get_CharacterId),
		new NameFuncPair("Get_Name", Get_Name),
		new NameFuncPair("Get_Lv", Get_Lv),
		new NameFuncPair("Get_HairType", Get_HairType),
		new NameFuncPair("Get_EyeType", Get_EyeType),
		new NameFuncPair("Get_SurfPalette", Get_SurfPalette),
		new NameFuncPair("Get_HairPalette", Get_HairPalette),
		new NameFuncPair("Get_EyePalette", Get_EyePalette),
		new NameFuncPair("Get_JobId", Get_JobId),
		new NameFuncPair("Get_TribeId", Get_TribeId),
		new NameFuncPair("Get_SexType", Get_SexType),
		new NameFuncPair("Get_Hp", Get_Hp),
		new NameFuncPair("Get_Mp", Get_Mp),
		new NameFuncPair("Get_Str", Get_Str),
		new NameFuncPair("Get_Vit", Get_Vit),
		new NameFuncPair("Get_Agi", Get_Agi),
		new NameFuncPair("Get_Int", Get_Int),
		new NameFuncPair("Get_ResistFire", Get_ResistFire),
		new NameFuncPair("Get_ResistIce", Get_ResistIce),
		new NameFuncPair("Get_ResistWind", Get_ResistWind),
		new NameFuncPair("Get_ResistEarth", Get_ResistEarth),
		new NameFuncPair("Get_ResistThunder", Get_ResistThunder),
		new NameFuncPair("Get_ResistWater", Get_ResistWater),
		new NameFuncPair("Get_ResistLight", Get_ResistLight),
		new NameFuncPair("Get_ResistDark", Get_ResistDark),
		new NameFuncPair("Get_AbilityId1", Get_AbilityId1),
		new NameFuncPair("Get_AbilityId2", Get_AbilityId2),
		new NameFuncPair("Get_AbilityId3", Get_AbilityId3),
		new NameFuncPair("Get_AbilityId4", Get_AbilityId4),
		new NameFuncPair("Get_AbilityId5", Get_AbilityId5),
		new NameFuncPair("Get_AbilityId6", Get_AbilityId6),
		new NameFuncPair("Get_LeftWeapon", Get_LeftWeapon),
		new NameFuncPair("Get_RightWeapon", Get_RightWeapon),
		new NameFuncPair("Get_HeadEquipment", Get_HeadEquipment),
		new NameFuncPair("Get_ArmorEquipment", Get_ArmorEquipment),
		new NameFuncPair("Get_Accessory1", Get_Accessory1),
		new NameFuncPair("Get_Accessory2", Get_Accessory2),
		new NameFuncPair("New", __New),
		};
		// Creates a new table, stores every name/function pair in it and leaves the table on top
		// of the stack.
		lua.L_NewLib(define_functions);
		// Duplicates the table so that one copy is left to return after SetField consumes the
		// other. The stack goes from [lib] to [lib, lib].
		lua.PushValue(-1);
		// Sets lib.__index = lib and pops the copy, so the stack is back to [lib]. A lookup such
		// as obj:Get_Hp() on a value whose metatable is this table then falls back to the
		// functions stored in it.
		lua.SetField(-2, "__index");
		// Returns one value to Lua, the library table.
		return 1;
	}

	/// <summary>
	/// Registered as New. It reads no Lua arguments and ignores any that are passed. The record
	/// comes from the parameterless constructor, so each field holds whatever that constructor
	/// leaves in it.
	/// </summary>
	public static int __New(ILuaState lua)
	{
		// Wraps the new object and pushes it, and the name string links the wrapper to this
		// module.
		CpLuaStackControl.PushInstance(lua, "PlayerCharacterData", new SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData());
		// The pushed wrapper is the only result.
		return 1;
	}


	/// <summary>
	/// Getters are meant to be called with colon syntax, as in obj:Get_CharacterId(), which passes
	/// obj as argument 1. A dot call with no arguments leaves slot 1 empty and fails the table
	/// check.
	/// </summary>
	static int Get_CharacterId(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			// L_Error raises a Lua error that carries this message, so the lines below run only
			// when slot 1 holds a table.
			return lua.L_Error("Get_CharacterId is function not static.");
		}
		// The check above tests only that argument 1 is a table, not what it wraps. The caller
		// must therefore pass a table that ToInstance maps to a PlayerCharacterData, because any
		// other object makes the as cast return null.
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		// Pushes the field as a Lua integer, the one result of the call.
		lua.PushInteger(self.CharacterId);
		return 1;
	}

	/// <summary>
	/// The only getter with a null check, because Name is the only string field exposed here. Every
	/// other getter pushes an integer.
	/// </summary>
	static int Get_Name(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Name is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		// A null Name reaches Lua as nil. Scripts therefore get nil rather than a string and need
		// to test for it before using string operations.
		if (self.Name == null)
		{
			lua.PushNil();
		}
		else {
			lua.PushString(self.Name);
		}
		return 1;
	}

	/// <summary>
	/// Follows the same steps as every getter after it: check slot 1, unwrap, push one integer
	/// field, return 1.
	/// </summary>
	static int Get_Lv(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Lv is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.Lv);
		return 1;
	}

	/// <summary>
	/// Reads the field when it is called, and this class caches nothing. Two calls separated by a
	/// change to the record can therefore return different values.
	/// </summary>
	static int Get_HairType(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_HairType is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.HairType);
		return 1;
	}

	static int Get_EyeType(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_EyeType is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.EyeType);
		return 1;
	}

	/// <summary>
	/// A new getter needs both a method like this one and an entry in define_functions. Its error
	/// string repeats the getter's own name, so a copied getter needs that text changed too.
	/// </summary>
	static int Get_SurfPalette(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_SurfPalette is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.SurfPalette);
		return 1;
	}

	static int Get_HairPalette(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_HairPalette is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.HairPalette);
		return 1;
	}

	static int Get_EyePalette(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_EyePalette is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.EyePalette);
		return 1;
	}

	/// <summary>
	/// Pushes the stored id unchanged. Nothing here turns it into any other value, which is left to
	/// the calling script.
	/// </summary>
	static int Get_JobId(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_JobId is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.JobId);
		return 1;
	}

	static int Get_TribeId(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_TribeId is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.TribeId);
		return 1;
	}

	static int Get_SexType(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_SexType is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.SexType);
		return 1;
	}

	/// <summary>
	/// Returns the stored field only. No value is computed or adjusted before it is pushed.
	/// </summary>
	static int Get_Hp(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Hp is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.Hp);
		return 1;
	}

	static int Get_Mp(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Mp is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.Mp);
		return 1;
	}

	static int Get_Str(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Str is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.Str);
		return 1;
	}

	/// <summary>
	/// The stat getters around this one differ only in the field they read. Their order of
	/// registration does not matter, because each is looked up by its key string.
	/// </summary>
	static int Get_Vit(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Vit is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.Vit);
		return 1;
	}

	static int Get_Agi(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Agi is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.Agi);
		return 1;
	}

	static int Get_Int(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Int is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.Int);
		return 1;
	}

	/// <summary>
	/// The eight Resist getters have the same shape and differ only in the field read and the name
	/// in the error message.
	/// </summary>
	static int Get_ResistFire(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ResistFire is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.ResistFire);
		return 1;
	}

	static int Get_ResistIce(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ResistIce is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.ResistIce);
		return 1;
	}

	static int Get_ResistWind(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ResistWind is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.ResistWind);
		return 1;
	}

	static int Get_ResistEarth(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ResistEarth is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.ResistEarth);
		return 1;
	}

	static int Get_ResistThunder(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ResistThunder is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.ResistThunder);
		return 1;
	}

	static int Get_ResistWater(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ResistWater is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.ResistWater);
		return 1;
	}

	static int Get_ResistLight(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ResistLight is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.ResistLight);
		return 1;
	}

	static int Get_ResistDark(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ResistDark is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.ResistDark);
		return 1;
	}

	/// <summary>
	/// The six numbered ability slots are exposed as six separate functions, not as one call that
	/// takes an index. A script that wants all of them calls Get_AbilityId1 through Get_AbilityId6
	/// on the same instance.
	/// </summary>
	static int Get_AbilityId1(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_AbilityId1 is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.AbilityId1);
		return 1;
	}

	static int Get_AbilityId2(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_AbilityId2 is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.AbilityId2);
		return 1;
	}

	static int Get_AbilityId3(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_AbilityId3 is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.AbilityId3);
		return 1;
	}

	static int Get_AbilityId4(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_AbilityId4 is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.AbilityId4);
		return 1;
	}

	static int Get_AbilityId5(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_AbilityId5 is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.AbilityId5);
		return 1;
	}

	static int Get_AbilityId6(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_AbilityId6 is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.AbilityId6);
		return 1;
	}

	/// <summary>
	/// Pushes the stored field value only and does not look up or wrap any related object.
	/// </summary>
	static int Get_LeftWeapon(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_LeftWeapon is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.LeftWeapon);
		return 1;
	}

	static int Get_RightWeapon(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_RightWeapon is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.RightWeapon);
		return 1;
	}

	static int Get_HeadEquipment(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_HeadEquipment is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.HeadEquipment);
		return 1;
	}

	static int Get_ArmorEquipment(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_ArmorEquipment is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.ArmorEquipment);
		return 1;
	}

	/// <summary>
	/// Accessory1 and Accessory2 are separate fields with separate getters. Reading one has no
	/// effect on the other.
	/// </summary>
	static int Get_Accessory1(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Accessory1 is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.Accessory1);
		return 1;
	}

	/// <summary>
	/// The last getter registered in OpenLib. Like every getter, on success it leaves exactly one
	/// value on the stack and returns 1, which tells UniLua how many results to take.
	/// </summary>
	static int Get_Accessory2(ILuaState lua)
	{
		// Check self
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_Accessory2 is function not static.");
		}
		SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData self = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.PlayerCharacterTable.PlayerCharacterData;
		lua.PushInteger(self.Accessory2);
		return 1;
	}

}
