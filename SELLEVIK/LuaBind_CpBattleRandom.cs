/*
 * Exposes CpBattleRandom to Lua as a library table whose functions forward to one C# instance.
 * Scripts create an instance with New, seed it with SetRandomSeed and then draw values from it.
 * Each method checks that slot 1 holds the self table, reads its arguments, clears the stack and
 * calls the C# method. SetRandomSeed returns no value; the others push one number.
 */
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;
using UniLua;

public sealed class LuaBind_CpBattleRandom : ICpLuaModule
{
    public LuaBind_CpBattleRandom()
    {
        
    }

    public string Name
    {
        get
        {
            return "CpBattleRandom";
        }
    }

    public System.Type OriginalType
    {
        get
        {
            return typeof(CpBattleRandom);
        }
    }

    public int OpenLib(ILuaState lua)
    {
        NameFuncPair[] define = new NameFuncPair[]
        {
            new NameFuncPair("SetRandomSeed", SetRandomSeed)
            ,new NameFuncPair("GetRandomPersent", GetRandomPersent)
            ,new NameFuncPair("GetRandomRangeFloat", GetRandomRangeFloat)
            ,new NameFuncPair("GetRandomRangeInt", GetRandomRangeInt)

            // function NEW
            ,new NameFuncPair("New", __New)
        };
		lua.L_NewLib(define);
        lua.PushValue(-1);
        lua.SetField(-2, "__index");
        return 1;
    }

    public static int __New(ILuaState lua)
    {
        // Takes no arguments; every call wraps a newly constructed object under the same name that
        // Name returns.
        CpLuaStackControl.PushInstance(lua, "CpBattleRandom", new CpBattleRandom());
        return 1;
    }

    static int SetRandomSeed(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("SetRandomSeed is function not static.");
        }

        CpBattleRandom _self = CpLuaStackControl.ToInstance(lua, 1) as CpBattleRandom;
        int _seed = lua.ToInteger(2);

        lua.SetTop(0);

        _self.SetRandomSeed(_seed);

        // Returning 0 gives Lua no values, so obj:SetRandomSeed(s) evaluates to nothing.
        return 0;

    }


    static int GetRandomPersent(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("GetRandomPersent is function not static.");
        }

        CpBattleRandom _self = CpLuaStackControl.ToInstance(lua, 1) as CpBattleRandom;

        lua.SetTop(0);

        // Only self is read. The float result is widened to a Lua number when it is pushed.
        float result = _self.GetRandomPersent();

        //push result
        lua.PushNumber((float)result);
        return 1;

    }


    static int GetRandomRangeFloat(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("GetRandomRangeFloat is function not static.");
        }

        CpBattleRandom _self = CpLuaStackControl.ToInstance(lua, 1) as CpBattleRandom;
        // Lua numbers arrive as doubles and are narrowed to float before the call. For example,
        // 0.1 becomes the nearest float, 0.100000001.
        float _min = (float)lua.ToNumber(2);
        float _max = (float)lua.ToNumber(3);

        lua.SetTop(0);

        float result = _self.GetRandomRangeFloat(_min, _max);

        //push result
        lua.PushNumber((float)result);
        return 1;

    }

    static int GetRandomRangeInt(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("GetRandomRangeInt is function not static.");
        }

        CpBattleRandom _self = CpLuaStackControl.ToInstance(lua, 1) as CpBattleRandom;
        // Both bounds pass through in argument order with no swap or check. A min greater than max
        // reaches GetRandomRangeInt unchanged.
        int _min = lua.ToInteger(2);
        int _max = lua.ToInteger(3);

        lua.SetTop(0);

        int result = _self.GetRandomRangeInt(_min, _max);

        //push result
        lua.PushInteger(result);
        return 1;
    }
    
}
