using System;
using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin;
using UniLua;
using static SELLEVIK.Chopin.FriendCharacterTable;

public sealed class LuaBind_FriendCharacterData : ICpLuaModule
{
	public LuaBind_FriendCharacterData()
	{
	}

	/// <summary>
	/// The name comes from typeof, so it stays equal to the name __New passes to PushInstance. Keep
	/// the two in step if either changes.
	/// </summary>
	public string Name
	{
		get{ return typeof(FriendCharacterData).Name; }
	}

	/// <summary>
	/// This reports the C# type that this module exposes to Lua.
	/// </summary>
	public Type OriginalType
	{
		get{ return typeof(FriendCharacterData); }
	}

	public int OpenLib(ILuaState lua)
	{
		// Each string here is the key Lua scripts call, so renaming one breaks every script that
		// uses it. The C# method it points to can be renamed freely. Scripts create instances
		// through "New", not "__New".
		NameFuncPair[] reg = 
		{
			new NameFuncPair("Get_FriendId", Get_FriendId)
			, new NameFuncPair("Get_Name", Get_Name)
			, new NameFuncPair("Get_Lv", Get_Lv)
			, new NameFuncPair("Get_JobId", Get_JobId)
			, new NameFuncPair("Get_TribeId", Get_TribeId)
			, new NameFuncPair("Get_SexType", Get_SexType)
			, new NameFuncPair("Get_Hp", Get_Hp)
			, new NameFuncPair("Get_Mp", Get_Mp)
			, new NameFuncPair("Get_Str", Get_Str)
			, new NameFuncPair("Get_Vit", Get_Vit)
			, new NameFuncPair("Get_Agi", Get_Agi)
			, new NameFuncPair("Get_Int", Get_Int)
			, new NameFuncPair("Get_ResistFire", Get_ResistFire)
			, new NameFuncPair("Get_ResistIce", Get_ResistIce)
			, new NameFuncPair("Get_ResistWind", Get_ResistWind)
			, new NameFuncPair("Get_ResistEarth", Get_ResistEarth)
			, new NameFuncPair("Get_ResistThunder", Get_ResistThunder)
			, new NameFuncPair("Get_ResistWater", Get_ResistWater)
			, new NameFuncPair("Get_ResistLight", Get_ResistLight)
			, new NameFuncPair("Get_ResistDark", Get_ResistDark)
			, new NameFuncPair("Get_AbilityId1", Get_AbilityId1)
			, new NameFuncPair("Get_AbilityId2", Get_AbilityId2)
			, new NameFuncPair("Get_AbilityId3", Get_AbilityId3)
			, new NameFuncPair("Get_AbilityId4", Get_AbilityId4)
			, new NameFuncPair("Get_AbilityId5", Get_AbilityId5)
			, new NameFuncPair("Get_AbilityId6", Get_AbilityId6)
			, new NameFuncPair("Get_LeftWeapon", Get_LeftWeapon)
			, new NameFuncPair("Get_RightWeapon", Get_RightWeapon)
			, new NameFuncPair("Get_HeadEquipment", Get_HeadEquipment)
			, new NameFuncPair("Get_ArmorEquipment", Get_ArmorEquipment)
			, new NameFuncPair("Get_Accessory1", Get_Accessory1)
			, new NameFuncPair("Get_Accessory2", Get_Accessory2)
			, new NameFuncPair("New", __New)
		};

		// L_NewLib builds one table holding every function in reg and leaves it on top of the
		// stack.
		lua.L_NewLib(reg);

		// This duplicates the library table so the next SetField can store it into itself and
		// still leave one copy behind.
		lua.PushValue(-1);
		// This sets the table's __index to the table itself and pops the copy. A table using the
		// library as its metatable can then find Get_* through __index, which is what makes
		// instance:Get_Lv() work.
		lua.SetField(-2, "__index");

		// The single result handed back to the loader is the library table left on the stack.
		return 1;
	}

	/// <summary>
	/// Any arguments given to New are ignored. Every instance starts from the parameterless
	/// constructor, so its fields hold their default values until something else fills them.
	/// </summary>
	public static int __New(ILuaState lua)
	{
		// The instance is registered under the same type name this module reports as Name.
		CpLuaStackControl.PushInstance(lua, typeof(FriendCharacterData).Name, 
			new FriendCharacterData());
		// The script gets exactly one value back, which is the new instance.
		return 1;
	}
	
