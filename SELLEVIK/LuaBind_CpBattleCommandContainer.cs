/// <summary>
/// Exposes the battle command container component to Lua. OpenLib builds one library table that
/// holds a wrapper function per exposed method and a CommandType table of named integers, and the
/// library is set as its own __index. Lua code creates the component on a GameObject with New, or
/// finds an existing one with GetComponent, and gets back a wrapped instance under the module name.
/// Each other wrapper expects that instance as argument 1 (colon call syntax), copies the remaining
/// arguments into C# locals, empties the stack and forwards the call. Only UpdateCommandQueue and
/// Get_IsTutorial push a result, a boolean.
/// </summary>
public sealed class LuaBind_CpBattleCommandContainer : SELLEVIK.Chopin.Script.ICpLuaModule
{
    public LuaBind_CpBattleCommandContainer(){}
    /// <summary>
    /// モジュール名
    /// </summary>
    public string Name { get { return "CpBattleCommandContainer"; } }

    /// <summary>
    /// 元になるType
    /// </summary>
    public System.Type OriginalType { get { return typeof(SELLEVIK.Chopin.CpBattleCommandContainer); } }

    /// <summary>
    /// Lua VMを受け取り、MetaTableを読み込み、
    /// テーブルを戻り値としてスタックに積む。
    /// </summary>
    /// <param name="lua"> Lua VM </param>
    /// <returns> Returned Value Count </returns>
    public int OpenLib(UniLua.ILuaState lua)
    {
        // Each pair maps a key that Lua can see to a static wrapper. New and GetComponent are the
        // only entries whose Lua name differs from the C# method name, and they are the only ones
        // that do not take an instance as argument 1.
        var funcs = new UniLua.NameFuncPair[] 
        {
            new UniLua.NameFuncPair("UpdateCommandQueue", UpdateCommandQueue),
			new UniLua.NameFuncPair("UpdateAbilityCommand", UpdateAbilityCommand),
			new UniLua.NameFuncPair("ClearQueue", ClearQueue),
			new UniLua.NameFuncPair("InitliazeCommandClass", InitliazeCommandClass),
			new UniLua.NameFuncPair("SendAddHP", SendAddHP),
			new UniLua.NameFuncPair("SendAddHate", SendAddHate),
			new UniLua.NameFuncPair("SendAddStatus", SendAddStatus),
			new UniLua.NameFuncPair("SendAddTP", SendAddTP),
			new UniLua.NameFuncPair("SendEnterParty", SendEnterParty),
			new UniLua.NameFuncPair("SendClearStatus", SendClearStatus),
			new UniLua.NameFuncPair("SendRemove", SendRemove),
			new UniLua.NameFuncPair("SendATBFull", SendATBFull),
			new UniLua.NameFuncPair("SendFinishAction", SendFinishAction),
			new UniLua.NameFuncPair("SendErrorClient", SendErrorClient),
			new UniLua.NameFuncPair("SendBattleCharacterEventFinish", SendBattleCharacterEventFinish),
			new UniLua.NameFuncPair("Get_IsTutorial", Get_IsTutorial),
			new UniLua.NameFuncPair("New", __New),
            new UniLua.NameFuncPair("GetComponent", __GetComponent)
        };
        // Creates a fresh table filled with these functions and leaves it on top of the stack.
        // Every later SetField(-2, ...) in this method relies on the library sitting directly
        // under one pushed value.
        lua.L_NewLib(funcs);

        // Duplicating the library and storing the copy as its own __index lets a table that uses
        // the library as its metatable resolve missing keys, such as method names, to these
        // functions.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");

        // The new table sits at -1 with the library at -2 until it is stored under CommandType.
        // Each PushInteger followed by SetField(-2, name) pops the integer into this table.
        lua.NewTable();
		
		// Values are stored exactly as written, so Lua sees CommandType.Invalid as -1, AddHate as
		// 0 and BattleCharacterEventFinish as 33.
		lua.PushInteger(-1);
		lua.SetField(-2, "Invalid");
		lua.PushInteger(0);
		lua.SetField(-2, "AddHate");
		lua.PushInteger(1);
		lua.SetField(-2, "DamageRequest");
		lua.PushInteger(2);
		lua.SetField(-2, "AddAilmentRequest");
		lua.PushInteger(3);
		lua.SetField(-2, "AddTP");
		lua.PushInteger(4);
		lua.SetField(-2, "RemAilmentRequest");
		lua.PushInteger(5);
		lua.SetField(-2, "ClearValueStatus");
		lua.PushInteger(6);
		lua.SetField(-2, "EnterParty");
		lua.PushInteger(7);
		lua.SetField(-2, "EnterStage");
		lua.PushInteger(8);
		lua.SetField(-2, "LoadCharaComplete");
		lua.PushInteger(9);
		lua.SetField(-2, "RecieveSyncRequest");
		lua.PushInteger(10);
		lua.SetField(-2, "SyncParam");
		lua.PushInteger(11);
		lua.SetField(-2, "SyncRequest");
		lua.PushInteger(12);
		lua.SetField(-2, "SyncResult");
		lua.PushInteger(13);
		lua.SetField(-2, "UseAbility");
		lua.PushInteger(14);
		lua.SetField(-2, "Remove");
		lua.PushInteger(15);
		lua.SetField(-2, "ReadyBattle");
		lua.PushInteger(16);
		lua.SetField(-2, "FinishAction");
		lua.PushInteger(17);
		lua.SetField(-2, "RequestBattleParam");
		lua.PushInteger(18);
		lua.SetField(-2, "ATBFull");
		lua.PushInteger(19);
		lua.SetField(-2, "AbilityResult");
		lua.PushInteger(20);
		lua.SetField(-2, "DeadRequest");
		lua.PushInteger(21);
		lua.SetField(-2, "RevivalRequest");
		lua.PushInteger(22);
		lua.SetField(-2, "ShowDamageRequest");
		lua.PushInteger(23);
		lua.SetField(-2, "DropResult");
		lua.PushInteger(24);
		lua.SetField(-2, "BattleResult");
		lua.PushInteger(25);
		lua.SetField(-2, "Retire");
		lua.PushInteger(26);
		lua.SetField(-2, "ClientError");
		lua.PushInteger(27);
		lua.SetField(-2, "UpdateATBSpeed");
		lua.PushInteger(28);
		lua.SetField(-2, "TotalPowerResponse");
		lua.PushInteger(29);
		lua.SetField(-2, "DEBUG_COMMAND");
		lua.PushInteger(30);
		lua.SetField(-2, "UpdateAbilityUseCount");
		lua.PushInteger(31);
		lua.SetField(-2, "PreActionCancel");
		lua.PushInteger(32);
		lua.SetField(-2, "ExecBattleCharacterEvent");
		lua.PushInteger(33);
		lua.SetField(-2, "BattleCharacterEventFinish");
		// Num is set to 36, while the highest named value is 33, so 34 and 35 have no name in this
		// table.
		lua.PushInteger(36);
		lua.SetField(-2, "Num");
		
        // Pops the constants table into the library under the key CommandType. This leaves only
        // the library on the stack, and it is the single value returned.
        lua.SetField(-2, "CommandType");
        
        return 1;
    }
    /// <summary>
    /// Expects a GameObject as argument 1, attaches a new CpBattleCommandContainer component to it
    /// and returns that component wrapped under the module name. Each call adds one more component.
    /// </summary>
    static int __New(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject go = lua.ToObject(1) as UnityEngine.GameObject;
        var instance = go.AddComponent<SELLEVIK.Chopin.CpBattleCommandContainer>();
        SELLEVIK.Chopin.Script.CpLuaStackControl.PushInstance( lua, "CpBattleCommandContainer", instance );
        return 1;
	}
    	/// <summary>
    	/// Looks up a component already on the GameObject at argument 1 instead of adding one, so
    	/// Lua code can reach a container that was attached elsewhere.
    	/// </summary>
    	public static int __GetComponent(UniLua.ILuaState lua)
	{
		UnityEngine.GameObject go = lua.ToObject( 1 ) as UnityEngine.GameObject;
		var instance = go.GetComponent<SELLEVIK.Chopin.CpBattleCommandContainer>();
		SELLEVIK.Chopin.Script.CpLuaStackControl.PushInstance( lua, "CpBattleCommandContainer", instance );
		return 1;
	}

