using System;

/// <summary>
/// Exposes CpFieldIni to Lua as the module "CpFieldIni". Every binding except New is an instance
/// method. Lua must call it with colon syntax so that argument 1 is the table standing for the
/// object, and each binding checks that argument 1 is a table before it reads the C# object from
/// it.
/// </summary>
public sealed class LuaBind_CpFieldIni : SELLEVIK.Chopin.Script.ICpLuaModule
{
    public LuaBind_CpFieldIni()
    {
    }

    /// <summary>
    /// Module name. It is the same string that __New hands to PushInstance, so a rename has to
    /// change both places.
    /// </summary>
    public string Name
    {
        get
        {
            return "CpFieldIni";
        }
    }

    /// <summary>
    /// The C# type behind these bindings. Each binding casts the object it reads from argument 1 to
    /// this type with as.
    /// </summary>
    public Type OriginalType
    {
        get
        {
            return typeof(global::SELLEVIK.Chopin.CpFieldIni);
        }
    }

    /// <summary>
    /// Builds and returns the library table. The bound functions go in first, then __index, then
    /// one sub-table per exposed enum. Each sub-table is built on top of the library and folded
    /// into it with SetField(-2, ...), so the library is the only value left when the method
    /// returns 1.
    /// </summary>
    public int OpenLib(UniLua.ILuaState lua)
    {
        // The strings on the left are the names Lua code calls, and they need not match the C#
        // names, as with "New" mapping to __New. Property reads are exposed as Get_ functions
        // because only functions are registered in this array, not fields.
        UniLua.NameFuncPair[] array = new UniLua.NameFuncPair[] {
            new UniLua.NameFuncPair("Initialize", Initialize),
            new UniLua.NameFuncPair("SetCameraZoom", SetCameraZoom),
            new UniLua.NameFuncPair("SetRepopWait", SetRepopWait),
            new UniLua.NameFuncPair("SetRaceMoveRange", SetRaceMoveRange),
            new UniLua.NameFuncPair("SetIdleTime", SetIdleTime),
            new UniLua.NameFuncPair("SetEnemySymbolSizeCoefficient", SetEnemySymbolSizeCoefficient),
            new UniLua.NameFuncPair("SetFixedDeltaTime", SetFixedDeltaTime),
            new UniLua.NameFuncPair("SetConnectionStatusThresholdNotGood", SetConnectionStatusThresholdNotGood),
            new UniLua.NameFuncPair("SetConnectionStatusThresholdBad", SetConnectionStatusThresholdBad),
            new UniLua.NameFuncPair("Get_CameraZoomStart", Get_CameraZoomStart),
            new UniLua.NameFuncPair("Get_CameraZoomLimitMin", Get_CameraZoomLimitMin),
            new UniLua.NameFuncPair("Get_CameraZoomLimitMax", Get_CameraZoomLimitMax),
            new UniLua.NameFuncPair("Get_EnemySymbolSizeCoefficient", Get_EnemySymbolSizeCoefficient),
            new UniLua.NameFuncPair("Get_RepopWait", Get_RepopWait),
            new UniLua.NameFuncPair("Get_RaceMoveRange", Get_RaceMoveRange),
            new UniLua.NameFuncPair("Get_IdleTime", Get_IdleTime),
            new UniLua.NameFuncPair("Get_ConnectionStatusThresholdNotGood", Get_ConnectionStatusThresholdNotGood),
            new UniLua.NameFuncPair("Get_ConnectionStatusThresholdBad", Get_ConnectionStatusThresholdBad),
            new UniLua.NameFuncPair("New", __New),
        };

        // L_NewLib creates a table holding every pair from the array and leaves it on top of the
        // stack.
        lua.L_NewLib(array);
        // Duplicates the library table so that the SetField below can pop the copy and store it as
        // lib.__index = lib. Under Lua's metatable rules, any table whose metatable is this
        // library then finds the bound functions through __index.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");
        // The stack is now the library, then a new table. Each PushInteger/SetField pair below
        // adds one key to the new table and leaves that order unchanged.
        lua.NewTable();
        // Only the SymbolRaceTypeMax member of SymbolRaceType is published, so no other member of
        // that enum appears in the Lua table.
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpFieldIni.SymbolRaceType.SymbolRaceTypeMax);
        lua.SetField(-2, "SymbolRaceTypeMax");
        // Pops the enum table into lib.SymbolRaceType, leaving only the library table on the stack
        // before the next enum is built.
        lua.SetField(-2, "SymbolRaceType");
        // Same pattern for SymbolType, with its members Normal, NM, Boss and SymbolTypeMax pushed
        // as integers.
        lua.NewTable();
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpFieldIni.SymbolType.Normal);
        lua.SetField(-2, "Normal");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpFieldIni.SymbolType.NM);
        lua.SetField(-2, "NM");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpFieldIni.SymbolType.Boss);
        lua.SetField(-2, "Boss");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpFieldIni.SymbolType.SymbolTypeMax);
        lua.SetField(-2, "SymbolTypeMax");
        // Folds SymbolType into the library. The stack now holds only the library table, which is
        // the value that return 1 hands back.
        lua.SetField(-2, "SymbolType");
        return 1;
    }

    /// <summary>
    /// Exposed as New. It builds a CpFieldIni with its parameterless constructor, pushes it through
    /// PushInstance under the name "CpFieldIni" and returns that one value. It does not call
    /// Initialize, which scripts reach as a separate binding.
    /// </summary>
    public static int __New(UniLua.ILuaState lua)
    {
        global::SELLEVIK.Chopin.Script.CpLuaStackControl.PushInstance(lua, "CpFieldIni", new global::SELLEVIK.Chopin.CpFieldIni());
        return 1;
    }

    /// <summary>
    /// Bound as Initialize. Argument 1 must be the object table, as in obj:Initialize(). A dot call
    /// such as lib.Initialize() with no table makes IsTable(1) false, and the call ends in a Lua
    /// error carrying the message below.
    /// </summary>
    private static int Initialize(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Initialize is function not static.");
        }
        
        // Reads the object for the table at index 1, and the as cast types it as CpFieldIni for
        // the call.
        global::SELLEVIK.Chopin.CpFieldIni target = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpFieldIni;
        // Clears the whole stack, including the self table. This must come after every argument is
        // read, because the indices used above refer to the stack as Lua passed it. The binding
        // then returns 0, so Lua receives no results.
        lua.SetTop(0);
        target.Initialize();
        return 0;
    }

    /// <summary>
    /// Takes three integers after self, read from indices 2, 3 and 4 in that order. For example,
    /// obj:SetCameraZoom(5, 1, 10) passes 5, 1 and 10 to the method in the same positions. Under
    /// Lua's tointeger rules, a missing or non-numeric argument is read as 0.
    /// </summary>
    private static int SetCameraZoom(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("SetCameraZoom is function not static.");
        }
        
        global::SELLEVIK.Chopin.CpFieldIni target = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpFieldIni;
        int arg1 = lua.ToInteger(2);
        int arg2 = lua.ToInteger(3);
        int arg3 = lua.ToInteger(4);
        lua.SetTop(0);
        target.SetCameraZoom(arg1, arg2, arg3);
        return 0;
    }

    /// <summary>
    /// Takes an integer at index 2 and a number at index 3. The number arrives as a double and is
    /// narrowed to float, so obj:SetRepopWait(2, 0.5) ends up calling SetRepopWait(2, 0.5f).
    /// </summary>
    private static int SetRepopWait(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("SetRepopWait is function not static.");
        }
        
        global::SELLEVIK.Chopin.CpFieldIni target = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpFieldIni;
        int arg1 = lua.ToInteger(2);
        float arg2 = (float)lua.ToNumber(3);
        lua.SetTop(0);
        target.SetRepopWait(arg1, arg2);
        return 0;
    }

    /// <summary>
    /// Same argument layout as SetRepopWait: an integer at index 2 and a float at index 3, both
    /// after the self table.
    /// </summary>
    private static int SetRaceMoveRange(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("SetRaceMoveRange is function not static.");
        }
        
        global::SELLEVIK.Chopin.CpFieldIni target = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpFieldIni;
        int arg1 = lua.ToInteger(2);
        float arg2 = (float)lua.ToNumber(3);
        lua.SetTop(0);
        target.SetRaceMoveRange(arg1, arg2);
        return 0;
    }

    /// <summary>
    /// Reads a single float at index 2. A missing argument is read as 0 by ToNumber, and that 0 is
    /// passed on.
    /// </summary>
    private static int SetIdleTime(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("SetIdleTime is function not static.");
        }
        
        global::SELLEVIK.Chopin.CpFieldIni target = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpFieldIni;
        float arg1 = (float)lua.ToNumber(2);
        lua.SetTop(0);
        target.SetIdleTime(arg1);
        return 0;
    }

    /// <summary>
    /// Reads a single float at index 2, narrowed from Lua's double before the call.
    /// </summary>
    private static int SetEnemySymbolSizeCoefficient(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("SetEnemySymbolSizeCoefficient is function not static.");
        }
        
        global::SELLEVIK.Chopin.CpFieldIni target = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpFieldIni;
        float arg1 = (float)lua.ToNumber(2);
        lua.SetTop(0);
        target.SetEnemySymbolSizeCoefficient(arg1);
        return 0;
    }

    /// <summary>
    /// Reads one float at index 2 after the self check. The narrowing cast rounds the script's
    /// double to float precision.
    /// </summary>
    private static int SetFixedDeltaTime(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("SetFixedDeltaTime is function not static.");
        }
        
        global::SELLEVIK.Chopin.CpFieldIni target = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpFieldIni;
        float arg1 = (float)lua.ToNumber(2);
        lua.SetTop(0);
        target.SetFixedDeltaTime(arg1);
        return 0;
    }

    /// <summary>
    /// Reads one integer at index 2. The matching read-back is
    /// Get_ConnectionStatusThresholdNotGood.
    /// </summary>
    private static int SetConnectionStatusThresholdNotGood(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("SetConnectionStatusThresholdNotGood is function not static.");
        }
        
        global::SELLEVIK.Chopin.CpFieldIni target = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpFieldIni;
        int arg1 = lua.ToInteger(2);
        lua.SetTop(0);
        target.SetConnectionStatusThresholdNotGood(arg1);
        return 0;
    }

    /// <summary>
    /// Reads one integer at index 2, which Get_ConnectionStatusThresholdBad reads back.
    /// </summary>
    private static int SetConnectionStatusThresholdBad(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("SetConnectionStatusThresholdBad is function not static.");
        }
        
        global::SELLEVIK.Chopin.CpFieldIni target = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpFieldIni;
        int arg1 = lua.ToInteger(2);
        lua.SetTop(0);
        target.SetConnectionStatusThresholdBad(arg1);
        return 0;
    }

    /// <summary>
    /// Getters do not clear the stack. The value is pushed above the self table, and returning 1
    /// tells Lua to take only the topmost value as the result, so the leftover argument is dropped
    /// when the call returns.
    /// </summary>
    private static int Get_CameraZoomStart(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CameraZoomStart is function not static.");
        }
        
        global::SELLEVIK.Chopin.CpFieldIni target = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpFieldIni;
        lua.PushInteger(target.CameraZoomStart);
        return 1;
    }

    /// <summary>
    /// Same self check and single integer result as Get_CameraZoomStart, reading
    /// CameraZoomLimitMin.
    /// </summary>
    private static int Get_CameraZoomLimitMin(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CameraZoomLimitMin is function not static.");
        }
        
        global::SELLEVIK.Chopin.CpFieldIni target = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpFieldIni;
        lua.PushInteger(target.CameraZoomLimitMin);
        return 1;
    }

    /// <summary>
    /// Same pattern again, reading CameraZoomLimitMax.
    /// </summary>
    private static int Get_CameraZoomLimitMax(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_CameraZoomLimitMax is function not static.");
        }
        
        global::SELLEVIK.Chopin.CpFieldIni target = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpFieldIni;
        lua.PushInteger(target.CameraZoomLimitMax);
        return 1;
    }

    /// <summary>
    /// The float is pushed with PushNumber, so it is widened to a double for Lua.
    /// </summary>
    private static int Get_EnemySymbolSizeCoefficient(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_EnemySymbolSizeCoefficient is function not static.");
        }
        
        global::SELLEVIK.Chopin.CpFieldIni target = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpFieldIni;
        lua.PushNumber(target.EnemySymbolSizeCoefficient);
        return 1;
    }

    /// <summary>
    /// RepopWait is compared with null, so it holds a reference. Null becomes nil. Otherwise the
    /// object itself goes to Lua as light userdata, rather than being converted into a Lua table or
    /// number.
    /// </summary>
    private static int Get_RepopWait(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_RepopWait is function not static.");
        }
        
        global::SELLEVIK.Chopin.CpFieldIni target = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpFieldIni;
        if (target.RepopWait == null)
        {
            lua.PushNil();
        } else {
            lua.PushLightUserData(target.RepopWait);
        }
        return 1;
    }

    /// <summary>
    /// Same null-or-light-userdata handling as Get_RepopWait, applied to RaceMoveRange.
    /// </summary>
    private static int Get_RaceMoveRange(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_RaceMoveRange is function not static.");
        }
        
        global::SELLEVIK.Chopin.CpFieldIni target = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpFieldIni;
        if (target.RaceMoveRange == null)
        {
            lua.PushNil();
        } else {
            lua.PushLightUserData(target.RaceMoveRange);
        }
        return 1;
    }

    /// <summary>
    /// IdleTime goes out through PushNumber, so it reaches Lua as a number that can keep a
    /// fractional part.
    /// </summary>
    private static int Get_IdleTime(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_IdleTime is function not static.");
        }
        
        global::SELLEVIK.Chopin.CpFieldIni target = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpFieldIni;
        lua.PushNumber(target.IdleTime);
        return 1;
    }

    /// <summary>
    /// Pushed with PushInteger, so the script gets the same integer that
    /// SetConnectionStatusThresholdNotGood stored.
    /// </summary>
    private static int Get_ConnectionStatusThresholdNotGood(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ConnectionStatusThresholdNotGood is function not static.");
        }
        
        global::SELLEVIK.Chopin.CpFieldIni target = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpFieldIni;
        lua.PushInteger(target.ConnectionStatusThresholdNotGood);
        return 1;
    }

    /// <summary>
    /// Integer read-back matching SetConnectionStatusThresholdBad.
    /// </summary>
    private static int Get_ConnectionStatusThresholdBad(UniLua.ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Get_ConnectionStatusThresholdBad is function not static.");
        }
        
        global::SELLEVIK.Chopin.CpFieldIni target = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as global::SELLEVIK.Chopin.CpFieldIni;
        lua.PushInteger(target.ConnectionStatusThresholdBad);
        return 1;
    }
}