	/// <summary>
	/// Each getter expects the instance as argument 1, which means calling with colon syntax. The
	/// Lua return value is always exactly one pushed value.
	/// </summary>
	private static int Get_FriendId(ILuaState lua)
	{
		//ClassInstanceSt only support function with static, so assert.
		if(!lua.IsTable(1))
		{
			// L_Error raises a Lua error, so control does not come back here to run the rest of
			// the body. The return only satisfies the C# signature. The function name is passed in
			// so the message says which getter was misused.
			return lua.L_Error("{0} is function not static.", "Get_FriendId");
		}
				
		// The table in slot 1 is resolved to its C# object and then cast with "as". The getters
		// read fields from this cast result.
		var self = CpLuaStackControl.ToInstance(lua, 1) as FriendCharacterData;

		// The value crosses into Lua as an integer through PushInteger, not as a float.
		lua.PushInteger(self.FriendId);
						
		return 1;
	}

	/// <summary>
	/// This is the only getter that can return nil, because it maps a null Name to nil instead of
	/// pushing a string.
	/// </summary>
	private static int Get_Name(ILuaState lua)
	{
		//ClassInstanceSt only support function with static, so assert.
		if(!lua.IsTable(1))
		{
			return lua.L_Error("{0} is function not static.", "Get_Name");
		}
				
		var self = CpLuaStackControl.ToInstance(lua, 1) as FriendCharacterData;

		// A null Name is turned into Lua nil here. An empty Name still reaches Lua as an empty
		// string, so scripts can tell "no name" apart from "blank name".
		if(self.Name == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString(self.Name);
		}
						
		return 1;
	}

	/// <summary>
	/// This and the getters below share one shape: check the table, resolve self, push one integer,
	/// return 1. When adding a field, copy that shape and also add a matching entry to reg.
	/// </summary>
	private static int Get_Lv(ILuaState lua)
	{
		//ClassInstanceSt only support function with static, so assert.
		if(!lua.IsTable(1))
		{
			return lua.L_Error("{0} is function not static.", "Get_Lv");
		}
				
		var self = CpLuaStackControl.ToInstance(lua, 1) as FriendCharacterData;

		lua.PushInteger(self.Lv);
						
		return 1;
	}

	private static int Get_JobId(ILuaState lua)
	{
		//ClassInstanceSt only support function with static, so assert.
		if(!lua.IsTable(1))
		{
			return lua.L_Error("{0} is function not static.", "Get_JobId");
		}
				
		var self = CpLuaStackControl.ToInstance(lua, 1) as FriendCharacterData;

		lua.PushInteger(self.JobId);
						
		return 1;
	}

	private static int Get_TribeId(ILuaState lua)
	{
		//ClassInstanceSt only support function with static, so assert.
		if(!lua.IsTable(1))
		{
			return lua.L_Error("{0} is function not static.", "Get_TribeId");
		}
				
		var self = CpLuaStackControl.ToInstance(lua, 1) as FriendCharacterData;

		lua.PushInteger(self.TribeId);
						
		return 1;
	}

	private static int Get_SexType(ILuaState lua)
	{
		//ClassInstanceSt only support function with static, so assert.
		if(!lua.IsTable(1))
		{
			return lua.L_Error("{0} is function not static.", "Get_SexType");
		}
				
		var self = CpLuaStackControl.ToInstance(lua, 1) as FriendCharacterData;

		lua.PushInteger(self.SexType);
						
		return 1;
	}

	private static int Get_Hp(ILuaState lua)
	{
		//ClassInstanceSt only support function with static, so assert.
		if(!lua.IsTable(1))
		{
			return lua.L_Error("{0} is function not static.", "Get_Hp");
		}
				
		var self = CpLuaStackControl.ToInstance(lua, 1) as FriendCharacterData;

		lua.PushInteger(self.Hp);
						
		return 1;
	}

	private static int Get_Mp(ILuaState lua)
	{
		//ClassInstanceSt only support function with static, so assert.
		if(!lua.IsTable(1))
		{
			return lua.L_Error("{0} is function not static.", "Get_Mp");
		}
				
		var self = CpLuaStackControl.ToInstance(lua, 1) as FriendCharacterData;

		lua.PushInteger(self.Mp);
						
		return 1;
	}

	private static int Get_Str(ILuaState lua)
	{
		//ClassInstanceSt only support function with static, so assert.
		if(!lua.IsTable(1))
		{
			return lua.L_Error("{0} is function not static.", "Get_Str");
		}
				
		var self = CpLuaStackControl.ToInstance(lua, 1) as FriendCharacterData;

		lua.PushInteger(self.Str);
						
		return 1;
	}

	private static int Get_Vit(ILuaState lua)
	{
		//ClassInstanceSt only support function with static, so assert.
		if(!lua.IsTable(1))
		{
			return lua.L_Error("{0} is function not static.", "Get_Vit");
		}
				
		var self = CpLuaStackControl.ToInstance(lua, 1) as FriendCharacterData;

		lua.PushInteger(self.Vit);
						
		return 1;
	}

