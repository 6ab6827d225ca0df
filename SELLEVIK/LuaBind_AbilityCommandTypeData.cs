/*
 * Gives Lua scripts read access to AbilityCommandTypeTable.AbilityCommandTypeData through a
 * library table of getters, and lets them create empty instances with New. OpenLib registers the
 * functions and points the table's "__index" at itself, so instances whose metatable is this table
 * resolve method calls to these getters. Every getter requires the instance as its first argument,
 * as a colon call supplies it. It recovers the C# object through CpLuaStackControl.ToInstance and
 * pushes one value. String fields become a string or nil, ids and the flag become integers, and
 * times become unsigned 64-bit values.
 */
using System;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;
using UniLua;

public sealed class LuaBind_AbilityCommandTypeData : ICpLuaModule
{
  public LuaBind_AbilityCommandTypeData()
  {
  }

  public string Name
  {
    get
    {
      return "AbilityCommandTypeData";
    }
  }

  public Type OriginalType
  {
    get
    {
      return typeof (SELLEVIK.Chopin.AbilityCommandTypeTable.AbilityCommandTypeData);
    }
  }

  public int OpenLib(ILuaState lua)
  {
    // Eleven entries: ten getters, including Get_Description, which the action-type binding does
    // not have, and New. The string keys are the names scripts call.
    NameFuncPair[] l = new NameFuncPair[11]
    {
      new NameFuncPair("Get_CommandTypeId", new CSharpFunctionDelegate(LuaBind_AbilityCommandTypeData.Get_CommandTypeId)),
      new NameFuncPair("Get_Name", new CSharpFunctionDelegate(LuaBind_AbilityCommandTypeData.Get_Name)),
      new NameFuncPair("Get_Description", new CSharpFunctionDelegate(LuaBind_AbilityCommandTypeData.Get_Description)),
      new NameFuncPair("Get_CreateTime", new CSharpFunctionDelegate(LuaBind_AbilityCommandTypeData.Get_CreateTime)),
      new NameFuncPair("Get_CreateUserId", new CSharpFunctionDelegate(LuaBind_AbilityCommandTypeData.Get_CreateUserId)),
      new NameFuncPair("Get_UpdateTime", new CSharpFunctionDelegate(LuaBind_AbilityCommandTypeData.Get_UpdateTime)),
      new NameFuncPair("Get_UpdateUserId", new CSharpFunctionDelegate(LuaBind_AbilityCommandTypeData.Get_UpdateUserId)),
      new NameFuncPair("Get_DeleteTime", new CSharpFunctionDelegate(LuaBind_AbilityCommandTypeData.Get_DeleteTime)),
      new NameFuncPair("Get_DeleteUserId", new CSharpFunctionDelegate(LuaBind_AbilityCommandTypeData.Get_DeleteUserId)),
      new NameFuncPair("Get_DeleteFlg", new CSharpFunctionDelegate(LuaBind_AbilityCommandTypeData.Get_DeleteFlg)),
      new NameFuncPair("New", new CSharpFunctionDelegate(LuaBind_AbilityCommandTypeData.__New))
    };
    // Builds the library table from the array and leaves it on the stack.
    lua.L_NewLib(l);
    // The copy is consumed by SetField below. That assignment makes the table its own __index, so
    // instance lookups that miss fall back to these functions.
    lua.PushValue(-1);
    lua.SetField(-2, "__index");
    // Returns one value to Lua: the library table.
    return 1;
  }

  public static int __New(ILuaState lua)
  {
    // The name string must match the Name property. New leaves one wrapped, default-constructed
    // object on the stack.
    CpLuaStackControl.PushInstance(lua, "AbilityCommandTypeData", new SELLEVIK.Chopin.AbilityCommandTypeTable.AbilityCommandTypeData());
    return 1;
  }

  private static int Get_CommandTypeId(ILuaState lua)
  {
    // A colon call places the instance at index 1. A dot call without it fails here with a message
    // naming this getter.
    if (!lua.IsTable(1))
      return lua.L_Error("Get_CommandTypeId is function not static.", new object[0]);
    // ToInstance maps the Lua table back to its C# object; the as-cast gives null if that object
    // is of another type.
    SELLEVIK.Chopin.AbilityCommandTypeTable.AbilityCommandTypeData CpObjRet = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityCommandTypeTable.AbilityCommandTypeData;
    lua.PushInteger(CpObjRet.CommandTypeId);
    return 1;
  }

