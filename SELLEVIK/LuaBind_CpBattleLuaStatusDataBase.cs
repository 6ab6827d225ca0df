/*
 * Exposes the CpBattleLuaStatusDataBase component to Lua as a library table of C# callbacks. New
 * adds the component to a GameObject and GetComponent looks it up; both wrap the result with
 * CpLuaStackControl.PushInstance. The instance methods expect self in stack slot 1 and an integer
 * in slot 2. They read both arguments, empty the stack, call the C# method and push exactly one
 * result.
 */
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;
using UniLua;

public sealed class LuaBind_CpBattleLuaStatusDataBase : ICpLuaModule
{
    public LuaBind_CpBattleLuaStatusDataBase()
    {
        
    }

    public string Name
    {
        get
        {
            return "CpBattleLuaStatusDataBase";
        }
    }

    public System.Type OriginalType
    {
        get
        {
            return typeof(CpBattleLuaStatusDataBase);
        }
    }

    public int OpenLib(ILuaState lua)
    {
        NameFuncPair[] define = new NameFuncPair[]
        {
            new NameFuncPair("GetStatusRequest", GetStatusRequest)
            ,new NameFuncPair("GetStatusGroupID", GetStatusGroupID)

            // function NEW and GetComponent
            ,new NameFuncPair("New", __New)
            ,new NameFuncPair("GetComponent", __GetComponent)
        };
		// L_NewLib pushes a new table holding every pair. PushValue duplicates it, and SetField
		// stores the copy as that table's own __index and pops it. One table is left on the stack,
		// and it is the single value returned.
		lua.L_NewLib(define);
        lua.PushValue(-1);
        lua.SetField(-2, "__index");
        return 1;
    }

    static int __New(ILuaState lua)
    {
        // Argument 1 must be a UnityEngine.GameObject; any other value becomes null through the as
        // cast.
        UnityEngine.GameObject gameObject = lua.ToObject(1) as UnityEngine.GameObject;
        CpBattleLuaStatusDataBase cs_instance = gameObject.AddComponent<CpBattleLuaStatusDataBase>();

        //push result

        CpLuaStackControl.PushInstance(lua, "CpBattleLuaStatusDataBase", cs_instance);
        return 1;
    }

    public static int __GetComponent(ILuaState lua)
    {
        UnityEngine.GameObject gameObject = lua.ToObject(1) as UnityEngine.GameObject;
        CpBattleLuaStatusDataBase cs_instance = gameObject.GetComponent<CpBattleLuaStatusDataBase>();

        //push result

        CpLuaStackControl.PushInstance(lua, "CpBattleLuaStatusDataBase", cs_instance);
        return 1;
    }

    static int GetStatusRequest(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("GetStatusRequest is function not static.");
        }

        // Self must sit in slot 1, so Lua calls this with colon syntax, as
        // obj:GetStatusRequest(id). The id is read before SetTop(0) empties the stack, so the
        // pushed result is the only value returned.
        CpBattleLuaStatusDataBase _self = CpLuaStackControl.ToInstance(lua, 1) as CpBattleLuaStatusDataBase;
        int _statusGroupID = lua.ToInteger(2);

        lua.SetTop(0);

        CpBattleCharaStatus.BattleStatusRequest result = _self.GetStatusRequest(_statusGroupID);

        //push result
        CpLuaStackControl.PushInstance(lua, "BattleStatusRequest", result);
        return 1;

    }

    static int GetStatusGroupID(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("GetStatusGroupID is function not static.");
        }

        CpBattleLuaStatusDataBase _self = CpLuaStackControl.ToInstance(lua, 1) as CpBattleLuaStatusDataBase;
        int _statusID = lua.ToInteger(2);

        lua.SetTop(0);

        int result = _self.GetStatusGroupID(_statusID);

        //push result
        lua.PushInteger(result);
        return 1;

    }

}