	private static int Get_Agi(ILuaState lua)
	{
		//ClassInstanceSt only support function with static, so assert.
		if(!lua.IsTable(1))
		{
			return lua.L_Error("{0} is function not static.", "Get_Agi");
		}
				
		var self = CpLuaStackControl.ToInstance(lua, 1) as FriendCharacterData;

		lua.PushInteger(self.Agi);
						
		return 1;
	}

	private static int Get_Int(ILuaState lua)
	{
		//ClassInstanceSt only support function with static, so assert.
		if(!lua.IsTable(1))
		{
			return lua.L_Error("{0} is function not static.", "Get_Int");
		}
				
		var self = CpLuaStackControl.ToInstance(lua, 1) as FriendCharacterData;

		lua.PushInteger(self.Int);
						
		return 1;
	}

	/// <summary>
	/// The eight resistance getters differ only in which element field they read. Each one needs
	/// its own reg entry to be reachable from Lua.
	/// </summary>
	private static int Get_ResistFire(ILuaState lua)
	{
		//ClassInstanceSt only support function with static, so assert.
		if(!lua.IsTable(1))
		{
			return lua.L_Error("{0} is function not static.", "Get_ResistFire");
		}
				
		var self = CpLuaStackControl.ToInstance(lua, 1) as FriendCharacterData;

		lua.PushInteger(self.ResistFire);
						
		return 1;
	}

	private static int Get_ResistIce(ILuaState lua)
	{
		//ClassInstanceSt only support function with static, so assert.
		if(!lua.IsTable(1))
		{
			return lua.L_Error("{0} is function not static.", "Get_ResistIce");
		}
				
		var self = CpLuaStackControl.ToInstance(lua, 1) as FriendCharacterData;

		lua.PushInteger(self.ResistIce);
						
		return 1;
	}

	private static int Get_ResistWind(ILuaState lua)
	{
		//ClassInstanceSt only support function with static, so assert.
		if(!lua.IsTable(1))
		{
			return lua.L_Error("{0} is function not static.", "Get_ResistWind");
		}
				
		var self = CpLuaStackControl.ToInstance(lua, 1) as FriendCharacterData;

		lua.PushInteger(self.ResistWind);
						
		return 1;
	}

	private static int Get_ResistEarth(ILuaState lua)
	{
		//ClassInstanceSt only support function with static, so assert.
		if(!lua.IsTable(1))
		{
			return lua.L_Error("{0} is function not static.", "Get_ResistEarth");
		}
				
		var self = CpLuaStackControl.ToInstance(lua, 1) as FriendCharacterData;

		lua.PushInteger(self.ResistEarth);
						
		return 1;
	}

	private static int Get_ResistThunder(ILuaState lua)
	{
		//ClassInstanceSt only support function with static, so assert.
		if(!lua.IsTable(1))
		{
			return lua.L_Error("{0} is function not static.", "Get_ResistThunder");
		}
				
		var self = CpLuaStackControl.ToInstance(lua, 1) as FriendCharacterData;

		lua.PushInteger(self.ResistThunder);
						
		return 1;
	}

	private static int Get_ResistWater(ILuaState lua)
	{
		//ClassInstanceSt only support function with static, so assert.
		if(!lua.IsTable(1))
		{
			return lua.L_Error("{0} is function not static.", "Get_ResistWater");
		}
				
		var self = CpLuaStackControl.ToInstance(lua, 1) as FriendCharacterData;

		lua.PushInteger(self.ResistWater);
						
		return 1;
	}

	private static int Get_ResistLight(ILuaState lua)
	{
		//ClassInstanceSt only support function with static, so assert.
		if(!lua.IsTable(1))
		{
			return lua.L_Error("{0} is function not static.", "Get_ResistLight");
		}
				
		var self = CpLuaStackControl.ToInstance(lua, 1) as FriendCharacterData;

		lua.PushInteger(self.ResistLight);
						
		return 1;
	}

	private static int Get_ResistDark(ILuaState lua)
	{
		//ClassInstanceSt only support function with static, so assert.
		if(!lua.IsTable(1))
		{
			return lua.L_Error("{0} is function not static.", "Get_ResistDark");
		}
				
		var self = CpLuaStackControl.ToInstance(lua, 1) as FriendCharacterData;

		lua.PushInteger(self.ResistDark);
						
		return 1;
	}

	/// <summary>
	/// Ability slots are numbered 1 to 6 to match the field names. Each slot has its own getter, so
	/// scripts must call them one at a time.
	/// </summary>
	private static int Get_AbilityId1(ILuaState lua)
	{
		//ClassInstanceSt only support function with static, so assert.
		if(!lua.IsTable(1))
		{
			return lua.L_Error("{0} is function not static.", "Get_AbilityId1");
		}
				
		var self = CpLuaStackControl.ToInstance(lua, 1) as FriendCharacterData;

		lua.PushInteger(self.AbilityId1);
						
		return 1;
	}

