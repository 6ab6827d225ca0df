/// <summary>
/// Exposes CpBattleLuaAI to Lua as a library table that serves as its own __index. New creates a
/// plain C# instance, and three wrappers forward calls to it. The wrappers expect the instance at
/// argument 1 through colon syntax, copy any further argument, empty the stack and call the
/// matching method. GetAIData is the only wrapper that returns a value: nil, or an array pushed
/// from the returned AIData list.
/// </summary>
public sealed class LuaBind_CpBattleLuaAI : SELLEVIK.Chopin.Script.ICpLuaModule
{
    public LuaBind_CpBattleLuaAI(){}
    /// <summary>
    /// モジュール名
    /// </summary>
    public string Name { get { return "CpBattleLuaAI"; } }

    /// <summary>
    /// 元になるType
    /// </summary>
    public System.Type OriginalType { get { return typeof(SELLEVIK.Chopin.CpBattleLuaAI); } }

    /// <summary>
    /// Lua VMを受け取り、MetaTableを読み込み、
    /// テーブルを戻り値としてスタックに積む。
    /// </summary>
    /// <param name="lua"> Lua VM </param>
    /// <returns> Returned Value Count </returns>
    public int OpenLib(UniLua.ILuaState lua)
    {
        var funcs = new UniLua.NameFuncPair[] 
        {
            new UniLua.NameFuncPair("LoadAI", LoadAI),
			new UniLua.NameFuncPair("GetAIData", GetAIData),
			new UniLua.NameFuncPair("Remove", Remove),
			new UniLua.NameFuncPair("New", __New)
        };
        lua.L_NewLib(funcs);

        lua.PushValue(-1);
        lua.SetField(-2, "__index");
        
        return 1;
    }
    /// <summary>
    /// Unlike the container binding, this takes no GameObject. The AI object is built with its
    /// parameterless constructor and pushed wrapped under the module name.
    /// </summary>
    static public int __New(UniLua.ILuaState lua)
    {
		SELLEVIK.Chopin.Script.CpLuaStackControl.PushInstance( lua, "CpBattleLuaAI", new SELLEVIK.Chopin.CpBattleLuaAI() );
		return 1;
    }
    

	private static int LoadAI(UniLua.ILuaState lua)
    {
        
		if (!lua.IsTable(1))
		{
			return lua.L_Error("LoadAI is function not static.");
		}
		var instance = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleLuaAI;
		// Argument 2 is read as an integer field ID and passed unchanged to LoadAI.
		int iEnemySymbolFieldID = lua.ToInteger(2);
		lua.SetTop(0);
		
		instance.LoadAI(iEnemySymbolFieldID);
        return 0;
    }
	private static int GetAIData(UniLua.ILuaState lua)
    {
		
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetAIData is function not static.");
		}
		var instance = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleLuaAI;
		lua.SetTop(0);
		
		SELLEVIK.Chopin.CpBattleLuaAI.AIData[] datas = instance.GetAIData();
		// A null result becomes Lua nil, so the caller can test for it. Otherwise the whole array
		// goes to PushArray as one returned value.
		if (datas == null)
		{
			lua.PushNil();
			return 1;
		}
		SELLEVIK.Chopin.Script.CpLuaStackControl.PushArray(lua, datas);
		return 1;		
    }
	private static int Remove(UniLua.ILuaState lua)
    {
        
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Remove is function not static.");
		}
		var instance = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleLuaAI;
		// The item to remove arrives from Lua as a wrapped object and is cast directly to AIData.
		// An object of another type throws InvalidCastException instead of arriving as null.
		var removeValue = (SELLEVIK.Chopin.CpBattleLuaAI.AIData)SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 2);
		lua.SetTop(0);
		
		instance.Remove(removeValue);
        return 0;
    }
}
