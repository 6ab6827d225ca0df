/*
 * Exposes a read-only view of a purchase record to Lua scripts running on UniLua. OpenLib builds
 * one library table that holds a constructor under "New" and one getter per field, and makes that
 * table its own __index so it can serve as a lookup fallback. Each getter expects the record as
 * its first argument (colon-call style) and maps it back to the C# object through
 * CpLuaStackControl.ToInstance. It then pushes exactly one Lua value: an integer, an unsigned
 * 64-bit number for the three time fields, or a string or nil. No setter is registered, so scripts
 * can create and read records but not change them through this module.
 */
using UnityEngine;
using UniLua;
using System;
using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin;

/// <summary>
/// Holds no fields and every Lua entry point is static, so the single table built by OpenLib serves
/// all records.
/// </summary>
public sealed class LuaBind_PurchaseData: ICpLuaModule
{
    /// <summary>
    /// Identifies the module by the same literal that __New passes to PushInstance when it wraps a
    /// new record.
    /// </summary>
    public string    Name        { get { return "PurchaseData"; } }
    /// <summary>
    /// The CLR type the getters read from; each getter casts the unwrapped object to this type
    /// before touching a field.
    /// </summary>
    public Type      OriginalType{ get { return typeof ( SELLEVIK.Chopin.PurchaseTable.PurchaseData ); }}

