/*
 * Lets Lua scripts running on UniLua read the fields of a PassiveData record, registered as a
 * module named "PassiveData". OpenLib builds one library table holding a constructor and read-only
 * getters, and sets the table as its own __index so the table can also serve as a metatable whose
 * missing-key lookups fall back to those getters. Each getter takes the wrapped instance as its
 * first argument, so scripts call it as obj:Get_Hp(). The getter unwraps the instance with
 * CpLuaStackControl.ToInstance, pushes one field converted to a Lua value, and returns that single
 * result.
 */
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;
using static SELLEVIK.Chopin.PassiveTable;

using UniLua;

/// <summary>
/// Module binding exposed through ICpLuaModule; it holds no state, and every Lua-callable function
/// is static and works only on the Lua stack it is given.
/// </summary>
public sealed class LuaBind_PassiveData : ICpLuaModule
{
	public LuaBind_PassiveData() {}

	/// <summary>
	/// The same "PassiveData" string is passed by __New when it pushes new instances, so the two
	/// names appear together in this class.
	/// </summary>
	public string Name { get {return "PassiveData";} }
		
	/// <summary>
	/// Reports the C# type whose fields this module exposes to Lua.
	/// </summary>
	public System.Type OriginalType { get {return typeof(PassiveData);} }

	/// <summary>
	/// Builds the module table and leaves it on the stack as the single return value, following the
	/// Lua library-opener convention.
	/// </summary>
	public int OpenLib(ILuaState lua)
	{
		// Each string is the key Lua code uses, so renaming one changes the script-facing API even
		// if the C# method keeps its name; "New" is the only entry that does not need an existing
		// instance.
		var NameFuncs = new NameFuncPair[]
		{
			new NameFuncPair("Get_PassiveId",Get_PassiveId)
			,new NameFuncPair("Get_Name",Get_Name)
			,new NameFuncPair("Get_Description",Get_Description)
			,new NameFuncPair("Get_Count",Get_Count)
			,new NameFuncPair("Get_Hp",Get_Hp)
			,new NameFuncPair("Get_Str",Get_Str)
			,new NameFuncPair("Get_Int",Get_Int)
			,new NameFuncPair("Get_Vit",Get_Vit)
			,new NameFuncPair("Get_Mnd",Get_Mnd)
			,new NameFuncPair("Get_Agi",Get_Agi)
			,new NameFuncPair("Get_Hit",Get_Hit)
			,new NameFuncPair("Get_Dodge",Get_Dodge)
			,new NameFuncPair("Get_Cri",Get_Cri)
			,new NameFuncPair("Get_ResistFire",Get_ResistFire)
			,new NameFuncPair("Get_ResistIce",Get_ResistIce)
			,new NameFuncPair("Get_ResistWind",Get_ResistWind)
			,new NameFuncPair("Get_ResistThunder",Get_ResistThunder)
			,new NameFuncPair("Get_ResistLight",Get_ResistLight)
			,new NameFuncPair("Get_ResistDark",Get_ResistDark)
			,new NameFuncPair("Get_ResistPoison",Get_ResistPoison)
			,new NameFuncPair("Get_ResistBlind",Get_ResistBlind)
			,new NameFuncPair("Get_ResistSlow",Get_ResistSlow)
			,new NameFuncPair("Get_ResistParalysis",Get_ResistParalysis)
			,new NameFuncPair("Get_ResistSilence",Get_ResistSilence)
			,new NameFuncPair("Get_ResistMute",Get_ResistMute)
			,new NameFuncPair("Get_ResistConfusion",Get_ResistConfusion)
			,new NameFuncPair("Get_ResistSleep",Get_ResistSleep)
			,new NameFuncPair("Get_ResistPetrification",Get_ResistPetrification)
			,new NameFuncPair("Get_ResistStun",Get_ResistStun)
			,new NameFuncPair("Get_CreateTime",Get_CreateTime)
			,new NameFuncPair("Get_CreateUserId",Get_CreateUserId)
			,new NameFuncPair("Get_UpdateTime",Get_UpdateTime)
			,new NameFuncPair("Get_UpdateUserId",Get_UpdateUserId)
			,new NameFuncPair("Get_DeleteFlg",Get_DeleteFlg)
			,new NameFuncPair("New", __New)
		};

		// Creates a fresh table filled with the listed functions and leaves it on top of the
		// stack.
		lua.L_NewLib(NameFuncs);
		
		// The copy is needed because SetField pops the value it stores; the copy is consumed as
		// the value, and the original table stays on the stack to be returned.
		lua.PushValue(-1);
		// The table is now at index -2 once the copy is on top, so this sets table.__index =
		// table.
		lua.SetField(-2, "__index");
		
		// One result: the library table still on the stack.
		return 1;
	}
	/// <summary>
	/// Constructs a default PassiveData, pushes it wrapped under the "PassiveData" type name, and
	/// returns it as one value; it ignores any arguments passed from Lua.
	/// </summary>
	public static int __New(ILuaState lua)
	{
		CpLuaStackControl.PushInstance(lua,"PassiveData",new PassiveData());
		return 1;
	}
	
