/*
 * Defines the scripting contracts over UniLua: ICpLua runs Lua from a file, a string or bytecode
 * and calls or resumes named functions, taking argument and result arrays and reporting success as
 * a bool with LastErrorMessage. Module interfaces map between Lua module names and C# types and
 * open a module into an ILuaState. The other structs are plain records describing a compiled
 * function with its instructions, constants, locals and upvalues, plus stack slots and table
 * entries.
 */
using UnityEngine;
using System;
using UniLua;

namespace SELLEVIK.Chopin.Script
{
  public struct CpLuaConstantInfo
  {
    public int Number;
    /// <summary>
    /// Type is the Lua type tag that says how the boxed Value should be read.
    /// </summary>
    public LuaType Type;
    public object Value;
  }
  
  public interface ICpLua
  {
    bool IsYield { get; }

    string LastErrorMessage { get; }

    object this[string name] { get; set; }

    /// <summary>
    /// Run methods return only a bool, so the reason for a false result has to be read from
    /// LastErrorMessage.
    /// </summary>
    bool DoFile(string file_path, object[] rets);

    bool DoString(string lua_code, object[] rets);

    bool DoBytes(byte[] lua_bytecode, object[] rets);

    bool CallLuaFunction(string name, object[] rets, object[] args);
    bool CallLuaResume(string name, object[] rets, object[] args);
  }

  public struct CpLuaFunctionInfo
  {
    public string Source;

    public string Name;

    public bool IsVarArg;

    /// <summary>
    /// Start and end addresses bound the function's instructions, in the same address space as
    /// CpLuaInstructionInfo.Address.
    /// </summary>
    public int StartAddress;
    public int EndAddress;
    
    public int StackSize;
    public int NestedFunctionNum;

    public int ParameterNum;

    public CpLuaInstructionInfo[] InstructionList;

    public CpLuaConstantInfo[] ConstantList;

    public CpLuaLocalInfo[] LocalList;

    public CpLuaUpvalueInfo[] UpvalueList;
  }

  public struct CpLuaInstructionInfo
  {
    public string Code;
    public int Address;
  }

  /// <summary>
  /// Both members share one name; the overload is picked by argument type, string converting Lua
  /// name to C# type name and Type converting the other way.
  /// </summary>
  public interface ICpLuaModuleResolver
  {
    /// <summary>
    /// Luaのモジュール識別名から、C#のモジュールのタイプ名を解決します
    /// </summary>
    /// <param name="module_name">Luaのモジュール識別名</param>
    /// <returns>C#のモジュールのタイプ名</returns>
    string ResolveRealModuleTypeName(string module_name);

    /// <summary>
    /// C#のモジュールのタイプから、Luaのモジュール識別名を解決します
    /// </summary>
    /// <param name="module_type">C#のモジュール型</param>
    /// <returns>Luaのモジュール識別名</returns>
    string ResolveRealModuleTypeName(Type module_type);
  }

  public interface ICpLuaModule
  {
    /// <summary>
    /// モジュールのLua側での名前
    /// </summary>
    string Name { get; }

    /// <summary>
    /// モジュールのC#側での型
    /// </summary>
    Type OriginalType { get; }
    
    /// <summary>
    /// モジュールの初期化関数
    /// </summary>
    /// <returns>エラーチェック用の戻り値</returns>
    /// <param name="lua_state">Luaステート</param>
    int OpenLib(ILuaState lua_state);
  }

  public struct CpLuaLocalInfo
  {
    public string Name;
    public int RegisterNumber;
    /// <summary>
    /// Range of instruction addresses during which RegisterNumber holds this local.
    /// </summary>
    public int LifeStartAddress;
    public int LifeEndAddress;
  }

  public struct CpLuaStackInfo
  {
    public int Index;
    /// <summary>
    /// Lua addresses the stack from the bottom with positive indices and from the top with negative
    /// ones; with three values, Index 3 and NegativeIndex -1 name the same slot.
    /// </summary>
    public int NegativeIndex;
    public LuaType Type;
    public object Value;
  }

  public struct CpLuaTableInfo
  {
    public int Index;
    public string Name;
    public LuaType Type;
    public object Value;
  }

  public struct CpLuaUpvalueInfo
  {
    public string Name;
    public int Number;
    /// <summary>
    /// When InStack is true the upvalue is captured from a register of the enclosing function and
    /// Index is that register; otherwise Index selects one of the enclosing function's own
    /// upvalues.
    /// </summary>
    public bool InStack;
    public int Index;
  }
}