	private static int Get_AbilityId2(ILuaState lua)
	{
		//ClassInstanceSt only support function with static, so assert.
		if(!lua.IsTable(1))
		{
			return lua.L_Error("{0} is function not static.", "Get_AbilityId2");
		}
				
		var self = CpLuaStackControl.ToInstance(lua, 1) as FriendCharacterData;

		lua.PushInteger(self.AbilityId2);
						
		return 1;
	}

	private static int Get_AbilityId3(ILuaState lua)
	{
		//ClassInstanceSt only support function with static, so assert.
		if(!lua.IsTable(1))
		{
			return lua.L_Error("{0} is function not static.", "Get_AbilityId3");
		}
				
		var self = CpLuaStackControl.ToInstance(lua, 1) as FriendCharacterData;

		lua.PushInteger(self.AbilityId3);
						
		return 1;
	}

	private static int Get_AbilityId4(ILuaState lua)
	{
		//ClassInstanceSt only support function with static, so assert.
		if(!lua.IsTable(1))
		{
			return lua.L_Error("{0} is function not static.", "Get_AbilityId4");
		}
				
		var self = CpLuaStackControl.ToInstance(lua, 1) as FriendCharacterData;

		lua.PushInteger(self.AbilityId4);
						
		return 1;
	}

	private static int Get_AbilityId5(ILuaState lua)
	{
		//ClassInstanceSt only support function with static, so assert.
		if(!lua.IsTable(1))
		{
			return lua.L_Error("{0} is function not static.", "Get_AbilityId5");
		}
				
		var self = CpLuaStackControl.ToInstance(lua, 1) as FriendCharacterData;

		lua.PushInteger(self.AbilityId5);
						
		return 1;
	}

	private static int Get_AbilityId6(ILuaState lua)
	{
		//ClassInstanceSt only support function with static, so assert.
		if(!lua.IsTable(1))
		{
			return lua.L_Error("{0} is function not static.", "Get_AbilityId6");
		}
				
		var self = CpLuaStackControl.ToInstance(lua, 1) as FriendCharacterData;

		lua.PushInteger(self.AbilityId6);
						
		return 1;
	}

	/// <summary>
	/// The weapon, armour and accessory getters push the stored integer as it is. This method does
	/// not turn it into any other object.
	/// </summary>
	private static int Get_LeftWeapon(ILuaState lua)
	{
		//ClassInstanceSt only support function with static, so assert.
		if(!lua.IsTable(1))
		{
			return lua.L_Error("{0} is function not static.", "Get_LeftWeapon");
		}
				
		var self = CpLuaStackControl.ToInstance(lua, 1) as FriendCharacterData;

		lua.PushInteger(self.LeftWeapon);
						
		return 1;
	}

	private static int Get_RightWeapon(ILuaState lua)
	{
		//ClassInstanceSt only support function with static, so assert.
		if(!lua.IsTable(1))
		{
			return lua.L_Error("{0} is function not static.", "Get_RightWeapon");
		}
				
		var self = CpLuaStackControl.ToInstance(lua, 1) as FriendCharacterData;

		lua.PushInteger(self.RightWeapon);
						
		return 1;
	}

	private static int Get_HeadEquipment(ILuaState lua)
	{
		//ClassInstanceSt only support function with static, so assert.
		if(!lua.IsTable(1))
		{
			return lua.L_Error("{0} is function not static.", "Get_HeadEquipment");
		}
				
		var self = CpLuaStackControl.ToInstance(lua, 1) as FriendCharacterData;

		lua.PushInteger(self.HeadEquipment);
						
		return 1;
	}

	private static int Get_ArmorEquipment(ILuaState lua)
	{
		//ClassInstanceSt only support function with static, so assert.
		if(!lua.IsTable(1))
		{
			return lua.L_Error("{0} is function not static.", "Get_ArmorEquipment");
		}
				
		var self = CpLuaStackControl.ToInstance(lua, 1) as FriendCharacterData;

		lua.PushInteger(self.ArmorEquipment);
						
		return 1;
	}

	private static int Get_Accessory1(ILuaState lua)
	{
		//ClassInstanceSt only support function with static, so assert.
		if(!lua.IsTable(1))
		{
			return lua.L_Error("{0} is function not static.", "Get_Accessory1");
		}
				
		var self = CpLuaStackControl.ToInstance(lua, 1) as FriendCharacterData;

		lua.PushInteger(self.Accessory1);
						
		return 1;
	}

	private static int Get_Accessory2(ILuaState lua)
	{
		//ClassInstanceSt only support function with static, so assert.
		if(!lua.IsTable(1))
		{
			return lua.L_Error("{0} is function not static.", "Get_Accessory2");
		}
				
		var self = CpLuaStackControl.ToInstance(lua, 1) as FriendCharacterData;

		lua.PushInteger(self.Accessory2);
						
		return 1;
	}


}