			/// <summary>
			/// Every getter below uses the same shape: stack slot 1 must hold the instance table,
			/// otherwise L_Error raises a Lua error naming the getter, so calling Library.Get_X()
			/// with no object fails there.
			/// </summary>
			private static int Get_PassiveId(ILuaState lua)
			{
				if(!lua.IsTable(1))
					return lua.L_Error("Get_PassiveId is function not static.");
				
				// Unwraps the table passed as self; the as-cast gives null for any wrapped object
				// that is not a PassiveData.
				var inst = CpLuaStackControl.ToInstance(lua,1) as PassiveData;
				// Pushed as a Lua integer; exactly one value is left for the caller, matching the
				// return of 1.
				lua.PushInteger(inst.PassiveId);
				return 1;
			}
			private static int Get_Name(ILuaState lua)
			{
				if(!lua.IsTable(1))
					return lua.L_Error("Get_Name is function not static.");
				
				var inst = CpLuaStackControl.ToInstance(lua,1) as PassiveData;
				// A null C# string is sent as nil, so scripts can test the value with "if name
				// then" instead of receiving an empty string.
				if(inst.Name == null)
				 	lua.PushNil();
				else
				    lua.PushString(inst.Name);
				return 1;
			}
			private static int Get_Description(ILuaState lua)
			{
				if(!lua.IsTable(1))
					return lua.L_Error("Get_Description is function not static.");
				
				var inst = CpLuaStackControl.ToInstance(lua,1) as PassiveData;
				// Same null-to-nil rule as Get_Name, applied to the description text.
				if(inst.Description == null)
				 	lua.PushNil();
				else
				    lua.PushString(inst.Description);
				return 1;
			}
			private static int Get_Count(ILuaState lua)
			{
				if(!lua.IsTable(1))
					return lua.L_Error("Get_Count is function not static.");
				
				var inst = CpLuaStackControl.ToInstance(lua,1) as PassiveData;
				// Count is pushed as an integer like the stat fields that follow; the binding does
				// no range or sign checking on it.
				lua.PushInteger(inst.Count);
				return 1;
			}
			private static int Get_Hp(ILuaState lua)
			{
				if(!lua.IsTable(1))
					return lua.L_Error("Get_Hp is function not static.");
				
				var inst = CpLuaStackControl.ToInstance(lua,1) as PassiveData;
				// The stat getters from Hp through Cri differ only in the field they read, and
				// each pushes it unchanged as a Lua integer.
				lua.PushInteger(inst.Hp);
				return 1;
			}
			private static int Get_Str(ILuaState lua)
			{
				if(!lua.IsTable(1))
					return lua.L_Error("Get_Str is function not static.");
				
				var inst = CpLuaStackControl.ToInstance(lua,1) as PassiveData;
				lua.PushInteger(inst.Str);
				return 1;
			}
			private static int Get_Int(ILuaState lua)
			{
				if(!lua.IsTable(1))
					return lua.L_Error("Get_Int is function not static.");
				
				var inst = CpLuaStackControl.ToInstance(lua,1) as PassiveData;
				lua.PushInteger(inst.Int);
				return 1;
			}
			private static int Get_Vit(ILuaState lua)
			{
				if(!lua.IsTable(1))
					return lua.L_Error("Get_Vit is function not static.");
				
				var inst = CpLuaStackControl.ToInstance(lua,1) as PassiveData;
				lua.PushInteger(inst.Vit);
				return 1;
			}
			private static int Get_Mnd(ILuaState lua)
			{
				if(!lua.IsTable(1))
					return lua.L_Error("Get_Mnd is function not static.");
				
				var inst = CpLuaStackControl.ToInstance(lua,1) as PassiveData;
				lua.PushInteger(inst.Mnd);
				return 1;
			}
			private static int Get_Agi(ILuaState lua)
			{
				if(!lua.IsTable(1))
					return lua.L_Error("Get_Agi is function not static.");
				
				var inst = CpLuaStackControl.ToInstance(lua,1) as PassiveData;
				lua.PushInteger(inst.Agi);
				return 1;
			}
			private static int Get_Hit(ILuaState lua)
			{
				if(!lua.IsTable(1))
					return lua.L_Error("Get_Hit is function not static.");
				
				var inst = CpLuaStackControl.ToInstance(lua,1) as PassiveData;
				lua.PushInteger(inst.Hit);
				return 1;
			}
			private static int Get_Dodge(ILuaState lua)
			{
				if(!lua.IsTable(1))
					return lua.L_Error("Get_Dodge is function not static.");
				
				var inst = CpLuaStackControl.ToInstance(lua,1) as PassiveData;
				lua.PushInteger(inst.Dodge);
				return 1;
			}
			private static int Get_Cri(ILuaState lua)
			{
				if(!lua.IsTable(1))
					return lua.L_Error("Get_Cri is function not static.");
				
				var inst = CpLuaStackControl.ToInstance(lua,1) as PassiveData;
				lua.PushInteger(inst.Cri);
				return 1;
			}
			/// <summary>
			/// The resistance getters from ResistFire through ResistStun keep the same one-field,
			/// one-integer pattern; adding a resistance needs both a method here and an entry in
			/// the OpenLib table.
			/// </summary>
			private static int Get_ResistFire(ILuaState lua)
			{
				if(!lua.IsTable(1))
					return lua.L_Error("Get_ResistFire is function not static.");
				
				var inst = CpLuaStackControl.ToInstance(lua,1) as PassiveData;
				lua.PushInteger(inst.ResistFire);
				return 1;
			}
			private static int Get_ResistIce(ILuaState lua)
			{
				if(!lua.IsTable(1))
					return lua.L_Error("Get_ResistIce is function not static.");
				
				var inst = CpLuaStackControl.ToInstance(lua,1) as PassiveData;
				lua.PushInteger(inst.ResistIce);
				return 1;
			}
			private static int Get_ResistWind(ILuaState lua)
			{
				if(!lua.IsTable(1))
					return lua.L_Error("Get_ResistWind is function not static.");
				
				var inst = CpLuaStackControl.ToInstance(lua,1) as PassiveData;
				lua.PushInteger(inst.ResistWind);
				return 1;
			}
			private static int Get_ResistThunder(ILuaState lua)
			{
				if(!lua.IsTable(1))
					return lua.L_Error("Get_ResistThunder is function not static.");
				
				var inst = CpLuaStackControl.ToInstance(lua,1) as PassiveData;
				lua.PushInteger(inst.ResistThunder);
				return 1;
			}
			private static int Get_ResistLight(ILuaState lua)
			{
				if(!lua.IsTable(1))
					return lua.L_Error("Get_ResistLight is function not static.");
				
				var inst = CpLuaStackControl.ToInstance(lua,1) as PassiveData;
				lua.PushInteger(inst.ResistLight);
				return 1;
			}
			private static int Get_ResistDark(ILuaState lua)
			{
				if(!lua.IsTable(1))
					return lua.L_Error("Get_ResistDark is function not static.");
				
				var inst = CpLuaStackControl.ToInstance(lua,1) as PassiveData;
				lua.PushInteger(inst.ResistDark);
				return 1;
			}
			private static int Get_ResistPoison(ILuaState lua)
			{
				if(!lua.IsTable(1))
					return lua.L_Error("Get_ResistPoison is function not static.");
				
				var inst = CpLuaStackControl.ToInstance(lua,1) as PassiveData;
				// Status-effect resistances such as poison are read exactly like the elemental
				// ones above, with no scaling applied.
				lua.PushInteger(inst.ResistPoison);
				return 1;
			}
			private static int Get_ResistBlind(ILuaState lua)
			{
				if(!lua.IsTable(1))
					return lua.L_Error("Get_ResistBlind is function not static.");
				
				var inst = CpLuaStackControl.ToInstance(lua,1) as PassiveData;
				lua.PushInteger(inst.ResistBlind);
				return 1;
			}
			private static int Get_ResistSlow(ILuaState lua)
			{
				if(!lua.IsTable(1))
					return lua.L_Error("Get_ResistSlow is function not static.");
				
				var inst = CpLuaStackControl.ToInstance(lua,1) as PassiveData;
				lua.PushInteger(inst.ResistSlow);
				return 1;
			}
			private static int Get_ResistParalysis(ILuaState lua)
			{
				if(!lua.IsTable(1))
					return lua.L_Error("Get_ResistParalysis is function not static.");
				
				var inst = CpLuaStackControl.ToInstance(lua,1) as PassiveData;
				lua.PushInteger(inst.ResistParalysis);
				return 1;
			}
			private static int Get_ResistSilence(ILuaState lua)
			{
				if(!lua.IsTable(1))
					return lua.L_Error("Get_ResistSilence is function not static.");
				
				var inst = CpLuaStackControl.ToInstance(lua,1) as PassiveData;
				lua.PushInteger(inst.ResistSilence);
				return 1;
			}
			private static int Get_ResistMute(ILuaState lua)
			{
				if(!lua.IsTable(1))
					return lua.L_Error("Get_ResistMute is function not static.");
				
				var inst = CpLuaStackControl.ToInstance(lua,1) as PassiveData;
				lua.PushInteger(inst.ResistMute);
				return 1;
			}
			private static int Get_ResistConfusion(ILuaState lua)
			{
				if(!lua.IsTable(1))
					return lua.L_Error("Get_ResistConfusion is function not static.");
				
				var inst = CpLuaStackControl.ToInstance(lua,1) as PassiveData;
				lua.PushInteger(inst.ResistConfusion);
				return 1;
			}
			private static int Get_ResistSleep(ILuaState lua)
			{
				if(!lua.IsTable(1))
					return lua.L_Error("Get_ResistSleep is function not static.");
				
				var inst = CpLuaStackControl.ToInstance(lua,1) as PassiveData;
				lua.PushInteger(inst.ResistSleep);
				return 1;
			}
			private static int Get_ResistPetrification(ILuaState lua)
			{
				if(!lua.IsTable(1))
					return lua.L_Error("Get_ResistPetrification is function not static.");
				
				var inst = CpLuaStackControl.ToInstance(lua,1) as PassiveData;
				// Raw integer value of ResistPetrification; the binding applies no clamping to it.
				lua.PushInteger(inst.ResistPetrification);
				return 1;
			}
			private static int Get_ResistStun(ILuaState lua)
			{
				if(!lua.IsTable(1))
					return lua.L_Error("Get_ResistStun is function not static.");
				
				var inst = CpLuaStackControl.ToInstance(lua,1) as PassiveData;
				lua.PushInteger(inst.ResistStun);
				return 1;
			}
			private static int Get_CreateTime(ILuaState lua)
			{
				if(!lua.IsTable(1))
					return lua.L_Error("Get_CreateTime is function not static.");
				
				var inst = CpLuaStackControl.ToInstance(lua,1) as PassiveData;
				// The timestamp is cast to ulong and pushed with PushUInt64, so scripts get it
				// through the unsigned 64-bit path rather than PushInteger.
				lua.PushUInt64((ulong)inst.CreateTime);
				return 1;
			}
			private static int Get_CreateUserId(ILuaState lua)
			{
				if(!lua.IsTable(1))
					return lua.L_Error("Get_CreateUserId is function not static.");
				
				var inst = CpLuaStackControl.ToInstance(lua,1) as PassiveData;
				// The audit user id follows the null-to-nil rule used for the other string fields.
				if(inst.CreateUserId == null)
				 	lua.PushNil();
				else
				    lua.PushString(inst.CreateUserId);
				return 1;
			}
			private static int Get_UpdateTime(ILuaState lua)
			{
				if(!lua.IsTable(1))
					return lua.L_Error("Get_UpdateTime is function not static.");
				
				var inst = CpLuaStackControl.ToInstance(lua,1) as PassiveData;
				// Same ulong conversion as Get_CreateTime, so both timestamps reach Lua in the
				// same form.
				lua.PushUInt64((ulong)inst.UpdateTime);
				return 1;
			}
			private static int Get_UpdateUserId(ILuaState lua)
			{
				if(!lua.IsTable(1))
					return lua.L_Error("Get_UpdateUserId is function not static.");
				
				var inst = CpLuaStackControl.ToInstance(lua,1) as PassiveData;
				// Null becomes nil here too, so scripts can tell an absent updater id apart from a
				// string value.
				if(inst.UpdateUserId == null)
				 	lua.PushNil();
				else
				    lua.PushString(inst.UpdateUserId);
				return 1;
			}
			private static int Get_DeleteFlg(ILuaState lua)
			{
				if(!lua.IsTable(1))
					return lua.L_Error("Get_DeleteFlg is function not static.");
				
				var inst = CpLuaStackControl.ToInstance(lua,1) as PassiveData;
				// Pushed as a Lua boolean, so scripts test it directly rather than comparing it
				// with 0 or 1.
				lua.PushBoolean(inst.DeleteFlg);
				return 1;
			}
}
