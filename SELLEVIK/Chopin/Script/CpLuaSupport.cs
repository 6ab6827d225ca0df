/*
 * Moves values between C# and a UniLua stack, and wraps Lua states. CpLuaStackControl converts in
 * both directions: PushValue chooses a Lua type by testing the CLR type in a fixed order, and
 * ToValue reads a table first as an instance, then as a string-keyed table, then as an array.
 * CpLua owns a state or a named thread of one. CpLuaPendingDeletes carries names from finalizers
 * to the next CreateThread or sandbox Create for the same owner, where they are deleted on the
 * caller's thread. Each Push method leaves exactly one new value on the stack, and each To method
 * leaves the stack height unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniLua;


namespace SELLEVIK.Chopin.Script
{


/// <summary>
/// Holds no state; every method takes the Lua state as an argument.
/// </summary>
public static class CpLuaStackControl
{
    // グローバルにデータをセットする
    public static void SetGlobalValue(ILuaState lua_state, string name, object value)
    {
        // SetGlobal pops the pushed value into the global called name.
        PushValue(lua_state, value);
        lua_state.SetGlobal(name);
    }

    // グローバルからデータを取得する
    public static object GetGlobalValue(ILuaState lua_state, string name)
    {
        lua_state.GetGlobal(name);
        // A missing global reads as nil and is returned as null.
        object value = ToValue(lua_state, -1);
        lua_state.Pop(1);
        return value;
    }

    // オブジェクトのスタック化
    public static void PushValue(ILuaState lua_state, object value)
    {
        if(value == null)
        {
            lua_state.PushNil();
        }
        else if(value is float || value is double)
        {
            // Both float and double become a Lua number. ToValue reads numbers back as double, so
            // 1.5f returns as a double 1.5.
            lua_state.PushNumber(Convert.ToDouble(value));
        }
        else if(value is sbyte || value is short || value is int
            || value.GetType().IsEnum)
        {
            // Enums go in as their integer value. Reading back gives a double, so an int 7 returns
            // as 7.0.
            lua_state.PushInteger(Convert.ToInt32(value));
        }
        else if(value is long || value is ulong)
        {
            // A long is reinterpreted bit for bit as an unsigned 64-bit value, so negative values
            // keep their two's complement bits.
            lua_state.PushUInt64(value is long ? unchecked((ulong)(long)value) : (ulong)value);
        }
        else if(value is byte || value is ushort || value is uint)
        {
            // byte, ushort and uint are pushed as unsigned 32-bit values.
            lua_state.PushUnsigned(Convert.ToUInt32(value));
        }
        else if(value is CSharpFunctionDelegate)
        {
            // Tested before the generic cases, so a delegate becomes a callable Lua function
            // rather than userdata.
            lua_state.PushCSharpFunction((CSharpFunctionDelegate)value);
        }
        else if(value is bool)
        {
            lua_state.PushBoolean(Convert.ToBoolean(value));
        }
        else if(value is string)
        {
            lua_state.PushString(Convert.ToString(value));
        }
        else if(value is CpLuaTable)
        {
            // Tested before the array check. Its entries are pushed recursively under string keys.
            PushTable(lua_state, (CpLuaTable)value);
        }
        else if(value.GetType().IsArray)
        {
            // An array of any element type is copied into object[] and pushed as a 1-based
            // sequence; for example, new int[]{4, 5} becomes {4, 5}.
            ICollection collection = (ICollection)value;
            object[] list = new object[collection.Count];
            collection.CopyTo(list, 0);
            PushArray(lua_state, list);
        }
        else
        {
            // Other types, including char and decimal, reach this lookup. A type with a registered
            // module becomes an instance table; anything else is pushed as light userdata holding
            // the reference.
            ICpLuaModule module = CpLuaModuleManager.GetModule(value.GetType());
            if(module != null)
            {
                PushInstance(lua_state, module.Name, value);
            }
            else
            {
                lua_state.PushLightUserData(value);
            }
        }
    }

    // スタックからオブジェクトを取得する
    public static object ToValue(ILuaState lua_state, int index, bool type_name_to_string=false)
    {
        // Function, full userdata and thread values give null, or their type name when
        // type_name_to_string is set.
        LuaType type = lua_state.Type(index);
        switch(type)
        {
        case LuaType.LUA_TBOOLEAN:
            return lua_state.ToBoolean(index);

        case LuaType.LUA_TNUMBER:
            return lua_state.ToNumber(index);

        case LuaType.LUA_TSTRING:
            return lua_state.ToString(index);

        case LuaType.LUA_TUINT64:
            return lua_state.ToUInt64(index);

        case LuaType.LUA_TLIGHTUSERDATA:
            return lua_state.ToObject(index);

        case LuaType.LUA_TNIL:
            return null;

        case LuaType.LUA_TTABLE:
        {
            // A table whose "this" field yields an object is treated as an instance made by
            // PushInstance.
            object script = ToInstance(lua_state, index);
            if(script != null) { return script; }

            // ToTable accepts only tables without a sequence part, including empty ones, so an
            // empty table becomes an empty CpLuaTable.
            CpLuaTable table = ToTable(lua_state, index);
            if(table != null) { return table; }

            // Reached for tables whose RawLen is above zero: {10, 20} becomes object[] {10.0,
            // 20.0}.
            object[] array = ToArray(lua_state, index);
            if(array != null) { return array; }

            return (type_name_to_string)
                ? lua_state.TypeName(type)
                : null;

        }}

        return (type_name_to_string)
            ? lua_state.TypeName(type)
            : null;
    }

    // テーブル型のスタック化
    public static void PushTable(ILuaState lua_state, CpLuaTable table)
    {
        // Keys are strings, so a CpLuaTable always becomes a hash-style table; nested values go
        // through PushValue.
        lua_state.NewTable();
        foreach(var pair in table)
        {
            PushValue(lua_state, pair.Value);
            lua_state.SetField(-2, pair.Key);
        }
    }

    // スタックからテーブル型を取得する
    public static CpLuaTable ToTable(ILuaState lua_state, int index)
    {
        if(index < 0)
        {
            // Convert to an absolute index, because PushNil and Next below shift relative
            // positions. With a top of 5, index -1 becomes 5.
            index = lua_state.GetTop() + index + 1;
        }

        if(!lua_state.IsTable(index)) { return null; }

        int count = lua_state.RawLen(index);
        // A table with a sequence part is left to ToArray, and its entries are not read here.
        if(0 < count) { return null; }

        CpLuaTable table = new CpLuaTable();
        // Next needs a nil key to start, and for each entry it leaves the key and value on the
        // stack.
        lua_state.PushNil();
        while(lua_state.Next(index))
        {
            // ToString on a number key converts it in place, which can confuse Next, so a copy of
            // the key is read instead.
            lua_state.PushValue(-2);
            string key = lua_state.ToString(-1);
            lua_state.Pop(1);
            // These three keys are skipped. Their value is popped so that the key stays on top for
            // the next call to Next.
            if(key == "_G" || key == "package" || key == "__index")
            {
                lua_state.Pop(1);
                continue;
            }
            // Nested tables are converted recursively through ToValue. Popping the value leaves
            // the key for Next.
            table[key] = ToValue(lua_state, -1);
            lua_state.Pop(1);
        }
        return table;
    }

    // インスタンスのスタック化
    public static void PushInstance(this ILuaState lua_state, string module_name, object instance)
    {
        // A null instance pushes nil without touching package.
        if(instance == null)
        {
            lua_state.PushNil();
        }
        else
        {
            // top is restored on every failure path, so a missing package, package.loaded or
            // module entry leaves only one nil.
            int top = lua_state.GetTop();

            lua_state.GetGlobal("package");
            if(!lua_state.IsTable(-1))
            {
                lua_state.SetTop(top);
                lua_state.PushNil();
                return;
            }
            lua_state.GetField(-1, "loaded");
            if(!lua_state.IsTable(-1))
            {
                lua_state.SetTop(top);
                lua_state.PushNil();
                return;
            }
            lua_state.GetField(-1, module_name);
            if(!lua_state.IsTable(-1))
            {
                lua_state.SetTop(top);
                lua_state.PushNil();
                return;
            }
            // The stack was [package, loaded, module]. Replace moves the module table into
            // package's slot, and SetTop then drops loaded, leaving [module].
            lua_state.Replace(top + 1);

            lua_state.SetTop(top + 1);
            // The new table's "this" field holds the object as light userdata.
            lua_state.NewTable();

            lua_state.PushLightUserData(instance);
            lua_state.SetField(-2, "this");

            // Copies the module table and sets it as the new table's metatable, which pops the
            // copy. Remove then drops the original, leaving only the instance table.
            lua_state.PushValue(-2);
            lua_state.SetMetaTable(-2);

            lua_state.Remove(-2);
        }
    }

    // インスタンスのスタックから取得
    public static object ToInstance(this ILuaState lua_state, int index)
    {
        if(!lua_state.IsTable(index)) { return null; }

        // GetField reads the table before pushing, so a negative index still names the same table.
        lua_state.GetField(index, "this");
        object instance = lua_state.ToObject(-1);
        lua_state.Pop(1);

        return instance;
    }

    // 配列のスタック化(不定長)
    public static void PushArray(this ILuaState lua_state, object[] array)
    {
        lua_state.NewTable();
        int length = array.Length;
        for(int i=0; i<length; ++i)
        {
            PushValue(lua_state, array[i]);
            // Lua sequences start at 1, so array[0] goes to key 1.
            lua_state.RawSetI(-2, i+1);
        }
    }

    // 配列型のスタックから取得
    public static object[] ToArray(ILuaState lua_state, int index)
    {
        if(!lua_state.IsTable(index)) { return null; }

        // RawLen does not call __len, and any slot read as nil becomes a null element.
        int length = lua_state.RawLen(index);
        object[] array = new object[length];
        for(int i=0; i<length; i++)
        {
            lua_state.RawGetI(index, i+1);
            array[i] = Convert.ChangeType(ToValue(lua_state, -1), typeof(object));
            lua_state.Pop(1);
        }

        return array;
    }
}



/// <summary>
/// Names queued by finalizers for deletion from their owner. The owner's next creation call takes
/// them and deletes them on its own thread; entries whose owner has been collected are dropped.
/// </summary>
public class CpLuaPendingDeletes
{
    private readonly object lock_ = new object();
    /// <summary>
    /// Owners are held weakly, so a queued entry never keeps its owner alive.
    /// </summary>
    private readonly List<KeyValuePair<WeakReference, string>> entries_ = new List<KeyValuePair<WeakReference, string>>();

    /// <summary>
    /// Called from finalizers, which run on the finalizer thread, so access to the list is locked.
    /// </summary>
    public void Add(object owner, string name)
    {
        lock(lock_)
        {
            entries_.Add(new KeyValuePair<WeakReference, string>(new WeakReference(owner), name));
        }
    }

    /// <summary>
    /// Removes and returns, in insertion order, the names queued for this owner, and also drops
    /// entries whose owner has been collected. The owner is compared by reference.
    /// </summary>
    public List<string> Take(object owner)
    {
        List<string> names = new List<string>();
        lock(lock_)
        {
            entries_.RemoveAll(p => {
                object target = p.Key.Target;
                if(target == owner) { names.Add(p.Value); return true; }
                return target == null;
            });
        }
        return names;
    }
}

/// <summary>
/// Wraps a Lua state or a named thread of one. Thread instances remember their parent so the
/// finalizer can queue the thread to be unregistered from it.
/// </summary>
public class CpLua : ICpLua
{
    /// <summary>
    /// For a thread wrapper this is the thread's own state.
    /// </summary>
    private ILuaState lua_state_ = null;
    /// <summary>
    /// Null for a state made by Create. It is set only for threads and is the key under which their
    /// deletion is queued.
    /// </summary>
    private ILuaState parent_state_ = null;
    private string last_error_message_ = string.Empty;
    /// <summary>
    /// Set by CallResume. While true, the next CallLuaResume continues the suspended call instead
    /// of fetching a global.
    /// </summary>
    private bool is_yield_ = false;
    private string thread_name_ = null;

    // ファイナライザから登録され、メインスレッドで削除されるスレッド
    private static readonly CpLuaPendingDeletes pending_deletes_ = new CpLuaPendingDeletes();

    private CpLua() { }

    public ILuaState LuaState { get { return lua_state_; } }
    public object this[string name]
    {
        get{ return CpLuaStackControl.GetGlobalValue(lua_state_, name); }
        set{ CpLuaStackControl.SetGlobalValue(lua_state_, name, value); }
    }

    public string LastErrorMessage { get{ return last_error_message_; } }
    public bool IsYield { get{ return is_yield_; } }
    /// <summary>
    /// Requires the state to be UniLua's concrete LuaState class, because of the cast.
    /// </summary>
    public int UsedStackSize { get { return ((LuaState)lua_state_).Top.Index - 1; } }
    /// <summary>
    /// The allocated length of the stack array.
    /// </summary>
    public int MaxStackSize { get { return ((LuaState)lua_state_).Stack.Length; } }

    /// <summary>
    /// This runs on the finalizer thread at a time the GC chooses, so it only queues the thread;
    /// it is unregistered from the parent state at the parent's next CreateThread.
    /// </summary>
    ~CpLua() { DeleteThread(); }

    // コンストラクタ:LuaStateを準備する
    public static CpLua Create()
    {
        ILuaState lua_state = LuaAPI.NewState();
        // The standard libraries, including package, are opened first; PushInstance later reads
        // package.loaded.
        lua_state.L_OpenLibs();

        CpLuaModuleManager.RegisterModuleManager(lua_state);
        CpLuaThreadManager.RegisterThreadManager(lua_state);
        CpLuaSandboxManager.RegisterSandboxManager(lua_state);

        return new CpLua { lua_state_=lua_state };
    }

    public CpLua CreateThread(string name)
    {
        // Applies deletions queued by collected thread wrappers of this state before a new thread
        // is registered. The key is this state object, matching parent_state_ in DeleteThread.
        foreach(string pending in pending_deletes_.Take(lua_state_)) { CpLuaThreadManager.DeleteThread(lua_state_, pending); }
        // The new wrapper records this state as its parent, so its finalizer can queue the thread
        // name.
        return new CpLua { parent_state_ = lua_state_, lua_state_ = CpLuaThreadManager.CreateThread(lua_state_, name), thread_name_ = name };
    }

    private void DeleteThread()
    {
        // A root state made by Create has no parent, so nothing is queued.
        if(parent_state_ == null) { return; }
        pending_deletes_.Add(parent_state_, thread_name_);
    }

    // ファイルからLuaコードを実行する
    public bool DoFile(string file_path, object[] rets)
    {
        return CpLuaExecuter.DoFile(lua_state_, file_path, out last_error_message_, rets, null);
    }

    // 文字列からLuaコードを実行する
    public bool DoString(string lua_code, object[] rets)
    {
        return CpLuaExecuter.DoString(lua_state_, lua_code, out last_error_message_, rets, null);
    }

    // バイトコードからLuaコードを実行する
    public bool DoBytes(byte[] lua_bytecode, object[] rets)
    {
        return CpLuaExecuter.DoBytes(lua_state_, lua_bytecode, out last_error_message_, rets, null);
    }

    // Lua関数の呼び出し
    public bool CallLuaFunction(string name, object[] rets, object[] args)
    {
        // Pushes the global, or nil if it is absent, as the callee for CallFunction.
        lua_state_.GetGlobal(name);
        return CpLuaExecuter.CallFunction(lua_state_, out last_error_message_, rets, args);
    }

    // Luaコルーチンの再開
    public bool CallLuaResume(string name, object[] rets, object[] args)
    {
        // A suspended coroutine resumes where it stopped and the name is ignored; otherwise the
        // named global is pushed to start a new call.
        if(!is_yield_)
        {
            lua_state_.GetGlobal(name);
        }

        return CpLuaExecuter.CallResume(lua_state_, out is_yield_, out last_error_message_, rets, args);
    }
}
}
