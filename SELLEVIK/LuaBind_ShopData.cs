/*
 * Gives Lua scripts on UniLua read-only access to a shop entry record. OpenLib registers a
 * constructor under "New" and a getter for each of twenty fields in one library table, then sets
 * that table's __index to itself. Each getter takes the record as its first argument, checks that
 * it is a table, and maps it back to the C# object with CpLuaStackControl.ToInstance. It then
 * pushes a single value: ten fields as Lua integers, five time fields as unsigned 64-bit numbers
 * and five strings as string or nil. No setter is registered, so fields cannot be written from Lua
 * through this module.
 */
using UnityEngine;
using UniLua;
using System;
using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin;

/// <summary>
/// Has no fields, and all Lua-facing handlers are static, so one registered table works for every
/// record.
/// </summary>
public sealed class LuaBind_ShopData: ICpLuaModule
{
    /// <summary>
    /// This is the module's own name, matching the tag __New passes to PushInstance; it is separate
    /// from the record's Name field that Get_Name reads.
    /// </summary>
    public string    Name        { get { return "ShopData"; } }
    /// <summary>
    /// The wrapped CLR type, and the type every getter casts the unwrapped object to.
    /// </summary>
    public Type      OriginalType{ get { return typeof ( SELLEVIK.Chopin.ShopTable.ShopData ); }}