    /// <summary>
    /// Builds the library table and leaves it on the Lua stack; returning 1 tells the caller that
    /// one result is on the stack.
    /// </summary>
    public int OpenLib( ILuaState lua )
    {
        // Maps Lua-visible names to the static handlers: nineteen Get_ functions, one per exposed
        // field, plus New. A getter defined below but left out of this array cannot be reached
        // from Lua.
        var    functionArray = new NameFuncPair[]{          
            new NameFuncPair("Get_PurchaseId", Get_PurchaseId) ,
            new NameFuncPair("Get_OsType", Get_OsType) ,
            new NameFuncPair("Get_ProductType", Get_ProductType) ,
            new NameFuncPair("Get_ProductTitle", Get_ProductTitle) ,
            new NameFuncPair("Get_ProductId", Get_ProductId) ,
            new NameFuncPair("Get_TierVer", Get_TierVer) ,
            new NameFuncPair("Get_Tier", Get_Tier) ,
            new NameFuncPair("Get_Priority", Get_Priority) ,
            new NameFuncPair("Get_DisplayType", Get_DisplayType) ,
            new NameFuncPair("Get_LimitCount", Get_LimitCount) ,
            new NameFuncPair("Get_Description", Get_Description) ,
            new NameFuncPair("Get_ImagePath", Get_ImagePath) ,
            new NameFuncPair("Get_CreateTime", Get_CreateTime) ,
            new NameFuncPair("Get_CreateUserId", Get_CreateUserId) ,
            new NameFuncPair("Get_UpdateTime", Get_UpdateTime) ,
            new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId) ,
            new NameFuncPair("Get_DeleteTime", Get_DeleteTime) ,
            new NameFuncPair("Get_DeleteUserId", Get_DeleteUserId) ,
            new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg) ,
            new NameFuncPair("New",__New)
        };
        
        // Creates a new table and stores each pair's function under its name, leaving that table
        // on top of the stack.
        lua.L_NewLib(functionArray);
        
        // Duplicates the table reference so that SetField can assign into the original at index -2
        // while consuming the copy; without the copy, -2 would point below the library table.
        lua.PushValue ( -1 );
        // Sets table.__index = table and pops the copy, so any table using this library as its
        // metatable finds Get_… and New by __index lookup.
        lua.SetField  ( -2, "__index" );

        // Only the library table remains above what the caller had on the stack.
        return 1;
    }

    /// <summary>
    /// Marks the method as a CSharpFunctionDelegate callback, as Mono and IL2CPP ahead-of-time
    /// builds require for static methods handed over as delegates.
    /// </summary>
    [MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
    public static int __New( ILuaState lua )
    {
        // Reads no arguments, so every call yields a fresh default-constructed record tagged
        // "PurchaseData". Its fields hold whatever the parameterless constructor sets.
        CpLuaStackControl.PushInstance( lua, "PurchaseData", new SELLEVIK.Chopin.PurchaseTable.PurchaseData() );
        return 1;
    }

    #region PurchaseId
    //------------------------------------------------------------
    [MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
    private static int Get_PurchaseId( ILuaState lua )
    {
        // Rejects a dot-call without an object: PurchaseData.Get_PurchaseId() leaves slot 1 empty,
        // while rec:Get_PurchaseId() passes the instance table there. Every getter repeats this
        // check with its own name in the message.
        if( lua.IsTable(1) == false )
        {
            // L_Error raises a Lua error carrying the message, so no value is pushed; the return
            // only satisfies the C# signature.
            return lua.L_Error( "Get_PurchaseId is function not static." );
        }

        // ToInstance maps the Lua table in slot 1 back to the C# object it wraps, and the cast
        // restores the PurchaseData type for field access.
        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.PurchaseTable.PurchaseData;

        // The numeric field reaches Lua as an integer, and the returned 1 is the count of pushed
        // results.
        lua.PushInteger(obj.PurchaseId);
        return 1;
    }
    #endregion

    #region OsType
    //------------------------------------------------------------
    [MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
    private static int Get_OsType( ILuaState lua )
    {
        if( lua.IsTable(1) == false )
        {
            return lua.L_Error( "Get_OsType is function not static." );
        }

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.PurchaseTable.PurchaseData;

        lua.PushInteger(obj.OsType);
        return 1;
    }
    #endregion

    #region ProductType
    //------------------------------------------------------------
    [MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
    private static int Get_ProductType( ILuaState lua )
    {
        if( lua.IsTable(1) == false )
        {
            return lua.L_Error( "Get_ProductType is function not static." );
        }

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.PurchaseTable.PurchaseData;

        lua.PushInteger(obj.ProductType);
        return 1;
    }
    #endregion

    #region ProductTitle
    //------------------------------------------------------------
    [MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
    private static int Get_ProductTitle( ILuaState lua )
    {
        if( lua.IsTable(1) == false )
        {
            return lua.L_Error( "Get_ProductTitle is function not static." );
        }

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.PurchaseTable.PurchaseData;

        // null check
        if(obj.ProductTitle == null)
        {
            // Pushing nil for a null C# string gives scripts a value they can test with "if title
            // then". A present title, even an empty one, arrives as a Lua string, which Lua treats
            // as true.
            lua.PushNil();
        }
        else
        {
            // A non-null title is copied to the Lua stack as a string.
            lua.PushString(obj.ProductTitle);
        }
        return 1;
    }
    #endregion

    #region ProductId
    //------------------------------------------------------------
    [MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
    private static int Get_ProductId( ILuaState lua )
    {
        if( lua.IsTable(1) == false )
        {
            return lua.L_Error( "Get_ProductId is function not static." );
        }

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.PurchaseTable.PurchaseData;

        // null check
        if(obj.ProductId == null)
        {
            // ProductId follows the same nil-for-null rule; all seven string getters in this class
            // do.
            lua.PushNil();
        }
        else
        {
            lua.PushString(obj.ProductId);
        }
        return 1;
    }
    #endregion

    #region TierVer
    //------------------------------------------------------------
    [MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
    private static int Get_TierVer( ILuaState lua )
    {
        if( lua.IsTable(1) == false )
        {
            return lua.L_Error( "Get_TierVer is function not static." );
        }

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.PurchaseTable.PurchaseData;

        lua.PushInteger(obj.TierVer);
        return 1;
    }
    #endregion

    #region Tier
    //------------------------------------------------------------
    [MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
    private static int Get_Tier( ILuaState lua )
    {
        if( lua.IsTable(1) == false )
        {
            return lua.L_Error( "Get_Tier is function not static." );
        }

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.PurchaseTable.PurchaseData;

        lua.PushInteger(obj.Tier);
        return 1;
    }
    #endregion

    #region Priority
    //------------------------------------------------------------
    [MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
    private static int Get_Priority( ILuaState lua )
    {
        if( lua.IsTable(1) == false )
        {
            return lua.L_Error( "Get_Priority is function not static." );
        }

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.PurchaseTable.PurchaseData;

        lua.PushInteger(obj.Priority);
        return 1;
    }
    #endregion

    #region DisplayType
    //------------------------------------------------------------
    [MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
    private static int Get_DisplayType( ILuaState lua )
    {
        if( lua.IsTable(1) == false )
        {
            return lua.L_Error( "Get_DisplayType is function not static." );
        }

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.PurchaseTable.PurchaseData;

        lua.PushInteger(obj.DisplayType);
        return 1;
    }
    #endregion

    #region LimitCount
    //------------------------------------------------------------
    [MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
    private static int Get_LimitCount( ILuaState lua )
    {
        if( lua.IsTable(1) == false )
        {
            return lua.L_Error( "Get_LimitCount is function not static." );
        }

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.PurchaseTable.PurchaseData;

        lua.PushInteger(obj.LimitCount);
        return 1;
    }
    #endregion

    #region Description
    //------------------------------------------------------------
    [MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
    private static int Get_Description( ILuaState lua )
    {
        if( lua.IsTable(1) == false )
        {
            return lua.L_Error( "Get_Description is function not static." );
        }

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.PurchaseTable.PurchaseData;

        // null check
        if(obj.Description == null)
        {
            // A missing description reaches Lua as nil, not as an empty string.
            lua.PushNil();
        }
        else
        {
            lua.PushString(obj.Description);
        }
        return 1;
    }
    #endregion

    #region ImagePath
    //------------------------------------------------------------
    [MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
    private static int Get_ImagePath( ILuaState lua )
    {
        if( lua.IsTable(1) == false )
        {
            return lua.L_Error( "Get_ImagePath is function not static." );
        }

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.PurchaseTable.PurchaseData;

        // null check
        if(obj.ImagePath == null)
        {
            // A null image path becomes nil, so a script can skip loading when the result is nil.
            lua.PushNil();
        }
        else
        {
            lua.PushString(obj.ImagePath);
        }
        return 1;
    }
    #endregion

    #region CreateTime
    //------------------------------------------------------------
    [MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
    private static int Get_CreateTime( ILuaState lua )
    {
        if( lua.IsTable(1) == false )
        {
            return lua.L_Error( "Get_CreateTime is function not static." );
        }

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.PurchaseTable.PurchaseData;

        // The field is converted to ulong before PushUInt64. If its type is signed, a negative
        // value wraps in the default unchecked context; for example, -1 arrives as
        // 18446744073709551615.
        lua.PushUInt64((ulong)obj.CreateTime);
        return 1;
    }
    #endregion

    #region CreateUserId
    //------------------------------------------------------------
    [MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
    private static int Get_CreateUserId( ILuaState lua )
    {
        if( lua.IsTable(1) == false )
        {
            return lua.L_Error( "Get_CreateUserId is function not static." );
        }

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.PurchaseTable.PurchaseData;

        // null check
        if(obj.CreateUserId == null)
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString(obj.CreateUserId);
        }
        return 1;
    }
    #endregion

    #region UpdateTime
    //------------------------------------------------------------
    [MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
    private static int Get_UpdateTime( ILuaState lua )
    {
        if( lua.IsTable(1) == false )
        {
            return lua.L_Error( "Get_UpdateTime is function not static." );
        }

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.PurchaseTable.PurchaseData;

        // UpdateTime goes through the same ulong conversion as CreateTime, so both reach Lua in
        // the same numeric form.
        lua.PushUInt64((ulong)obj.UpdateTime);
        return 1;
    }
    #endregion

    #region UpdateUserId
    //------------------------------------------------------------
    [MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
    private static int Get_UpdateUserId( ILuaState lua )
    {
        if( lua.IsTable(1) == false )
        {
            return lua.L_Error( "Get_UpdateUserId is function not static." );
        }

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.PurchaseTable.PurchaseData;

        // null check
        if(obj.UpdateUserId == null)
        {
            lua.PushNil();
        }
        else
        {
            lua.PushString(obj.UpdateUserId);
        }
        return 1;
    }
    #endregion

    #region DeleteTime
    //------------------------------------------------------------
    [MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
    private static int Get_DeleteTime( ILuaState lua )
    {
        if( lua.IsTable(1) == false )
        {
            return lua.L_Error( "Get_DeleteTime is function not static." );
        }

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.PurchaseTable.PurchaseData;

        // DeleteTime uses the same unsigned conversion as the other two time getters.
        lua.PushUInt64((ulong)obj.DeleteTime);
        return 1;
    }
    #endregion

    #region DeleteUserId
    //------------------------------------------------------------
    [MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
    private static int Get_DeleteUserId( ILuaState lua )
    {
        if( lua.IsTable(1) == false )
        {
            return lua.L_Error( "Get_DeleteUserId is function not static." );
        }

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.PurchaseTable.PurchaseData;

        // null check
        if(obj.DeleteUserId == null)
        {
            // User id fields come back as strings, or as nil when unset.
            lua.PushNil();
        }
        else
        {
            lua.PushString(obj.DeleteUserId);
        }
        return 1;
    }
    #endregion

    #region DeleteFlg
    //------------------------------------------------------------
    [MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
    private static int Get_DeleteFlg( ILuaState lua )
    {
        if( lua.IsTable(1) == false )
        {
            return lua.L_Error( "Get_DeleteFlg is function not static." );
        }

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.PurchaseTable.PurchaseData;

        // DeleteFlg is pushed as an integer, not a Lua boolean. In Lua, 0 is truthy, so "if
        // rec:Get_DeleteFlg() then" passes even for 0, and scripts must compare it with a number.
        lua.PushInteger(obj.DeleteFlg);
        return 1;
    }
    #endregion
}
