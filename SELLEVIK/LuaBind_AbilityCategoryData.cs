/*
 * Binds AbilityCategoryTable.AbilityCategoryData to UniLua in the same way as the other data
 * bindings: one library table of getters that acts as its own __index, plus a New constructor. The
 * getter set differs from the action-type binding. It has no delete time or delete user getters,
 * and it pushes CreateUserId and UpdateUserId as integers rather than strings. Each getter checks
 * that its first argument is a table, fetches the C# object behind it and pushes one value.
 */
using System;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;
using UniLua;

public sealed class LuaBind_AbilityCategoryData : ICpLuaModule
{
  public LuaBind_AbilityCategoryData()
  {
  }

  public string Name
  {
    get
    {
      return "AbilityCategoryData";
    }
  }

  public Type OriginalType
  {
    get
    {
      return typeof (SELLEVIK.Chopin.AbilityCategoryTable.AbilityCategoryData);
    }
  }

  public int OpenLib(ILuaState lua)
  {
    // Nine entries: eight getters and New. These names are the keys Lua scripts look up, so they
    // must stay in step with script code.
    NameFuncPair[] l = new NameFuncPair[9]
    {
      new NameFuncPair("Get_AbilityCategoryId", new CSharpFunctionDelegate(LuaBind_AbilityCategoryData.Get_AbilityCategoryId)),
      new NameFuncPair("Get_KindName", new CSharpFunctionDelegate(LuaBind_AbilityCategoryData.Get_KindName)),
      new NameFuncPair("Get_KindId", new CSharpFunctionDelegate(LuaBind_AbilityCategoryData.Get_KindId)),
      new NameFuncPair("Get_CreateTime", new CSharpFunctionDelegate(LuaBind_AbilityCategoryData.Get_CreateTime)),
      new NameFuncPair("Get_CreateUserId", new CSharpFunctionDelegate(LuaBind_AbilityCategoryData.Get_CreateUserId)),
      new NameFuncPair("Get_UpdateTime", new CSharpFunctionDelegate(LuaBind_AbilityCategoryData.Get_UpdateTime)),
      new NameFuncPair("Get_UpdateUserId", new CSharpFunctionDelegate(LuaBind_AbilityCategoryData.Get_UpdateUserId)),
      new NameFuncPair("Get_DeleteFlg", new CSharpFunctionDelegate(LuaBind_AbilityCategoryData.Get_DeleteFlg)),
      new NameFuncPair("New", new CSharpFunctionDelegate(LuaBind_AbilityCategoryData.__New))
    };
    // Leaves a new table holding these functions on top of the stack.
    lua.L_NewLib(l);
    // Pushing a copy and setting it as the table's own "__index" means any instance using this
    // table as its metatable falls through to these getters.
    lua.PushValue(-1);
    lua.SetField(-2, "__index");
    return 1;
  }

  public static int __New(ILuaState lua)
  {
    // New returns one value: a default-constructed category object pushed under the name
    // "AbilityCategoryData", the same value the Name property returns.
    CpLuaStackControl.PushInstance(lua, "AbilityCategoryData", new SELLEVIK.Chopin.AbilityCategoryTable.AbilityCategoryData());
    return 1;
  }

  private static int Get_AbilityCategoryId(ILuaState lua)
  {
    // Rejects calls whose first argument is not a table, such as a dot call without the instance;
    // colon syntax supplies the instance here.
    if (!lua.IsTable(1))
      return lua.L_Error("Get_AbilityCategoryId is function not static.", new object[0]);
    SELLEVIK.Chopin.AbilityCategoryTable.AbilityCategoryData CpObjRet = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityCategoryTable.AbilityCategoryData;
    lua.PushInteger(CpObjRet.AbilityCategoryId);
    return 1;
  }

  private static int Get_KindName(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_KindName is function not static.", new object[0]);
    SELLEVIK.Chopin.AbilityCategoryTable.AbilityCategoryData CpObjRet = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityCategoryTable.AbilityCategoryData;
    // KindName may be null; it then reaches Lua as nil.
    if (CpObjRet.KindName == null)
      lua.PushNil();
    else
      lua.PushString(CpObjRet.KindName);
    return 1;
  }

  private static int Get_KindId(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_KindId is function not static.", new object[0]);
    SELLEVIK.Chopin.AbilityCategoryTable.AbilityCategoryData CpObjRet = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityCategoryTable.AbilityCategoryData;
    // KindId is pushed as a plain integer.
    lua.PushInteger(CpObjRet.KindId);
    return 1;
  }

  private static int Get_CreateTime(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_CreateTime is function not static.", new object[0]);
    SELLEVIK.Chopin.AbilityCategoryTable.AbilityCategoryData CpObjRet = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityCategoryTable.AbilityCategoryData;
    // Converted to ulong for PushUInt64.
    lua.PushUInt64((ulong) CpObjRet.CreateTime);
    return 1;
  }

  private static int Get_CreateUserId(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_CreateUserId is function not static.", new object[0]);
    SELLEVIK.Chopin.AbilityCategoryTable.AbilityCategoryData CpObjRet = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityCategoryTable.AbilityCategoryData;
    // Unlike the action-type and command-type bindings, this user id is pushed as an integer, not
    // a string.
    lua.PushInteger(CpObjRet.CreateUserId);
    return 1;
  }

  private static int Get_UpdateTime(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_UpdateTime is function not static.", new object[0]);
    SELLEVIK.Chopin.AbilityCategoryTable.AbilityCategoryData CpObjRet = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityCategoryTable.AbilityCategoryData;
    lua.PushUInt64((ulong) CpObjRet.UpdateTime);
    return 1;
  }

  private static int Get_UpdateUserId(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_UpdateUserId is function not static.", new object[0]);
    SELLEVIK.Chopin.AbilityCategoryTable.AbilityCategoryData CpObjRet = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityCategoryTable.AbilityCategoryData;
    // Integer, like CreateUserId in this binding.
    lua.PushInteger(CpObjRet.UpdateUserId);
    return 1;
  }

  private static int Get_DeleteFlg(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_DeleteFlg is function not static.", new object[0]);
    SELLEVIK.Chopin.AbilityCategoryTable.AbilityCategoryData CpObjRet = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityCategoryTable.AbilityCategoryData;
    // Pushed as an integer; the binding itself does not filter on this flag.
    lua.PushInteger(CpObjRet.DeleteFlg);
    return 1;
  }
}
