/*
 * Exposes the fields of AbilityActionTypeTable.AbilityActionTypeData to UniLua scripts as
 * read-only getters, plus a New function that creates an empty instance. OpenLib builds one
 * library table holding every function and makes that table its own __index, so instances pushed
 * by __New can find the getters through it. Each getter takes the wrapped instance as its first
 * Lua argument and turns it back into the C# object with CpLuaStackControl.ToInstance. It then
 * pushes exactly one value. Strings map to a string or nil, ids and the flag to integers, and
 * times to unsigned 64-bit numbers.
 */
using System;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;
using UniLua;

public sealed class LuaBind_AbilityActionTypeData : ICpLuaModule
{
  public LuaBind_AbilityActionTypeData()
  {
  }

  /// <summary>
  /// Module name; __New passes the same literal to PushInstance, so the two must be changed
  /// together.
  /// </summary>
  public string Name
  {
    get
    {
      return "AbilityActionTypeData";
    }
  }

  /// <summary>
  /// The C# type this binding wraps: the data class nested in AbilityActionTypeTable.
  /// </summary>
  public Type OriginalType
  {
    get
    {
      return typeof (SELLEVIK.Chopin.AbilityActionTypeTable.AbilityActionTypeData);
    }
  }

  public int OpenLib(ILuaState lua)
  {
    // Ten entries: nine field getters and New. The first argument of each pair is the name Lua
    // scripts call, so renaming one breaks every script that uses it.
    NameFuncPair[] l = new NameFuncPair[10]
    {
      new NameFuncPair("Get_ActionTypeId", new CSharpFunctionDelegate(LuaBind_AbilityActionTypeData.Get_ActionTypeId)),
      new NameFuncPair("Get_Name", new CSharpFunctionDelegate(LuaBind_AbilityActionTypeData.Get_Name)),
      new NameFuncPair("Get_CreateTime", new CSharpFunctionDelegate(LuaBind_AbilityActionTypeData.Get_CreateTime)),
      new NameFuncPair("Get_CreateUserId", new CSharpFunctionDelegate(LuaBind_AbilityActionTypeData.Get_CreateUserId)),
      new NameFuncPair("Get_UpdateTime", new CSharpFunctionDelegate(LuaBind_AbilityActionTypeData.Get_UpdateTime)),
      new NameFuncPair("Get_UpdateUserId", new CSharpFunctionDelegate(LuaBind_AbilityActionTypeData.Get_UpdateUserId)),
      new NameFuncPair("Get_DeleteTime", new CSharpFunctionDelegate(LuaBind_AbilityActionTypeData.Get_DeleteTime)),
      new NameFuncPair("Get_DeleteUserId", new CSharpFunctionDelegate(LuaBind_AbilityActionTypeData.Get_DeleteUserId)),
      new NameFuncPair("Get_DeleteFlg", new CSharpFunctionDelegate(LuaBind_AbilityActionTypeData.Get_DeleteFlg)),
      new NameFuncPair("New", new CSharpFunctionDelegate(LuaBind_AbilityActionTypeData.__New))
    };
    // Creates a fresh table filled with the functions above and leaves it on top of the stack.
    lua.L_NewLib(l);
    // Duplicates the table and stores the copy under its own "__index" key. When this table serves
    // as a metatable, a key missing on an instance then resolves to these functions.
    lua.PushValue(-1);
    lua.SetField(-2, "__index");
    // One result for Lua: the library table still left on the stack.
    return 1;
  }

  public static int __New(ILuaState lua)
  {
    // Wraps a default-constructed data object under the module name and leaves it on the stack as
    // the single value New returns.
    CpLuaStackControl.PushInstance(lua, "AbilityActionTypeData", new SELLEVIK.Chopin.AbilityActionTypeTable.AbilityActionTypeData());
    return 1;
  }

  private static int Get_ActionTypeId(ILuaState lua)
  {
    // The instance arrives at stack index 1 on a colon call such as obj:Get_ActionTypeId(). A dot
    // call with no argument leaves index 1 empty, so it stops here with an error instead of
    // reaching ToInstance.
    if (!lua.IsTable(1))
      return lua.L_Error("Get_ActionTypeId is function not static.", new object[0]);
    // The as-cast gives null when the object stored for that table is of another type.
    SELLEVIK.Chopin.AbilityActionTypeTable.AbilityActionTypeData CpObjRet = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityActionTypeTable.AbilityActionTypeData;
    lua.PushInteger(CpObjRet.ActionTypeId);
    return 1;
  }

  private static int Get_Name(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_Name is function not static.", new object[0]);
    SELLEVIK.Chopin.AbilityActionTypeTable.AbilityActionTypeData CpObjRet = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityActionTypeTable.AbilityActionTypeData;
    // A null C# string is pushed as Lua nil, not as an empty string, so scripts can test it with
    // "== nil".
    if (CpObjRet.Name == null)
      lua.PushNil();
    else
      lua.PushString(CpObjRet.Name);
    return 1;
  }

  private static int Get_CreateTime(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_CreateTime is function not static.", new object[0]);
    SELLEVIK.Chopin.AbilityActionTypeTable.AbilityActionTypeData CpObjRet = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityActionTypeTable.AbilityActionTypeData;
    // The time value is cast to ulong so it can go through PushUInt64.
    lua.PushUInt64((ulong) CpObjRet.CreateTime);
    return 1;
  }

  private static int Get_CreateUserId(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_CreateUserId is function not static.", new object[0]);
    SELLEVIK.Chopin.AbilityActionTypeTable.AbilityActionTypeData CpObjRet = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityActionTypeTable.AbilityActionTypeData;
    // Same rule as Get_Name: a null string becomes nil.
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
    SELLEVIK.Chopin.AbilityActionTypeTable.AbilityActionTypeData CpObjRet = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityActionTypeTable.AbilityActionTypeData;
    lua.PushUInt64((ulong) CpObjRet.UpdateTime);
    return 1;
  }

  private static int Get_UpdateUserId(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_UpdateUserId is function not static.", new object[0]);
    SELLEVIK.Chopin.AbilityActionTypeTable.AbilityActionTypeData CpObjRet = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityActionTypeTable.AbilityActionTypeData;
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
    SELLEVIK.Chopin.AbilityActionTypeTable.AbilityActionTypeData CpObjRet = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityActionTypeTable.AbilityActionTypeData;
    // Same ulong conversion as Get_CreateTime.
    lua.PushUInt64((ulong) CpObjRet.DeleteTime);
    return 1;
  }

  private static int Get_DeleteUserId(ILuaState lua)
  {
    if (!lua.IsTable(1))
      return lua.L_Error("Get_DeleteUserId is function not static.", new object[0]);
    SELLEVIK.Chopin.AbilityActionTypeTable.AbilityActionTypeData CpObjRet = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityActionTypeTable.AbilityActionTypeData;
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
    SELLEVIK.Chopin.AbilityActionTypeTable.AbilityActionTypeData CpObjRet = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.AbilityActionTypeTable.AbilityActionTypeData;
    // Pushed as a Lua integer, like the id in Get_ActionTypeId.
    lua.PushInteger(CpObjRet.DeleteFlg);
    return 1;
  }
}
