/*
 * Gives one Lua state several named environments. Each instance holds an owner CpLua and a sandbox
 * name, and its run, call and field methods look that name up in the owner's state, so instances
 * over one owner share its stack. DoFile, DoString and DoBytes load the code, then call
 * SetEnvironment for the sandbox, then call the chunk. Function calls and field access push the
 * sandbox table, read from it and pop it. A finalizer queues the name in a shared list, and the
 * next Create for the same owner deletes the queued names before adding its own.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UniLua;


namespace SELLEVIK.Chopin.Script
{
/// <summary>
/// 独立した実行環境
/// </summary>
public class CpLuaSandbox : ICpLua
{
    /// <summary>
    /// Its LuaState is used for every Lua operation below.
    /// </summary>
    private CpLua owner_lua_;
    private string sandbox_name_;
    private string last_error_message_;
    /// <summary>
    /// True while a coroutine started by CallLuaResume is suspended. CallResume writes it through
    /// its out parameter.
    /// </summary>
    private bool is_yield_;

    // ファイナライザから登録され、メインスレッドで削除されるサンドボックス
    private static readonly CpLuaPendingDeletes pending_deletes_ = new CpLuaPendingDeletes();

    private CpLuaSandbox()
    {
        owner_lua_ = null;
        sandbox_name_ = string.Empty;
        last_error_message_ = string.Empty;
        is_yield_ = false;
    }

    /// <summary>
    /// Assigning null is ignored and the current owner is kept.
    /// </summary>
    public CpLua OwnerThread { get{ return owner_lua_; } set{ owner_lua_ = value ?? owner_lua_; } }
    public string Name { get { return sandbox_name_; } }
    public string LastErrorMessage { get { return last_error_message_; } }
    public bool IsYield { get { return is_yield_; } }
    /// <summary>
    /// Reads and writes globals of this sandbox, not of the owner's global table. When the sandbox
    /// is missing, reads give null and writes do nothing.
    /// </summary>
    public object this[string name]{
        get { return GetSandboxField(name); }
        set { SetSandboxField(name, value); }
    }

    // コンストラクタ:新しいサンドボックスを作成する
    public static CpLuaSandbox Create(CpLua owner, string name)
    {
        // Deletions queued by the finalizers of earlier sandboxes of this owner are applied here,
        // on the caller's thread, before the new sandbox is made.
        foreach(string pending in pending_deletes_.Take(owner)) { CpLuaSandboxManager.DeleteSandbox(owner.LuaState, pending); }
        bool success = CpLuaSandboxManager.CreateSandbox(owner.LuaState, name);

        return new CpLuaSandbox() { owner_lua_=owner, sandbox_name_=name };
    }

    // デストラクタ:sandboxを削除する
    ~CpLuaSandbox()
    {
        // The finalizer only queues the deletion; it is performed on the calling thread at the next
        // Create for the same owner, and dropped if the owner has been collected.
        pending_deletes_.Add(owner_lua_, sandbox_name_);
    }

    [System.Obsolete("この関数は、もう使用されることを想定してはいません、将来のバージョンで削除される予定になっています", false)]
    public void DeleteSandbox() { }

    // モジュールディレクトリの設定
    public void AddModuleResolver(ICpLuaModuleResolver resolver)
    {
        // The call receives neither the state nor the sandbox name, so the registration is not
        // limited to this sandbox.
        CpLuaModuleManager.RegisterModuleResolver(resolver);
    }
    public void RemoveModuleResolver(ICpLuaModuleResolver resolver)
    {
        CpLuaModuleManager.UnregisterModuleResolver(resolver);
    }

    private bool CallLua(System.Func<bool> function)
    {
        // Every Lua call in this class passes through here; the delegate is run and its result
        // returned.
        return function();
    }

    // ファイルからLuaコードを実行する
    public bool DoFile(string file_path, object[] rets = null)
    {
        // On a load failure it returns false with the message set and nothing run. SetEnvironment
        // runs after loading and before the call, while the loaded chunk is still on the stack.
        if(!CpLuaExecuter.LoadFile(owner_lua_.LuaState, file_path, out last_error_message_)) { return false; }
        CpLuaSandboxManager.SetEnvironment(owner_lua_.LuaState, sandbox_name_);
        // rets receives the chunk's return values; no arguments are passed.
        return CallLua( () => { return CpLuaExecuter.CallFunction(owner_lua_.LuaState, out last_error_message_, rets, null); });
    }

    // 文字列からLuaコードを実行する
    public bool DoString(string lua_code, object[] rets)
    {
        if(!CpLuaExecuter.LoadString(owner_lua_.LuaState, lua_code, out last_error_message_)) { return false; }
        CpLuaSandboxManager.SetEnvironment(owner_lua_.LuaState, sandbox_name_);
        return CallLua(() => { return CpLuaExecuter.CallFunction(owner_lua_.LuaState, out last_error_message_, rets, null); });
    }

    // バイトコードからLuaコードを実行する
    public bool DoBytes(byte[] lua_bytecode, object[] rets)
    {
        if (!CpLuaExecuter.LoadBytes(owner_lua_.LuaState, lua_bytecode, out last_error_message_)) { return false; }
        CpLuaSandboxManager.SetEnvironment(owner_lua_.LuaState, sandbox_name_);
        return CallLua(() => { return CpLuaExecuter.CallFunction(owner_lua_.LuaState, out last_error_message_, rets, null); });
    }

    // Lua関数の呼び出し
    public bool CallLuaFunction(string function_name, object[] rets = null, object[] args = null)
    {
        // On success the sandbox table is left on top of the stack, and the following lines read
        // from it.
        if(!CpLuaSandboxManager.GetSandbox(owner_lua_.LuaState, sandbox_name_))
        {
            last_error_message_ = "Sandbox not found";
            return false;
        }

        // The stack becomes [sandbox, function]. Removing index -2 leaves only the function for
        // CallFunction.
        owner_lua_.LuaState.GetField(-1, function_name);
        owner_lua_.LuaState.Remove(-2);
        return CallLua( () => { return CpLuaExecuter.CallFunction(owner_lua_.LuaState, out last_error_message_, rets, args, true); });
    }

    // Luaコルーチンの再開
    public bool CallLuaResume(string function_name, object[] rets, object[] args = null)
    {
        // While a coroutine is suspended, function_name is ignored and the same coroutine
        // continues with args.
        if(is_yield_)
        {
            return CpLuaExecuter.CallResume(owner_lua_.LuaState, out is_yield_, out last_error_message_, rets, args);
        }

        if(!CpLuaSandboxManager.GetSandbox(owner_lua_.LuaState, sandbox_name_))
        {
            last_error_message_ = "Sandbox not found";
            return false;
        }

        owner_lua_.LuaState.GetField(-1, function_name);
        owner_lua_.LuaState.Remove(-2);
        return CallLua( () => { return CpLuaExecuter.CallResume(owner_lua_.LuaState, out is_yield_, out last_error_message_, rets, args, true); });
    }

    // サンドボックス側のグローバル変数を取得する
    private object GetSandboxField(string field_name)
    {
        ILuaState lua_state = owner_lua_.LuaState;
        if(!CpLuaSandboxManager.GetSandbox(lua_state, sandbox_name_)) { return null; }

        lua_state.GetField(-1, field_name);
        object value = CpLuaStackControl.ToValue(lua_state, -1);
        // Pops both the field value and the sandbox table, restoring the previous stack height.
        lua_state.Pop(2);
        return value;
    }

    // サンドボックス側のグローバル変数をセットする
    private void SetSandboxField(string field_name, object value)
    {
        ILuaState lua_state = owner_lua_.LuaState;
        if(!CpLuaSandboxManager.GetSandbox(lua_state, sandbox_name_)) { return; }


        // The stack becomes [sandbox, value]. SetField(-2) stores the value in the sandbox and
        // pops it, then the sandbox table is popped.
        CpLuaStackControl.PushValue(lua_state, value);
        lua_state.SetField(-2, field_name);
        lua_state.Pop(1);
    }
}

}