	/// <summary>
	/// Returns to Lua the boolean result of the container's queue update.
	/// </summary>
	private static int UpdateCommandQueue(UniLua.ILuaState lua)
    {
        bool bVal = false;
		
		// Argument 1 must be the instance table, which colon syntax
		// (container:UpdateCommandQueue()) supplies. A dot call without it raises a Lua error with
		// this message, and every wrapper below performs the same check.
		if (!lua.IsTable(1))
		{
			return lua.L_Error("UpdateCommandQueue is function not static.");
		}
		var instance = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCommandContainer;
		// Nothing more is read from the stack, so it is emptied before the call. The pushed
		// boolean is then the only value left for the single return.
		lua.SetTop(0);
		
		bVal = instance.UpdateCommandQueue();
        lua.PushBoolean(bVal);
        return 1;
    }
	private static int UpdateAbilityCommand(UniLua.ILuaState lua)
    {
        
		if (!lua.IsTable(1))
		{
			return lua.L_Error("UpdateAbilityCommand is function not static.");
		}
		var instance = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCommandContainer;
		// The ability ID is read as an unsigned 64-bit number and cast to long, so values from 0
		// up to long.MaxValue pass through unchanged.
		long lAbilityID = (long)lua.ToUInt64(2);	
		int iUseLoadIndex = lua.ToInteger(3);
		lua.SetTop(0);
		
		instance.UpdateAbilityCommand(lAbilityID, iUseLoadIndex);
        return 0;
    }
	private static int ClearQueue(UniLua.ILuaState lua)
    {
        
		if (!lua.IsTable(1))
		{
			return lua.L_Error("ClearQueue is function not static.");
		}
		var instance = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCommandContainer;
		lua.SetTop(0);
		
		instance.ClearQueue();
        return 0;
    }
	private static int InitliazeCommandClass(UniLua.ILuaState lua)
    {
        
		if (!lua.IsTable(1))
		{
			return lua.L_Error("InitliazeCommandClass is function not static.");
		}
		var instance = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCommandContainer;
		// Argument 2 uses a direct cast, unlike argument 1, which uses as. An object of another
		// type throws InvalidCastException here instead of becoming null.
		SELLEVIK.Chopin.CpBattleLuaSystem battleScript = (SELLEVIK.Chopin.CpBattleLuaSystem)SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 2);
		lua.SetTop(0);
		
