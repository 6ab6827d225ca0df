/*
 * Exposes the methods of a CpBattleLuaParamCalculator to Lua scripts as a UniLua library table.
 * OpenLib registers one static wrapper per method under a script-visible key, makes the table its
 * own __index, and adds two tables of integer constants, Element and TypeID. Every wrapper takes
 * the calculator instance as stack argument 1, which a colon call supplies. It then reads the
 * remaining arguments by position, clears the stack, forwards the call to the instance and pushes
 * at most one result. The binding keeps no state of its own; scripts get instances through New,
 * which pushes a fresh calculator through CpLuaStackControl.
 */
using Script = global::SELLEVIK.Chopin.Script;

/// <summary>
/// Implements ICpLuaModule through Name, OriginalType and OpenLib. The class has no fields and
/// every wrapper is static, so all per-object data lives in the calculator instances that Lua
/// holds, not in this binding.
/// </summary>
public sealed class LuaBind_CpBattleLuaParamCalculator : global::SELLEVIK.Chopin.Script.ICpLuaModule
{
    /// <summary>
    /// Nothing to initialise: each wrapper finds its target on the Lua stack, not on this object.
    /// </summary>
    public LuaBind_CpBattleLuaParamCalculator()
    {

    }
    
    /// <summary>
    /// The same literal is the type name that __New passes to PushInstance, so the module name and
    /// the pushed instance's type name match; a rename has to touch both strings.
    /// </summary>
    public string Name { get { return "CpBattleLuaParamCalculator"; } }
    /// <summary>
    /// Names the wrapped calculator class, the type every wrapper casts argument 1 to, rather than
    /// this binding class.
    /// </summary>
    public System.Type OriginalType { get { return typeof(global::SELLEVIK.Chopin.CpBattleLuaParamCalculator); } }
    