  private static int Get_Name(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_Name is function not static.", new object[0]);
    SELLEVIK.Chopin.AbilityCommandTypeTable.AbilityCommandTypeData CpObjRet = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityCommandTypeTable.AbilityCommandTypeData;
    // A null Name is pushed as nil so scripts see no value rather than an empty string.
    if (CpObjRet.Name == null)
      lua.PushNil();
    else
      lua.PushString(CpObjRet.Name);
    return 1;
  }

  private static int Get_Description(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_Description is function not static.", new object[0]);
    SELLEVIK.Chopin.AbilityCommandTypeTable.AbilityCommandTypeData CpObjRet = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityCommandTypeTable.AbilityCommandTypeData;
    // Same null-to-nil rule as Get_Name.
    if (CpObjRet.Description == null)
      lua.PushNil();
    else
      lua.PushString(CpObjRet.Description);
    return 1;
  }

  private static int Get_CreateTime(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_CreateTime is function not static.", new object[0]);
    SELLEVIK.Chopin.AbilityCommandTypeTable.AbilityCommandTypeData CpObjRet = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityCommandTypeTable.AbilityCommandTypeData;
    // Cast to ulong because PushUInt64 takes an unsigned 64-bit value.
    lua.PushUInt64((ulong) CpObjRet.CreateTime);
    return 1;
  }

  private static int Get_CreateUserId(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_CreateUserId is function not static.", new object[0]);
    SELLEVIK.Chopin.AbilityCommandTypeTable.AbilityCommandTypeData CpObjRet = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityCommandTypeTable.AbilityCommandTypeData;
    // In this binding the creating user id is a string, pushed as nil when null.
    if (CpObjRet.CreateUserId == null)
      lua.PushNil();
    else
      lua.PushString(CpObjRet.CreateUserId);
    return 1;
  }

  private static int Get_UpdateTime(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_UpdateTime is function not static.", new object[0]);
    SELLEVIK.Chopin.AbilityCommandTypeTable.AbilityCommandTypeData CpObjRet = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityCommandTypeTable.AbilityCommandTypeData;
    // Same ulong conversion as Get_CreateTime.
    lua.PushUInt64((ulong) CpObjRet.UpdateTime);
    return 1;
  }

  private static int Get_UpdateUserId(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_UpdateUserId is function not static.", new object[0]);
    SELLEVIK.Chopin.AbilityCommandTypeTable.AbilityCommandTypeData CpObjRet = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityCommandTypeTable.AbilityCommandTypeData;
    // String or nil, like CreateUserId.
    if (CpObjRet.UpdateUserId == null)
      lua.PushNil();
    else
      lua.PushString(CpObjRet.UpdateUserId);
    return 1;
  }

  private static int Get_DeleteTime(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_DeleteTime is function not static.", new object[0]);
    SELLEVIK.Chopin.AbilityCommandTypeTable.AbilityCommandTypeData CpObjRet = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityCommandTypeTable.AbilityCommandTypeData;
    // Same ulong conversion as the other time getters.
    lua.PushUInt64((ulong) CpObjRet.DeleteTime);
    return 1;
  }

  private static int Get_DeleteUserId(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_DeleteUserId is function not static.", new object[0]);
    SELLEVIK.Chopin.AbilityCommandTypeTable.AbilityCommandTypeData CpObjRet = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityCommandTypeTable.AbilityCommandTypeData;
    // String or nil, like the other user ids in this binding.
    if (CpObjRet.DeleteUserId == null)
      lua.PushNil();
    else
      lua.PushString(CpObjRet.DeleteUserId);
    return 1;
  }

  private static int Get_DeleteFlg(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_DeleteFlg is function not static.", new object[0]);
    SELLEVIK.Chopin.AbilityCommandTypeTable.AbilityCommandTypeData CpObjRet = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityCommandTypeTable.AbilityCommandTypeData;
    // The flag goes to Lua as a plain integer.
    lua.PushInteger(CpObjRet.DeleteFlg);
    return 1;
  }
}