/// <summary>
/// Lua module "CpLuaModuleGalsalorTween". Its bindings are static and forward to tween calls on a
/// GameObject, with the EaseType integers exposed as a table.
/// </summary>
public sealed class LuaBind_CpLuaModuleGalsalorTween : SELLEVIK.Chopin.Script.ICpLuaModule
{
    public LuaBind_CpLuaModuleGalsalorTween()
    {
    }

    /// <summary>
    /// Module name. It matches the string passed to PushInstance in __New, so the two must change
    /// together.
    /// </summary>
    public string Name
    {
        get
        {
            return "CpLuaModuleGalsalorTween";
        }
    }

    /// <summary>
    /// The class whose static methods the bindings forward to. Its nested EaseType supplies the
    /// integers published in OpenLib.
    /// </summary>
    public Type OriginalType
    {
        get
        {
            return typeof(global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween);
        }
    }

    /// <summary>
    /// Builds the library the same way as the CpFieldIni binding: functions first, then lib.__index
    /// = lib, then one EaseType table folded in, with only the library left on the stack to return.
    /// </summary>
    public int OpenLib(UniLua.ILuaState lua)
    {
        // Every entry except New forwards to a static method, so these functions read their
        // arguments from index 1 and do no IsTable self check. A dot call passes the GameObject as
        // argument 1, while a colon call would shift every argument along by one.
        UniLua.NameFuncPair[] array = new UniLua.NameFuncPair[] {
            new UniLua.NameFuncPair("LookTo", LookTo),
            new UniLua.NameFuncPair("MoveTo", MoveTo),
            new UniLua.NameFuncPair("RotateTo", RotateTo),
            new UniLua.NameFuncPair("ScaleTo", ScaleTo),
            new UniLua.NameFuncPair("ShakePosition", ShakePosition),
            new UniLua.NameFuncPair("ShakeRotation", ShakeRotation),
            new UniLua.NameFuncPair("ShakeScale", ShakeScale),
            new UniLua.NameFuncPair("PunchPosition", PunchPosition),
            new UniLua.NameFuncPair("PunchRotation", PunchRotation),
            new UniLua.NameFuncPair("PunchScale", PunchScale),
            new UniLua.NameFuncPair("Stop", Stop),
            new UniLua.NameFuncPair("New", __New),
        };

        // L_NewLib leaves the new library table on top of the stack.
        lua.L_NewLib(array);
        // Copy used to set lib.__index to the library itself.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");
        // The EaseType table. While its members are added, the stack is the library, then this
        // table.
        lua.NewTable();
        // These integers are cast straight back to CpLuaModuleGalsalorTween.EaseType by the
        // bindings below, so each is the value of the enum member of the same name.
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.BackIn);
        lua.SetField(-2, "BackIn");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.BackInOut);
        lua.SetField(-2, "BackInOut");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.BackOut);
        lua.SetField(-2, "BackOut");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.BackOutIn);
        lua.SetField(-2, "BackOutIn");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.BounceIn);
        lua.SetField(-2, "BounceIn");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.BounceInOut);
        lua.SetField(-2, "BounceInOut");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.BounceOut);
        lua.SetField(-2, "BounceOut");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.BounceOutIn);
        lua.SetField(-2, "BounceOutIn");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.CircIn);
        lua.SetField(-2, "CircIn");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.CircInOut);
        lua.SetField(-2, "CircInOut");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.CircOut);
        lua.SetField(-2, "CircOut");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.CircOutIn);
        lua.SetField(-2, "CircOutIn");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.CubicIn);
        lua.SetField(-2, "CubicIn");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.CubicInOut);
        lua.SetField(-2, "CubicInOut");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.CubicOut);
        lua.SetField(-2, "CubicOut");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.CubicOutIn);
        lua.SetField(-2, "CubicOutIn");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.ElasticIn);
        lua.SetField(-2, "ElasticIn");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.ElasticInOut);
        lua.SetField(-2, "ElasticInOut");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.ElasticOut);
        lua.SetField(-2, "ElasticOut");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.ElasticOutIn);
        lua.SetField(-2, "ElasticOutIn");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.ExpoIn);
        lua.SetField(-2, "ExpoIn");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.ExpoInOut);
        lua.SetField(-2, "ExpoInOut");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.ExpoOut);
        lua.SetField(-2, "ExpoOut");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.ExpoOutIn);
        lua.SetField(-2, "ExpoOutIn");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.Linear);
        lua.SetField(-2, "Linear");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.QuadIn);
        lua.SetField(-2, "QuadIn");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.QuadInOut);
        lua.SetField(-2, "QuadInOut");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.QuadOut);
        lua.SetField(-2, "QuadOut");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.QuadOutIn);
        lua.SetField(-2, "QuadOutIn");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.QuartIn);
        lua.SetField(-2, "QuartIn");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.QuartInOut);
        lua.SetField(-2, "QuartInOut");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.QuartOut);
        lua.SetField(-2, "QuartOut");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.QuartOutIn);
        lua.SetField(-2, "QuartOutIn");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.QuintIn);
        lua.SetField(-2, "QuintIn");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.QuintInOut);
        lua.SetField(-2, "QuintInOut");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.QuintOut);
        lua.SetField(-2, "QuintOut");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.QuintOutIn);
        lua.SetField(-2, "QuintOutIn");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.SineIn);
        lua.SetField(-2, "SineIn");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.SineInOut);
        lua.SetField(-2, "SineInOut");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.SineOut);
        lua.SetField(-2, "SineOut");
        lua.PushInteger((int)global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType.SineOutIn);
        lua.SetField(-2, "SineOutIn");
        // Stores the finished table as CpLuaModuleGalsalorTween.EaseType, leaving the library
        // table on top to be returned.
        lua.SetField(-2, "EaseType");
        return 1;
    }

    /// <summary>
    /// Exposed as New. It returns one wrapped CpLuaModuleGalsalorTween instance, although the tween
    /// bindings below are static and take no instance.
    /// </summary>
    public static int __New(UniLua.ILuaState lua)
    {
        global::SELLEVIK.Chopin.Script.CpLuaStackControl.PushInstance(lua, "CpLuaModuleGalsalorTween", new global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween());
        return 1;
    }

    /// <summary>
    /// The explicit cast of argument 1 lets a null reference through but throws
    /// InvalidCastException for any other kind of object. ToTable reads index 2 as a CpLuaTable,
    /// followed by two floats and the ease integer at index 5.
    /// </summary>
    private static int LookTo(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject arg1 = (UnityEngine.GameObject)lua.ToObject(1);
        global::SELLEVIK.Chopin.Script.CpLuaTable arg2 = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToTable(lua, 2);
        float arg3 = (float)lua.ToNumber(3);
        float arg4 = (float)lua.ToNumber(4);
        // A C# enum cast accepts any integer, not just those in the EaseType table, so a value
        // such as 999 reaches LookTo unchanged. Values taken from the module's EaseType table are
        // the ones that match named members.
        global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType arg5 = (global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType)lua.ToInteger(5);
        // The stack is cleared only after all five values have been copied into locals. The static
        // call then runs with an empty stack, and 0 results are returned.
        lua.SetTop(0);
        global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.LookTo(arg1, arg2, arg3, arg4, arg5);
        return 0;
    }

    /// <summary>
    /// Same first five arguments as LookTo, plus a boolean at index 6.
    /// </summary>
    private static int MoveTo(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject arg1 = (UnityEngine.GameObject)lua.ToObject(1);
        global::SELLEVIK.Chopin.Script.CpLuaTable arg2 = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToTable(lua, 2);
        float arg3 = (float)lua.ToNumber(3);
        float arg4 = (float)lua.ToNumber(4);
        global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType arg5 = (global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType)lua.ToInteger(5);
        // ToBoolean follows Lua truthiness: nil, a missing argument or false gives false, and any
        // other value, including 0, gives true.
        bool arg6 = lua.ToBoolean(6);
        lua.SetTop(0);
        global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.MoveTo(arg1, arg2, arg3, arg4, arg5, arg6);
        return 0;
    }

    /// <summary>
    /// Same five-argument layout as LookTo: GameObject, table, two floats and an ease integer.
    /// </summary>
    private static int RotateTo(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject arg1 = (UnityEngine.GameObject)lua.ToObject(1);
        global::SELLEVIK.Chopin.Script.CpLuaTable arg2 = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToTable(lua, 2);
        float arg3 = (float)lua.ToNumber(3);
        float arg4 = (float)lua.ToNumber(4);
        global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType arg5 = (global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType)lua.ToInteger(5);
        lua.SetTop(0);
        global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.RotateTo(arg1, arg2, arg3, arg4, arg5);
        return 0;
    }

    /// <summary>
    /// Same five-argument layout, forwarded to ScaleTo.
    /// </summary>
    private static int ScaleTo(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject arg1 = (UnityEngine.GameObject)lua.ToObject(1);
        global::SELLEVIK.Chopin.Script.CpLuaTable arg2 = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToTable(lua, 2);
        float arg3 = (float)lua.ToNumber(3);
        float arg4 = (float)lua.ToNumber(4);
        global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType arg5 = (global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType)lua.ToInteger(5);
        lua.SetTop(0);
        global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.ScaleTo(arg1, arg2, arg3, arg4, arg5);
        return 0;
    }

    /// <summary>
    /// Same five-argument layout as LookTo, forwarded to ShakePosition.
    /// </summary>
    private static int ShakePosition(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject arg1 = (UnityEngine.GameObject)lua.ToObject(1);
        global::SELLEVIK.Chopin.Script.CpLuaTable arg2 = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToTable(lua, 2);
        float arg3 = (float)lua.ToNumber(3);
        float arg4 = (float)lua.ToNumber(4);
        global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType arg5 = (global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType)lua.ToInteger(5);
        lua.SetTop(0);
        global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.ShakePosition(arg1, arg2, arg3, arg4, arg5);
        return 0;
    }

    /// <summary>
    /// Same layout, forwarded to ShakeRotation.
    /// </summary>
    private static int ShakeRotation(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject arg1 = (UnityEngine.GameObject)lua.ToObject(1);
        global::SELLEVIK.Chopin.Script.CpLuaTable arg2 = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToTable(lua, 2);
        float arg3 = (float)lua.ToNumber(3);
        float arg4 = (float)lua.ToNumber(4);
        global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType arg5 = (global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType)lua.ToInteger(5);
        lua.SetTop(0);
        global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.ShakeRotation(arg1, arg2, arg3, arg4, arg5);
        return 0;
    }

    /// <summary>
    /// Same layout, forwarded to ShakeScale.
    /// </summary>
    private static int ShakeScale(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject arg1 = (UnityEngine.GameObject)lua.ToObject(1);
        global::SELLEVIK.Chopin.Script.CpLuaTable arg2 = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToTable(lua, 2);
        float arg3 = (float)lua.ToNumber(3);
        float arg4 = (float)lua.ToNumber(4);
        global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType arg5 = (global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType)lua.ToInteger(5);
        lua.SetTop(0);
        global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.ShakeScale(arg1, arg2, arg3, arg4, arg5);
        return 0;
    }

    /// <summary>
    /// The Punch functions take two tables, at indices 2 and 3, so the two floats shift to indices
    /// 4 and 5 and the ease type moves to 6. A call written with the one-table layout of
    /// ShakePosition would put its first float where the second table is read.
    /// </summary>
    private static int PunchPosition(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject arg1 = (UnityEngine.GameObject)lua.ToObject(1);
        global::SELLEVIK.Chopin.Script.CpLuaTable arg2 = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToTable(lua, 2);
        global::SELLEVIK.Chopin.Script.CpLuaTable arg3 = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToTable(lua, 3);
        float arg4 = (float)lua.ToNumber(4);
        float arg5 = (float)lua.ToNumber(5);
        global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType arg6 = (global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType)lua.ToInteger(6);
        lua.SetTop(0);
        global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.PunchPosition(arg1, arg2, arg3, arg4, arg5, arg6);
        return 0;
    }

    /// <summary>
    /// Same two-table layout as PunchPosition.
    /// </summary>
    private static int PunchRotation(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject arg1 = (UnityEngine.GameObject)lua.ToObject(1);
        global::SELLEVIK.Chopin.Script.CpLuaTable arg2 = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToTable(lua, 2);
        global::SELLEVIK.Chopin.Script.CpLuaTable arg3 = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToTable(lua, 3);
        float arg4 = (float)lua.ToNumber(4);
        float arg5 = (float)lua.ToNumber(5);
        global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType arg6 = (global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType)lua.ToInteger(6);
        lua.SetTop(0);
        global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.PunchRotation(arg1, arg2, arg3, arg4, arg5, arg6);
        return 0;
    }

    /// <summary>
    /// Same two-table layout as PunchPosition, forwarded to PunchScale.
    /// </summary>
    private static int PunchScale(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject arg1 = (UnityEngine.GameObject)lua.ToObject(1);
        global::SELLEVIK.Chopin.Script.CpLuaTable arg2 = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToTable(lua, 2);
        global::SELLEVIK.Chopin.Script.CpLuaTable arg3 = global::SELLEVIK.Chopin.Script.CpLuaStackControl.ToTable(lua, 3);
        float arg4 = (float)lua.ToNumber(4);
        float arg5 = (float)lua.ToNumber(5);
        global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType arg6 = (global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.EaseType)lua.ToInteger(6);
        lua.SetTop(0);
        global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.PunchScale(arg1, arg2, arg3, arg4, arg5, arg6);
        return 0;
    }

    /// <summary>
    /// Reads only the GameObject at index 1. Anything passed after it is ignored and discarded by
    /// SetTop(0) before Stop is called.
    /// </summary>
    private static int Stop(UniLua.ILuaState lua)
    {
        UnityEngine.GameObject arg1 = (UnityEngine.GameObject)lua.ToObject(1);
        lua.SetTop(0);
        global::SELLEVIK.Chopin.CpLuaModuleGalsalorTween.Stop(arg1);
        return 0;
    }
}