    /// <summary>
    /// Builds the library table, leaves it on top of the stack and returns 1, the number of
    /// results. The order matters: the function table has to exist first, because each later
    /// SetField(-2, ...) relies on a table sitting directly below the value being stored.
    /// </summary>
    public int OpenLib(UniLua.ILuaState lua)
    {
        // Each pair maps a Lua key to a static wrapper; obj:GetSTR(frame) in a script reaches
        // GetSTR below. New is the only entry whose key differs from its C# method name, mapping
        // to __New.
        var libs = new UniLua.NameFuncPair[]
        {
            new UniLua.NameFuncPair("HasStatus", HasStatus),
            new UniLua.NameFuncPair("Contains", Contains),
            new UniLua.NameFuncPair("GetContainsList", GetContainsList),
            new UniLua.NameFuncPair("GetATBMax", GetATBMax),
            new UniLua.NameFuncPair("SetATBMax", SetATBMax),
            new UniLua.NameFuncPair("GetATB", GetATB),
            new UniLua.NameFuncPair("SetATB", SetATB),
            new UniLua.NameFuncPair("AddATB", AddATB),
            new UniLua.NameFuncPair("GetTP", GetTP),
            new UniLua.NameFuncPair("GetSTR", GetSTR),
            new UniLua.NameFuncPair("GetINT", GetINT),
            new UniLua.NameFuncPair("GetVIT", GetVIT),
            new UniLua.NameFuncPair("GetMND", GetMND),
            new UniLua.NameFuncPair("GetAGI", GetAGI),
            new UniLua.NameFuncPair("GetHIT", GetHIT),
            new UniLua.NameFuncPair("GetDODGE", GetDODGE),
            new UniLua.NameFuncPair("GetCRI", GetCRI),
            new UniLua.NameFuncPair("GetParamCalcMulti", GetParamCalcMulti),
            new UniLua.NameFuncPair("GetParamCalcAdd", GetParamCalcAdd),
            new UniLua.NameFuncPair("CheckAbilityLock", CheckAbilityLock),
            new UniLua.NameFuncPair("CheckAbilityCategoryUseSingle", CheckAbilityCategoryUseSingle),
            new UniLua.NameFuncPair("CheckRemoveDead", CheckRemoveDead),
            new UniLua.NameFuncPair("IsSelectTargetByAnyOne", IsSelectTargetByAnyOne),
            new UniLua.NameFuncPair("IsSelectTargetFromFriend", IsSelectTargetFromFriend),
            new UniLua.NameFuncPair("GetFIRE", GetFIRE),
            new UniLua.NameFuncPair("GetICE", GetICE),
            new UniLua.NameFuncPair("GetWIND", GetWIND),
            new UniLua.NameFuncPair("GetTHUNDER", GetTHUNDER),
            new UniLua.NameFuncPair("GetLIGHT", GetLIGHT),
            new UniLua.NameFuncPair("GetDARK", GetDARK),
            new UniLua.NameFuncPair("GetHighestElementID", GetHighestElementID),
            new UniLua.NameFuncPair("GetElementDefenceTable", GetElementDefenceTable),
            new UniLua.NameFuncPair("GetElementKillerID", GetElementKillerID),
            new UniLua.NameFuncPair("GetPOISON", GetPOISON),
            new UniLua.NameFuncPair("GetBLIND", GetBLIND),
            new UniLua.NameFuncPair("GetSLOW", GetSLOW),
            new UniLua.NameFuncPair("GetPARALYSIS", GetPARALYSIS),
            new UniLua.NameFuncPair("GetSILENCE", GetSILENCE),
            new UniLua.NameFuncPair("GetMUTE", GetMUTE),
            new UniLua.NameFuncPair("GetCONFUSION", GetCONFUSION),
            new UniLua.NameFuncPair("GetSLEEP", GetSLEEP),
            new UniLua.NameFuncPair("GetPETRIFICATION", GetPETRIFICATION),
            new UniLua.NameFuncPair("GetSTUN", GetSTUN),
            new UniLua.NameFuncPair("GetStatusRate", GetStatusRate),
            new UniLua.NameFuncPair("GetHateRate", GetHateRate),
            new UniLua.NameFuncPair("IsSealAction", IsSealAction),
            new UniLua.NameFuncPair("Get_ElementKillerID", Get_ElementKillerID),
            new UniLua.NameFuncPair("New", __New),
        };
        
        // L_NewLib creates a fresh table containing every pair above and pushes it, so the library
        // table is now at index -1.
        lua.L_NewLib(libs);
        
        // With the copy pushed the stack is [lib, lib]; SetField(-2, "__index") then assigns
        // lib.__index = lib and pops the copy, leaving [lib]. Any table whose metatable is lib
        // will then find these functions when it looks up a key it lacks.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");
        
        // Trace of the Element table: NewTable gives [lib, element]. Each PushInteger/SetField(-2,
        // key) pair writes one entry into element and pops the number, returning the stack to
        // [lib, element]. The six element values are the literals 0 to 5.
        lua.NewTable();
        lua.PushInteger(0);
        lua.SetField(-2, "FIRE");
        lua.PushInteger(1);
        lua.SetField(-2, "ICE");
        lua.PushInteger(2);
        lua.SetField(-2, "WIND");
        lua.PushInteger(3);
        lua.SetField(-2, "THUNDER");
        lua.PushInteger(4);
        lua.SetField(-2, "LIGHT");
        lua.PushInteger(5);
        lua.SetField(-2, "DARK");
        // NUM is 6, one past the last element value, which equals the count of the six elements
        // above.
        lua.PushInteger(6);
        lua.SetField(-2, "NUM");
        // With [lib, element] on the stack, this stores the table as lib.Element and pops it, so
        // lib is on top again before TypeID is built.
        lua.SetField(-2, "Element");
        // Unlike Element, these values are read from the calculator's TypeID enum at run time, so
        // they follow that enum if its numbering changes. The Element literals above do not follow
        // it, and nothing here makes Element.FIRE equal TypeID.FIRE.
        lua.NewTable();
        // The explicit int cast is required because C# has no implicit conversion from an enum to
        // int, and PushInteger takes an int.
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.STR);
        lua.SetField(-2, "STR");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.INT);
        lua.SetField(-2, "INT");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.VIT);
        lua.SetField(-2, "VIT");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.MND);
        lua.SetField(-2, "MND");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.AGI);
        lua.SetField(-2, "AGI");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.HIT);
        lua.SetField(-2, "HIT");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.DODGE);
        lua.SetField(-2, "DODGE");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.CRI);
        lua.SetField(-2, "CRI");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.FIRE);
        lua.SetField(-2, "FIRE");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.ICE);
        lua.SetField(-2, "ICE");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.WIND);
        lua.SetField(-2, "WIND");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.THUNDER);
        lua.SetField(-2, "THUNDER");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.LIGHT);
        lua.SetField(-2, "LIGHT");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.DARK);
        lua.SetField(-2, "DARK");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.POISON);
        lua.SetField(-2, "POISON");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.BLIND);
        lua.SetField(-2, "BLIND");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.SLOW);
        lua.SetField(-2, "SLOW");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.PARALYSIS);
        lua.SetField(-2, "PARALYSIS");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.SILENCE);
        lua.SetField(-2, "SILENCE");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.MUTE);
        lua.SetField(-2, "MUTE");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.CONFUSION);
        lua.SetField(-2, "CONFUSION");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.SLEEP);
        lua.SetField(-2, "SLEEP");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.PETRIFICATION);
        lua.SetField(-2, "PETRIFICATION");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.STUN);
        lua.SetField(-2, "STUN");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.PHYSICAL_SEAL);
        lua.SetField(-2, "PHYSICAL_SEAL");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.MAGICAL_SEAL);
        lua.SetField(-2, "MAGICAL_SEAL");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.HATE);
        lua.SetField(-2, "HATE");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.SEAL_ACTION);
        lua.SetField(-2, "SEAL_ACTION");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.DAMAGE_CLEAR);
        lua.SetField(-2, "DAMAGE_CLEAR");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.ATTACK_CLEAR);
        lua.SetField(-2, "ATTACK_CLEAR");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.REMOVE_DEAD);
        lua.SetField(-2, "REMOVE_DEAD");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.SELECT_TARGET_ANYONE);
        lua.SetField(-2, "SELECT_TARGET_ANYONE");
        // Keys such as SELECT_TARGET_FREAND and PHYSICAL_DEFFENCE use exactly the enum member
        // spelling, so scripts must spell them the same way.
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.SELECT_TARGET_FREAND);
        lua.SetField(-2, "SELECT_TARGET_FREAND");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.PHYSICAL_DEFFENCE);
        lua.SetField(-2, "PHYSICAL_DEFFENCE");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.MAGICAL_DEFFENCE);
        lua.SetField(-2, "MAGICAL_DEFFENCE");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.DAMAGE_DEFFENCE);
        lua.SetField(-2, "DAMAGE_DEFFENCE");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.PHYSICAL_ATTACK);
        lua.SetField(-2, "PHYSICAL_ATTACK");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.MAGICAL_ATTACK);
        lua.SetField(-2, "MAGICAL_ATTACK");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.DAMAGE_ATTACK);
        lua.SetField(-2, "DAMAGE_ATTACK");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.HEAL_ATTACK);
        lua.SetField(-2, "HEAL_ATTACK");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.CRITICAL_ATTACK);
        lua.SetField(-2, "CRITICAL_ATTACK");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.FIRE_ATTACK);
        lua.SetField(-2, "FIRE_ATTACK");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.ICE_ATTACK);
        lua.SetField(-2, "ICE_ATTACK");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.WIND_ATTACK);
        lua.SetField(-2, "WIND_ATTACK");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.THUNDER_ATTACK);
        lua.SetField(-2, "THUNDER_ATTACK");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.LIGHT_ATTACK);
        lua.SetField(-2, "LIGHT_ATTACK");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpBattleLuaParamCalculator.TypeID.DARK_ATTACK);
        lua.SetField(-2, "DARK_ATTACK");
        // Stores the finished table as lib.TypeID and pops it, leaving lib on top for the return.
        lua.SetField(-2, "TypeID");
        
        // Returning 1 hands the topmost value, the library table, back as this function's single
        // result.
        return 1;
    }

    /// <summary>
    /// Reached from Lua as New. It reads no arguments and constructs a calculator with its
    /// parameterless constructor. PushInstance then pushes the calculator under the type name
    /// "CpBattleLuaParamCalculator". Each call creates a separate calculator object.
    /// </summary>
    public static int __New(global::UniLua.ILuaState lua)
    {
        Script.CpLuaStackControl.PushInstance(lua, "CpBattleLuaParamCalculator", new global::SELLEVIK.Chopin.CpBattleLuaParamCalculator());
        return 1;
    }
    
    
    /// <summary>
    /// Stack on entry: 1 = calculator, 2 = status id, 3 = a CpBattleCharaStatus. The bool result
    /// goes back as a Lua boolean.
    /// </summary>
    private static int HasStatus(UniLua.ILuaState lua)
    {
        // A colon call, obj:HasStatus(id, chara), puts the receiver table at index 1. A dot call
        // without the receiver puts a number there instead and raises a Lua error before any C#
        // method runs. L_Error raises the error, and its return value keeps the C# signature
        // satisfied.
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("HasStatus is function not static.");
        }
        
        // ToInstance maps the table back to its C# object. The `as` cast yields null when that
        // object is not a calculator, and the call on self below then throws a
        // NullReferenceException rather than raising a Lua error.
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        // Following the usual Lua API convention, ToInteger reads a missing or non-numeric
        // argument as 0, so obj:HasStatus(nil, chara) asks about status id 0.
        var _paramStatusID = lua.ToInteger(2);
        // A hard cast: a null reference passes straight through to HasStatus, while an object of
        // any other type throws InvalidCastException here.
        var _chara = (global::SELLEVIK.Chopin.CpBattleCharaStatus)Script.CpLuaStackControl.ToInstance(lua, 3);
        // Every argument is copied into locals before SetTop(0) empties the stack, so a read moved
        // below this line would find nothing. Clearing first also leaves the pushed result as the
        // only value on the stack, the one that return 1 hands back.
        lua.SetTop(0);
        var result = self.HasStatus(_paramStatusID, _chara);
        lua.PushBoolean(result);
        return 1;
    }
    
    
    /// <summary>
    /// Takes two integers after the receiver and no character object: obj:Contains(2, 7) calls
    /// self.Contains(2, 7) and pushes the bool result.
    /// </summary>
    private static int Contains(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("Contains is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _checkType = lua.ToInteger(2);
        var _id = lua.ToInteger(3);
        lua.SetTop(0);
        var result = self.Contains(_checkType, _id);
        lua.PushBoolean(result);
        return 1;
    }
    
    
    /// <summary>
    /// Same check type as Contains, but given a CpBattleCharaFrame at index 3. It returns an array,
    /// which has to be converted before Lua can receive it.
    /// </summary>
    private static int GetContainsList(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetContainsList is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _checkType = lua.ToInteger(2);
        var _chara = (global::SELLEVIK.Chopin.CpBattleCharaFrame)Script.CpLuaStackControl.ToInstance(lua, 3);
        lua.SetTop(0);
        var result = self.GetContainsList(_checkType, _chara);
        // A null array reaches Lua as nil. An empty array still goes through PushArray with zero
        // elements, so scripts can receive either form when there is nothing to list.
        if(result != null)
        {
            var resultLength = result.Length;
            // PushArray takes object[], so the elements are copied one by one into a new array,
            // and any value-type elements are boxed here. For a 3-element result the loop runs for
            // i = 0, 1, 2 and fills resultObjects[0] to [2].
            var resultObjects = new object[resultLength];
            for(int i=0; i<resultLength; i++)
            {
                resultObjects[i] = result[i];
            }
            
            Script.CpLuaStackControl.PushArray(lua, resultObjects);
        }
        else
        {
            lua.PushNil();
        }
        return 1;
    }
    
    
    /// <summary>
    /// Takes only the receiver; the result is cast to double because PushNumber takes a double.
    /// </summary>
    private static int GetATBMax(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetATBMax is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        lua.SetTop(0);
        var result = self.GetATBMax();
        // When the result is a float the widening is exact, so 0.1f reaches Lua as
        // 0.100000001490116..., not 0.1. Scripts comparing ATB values with == can therefore miss.
        lua.PushNumber((System.Double)result);
        return 1;
    }
    
    
    /// <summary>
    /// A setter: it returns 0 and pushes nothing, so the Lua call yields no values.
    /// </summary>
    private static int SetATBMax(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("SetATBMax is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
                // ToNumber returns a double and the cast narrows it to float. Digits beyond about
                // seven significant figures are lost, and a value beyond float range, such as
                // 1e40, becomes infinity.
                var __value = (float)lua.ToNumber(2);
        lua.SetTop(0);
        self.SetATBMax(__value);
        return 0;
    }
    
    
    /// <summary>
    /// Reads one CpBattleCharaFrame at index 2 and returns that frame's ATB as a Lua number.
    /// </summary>
    private static int GetATB(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetATB is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _frame = (global::SELLEVIK.Chopin.CpBattleCharaFrame)Script.CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);
        var result = self.GetATB(_frame);
        lua.PushNumber((System.Double)result);
        return 1;
    }
    
    
    /// <summary>
    /// Argument order is frame, then value: obj:SetATB(frame, 50) calls self.SetATB(frame, 50f).
    /// The value is narrowed to float in the same way as in SetATBMax.
    /// </summary>
    private static int SetATB(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("SetATB is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _frame = (global::SELLEVIK.Chopin.CpBattleCharaFrame)Script.CpLuaStackControl.ToInstance(lua, 2);
                var __value = (float)lua.ToNumber(3);
        lua.SetTop(0);
        self.SetATB(_frame, __value);
        return 0;
    }
    
    
    /// <summary>
    /// Same layout as SetATB, but the float is handed to AddATB as an amount. This wrapper passes a
    /// negative amount through unchanged, because it does no sign or range check.
    /// </summary>
    private static int AddATB(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("AddATB is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _frame = (global::SELLEVIK.Chopin.CpBattleCharaFrame)Script.CpLuaStackControl.ToInstance(lua, 2);
        var _add = (float)lua.ToNumber(3);
        lua.SetTop(0);
        self.AddATB(_frame, _add);
        return 0;
    }
    
    
    private static int GetTP(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetTP is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        // GetTP takes a CpBattleCharaAccessor, not the CpBattleCharaFrame used by the ATB and stat
        // wrappers. An object that cannot be cast to the accessor type throws InvalidCastException
        // here.
        var _chara = (global::SELLEVIK.Chopin.CpBattleCharaAccessor)Script.CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);
        var result = self.GetTP(_chara);
        // The integer-returning getters push Int32 values, so scripts always receive
        // whole numbers from these calls.
        lua.PushInteger((System.Int32)result);
        return 1;
    }
    
    
    /// <summary>
    /// The eight stat getters from here through GetCRI share one shape: the receiver, plus a
    /// CpBattleCharaFrame at index 2. PushInteger(result) compiles without a cast, so these methods
    /// return an int or a type that converts to int implicitly.
    /// </summary>
    private static int GetSTR(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetSTR is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _frame = (global::SELLEVIK.Chopin.CpBattleCharaFrame)Script.CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);
        var result = self.GetSTR(_frame);
        // The int becomes a Lua integer; there is no float step here, unlike the ATB getters.
        lua.PushInteger(result);
        return 1;
    }
    
    
    /// <summary>
    /// Same frame-to-int pattern as GetSTR, forwarding to GetINT.
    /// </summary>
    private static int GetINT(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetINT is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _frame = (global::SELLEVIK.Chopin.CpBattleCharaFrame)Script.CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);
        var result = self.GetINT(_frame);
        lua.PushInteger(result);
        return 1;
    }
    
    
    /// <summary>
    /// Same frame-to-int pattern, forwarding to GetVIT.
    /// </summary>
    private static int GetVIT(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetVIT is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _frame = (global::SELLEVIK.Chopin.CpBattleCharaFrame)Script.CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);
        var result = self.GetVIT(_frame);
        lua.PushInteger(result);
        return 1;
    }
    
    
    /// <summary>
    /// Same frame-to-int pattern, forwarding to GetMND.
    /// </summary>
    private static int GetMND(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetMND is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _frame = (global::SELLEVIK.Chopin.CpBattleCharaFrame)Script.CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);
        var result = self.GetMND(_frame);
        lua.PushInteger(result);
        return 1;
    }
    
    
    /// <summary>
    /// Same frame-to-int pattern, forwarding to GetAGI.
    /// </summary>
    private static int GetAGI(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetAGI is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _frame = (global::SELLEVIK.Chopin.CpBattleCharaFrame)Script.CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);
        var result = self.GetAGI(_frame);
        lua.PushInteger(result);
        return 1;
    }
    
    
    /// <summary>
    /// Same frame-to-int pattern, forwarding to GetHIT.
    /// </summary>
    private static int GetHIT(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetHIT is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _frame = (global::SELLEVIK.Chopin.CpBattleCharaFrame)Script.CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);
        var result = self.GetHIT(_frame);
        lua.PushInteger(result);
        return 1;
    }
    
    
    /// <summary>
    /// Same frame-to-int pattern, forwarding to GetDODGE.
    /// </summary>
    private static int GetDODGE(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetDODGE is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _frame = (global::SELLEVIK.Chopin.CpBattleCharaFrame)Script.CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);
        var result = self.GetDODGE(_frame);
        lua.PushInteger(result);
        return 1;
    }
    
    
    /// <summary>
    /// Last of the frame-based stat getters; it forwards to GetCRI.
    /// </summary>
    private static int GetCRI(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetCRI is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _frame = (global::SELLEVIK.Chopin.CpBattleCharaFrame)Script.CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);
        var result = self.GetCRI(_frame);
        lua.PushInteger(result);
        return 1;
    }
    
    
    /// <summary>
    /// Stack: 2 = value, read as a number and narrowed to float; 3 = status, as an integer; 4 =
    /// frame. The result goes back as a Lua number, so obj:GetParamCalcMulti(1.5, s, frame) passes
    /// 1.5f.
    /// </summary>
    private static int GetParamCalcMulti(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetParamCalcMulti is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _value = (float)lua.ToNumber(2);
        var _status = lua.ToInteger(3);
        var _chara = (global::SELLEVIK.Chopin.CpBattleCharaFrame)Script.CpLuaStackControl.ToInstance(lua, 4);
        lua.SetTop(0);
        var result = self.GetParamCalcMulti(_value, _status, _chara);
        lua.PushNumber((System.Double)result);
        return 1;
    }
    
    
    /// <summary>
    /// Same positions as GetParamCalcMulti, but the value is read with ToInteger, so it arrives as
    /// an int and cannot carry a fraction. The result is also pushed as an integer rather than a
    /// number.
    /// </summary>
    private static int GetParamCalcAdd(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetParamCalcAdd is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _value = lua.ToInteger(2);
        var _status = lua.ToInteger(3);
        var _chara = (global::SELLEVIK.Chopin.CpBattleCharaFrame)Script.CpLuaStackControl.ToInstance(lua, 4);
        lua.SetTop(0);
        var result = self.GetParamCalcAdd(_value, _status, _chara);
        lua.PushInteger(result);
        return 1;
    }
    
    
    /// <summary>
    /// Stack: 2 = lock type, 3 = a CpBattleCharaAccessor, 4 = ability id. The result is pushed as
    /// an integer.
    /// </summary>
    private static int CheckAbilityLock(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("CheckAbilityLock is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        // The integer is cast straight to ButtonMode. C# does no range check on enum casts, so a
        // number that matches no named member still becomes a ButtonMode value.
        var _LockType = (global::SELLEVIK.Chopin.CpBattleUICommandControl.ButtonMode)lua.ToInteger(2);
        var _chara = (global::SELLEVIK.Chopin.CpBattleCharaAccessor)Script.CpLuaStackControl.ToInstance(lua, 3);
        var _abilityID = lua.ToInteger(4);
        lua.SetTop(0);
        var result = self.CheckAbilityLock(_LockType, _chara, _abilityID);
        // Converting to Int32 lets scripts compare the result with plain numbers, since Lua has no
        // view of the C# enum.
        lua.PushInteger((System.Int32)result);
        return 1;
    }
    
    
    /// <summary>
    /// Stack: 2 = a CpBattleCharaAccessor, 3 = a BattleLuaAbility, the type nested in
    /// CpBattleLuaAbilityContainer.
    /// </summary>
    private static int CheckAbilityCategoryUseSingle(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("CheckAbilityCategoryUseSingle is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _chara = (global::SELLEVIK.Chopin.CpBattleCharaAccessor)Script.CpLuaStackControl.ToInstance(lua, 2);
        var _battleLuaAbility = (global::SELLEVIK.Chopin.CpBattleLuaAbilityContainer.BattleLuaAbility)Script.CpLuaStackControl.ToInstance(lua, 3);
        lua.SetTop(0);
        var result = self.CheckAbilityCategoryUseSingle(_chara, _battleLuaAbility);
        // Only the ButtonMode member of the returned value crosses into Lua, as an integer; the
        // rest of the returned value stays on the C# side.
        lua.PushInteger((System.Int32)result.ButtonMode);
        return 1;
    }
    
    
    /// <summary>
    /// Takes an AbilityTable.AbilityData at index 2 and returns a bool. IsSelectTargetByAnyOne and
    /// IsSelectTargetFromFriend below share this layout.
    /// </summary>
    private static int CheckRemoveDead(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("CheckRemoveDead is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _abilityData = (global::SELLEVIK.Chopin.AbilityTable.AbilityData)Script.CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);
        var result = self.CheckRemoveDead(_abilityData);
        lua.PushBoolean(result);
        return 1;
    }
    
    
    /// <summary>
    /// Same AbilityData-to-bool shape as CheckRemoveDead, forwarding to IsSelectTargetByAnyOne.
    /// </summary>
    private static int IsSelectTargetByAnyOne(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("IsSelectTargetByAnyOne is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _abilityData = (global::SELLEVIK.Chopin.AbilityTable.AbilityData)Script.CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);
        var result = self.IsSelectTargetByAnyOne(_abilityData);
        lua.PushBoolean(result);
        return 1;
    }
    
    
    /// <summary>
    /// Same AbilityData-to-bool shape, forwarding to IsSelectTargetFromFriend.
    /// </summary>
    private static int IsSelectTargetFromFriend(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("IsSelectTargetFromFriend is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _abilityData = (global::SELLEVIK.Chopin.AbilityTable.AbilityData)Script.CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);
        var result = self.IsSelectTargetFromFriend(_abilityData);
        lua.PushBoolean(result);
        return 1;
    }
    
    
    /// <summary>
    /// The six element getters through GetDARK each take a CpBattleCharaAccessor and push an int.
    /// They are separate functions rather than one call keyed by Element, so a script chooses the
    /// function, not an index.
    /// </summary>
    private static int GetFIRE(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetFIRE is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _chara = (global::SELLEVIK.Chopin.CpBattleCharaAccessor)Script.CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);
        var result = self.GetFIRE(_chara);
        lua.PushInteger(result);
        return 1;
    }
    
    
    /// <summary>
    /// Accessor-to-int, forwarding to GetICE.
    /// </summary>
    private static int GetICE(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetICE is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _chara = (global::SELLEVIK.Chopin.CpBattleCharaAccessor)Script.CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);
        var result = self.GetICE(_chara);
        lua.PushInteger(result);
        return 1;
    }
    
    
    /// <summary>
    /// Accessor-to-int, forwarding to GetWIND.
    /// </summary>
    private static int GetWIND(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetWIND is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _chara = (global::SELLEVIK.Chopin.CpBattleCharaAccessor)Script.CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);
        var result = self.GetWIND(_chara);
        lua.PushInteger(result);
        return 1;
    }
    
    
    /// <summary>
    /// Accessor-to-int, forwarding to GetTHUNDER.
    /// </summary>
    private static int GetTHUNDER(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetTHUNDER is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _chara = (global::SELLEVIK.Chopin.CpBattleCharaAccessor)Script.CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);
        var result = self.GetTHUNDER(_chara);
        lua.PushInteger(result);
        return 1;
    }
    
    
    /// <summary>
    /// Accessor-to-int, forwarding to GetLIGHT.
    /// </summary>
    private static int GetLIGHT(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetLIGHT is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _chara = (global::SELLEVIK.Chopin.CpBattleCharaAccessor)Script.CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);
        var result = self.GetLIGHT(_chara);
        lua.PushInteger(result);
        return 1;
    }
    
    
    /// <summary>
    /// Accessor-to-int, forwarding to GetDARK.
    /// </summary>
    private static int GetDARK(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetDARK is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _chara = (global::SELLEVIK.Chopin.CpBattleCharaAccessor)Script.CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);
        var result = self.GetDARK(_chara);
        lua.PushInteger(result);
        return 1;
    }
    
    
    /// <summary>
    /// Returns a single element id computed by the calculator for the character; this wrapper only
    /// forwards the accessor and pushes the int.
    /// </summary>
    private static int GetHighestElementID(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetHighestElementID is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _chara = (global::SELLEVIK.Chopin.CpBattleCharaAccessor)Script.CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);
        var result = self.GetHighestElementID(_chara);
        lua.PushInteger(result);
        return 1;
    }
    
    
    /// <summary>
    /// The array result is handled exactly as in GetContainsList: null becomes nil, and anything
    /// else is copied into object[] and pushed through PushArray.
    /// </summary>
    private static int GetElementDefenceTable(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetElementDefenceTable is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _chara = (global::SELLEVIK.Chopin.CpBattleCharaAccessor)Script.CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);
        var result = self.GetElementDefenceTable(_chara);
        if(result != null)
        {
            var resultLength = result.Length;
            var resultObjects = new object[resultLength];
            for(int i=0; i<resultLength; i++)
            {
                resultObjects[i] = result[i];
            }
            
            Script.CpLuaStackControl.PushArray(lua, resultObjects);
        }
        else
        {
            lua.PushNil();
        }
        return 1;
    }
    
    
    /// <summary>
    /// Takes an element id integer and no character. This is a separate function from
    /// Get_ElementKillerID further down, which reads a member of the calculator instead.
    /// </summary>
    private static int GetElementKillerID(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetElementKillerID is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _ElementID = lua.ToInteger(2);
        lua.SetTop(0);
        var result = self.GetElementKillerID(_ElementID);
        lua.PushInteger(result);
        return 1;
    }
    
    
    /// <summary>
    /// The nine ailment getters from here through GetSTUN each take a CpBattleCharaAccessor at
    /// index 2 and push an int.
    /// </summary>
    private static int GetPOISON(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetPOISON is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _chara = (global::SELLEVIK.Chopin.CpBattleCharaAccessor)Script.CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);
        var result = self.GetPOISON(_chara);
        lua.PushInteger(result);
        return 1;
    }
    
    
    /// <summary>
    /// Accessor-to-int, forwarding to GetBLIND.
    /// </summary>
    private static int GetBLIND(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetBLIND is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _chara = (global::SELLEVIK.Chopin.CpBattleCharaAccessor)Script.CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);
        var result = self.GetBLIND(_chara);
        lua.PushInteger(result);
        return 1;
    }
    
    
    /// <summary>
    /// Accessor-to-int, forwarding to GetSLOW.
    /// </summary>
    private static int GetSLOW(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetSLOW is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _chara = (global::SELLEVIK.Chopin.CpBattleCharaAccessor)Script.CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);
        var result = self.GetSLOW(_chara);
        lua.PushInteger(result);
        return 1;
    }
    
    
    /// <summary>
    /// Accessor-to-int, forwarding to GetPARALYSIS.
    /// </summary>
    private static int GetPARALYSIS(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetPARALYSIS is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _chara = (global::SELLEVIK.Chopin.CpBattleCharaAccessor)Script.CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);
        var result = self.GetPARALYSIS(_chara);
        lua.PushInteger(result);
        return 1;
    }
    
    
    /// <summary>
    /// Accessor-to-int, forwarding to GetSILENCE.
    /// </summary>
    private static int GetSILENCE(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetSILENCE is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _chara = (global::SELLEVIK.Chopin.CpBattleCharaAccessor)Script.CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);
        var result = self.GetSILENCE(_chara);
        lua.PushInteger(result);
        return 1;
    }
    
    
    /// <summary>
    /// Accessor-to-int, forwarding to GetMUTE.
    /// </summary>
    private static int GetMUTE(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetMUTE is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _chara = (global::SELLEVIK.Chopin.CpBattleCharaAccessor)Script.CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);
        var result = self.GetMUTE(_chara);
        lua.PushInteger(result);
        return 1;
    }
    
    
    /// <summary>
    /// Accessor-to-int, forwarding to GetCONFUSION.
    /// </summary>
    private static int GetCONFUSION(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetCONFUSION is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _chara = (global::SELLEVIK.Chopin.CpBattleCharaAccessor)Script.CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);
        var result = self.GetCONFUSION(_chara);
        lua.PushInteger(result);
        return 1;
    }
    
    
    /// <summary>
    /// Accessor-to-int, forwarding to GetSLEEP.
    /// </summary>
    private static int GetSLEEP(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetSLEEP is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _chara = (global::SELLEVIK.Chopin.CpBattleCharaAccessor)Script.CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);
        var result = self.GetSLEEP(_chara);
        lua.PushInteger(result);
        return 1;
    }
    
    
    /// <summary>
    /// Accessor-to-int, forwarding to GetPETRIFICATION.
    /// </summary>
    private static int GetPETRIFICATION(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetPETRIFICATION is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _chara = (global::SELLEVIK.Chopin.CpBattleCharaAccessor)Script.CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);
        var result = self.GetPETRIFICATION(_chara);
        lua.PushInteger(result);
        return 1;
    }
    
    
    /// <summary>
    /// Accessor-to-int, forwarding to GetSTUN.
    /// </summary>
    private static int GetSTUN(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetSTUN is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _chara = (global::SELLEVIK.Chopin.CpBattleCharaAccessor)Script.CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);
        var result = self.GetSTUN(_chara);
        lua.PushInteger(result);
        return 1;
    }
    
    
    /// <summary>
    /// Stack: 2 = a CpBattleCharaAccessor, 3 = status type as an integer, 4 = rate, narrowed to
    /// float. The result is widened back to a Lua number.
    /// </summary>
    private static int GetStatusRate(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetStatusRate is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _chara = (global::SELLEVIK.Chopin.CpBattleCharaAccessor)Script.CpLuaStackControl.ToInstance(lua, 2);
        var _statusType = lua.ToInteger(3);
        var _rate = (float)lua.ToNumber(4);
        lua.SetTop(0);
        var result = self.GetStatusRate(_chara, _statusType, _rate);
        lua.PushNumber((System.Double)result);
        return 1;
    }
    
    
    /// <summary>
    /// Takes only an accessor and pushes the result as a Lua number, not an integer.
    /// </summary>
    private static int GetHateRate(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("GetHateRate is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _chara = (global::SELLEVIK.Chopin.CpBattleCharaAccessor)Script.CpLuaStackControl.ToInstance(lua, 2);
        lua.SetTop(0);
        var result = self.GetHateRate(_chara);
        lua.PushNumber((System.Double)result);
        return 1;
    }
    
    
    /// <summary>
    /// Takes one integer action type and returns a bool; no character object is involved.
    /// </summary>
    private static int IsSealAction(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("IsSealAction is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        var _actionType = lua.ToInteger(2);
        lua.SetTop(0);
        var result = self.IsSealAction(_actionType);
        lua.PushBoolean(result);
        return 1;
    }
    
        
    /// <summary>
    /// Unlike the other wrappers, this one never calls SetTop(0), so the receiver stays below the
    /// pushed value. That does not change the result, because return 1 hands back only the topmost
    /// value.
    /// </summary>
    private static int Get_ElementKillerID(UniLua.ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            return lua.L_Error("Get_ElementKillerID is function not static.");
        }
        
        var self = Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpBattleLuaParamCalculator;
        // When the member is null the script receives nil, which it can test before using the
        // value.
        if(self.ElementKillerID != null)
        {
            // The object reference is pushed as light userdata. Lua sees an opaque value it can
            // store, compare and pass back, not an instance wrapped through PushInstance as the
            // other wrappers' objects are.
            lua.PushLightUserData(self.ElementKillerID);
        }
        else
        {
            lua.PushNil();
        }
        return 1;
    }
}
