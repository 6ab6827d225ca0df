/*
 * Exposes CpAdventureModelCamera, a Unity component, to Lua through a library table that is its
 * own __index. New and GetComponent take a GameObject at index 1 and push the added or found
 * component as an instance. The animation wrappers expect colon calls with that instance at index
 * 1. They forward to the component and return no results, except IsAnimation, which returns a
 * boolean.
 */
using System;
using UniLua;
using UnityEngine;
using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin.Script
{
/// <summary>
/// CpAdventureModelCamera の lua バインド情報
/// </summary>
public sealed class LuaBind_CpAdventureModelCamera : ICpLuaModule
{
    public string Name
    {
        get
        {
            return "CpAdventureModelCamera";
        }
    }

    public Type OriginalType
    {
        get
        {
            return typeof(CpAdventureModelCamera);
        }
    }

    /// <summary>
    /// Registers the wrappers under the names listed, and the table is returned as the one result.
    /// </summary>
    public int OpenLib ( ILuaState lua )
    {
        var reg = new NameFuncPair[]
        {
        //---------------------------------------------------------
        // PlayAnimation
        //---------------------------------------------------------
		new NameFuncPair { name = "PlayAnimation",		         func = PlayAnimation		     },
		new NameFuncPair { name = "AddAnimationClip",            func = AddAnimationClip          },
		new NameFuncPair { name = "Play",		                 func = Play		              },
		new NameFuncPair { name = "Stop",		                 func = Stop		              },
		new NameFuncPair { name = "IsAnimation",		         func = IsAnimation		          },
        //---------------------------------------------------------
        // Other
        //---------------------------------------------------------
        new NameFuncPair { name = "New",        				 func = __New        		          },
        new NameFuncPair { name = "GetComponent",  				 func = __GetComponent            },
        };

        lua.L_NewLib(reg);

        // Sets the table as its own __index, so instances using it as metatable can call these
        // wrappers with colon syntax.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");

        return 1;
    }

    private static int __New(ILuaState lua)
    {
        // If argument 1 is not a GameObject this is null, and AddComponent throws. Each call adds
        // a new component.
        var go = lua.ToObject(1) as GameObject;
        var instance = go.AddComponent<CpAdventureModelCamera>();
        CpLuaStackControl.PushInstance(lua, "CpAdventureModelCamera", instance);
        return 1;
    }

    public static int __GetComponent(ILuaState lua)
    {
        var go = lua.ToObject(1) as GameObject;
        // Returns the first CpAdventureModelCamera on the GameObject, or null if there is none.
        var instance = go.GetComponent<CpAdventureModelCamera>();
        CpLuaStackControl.PushInstance(lua, "CpAdventureModelCamera", instance);
        return 1;
    }

    //---------------------------------------------------------
    /// <summary>
    ///  PlayAnimation << CpAdventureModelCamera.PlayAnimation >>
    /// </summary>
    //---------------------------------------------------------
    private static int PlayAnimation(ILuaState lua)
    {
        // Requires colon syntax, such as cam:PlayAnimation("name"). Without the instance table at
        // index 1 this raises a Lua error.
        if(lua.IsTable(1) == false)
        {
            //static
            return lua.L_Error("PlayAnimation is function not static.");
        }
        var self = CpLuaStackControl.ToInstance(lua, 1) as CpAdventureModelCamera;

        // A Lua number at index 2 is converted to its string form. A missing or non-string,
        // non-number value gives null.
        var play = lua.ToString(2);

        lua.SetTop(0);
        self.PlayAnimation(play);

        return 0;
    }
    //---------------------------------------------------------
    /// <summary>
    ///  AddAnimationClip << CpAdventureModelCamera.AddAnimationClip >>
    /// </summary>
    //---------------------------------------------------------
    private static int AddAnimationClip(ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            //static
            return lua.L_Error("AddAnimationClip is function not static.");
        }
        var self = CpLuaStackControl.ToInstance(lua, 1) as CpAdventureModelCamera;

        // Read the same way as in PlayAnimation, and the string is forwarded unchanged.
        var play = lua.ToString(2);

        lua.SetTop(0);
        self.AddAnimationClip(play);

        return 0;
    }
    //---------------------------------------------------------
    /// <summary>
    ///  Play << CpAdventureModelCamera.Play >>
    /// </summary>
    //---------------------------------------------------------
    private static int Play(ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            //static
            return lua.L_Error("Play is function not static.");
        }
        var self = CpLuaStackControl.ToInstance(lua, 1) as CpAdventureModelCamera;

        lua.SetTop(0);
        // Play and Stop take no arguments beyond the instance.
        self.Play();

        return 0;
    }
    //---------------------------------------------------------
    /// <summary>
    ///  Stop << CpAdventureModelCamera.Stop >>
    /// </summary>
    //---------------------------------------------------------
    private static int Stop(ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            //static
            return lua.L_Error("Stop is function not static.");
        }
        var self = CpLuaStackControl.ToInstance(lua, 1) as CpAdventureModelCamera;

        lua.SetTop(0);
        self.Stop();

        return 0;
    }
    //---------------------------------------------------------
    /// <summary>
    ///  IsAnimation << CpAdventureModelCamera.IsAnimation >>
    /// </summary>
    //---------------------------------------------------------
    private static int IsAnimation(ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            //static
            return lua.L_Error("IsAnimation is function not static.");
        }
        var self = CpLuaStackControl.ToInstance(lua, 1) as CpAdventureModelCamera;

        lua.SetTop(0);
        // The stack is empty here, so the pushed boolean is the single value returned to Lua.
        var ret0 = self.IsAnimation();
        lua.PushBoolean(ret0);

        return 1;
    }
}
}
