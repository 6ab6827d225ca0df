// Stands in for UniLua (types, enums, small helpers) over KeraLua (native Lua 5.4).
using System;

namespace UniLua
{
  public enum LuaType
  {
    LUA_TNONE = -1,
    LUA_TNIL = 0,
    LUA_TBOOLEAN = 1,
    LUA_TLIGHTUSERDATA = 2,
    LUA_TNUMBER = 3,
    LUA_TSTRING = 4,
    LUA_TTABLE = 5,
    LUA_TFUNCTION = 6,
    LUA_TUSERDATA = 7,
    LUA_TTHREAD = 8,
    LUA_TUINT64 = 9,
  }

  public enum ThreadStatus
  {
    LUA_OK = 0,
    LUA_YIELD = 1,
    LUA_ERRRUN = 2,
    LUA_ERRSYNTAX = 3,
    LUA_ERRMEM = 4,
    LUA_ERRERR = 5,
    LUA_ERRFILE = 6,
  }

  public struct NameFuncPair
  {
    public string name;
    public CSharpFunctionDelegate func;

    public NameFuncPair(string name, CSharpFunctionDelegate func)
    {
      this.name = name;
      this.func = func;
    }
  }

  [AttributeUsage(AttributeTargets.Method)]
  public sealed class MonoPInvokeCallbackAttribute : Attribute
  {
    public MonoPInvokeCallbackAttribute(Type type) { }
  }

  /// <summary>Debug record handed to hooks.</summary>
  public class LuaDebug
  {
    public string Name;
    public string Source;
    public int CurrentLine;
  }

  /// <summary>A Lua error raised from C#: the function wrapper turns it into a real Lua error.</summary>
  public class LuaRuntimeException : Exception
  {
    /// <summary>True when the error value is the value on top of the stack (Error()).</summary>
    public readonly bool ValueOnStack;

    public LuaRuntimeException(string message, bool value_on_stack = false) : base(message)
    {
      ValueOnStack = value_on_stack;
    }
  }

  public static class LuaAPI
  {
    public static ILuaState NewState()
    {
      return new LuaState();
    }
  }

  /// <summary>Where UniLua and the chunk loaders open script files: the added loaders first, then the file system.</summary>
  public static class LuaFile
  {
    private static readonly System.Collections.Generic.List<ILuaFileLoader> loaders_ = new System.Collections.Generic.List<ILuaFileLoader>();

    public static void AddLoader(ILuaFileLoader loader)
    {
      lock (loaders_) { if (!loaders_.Contains(loader)) loaders_.Add(loader); }
    }

    public static void RemoveLoader(ILuaFileLoader loader)
    {
      lock (loaders_) { loaders_.Remove(loader); }
    }

    public static bool Readable(string file_name)
    {
      return Find(file_name) != null || System.IO.File.Exists(file_name);
    }

    /// <summary>The file's bytes, or null when no loader and no file has it.</summary>
    public static byte[] ReadAll(string file_name)
    {
      ILuaFileLoader loader = Find(file_name);
      if (loader == null && !System.IO.File.Exists(file_name)) return null;
      using (System.IO.Stream stream = loader != null ? loader.OpenFile(file_name) : System.IO.File.OpenRead(file_name))
      using (System.IO.MemoryStream mem = new System.IO.MemoryStream())
      {
        stream.CopyTo(mem);
        return mem.ToArray();
      }
    }

    private static ILuaFileLoader Find(string file_name)
    {
      lock (loaders_) { return loaders_.Find(l => l.Readable(file_name)); }
    }
  }
}

namespace UniLua.Tools
{
  public static class ULDebug
  {
    public static Action<object> Log = o => { };
    public static Action<object> LogError = o => { };
  }
}