		instance.InitliazeCommandClass(battleScript);
        return 0;
    }
	/// <summary>
	/// SendAddHP, SendAddStatus and SendClearStatus share one shape: the instance, then a character
	/// accessor at argument 2 taken with a direct cast.
	/// </summary>
	private static int SendAddHP(UniLua.ILuaState lua)
    {
        
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SendAddHP is function not static.");
		}
		var instance = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCommandContainer;
		SELLEVIK.Chopin.CpBattleCharaAccessor cpBattleCharaAccessor = (SELLEVIK.Chopin.CpBattleCharaAccessor)SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 2);
		lua.SetTop(0);
		
		instance.SendAddHP(cpBattleCharaAccessor);
        return 0;
    }
	private static int SendAddHate(UniLua.ILuaState lua)
    {
        
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SendAddHate is function not static.");
		}
		var instance = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCommandContainer;
		// The Lua table at argument 2 is converted into a CpLuaTable before the stack is cleared,
		// because clearing removes the table the conversion reads from.
		SELLEVIK.Chopin.Script.CpLuaTable hateArray = SELLEVIK.Chopin.Script.CpLuaStackControl.ToTable(lua, 2);
		lua.SetTop(0);
		
		instance.SendAddHate(hateArray);
        return 0;
    }
	private static int SendAddStatus(UniLua.ILuaState lua)
    {
        
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SendAddStatus is function not static.");
		}
		var instance = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCommandContainer;
		SELLEVIK.Chopin.CpBattleCharaAccessor cpBattleCharaAccessor = (SELLEVIK.Chopin.CpBattleCharaAccessor)SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 2);
		lua.SetTop(0);
		
		instance.SendAddStatus(cpBattleCharaAccessor);
        return 0;
    }
	private static int SendAddTP(UniLua.ILuaState lua)
    {
        
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SendAddTP is function not static.");
		}
		var instance = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCommandContainer;
		SELLEVIK.Chopin.Script.CpLuaTable addTPArray = SELLEVIK.Chopin.Script.CpLuaStackControl.ToTable(lua, 2);
		lua.SetTop(0);
		
		instance.SendAddTP(addTPArray);
        return 0;
    }
	private static int SendEnterParty(UniLua.ILuaState lua)
    {
        
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SendEnterParty is function not static.");
		}
		var instance = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCommandContainer;
		// Argument 2 is the character's unique ID and argument 3 is the party position. Both are
		// copied before the stack is cleared.
		long uniqueID = (long)lua.ToUInt64(2);	
		int partyPos = lua.ToInteger(3);
		lua.SetTop(0);
		
		instance.SendEnterParty(uniqueID, partyPos);
        return 0;
    }
	private static int SendClearStatus(UniLua.ILuaState lua)
    {
        
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SendClearStatus is function not static.");
		}
		var instance = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCommandContainer;
		SELLEVIK.Chopin.CpBattleCharaAccessor cpBattleCharaAccessor = (SELLEVIK.Chopin.CpBattleCharaAccessor)SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 2);
		lua.SetTop(0);
		
		instance.SendClearStatus(cpBattleCharaAccessor);
        return 0;
    }
	/// <summary>
	/// SendRemove, SendATBFull and SendErrorClient share one shape: the instance, then a unique ID
	/// at argument 2, read as unsigned and cast to long.
	/// </summary>
	private static int SendRemove(UniLua.ILuaState lua)
    {
        
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SendRemove is function not static.");
		}
		var instance = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCommandContainer;
		long uniqueID = (long)lua.ToUInt64(2);	
		lua.SetTop(0);
		
		instance.SendRemove(uniqueID);
        return 0;
    }
	private static int SendATBFull(UniLua.ILuaState lua)
    {
        
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SendATBFull is function not static.");
		}
		var instance = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCommandContainer;
		long uniqueID = (long)lua.ToUInt64(2);	
		lua.SetTop(0);
		
		instance.SendATBFull(uniqueID);
        return 0;
    }
	/// <summary>
	/// Takes four Lua arguments: the instance, a character accessor and two integers, passed on in
	/// that order.
	/// </summary>
	private static int SendFinishAction(UniLua.ILuaState lua)
    {
        
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SendFinishAction is function not static.");
		}
		var instance = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCommandContainer;
		SELLEVIK.Chopin.CpBattleCharaAccessor chara = (SELLEVIK.Chopin.CpBattleCharaAccessor)SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 2);
		int iNum = lua.ToInteger(3);
		int iCnt = lua.ToInteger(4);
		lua.SetTop(0);
		
		instance.SendFinishAction(chara, iNum, iCnt);
        return 0;
    }
	private static int SendErrorClient(UniLua.ILuaState lua)
    {
        
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SendErrorClient is function not static.");
		}
		var instance = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCommandContainer;
		long uniqueID = (long)lua.ToUInt64(2);	
		lua.SetTop(0);
		
		instance.SendErrorClient(uniqueID);
        return 0;
    }
	private static int SendBattleCharacterEventFinish(UniLua.ILuaState lua)
    {
        
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SendBattleCharacterEventFinish is function not static.");
		}
		var instance = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCommandContainer;
		long uniqueID = (long)lua.ToUInt64(2);	
		// Argument 3 is an integer invoke ID that goes with the unique ID from argument 2.
		int InvokeId = lua.ToInteger(3);
		lua.SetTop(0);
		
		instance.SendBattleCharacterEventFinish(uniqueID, InvokeId);
        return 0;
    }
	/// <summary>
	/// Reads the IsTutorial property instead of calling a method, and returns it to Lua as a
	/// boolean.
	/// </summary>
	private static int Get_IsTutorial(UniLua.ILuaState lua)
    {
        bool bVal = false;
		
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_IsTutorial is function not static.");
		}
		var instance = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCommandContainer;
		
		bVal = instance.IsTutorial;
        // The stack is not cleared here, so the boolean is pushed above the arguments. With a
        // return count of 1, Lua takes only that top value.
        lua.PushBoolean(bVal);
        return 1;
    }
}