    /// <summary>
    /// Leaves exactly one value, the finished library table, on the Lua stack, and reports it by
    /// returning 1.
    /// </summary>
    public int OpenLib( ILuaState lua )
    {
        // Twenty Get_ entries plus New. Only names listed here are callable from Lua, so a new
        // getter needs both a method below and an entry here.
        var    functionArray = new NameFuncPair[]{          
            new NameFuncPair("Get_ShopId", Get_ShopId) ,
            new NameFuncPair("Get_Name", Get_Name) ,
            new NameFuncPair("Get_AssetCategoryId", Get_AssetCategoryId) ,
            new NameFuncPair("Get_AssetId", Get_AssetId) ,
            new NameFuncPair("Get_AssetNumber", Get_AssetNumber) ,
            new NameFuncPair("Get_FirstTimeIsFree", Get_FirstTimeIsFree) ,
            new NameFuncPair("Get_FunctionType", Get_FunctionType) ,
            new NameFuncPair("Get_FunctionParameter1", Get_FunctionParameter1) ,
            new NameFuncPair("Get_FunctionParameter2", Get_FunctionParameter2) ,
            new NameFuncPair("Get_FunctionParameter3", Get_FunctionParameter3) ,
            new NameFuncPair("Get_OpenDateTime", Get_OpenDateTime) ,
            new NameFuncPair("Get_CloseDateTime", Get_CloseDateTime) ,
            new NameFuncPair("Get_Description", Get_Description) ,
            new NameFuncPair("Get_CreateTime", Get_CreateTime) ,
            new NameFuncPair("Get_CreateUserId", Get_CreateUserId) ,
            new NameFuncPair("Get_UpdateTime", Get_UpdateTime) ,
            new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId) ,
            new NameFuncPair("Get_DeleteTime", Get_DeleteTime) ,
            new NameFuncPair("Get_DeleteUserId", Get_DeleteUserId) ,
            new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg) ,
            new NameFuncPair("New",__New)
        };
        
        // Creates the table and fills it with the functions under their listed names.
        lua.L_NewLib(functionArray);
        
        // Copies the table reference to the top of the stack so that the next SetField leaves the
        // original in place.
        lua.PushValue ( -1 );
        // Stores the table as its own __index and pops the copy. A table that has this library as
        // its metatable then resolves missing keys such as Get_ShopId here.
        lua.SetField  ( -2, "__index" );

        return 1;
    }

    /// <summary>
    /// Marks the method as a CSharpFunctionDelegate callback, as ahead-of-time compiled Unity
    /// builds require.
    /// </summary>
    [MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
    public static int __New( ILuaState lua )
    {
        // Ignores any Lua arguments and pushes a new default-constructed ShopData tagged
        // "ShopData"; the record's fields start at whatever its parameterless constructor gives.
        CpLuaStackControl.PushInstance( lua, "ShopData", new SELLEVIK.Chopin.ShopTable.ShopData() );
        return 1;
    }

    #region ShopId
    //------------------------------------------------------------
    [MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
    private static int Get_ShopId( ILuaState lua )
    {
        // Slot 1 must hold the instance table, as supplied by shop:Get_ShopId(). A call like
        // ShopData.Get_ShopId() with no argument fails here with the "not static" message.
        if( lua.IsTable(1) == false )
        {
            // L_Error raises a Lua error, so nothing is pushed and the caller's script sees an
            // error instead of a value.
            return lua.L_Error( "Get_ShopId is function not static." );
        }

        // Maps the Lua table back to the wrapped C# object and casts it so that its fields can be
        // read.
        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.ShopTable.ShopData;

        // The id reaches Lua as an integer; the returned 1 is the number of pushed results.
        lua.PushInteger(obj.ShopId);
        return 1;
    }
    #endregion

    #region Name
    //------------------------------------------------------------
    [MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
    private static int Get_Name( ILuaState lua )
    {
        if( lua.IsTable(1) == false )
        {
            return lua.L_Error( "Get_Name is function not static." );
        }

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.ShopTable.ShopData;

        // null check
        if(obj.Name == null)
        {
            // A null record name reaches Lua as nil, so "if shop:Get_Name() then" fails only when
            // no name is set; an empty name is still a string and is truthy in Lua.
            lua.PushNil();
        }
        else
        {
            // A non-null name is copied to Lua as a string.
            lua.PushString(obj.Name);
        }
        return 1;
    }
    #endregion

    #region AssetCategoryId
    //------------------------------------------------------------
    [MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
    private static int Get_AssetCategoryId( ILuaState lua )
    {
        if( lua.IsTable(1) == false )
        {
            return lua.L_Error( "Get_AssetCategoryId is function not static." );
        }

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.ShopTable.ShopData;

        // Category, asset id and asset number are all plain integers with no null case.
        lua.PushInteger(obj.AssetCategoryId);
        return 1;
    }
    #endregion

    #region AssetId
    //------------------------------------------------------------
    [MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
    private static int Get_AssetId( ILuaState lua )
    {
        if( lua.IsTable(1) == false )
        {
            return lua.L_Error( "Get_AssetId is function not static." );
        }

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.ShopTable.ShopData;

        lua.PushInteger(obj.AssetId);
        return 1;
    }
    #endregion

    #region AssetNumber
    //------------------------------------------------------------
    [MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
    private static int Get_AssetNumber( ILuaState lua )
    {
        if( lua.IsTable(1) == false )
        {
            return lua.L_Error( "Get_AssetNumber is function not static." );
        }

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.ShopTable.ShopData;

        lua.PushInteger(obj.AssetNumber);
        return 1;
    }
    #endregion

    #region FirstTimeIsFree
    //------------------------------------------------------------
    [MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
    private static int Get_FirstTimeIsFree( ILuaState lua )
    {
        if( lua.IsTable(1) == false )
        {
            return lua.L_Error( "Get_FirstTimeIsFree is function not static." );
        }

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.ShopTable.ShopData;

        // FirstTimeIsFree is pushed as an integer, not a boolean. Since Lua treats 0 as true,
        // scripts need a numeric comparison such as "== 1" or "~= 0" to read it.
        lua.PushInteger(obj.FirstTimeIsFree);
        return 1;
    }
    #endregion

    #region FunctionType
    //------------------------------------------------------------
    [MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
    private static int Get_FunctionType( ILuaState lua )
    {
        if( lua.IsTable(1) == false )
        {
            return lua.L_Error( "Get_FunctionType is function not static." );
        }

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.ShopTable.ShopData;

        // FunctionType and the three parameters that follow are pushed separately as integers; how
        // they relate to each other is left to the script.
        lua.PushInteger(obj.FunctionType);
        return 1;
    }
    #endregion

    #region FunctionParameter1
    //------------------------------------------------------------
    [MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
    private static int Get_FunctionParameter1( ILuaState lua )
    {
        if( lua.IsTable(1) == false )
        {
            return lua.L_Error( "Get_FunctionParameter1 is function not static." );
        }

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.ShopTable.ShopData;

        // Parameter 1 of the three, each read by its own getter.
        lua.PushInteger(obj.FunctionParameter1);
        return 1;
    }
    #endregion

    #region FunctionParameter2
    //------------------------------------------------------------
    [MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
    private static int Get_FunctionParameter2( ILuaState lua )
    {
        if( lua.IsTable(1) == false )
        {
            return lua.L_Error( "Get_FunctionParameter2 is function not static." );
        }

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.ShopTable.ShopData;

        lua.PushInteger(obj.FunctionParameter2);
        return 1;
    }
    #endregion

    #region FunctionParameter3
    //------------------------------------------------------------
    [MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
    private static int Get_FunctionParameter3( ILuaState lua )
    {
        if( lua.IsTable(1) == false )
        {
            return lua.L_Error( "Get_FunctionParameter3 is function not static." );
        }

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.ShopTable.ShopData;

        lua.PushInteger(obj.FunctionParameter3);
        return 1;
    }
    #endregion

    #region OpenDateTime
    //------------------------------------------------------------
    [MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
    private static int Get_OpenDateTime( ILuaState lua )
    {
        if( lua.IsTable(1) == false )
        {
            return lua.L_Error( "Get_OpenDateTime is function not static." );
        }

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.ShopTable.ShopData;

        // Converted to ulong before PushUInt64. If the field's type is signed, a negative value
        // wraps in the default unchecked context; for example, -1 becomes 18446744073709551615.
        lua.PushUInt64((ulong)obj.OpenDateTime);
        return 1;
    }
    #endregion

    #region CloseDateTime
    //------------------------------------------------------------
    [MonoPInvokeCallback( typeof( CSharpFunctionDelegate ) )]
    private static int Get_CloseDateTime( ILuaState lua )
    {
        if( lua.IsTable(1) == false )
        {
            return lua.L_Error( "Get_CloseDateTime is function not static." );
        }

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.ShopTable.ShopData;

        // CloseDateTime passes through the same conversion as OpenDateTime, so a script comparing
        // the two works on values of one numeric kind.
        lua.PushUInt64((ulong)obj.CloseDateTime);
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

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.ShopTable.ShopData;

        // null check
        if(obj.Description == null)
        {
            // A missing description becomes nil rather than an empty string; all five string
            // getters here share this rule.
            lua.PushNil();
        }
        else
        {
            lua.PushString(obj.Description);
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

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.ShopTable.ShopData;

        // CreateTime uses the same unsigned conversion as the open and close times.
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

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.ShopTable.ShopData;

        // null check
        if(obj.CreateUserId == null)
        {
            lua.PushNil();
        }
        else
        {
            // The creating user id arrives as a string, or as nil when unset.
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

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.ShopTable.ShopData;

        // UpdateTime is pushed in the same ulong form as CreateTime.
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

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.ShopTable.ShopData;

        // null check
        if(obj.UpdateUserId == null)
        {
            lua.PushNil();
        }
        else
        {
            // A set update user id is copied to Lua as a string.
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

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.ShopTable.ShopData;

        // DeleteTime is the last of the five fields pushed through PushUInt64.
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

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.ShopTable.ShopData;

        // null check
        if(obj.DeleteUserId == null)
        {
            lua.PushNil();
        }
        else
        {
            // A set delete user id is copied to Lua as a string; a null one became nil above.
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

        var    obj        = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.ShopTable.ShopData;

        // DeleteFlg arrives as an integer, not a boolean, so "if shop:Get_DeleteFlg() then" is
        // true even for 0; compare it with a number instead.
        lua.PushInteger(obj.DeleteFlg);
        return 1;
    }
    #endregion
}
