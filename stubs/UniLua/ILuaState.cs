// Stands in for UniLua's ILuaState: the Lua stack API, each call handed to KeraLua (native Lua 5.4).
namespace UniLua
{
  public interface ILuaState
  {
    ThreadStatus Status { get; }

    // stack
    int GetTop();
    void SetTop(int index);
    void Pop(int n);
    void PushValue(int index);
    void Insert(int index);
    void Remove(int index);
    void Replace(int index);
    bool CheckStack(int size);

    // types
    LuaType Type(int index);
    string TypeName(LuaType type);
    bool IsNil(int index);
    bool IsNone(int index);
    bool IsNoneOrNil(int index);
    bool IsNumber(int index);
    bool IsString(int index);
    bool IsTable(int index);
    bool IsFunction(int index);
    bool IsUserData(int index);

    // push
    void PushNil();
    void PushBoolean(bool b);
    void PushInteger(int n);
    void PushUnsigned(uint n);
    void PushUInt64(ulong n);
    void PushNumber(double n);
    void PushString(string s);
    void PushLightUserData(object o);
    void PushCSharpFunction(CSharpFunctionDelegate f);

    // read
    bool ToBoolean(int index);
    int ToInteger(int index);
    uint ToUnsigned(int index);
    ulong ToUInt64(int index);
    double ToNumber(int index);
    string ToString(int index);
    object ToObject(int index);
    ILuaState ToThread(int index);

    // tables
    void NewTable();
    void GetField(int index, string key);
    void SetField(int index, string key);
    void GetGlobal(string name);
    void SetGlobal(string name);
    void GetTable(int index);
    void SetTable(int index);
    void RawGet(int index);
    void RawSet(int index);
    void RawGetI(int index, int n);
    void RawSetI(int index, int n);
    int RawLen(int index);
    bool Next(int index);
    bool GetMetaTable(int index);
    bool SetMetaTable(int index);
    string GetUpvalue(int funcindex, int n);
    string SetUpvalue(int funcindex, int n);

    // calls and chunks
    ThreadStatus PCall(int numArgs, int numResults, int errFunc);
    ThreadStatus Resume(ILuaState from, int numArgs);
    ILuaState NewThread();
    int Error();
    int L_Error(string fmt, params object[] args);
    void L_OpenLibs();
    void L_NewLib(NameFuncPair[] define);
    int L_Ref(int t);
    void L_Unref(int t, int reference);
    ThreadStatus L_LoadString(string s);
    ThreadStatus L_LoadBytes(byte[] bytes, string name);
    ThreadStatus L_LoadBuffer(string s, string name);
    ThreadStatus L_LoadFile(string filename);
    ThreadStatus L_DoString(string s);
    ThreadStatus L_DoFile(string filename);
  }
}
