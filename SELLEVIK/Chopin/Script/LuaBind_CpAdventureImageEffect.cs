/*
 * Exposes CpAdventureImageEffect, a Unity component, to Lua scripts as a library table of wrapper
 * functions. OpenLib builds the table and makes it its own __index, so instance objects whose
 * metatable is this table can reach the wrappers. New and GetComponent are called with a
 * GameObject as argument 1; they attach or look up the component and push it to Lua as an
 * instance. Every other wrapper expects colon-call syntax, with the instance at stack index 1 and
 * plain arguments from index 2 on. Each wrapper reads its arguments, clears the Lua stack,
 * forwards to the matching component method and returns either nothing or a single boolean.
 */
using System;
using UniLua;
using UnityEngine;
using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin.Script
{
/// <summary>
/// CpAdventureImageEffect の lua バインド情報
/// </summary>
public sealed class LuaBind_CpAdventureImageEffect : ICpLuaModule
{
    /// <summary>
    /// Matches the string that __New and __GetComponent pass to CpLuaStackControl.PushInstance, so
    /// one name identifies this binding in both places.
    /// </summary>
    public string Name
    {
        get
        {
            return "CpAdventureImageEffect";
        }
    }

    /// <summary>
    /// Reports the component type these wrappers forward to.
    /// </summary>
    public Type OriginalType
    {
        get
        {
            return typeof(CpAdventureImageEffect);
        }
    }

    /// <summary>
    /// Builds the library table and leaves it on the Lua stack, and the return value tells the
    /// caller how many results that is.
    /// </summary>
    public int OpenLib ( ILuaState lua )
    {
        // The Lua-visible names are the left column and follow the C# method names exactly,
        // spelling included, so a rename must change both sides or scripts lose the function.
        var reg = new NameFuncPair[]
        {
        //---------------------------------------------------------
        // Add
        //---------------------------------------------------------
		new NameFuncPair { name = "AddBlur",                       func = AddBlur                   },
		new NameFuncPair { name = "SetBlurSize",                   func = SetBlurSize               },
		new NameFuncPair { name = "AddBloom",                      func = AddBloom                  },
		new NameFuncPair { name = "SetBloomIntensity",             func = SetBloomIntensity         },
		new NameFuncPair { name = "AddSepiaTone",                  func = AddSepiaTone              },
		new NameFuncPair { name = "AddGrayScale",                  func = AddGrayScale              },
		new NameFuncPair { name = "SetGrayScaleTextureRamp",       func = SetGrayScaleTextureRamp   },
		new NameFuncPair { name = "AddNoiseAndScratches",          func = AddNoiseAndScratches      },
		new NameFuncPair { name = "AddMotionBlur",                 func = AddMotionBlur             },
		new NameFuncPair { name = "SetModtionBlurAmount",          func = SetModtionBlurAmount      },
		new NameFuncPair { name = "LoadImage",                     func = LoadImage                 },
		new NameFuncPair { name = "IsLoadingImage",                func = IsLoadingImage            },
        //---------------------------------------------------------
        // Destroy
        //---------------------------------------------------------
		new NameFuncPair { name = "DestoryBloom",                  func = DestoryBloom              },
		new NameFuncPair { name = "DestoryBlur",                   func = DestoryBlur               },
		new NameFuncPair { name = "DestorySepiaTone",              func = DestorySepiaTone          },
		new NameFuncPair { name = "DestoryGrayScale",              func = DestoryGrayScale          },
		new NameFuncPair { name = "DestoryNoiseAndScratches",      func = DestoryNoiseAndScratches  },
		new NameFuncPair { name = "DestoryMotionBlur",             func = DestoryMotionBlur         },
		new NameFuncPair { name = "DestoryAll",                    func = DestoryAll                },
        //---------------------------------------------------------
        // Other
        //---------------------------------------------------------
        new NameFuncPair { name = "New",        					func = __New        		     },
        new NameFuncPair { name = "GetComponent",  				func = __GetComponent            },
        };

        // Creates a new table holding every pair above and pushes it onto the stack.
        lua.L_NewLib(reg);

        // Pushes a second reference to the table, and SetField then pops that copy and stores it
        // as the table's own __index field, leaving one table on the stack. An object whose
        // metatable is this table then finds these wrappers through __index.
        lua.PushValue(-1);
        lua.SetField(-2, "__index");

        // One result: the library table left on top of the stack.
        return 1;
    }

    /// <summary>
    /// Called with dot syntax, with a GameObject at index 1 and no instance table. Each call adds
    /// another component, so calling it twice on the same GameObject leaves two components there.
    /// </summary>
    private static int __New(ILuaState lua)
    {
        // If argument 1 is not a GameObject, the as-cast yields null and AddComponent throws a
        // NullReferenceException.
        var go = lua.ToObject(1) as GameObject;
        var instance = go.AddComponent<CpAdventureImageEffect>();
        CpLuaStackControl.PushInstance(lua, "CpAdventureImageEffect", instance);
        return 1;
    }

    /// <summary>
    /// Looks up an existing component instead of adding one. Unity returns the first match, or null
    /// when the GameObject has none, and that value is pushed as it is.
    /// </summary>
    public static int __GetComponent(ILuaState lua)
    {
        var go = lua.ToObject(1) as GameObject;
        var instance = go.GetComponent<CpAdventureImageEffect>();
        CpLuaStackControl.PushInstance(lua, "CpAdventureImageEffect", instance);
        return 1;
    }

    //---------------------------------------------------------
    /// <summary>
    ///  AddBlur << CpAdventureImageEffect.AddBlur >>
    /// </summary>
    //---------------------------------------------------------
    private static int AddBlur(ILuaState lua)
    {
        // A colon call such as effect:AddBlur() puts the instance table at index 1. A dot call
        // without it fails this check and raises a Lua error with the message below.
        if(lua.IsTable(1) == false)
        {
            //static
            return lua.L_Error("AddBlur is function not static.");
        }
        // The as-cast yields null if the value at index 1 does not resolve to a
        // CpAdventureImageEffect, and the method call below would then throw.
        var self = CpLuaStackControl.ToInstance(lua, 1) as CpAdventureImageEffect;

        // No arguments are needed beyond the instance, so the stack is cleared right away.
        // Returning 0 gives Lua no results.
        lua.SetTop(0);
        self.AddBlur();

        return 0;
    }
    //---------------------------------------------------------
    /// <summary>
    ///  SetBlurSize << CpAdventureImageEffect.SetBlurSize >>
    /// </summary>
    //---------------------------------------------------------
    private static int SetBlurSize(ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            //static
            return lua.L_Error("SetBlurSize is function not static.");
        }
        var self = CpLuaStackControl.ToInstance(lua, 1) as CpAdventureImageEffect;

        // Layout for effect:SetBlurSize(2, 3, 0.5, e): index 2 gives x = 2, index 3 gives y = 3,
        // index 4 gives time = 0.5, index 5 gives the ease. A missing or non-numeric argument
        // reads as 0, and each double is narrowed to float.
        float x = (float)lua.ToNumber(2);
        float y = (float)lua.ToNumber(3);
        float time = (float)lua.ToNumber(4);
        // The raw integer is cast to the enum with no range check, so scripts must pass values
        // that match CpLuaModuleGalsalorTween.EaseType.
        CpLuaModuleGalsalorTween.EaseType easeType = (CpLuaModuleGalsalorTween.EaseType)lua.ToInteger(5);

        // All arguments are copied into locals first, because after SetTop(0) indices 2 to 5 no
        // longer hold them.
        lua.SetTop(0);
        self.SetBlurSize(x, y, time, easeType);

        return 0;
    }
    //---------------------------------------------------------
    /// <summary>
    ///  AddBloom << CpAdventureImageEffect.AddBloom >>
    /// </summary>
    //---------------------------------------------------------
    private static int AddBloom(ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            //static
            return lua.L_Error("AddBloom is function not static.");
        }
        var self = CpLuaStackControl.ToInstance(lua, 1) as CpAdventureImageEffect;

        lua.SetTop(0);
        self.AddBloom();

        return 0;
    }
    //---------------------------------------------------------
    /// <summary>
    ///  SetBloomIntensity << CpAdventureImageEffect.SetBloomIntensity >>
    /// </summary>
    //---------------------------------------------------------
    private static int SetBloomIntensity(ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            //static
            return lua.L_Error("SetBloomIntensity is function not static.");
        }
        var self = CpLuaStackControl.ToInstance(lua, 1) as CpAdventureImageEffect;

        // The order differs from SetBlurSize: here index 4 is a delay and index 3 is the time. For
        // effect:SetBloomIntensity(1.5, 2, 0.25, e), value = 1.5, time = 2, delay = 0.25.
        float value = (float)lua.ToNumber(2);
        float time = (float)lua.ToNumber(3);
        float delay = (float)lua.ToNumber(4);
        // The ease value uses the same unchecked integer-to-enum cast as in SetBlurSize.
        CpLuaModuleGalsalorTween.EaseType easeType = (CpLuaModuleGalsalorTween.EaseType)lua.ToInteger(5);

        lua.SetTop(0);
        self.SetBloomIntensity(value, time, delay, easeType);

        return 0;
    }
    //---------------------------------------------------------
    /// <summary>
    ///  AddSepiaTone << CpAdventureImageEffect.AddSepiaTone >>
    /// </summary>
    //---------------------------------------------------------
    private static int AddSepiaTone(ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            //static
            return lua.L_Error("AddSepiaTone is function not static.");
        }
        var self = CpLuaStackControl.ToInstance(lua, 1) as CpAdventureImageEffect;

        lua.SetTop(0);
        self.AddSepiaTone();

        return 0;
    }
    //---------------------------------------------------------
    /// <summary>
    ///  AddGrayScale << CpAdventureImageEffect.AddGrayScale >>
    /// </summary>
    //---------------------------------------------------------
    private static int AddGrayScale(ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            //static
            return lua.L_Error("AddGrayScale is function not static.");
        }
        var self = CpLuaStackControl.ToInstance(lua, 1) as CpAdventureImageEffect;

        lua.SetTop(0);
        self.AddGrayScale();

        return 0;
    }
    //---------------------------------------------------------
    /// <summary>
    ///  SetGrayScaleTextureRamp << CpAdventureImageEffect.SetGrayScaleTextureRamp >>
    /// </summary>
    //---------------------------------------------------------
    private static int SetGrayScaleTextureRamp(ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            //static
            return lua.L_Error("SetGrayScaleTextureRamp is function not static.");
        }
        var self = CpLuaStackControl.ToInstance(lua, 1) as CpAdventureImageEffect;

        // The mode is passed on as a plain integer, with no check against any set of modes. If it
        // is missing, the mode becomes 0.
        int mode = lua.ToInteger(2);

        lua.SetTop(0);
        self.SetGrayScaleTextureRamp(mode);

        return 0;
    }
    //---------------------------------------------------------
    /// <summary>
    ///  AddNoiseAndScratches << CpAdventureImageEffect.AddNoiseAndScratches >>
    /// </summary>
    //---------------------------------------------------------
    private static int AddNoiseAndScratches(ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            //static
            return lua.L_Error("AddNoiseAndScratches is function not static.");
        }
        var self = CpLuaStackControl.ToInstance(lua, 1) as CpAdventureImageEffect;

        lua.SetTop(0);
        self.AddNoiseAndScratches();

        return 0;
    }
    //---------------------------------------------------------
    /// <summary>
    ///  AddMotionBlur << CpAdventureImageEffect.AddMotionBlur >>
    /// </summary>
    //---------------------------------------------------------
    private static int AddMotionBlur(ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            //static
            return lua.L_Error("AddMotionBlur is function not static.");
        }
        var self = CpLuaStackControl.ToInstance(lua, 1) as CpAdventureImageEffect;

        lua.SetTop(0);
        self.AddMotionBlur();
            
        return 0;
    }
    //---------------------------------------------------------
    /// <summary>
    ///  SetModtionBlurAmount << CpAdventureImageEffect.SetModtionBlurAmount >>
    /// </summary>
    //---------------------------------------------------------
    private static int SetModtionBlurAmount(ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            //static
            return lua.L_Error("SetModtionBlurAmount is function not static.");
        }
        var self = CpLuaStackControl.ToInstance(lua, 1) as CpAdventureImageEffect;

        // Uses the same layout as SetBlurSize: x, y, time, then the integer ease cast to the enum.
        float x = (float)lua.ToNumber(2);
        float y = (float)lua.ToNumber(3);
        float time = (float)lua.ToNumber(4);
        CpLuaModuleGalsalorTween.EaseType easeType = (CpLuaModuleGalsalorTween.EaseType)lua.ToInteger(5);

        lua.SetTop(0);
        self.SetModtionBlurAmount(x, y, time, easeType);
            
        return 0;
    }
    //---------------------------------------------------------
    /// <summary>
    ///  LoadImage << CpAdventureImageEffect.LoadImage >>
    /// </summary>
    //---------------------------------------------------------
    private static int LoadImage(ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            //static
            return lua.L_Error("LoadImage is function not static.");
        }
        var self = CpLuaStackControl.ToInstance(lua, 1) as CpAdventureImageEffect;

        // The image id is read as an integer. If it is absent, the id becomes 0.
        int id = lua.ToInteger(2);

        lua.SetTop(0);
        self.LoadImage(id);
            
        return 0;
    }
    //---------------------------------------------------------
    /// <summary>
    ///  IsLoadingImage << CpAdventureImageEffect.IsLoadingImage >>
    /// </summary>
    //---------------------------------------------------------
    private static int IsLoadingImage(ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            //static
            return lua.L_Error("IsLoadingImage is function not static.");
        }
        var self = CpLuaStackControl.ToInstance(lua, 1) as CpAdventureImageEffect;

        // The id is read the same way as in LoadImage, so a script can pass the id it loaded and
        // poll until this returns false.
        int id = lua.ToInteger(2);

        lua.SetTop(0);
        // The stack was cleared just before, so the boolean pushed next is the only value on it.
        // Returning 1 hands that value back to Lua.
        var ret0 = self.IsLoadingImage(id);
        lua.PushBoolean(ret0);

        return 1;
    }
    //---------------------------------------------------------
    /// <summary>
    ///  DestoryBloom << CpAdventureImageEffect.DestoryBloom >>
    /// </summary>
    //---------------------------------------------------------
    private static int DestoryBloom(ILuaState lua)
    {
        // The Destory wrappers below all follow one pattern: check the receiver, clear the stack,
        // call the component and return no results.
        if(lua.IsTable(1) == false)
        {
            //static
            return lua.L_Error("DestoryBloom is function not static.");
        }
        var self = CpLuaStackControl.ToInstance(lua, 1) as CpAdventureImageEffect;

        lua.SetTop(0);
        self.DestoryBloom();

        return 0;
    }
    //---------------------------------------------------------
    /// <summary>
    ///  DestoryBlur << CpAdventureImageEffect.DestoryBlur >>
    /// </summary>
    //---------------------------------------------------------
    private static int DestoryBlur(ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            //static
            return lua.L_Error("DestoryBlur is function not static.");
        }
        var self = CpLuaStackControl.ToInstance(lua, 1) as CpAdventureImageEffect;

        lua.SetTop(0);
        self.DestoryBlur();

        return 0;
    }
    //---------------------------------------------------------
    /// <summary>
    ///  DestorySepiaTone << CpAdventureImageEffect.DestorySepiaTone >>
    /// </summary>
    //---------------------------------------------------------
    private static int DestorySepiaTone(ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            //static
            return lua.L_Error("DestorySepiaTone is function not static.");
        }
        var self = CpLuaStackControl.ToInstance(lua, 1) as CpAdventureImageEffect;

        lua.SetTop(0);
        self.DestorySepiaTone();

        return 0;
    }
    //---------------------------------------------------------
    /// <summary>
    ///  DestoryGrayScale << CpAdventureImageEffect.DestoryGrayScale >>
    /// </summary>
    //---------------------------------------------------------
    private static int DestoryGrayScale(ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            //static
            return lua.L_Error("DestoryGrayScale is function not static.");
        }
        var self = CpLuaStackControl.ToInstance(lua, 1) as CpAdventureImageEffect;

        lua.SetTop(0);
        self.DestoryGrayScale();

        return 0;
    }
    //---------------------------------------------------------
    /// <summary>
    ///  DestoryNoiseAndScratches << CpAdventureImageEffect.DestoryNoiseAndScratches >>
    /// </summary>
    //---------------------------------------------------------
    private static int DestoryNoiseAndScratches(ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            //static
            return lua.L_Error("DestoryNoiseAndScratches is function not static.");
        }
        var self = CpLuaStackControl.ToInstance(lua, 1) as CpAdventureImageEffect;

        lua.SetTop(0);
        self.DestoryNoiseAndScratches();

        return 0;
    }
    //---------------------------------------------------------
    /// <summary>
    ///  DestoryMotionBlur << CpAdventureImageEffect.DestoryMotionBlur >>
    /// </summary>
    //---------------------------------------------------------
    private static int DestoryMotionBlur(ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            //static
            return lua.L_Error("DestoryMotionBlur is function not static.");
        }
        var self = CpLuaStackControl.ToInstance(lua, 1) as CpAdventureImageEffect;

        lua.SetTop(0);
        self.DestoryMotionBlur();

        return 0;
    }
    //---------------------------------------------------------
    /// <summary>
    ///  DestoryAll << CpAdventureImageEffect.DestoryAll >>
    /// </summary>
    //---------------------------------------------------------
    private static int DestoryAll(ILuaState lua)
    {
        if(lua.IsTable(1) == false)
        {
            //static
            return lua.L_Error("DestoryAll is function not static.");
        }
        // Same receiver check and cast as the single-effect Destory wrappers above.
        var self = CpLuaStackControl.ToInstance(lua, 1) as CpAdventureImageEffect;

        lua.SetTop(0);
        // Forwards to the component's own DestoryAll. Which effects that removes is decided there.
        self.DestoryAll();

        return 0;
    }
}
}
