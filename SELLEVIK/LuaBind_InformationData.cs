/*
 * Exposes InformationData records to Lua scripts as objects with read-only getters. OpenLib builds
 * one table holding fourteen getter functions and a New constructor and points its __index at
 * itself, so instances using it as a metatable resolve method names there. New pushes a fresh
 * record; each getter checks that argument 1 is a table, converts it back to the record and pushes
 * one property as its single result. Text fields become strings or nil, the open, close, create
 * and update times become unsigned 64-bit integers, and the remaining numeric fields and the
 * delete flag become integers.
 */
using System;
using UniLua;
using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin;
using InformationData = SELLEVIK.Chopin.InformationTable.InformationData;

public sealed class LuaBind_InformationData : ICpLuaModule
{
    public LuaBind_InformationData()
    {
    }

    /// <summary>
    /// Name returns the same string that __New passes to PushInstance when it tags new instances.
    /// </summary>
    public string Name
    {
        get { return "InformationData"; }
    }

    public Type OriginalType
    {
        get { return typeof(InformationData); }
    }

    public int OpenLib( ILuaState lua )
    {
        NameFuncPair[] define_funcs = new NameFuncPair[]
        {
			new NameFuncPair( "Get_InformationId" , Get_InformationId  ),
			new NameFuncPair( "Get_Title" , Get_Title  ),
			new NameFuncPair( "Get_CategoryTitle" , Get_CategoryTitle  ),
			new NameFuncPair( "Get_CategoryTitleColor" , Get_CategoryTitleColor  ),
			new NameFuncPair( "Get_OsType" , Get_OsType  ),
			new NameFuncPair( "Get_SortWeight" , Get_SortWeight  ),
			new NameFuncPair( "Get_OpenDateTime" , Get_OpenDateTime  ),
			new NameFuncPair( "Get_CloseDateTime" , Get_CloseDateTime  ),
			new NameFuncPair( "Get_SpriteName" , Get_SpriteName  ),
			new NameFuncPair( "Get_CreateTime" , Get_CreateTime  ),
			new NameFuncPair( "Get_CreateUserId" , Get_CreateUserId  ),
			new NameFuncPair( "Get_UpdateTime" , Get_UpdateTime  ),
			new NameFuncPair( "Get_UpdateUserId" , Get_UpdateUserId  ),
			new NameFuncPair( "Get_DeleteFlg" , Get_DeleteFlg  ),
            new NameFuncPair( "New" , __New )
        };

        // The three calls leave one table on the stack whose __index field is the table itself;
        // without the SetField, colon calls on instances that use this table as their metatable
        // would not find the getters.
        lua.L_NewLib( define_funcs );
        lua.PushValue( -1 );
        lua.SetField( -2, "__index" );

        // The library table is the one returned value.
        return 1;
    }
	
	
	public static int __New( ILuaState lua )
	{
		CpLuaStackControl.PushInstance(lua, "InformationData", new InformationData());
		return 1;
	}

	private static int Get_InformationId( ILuaState lua )
	{
		// Every getter starts with this check; a non-table first argument, for example a call
		// without self, raises a Lua error whose message carries the getter's name.
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error( "Get_InformationId is function not static." );
		}
		
		// ToInstance maps the Lua table at argument 1 back to the C# object it stands for, cast
		// here to InformationData.
		InformationData _this = CpLuaStackControl.ToInstance(lua, 1) as InformationData;
		
            lua.PushInteger(_this.InformationId);
		return 1;
	}
	private static int Get_Title( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error( "Get_Title is function not static." );
		}
		
		InformationData _this = CpLuaStackControl.ToInstance(lua, 1) as InformationData;
		
            if(_this.Title == null) {
            lua.PushNil();
        } else {
            lua.PushString(_this.Title);
            }
		return 1;
	}
	private static int Get_CategoryTitle( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error( "Get_CategoryTitle is function not static." );
		}
		
		InformationData _this = CpLuaStackControl.ToInstance(lua, 1) as InformationData;
		
            if(_this.CategoryTitle == null) {
            lua.PushNil();
        } else {
            lua.PushString(_this.CategoryTitle);
            }
		return 1;
	}
	private static int Get_CategoryTitleColor( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error( "Get_CategoryTitleColor is function not static." );
		}
		
		InformationData _this = CpLuaStackControl.ToInstance(lua, 1) as InformationData;
		
            // The colour is handed over as a string, or nil when null; this code does not parse
            // it.
            if(_this.CategoryTitleColor == null) {
            lua.PushNil();
        } else {
            lua.PushString(_this.CategoryTitleColor);
            }
		return 1;
	}
	private static int Get_OsType( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error( "Get_OsType is function not static." );
		}
		
		InformationData _this = CpLuaStackControl.ToInstance(lua, 1) as InformationData;
		
            lua.PushInteger(_this.OsType);
		return 1;
	}
	private static int Get_SortWeight( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error( "Get_SortWeight is function not static." );
		}
		
		InformationData _this = CpLuaStackControl.ToInstance(lua, 1) as InformationData;
		
            lua.PushInteger(_this.SortWeight);
		return 1;
	}
	private static int Get_OpenDateTime( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error( "Get_OpenDateTime is function not static." );
		}
		
		InformationData _this = CpLuaStackControl.ToInstance(lua, 1) as InformationData;
		
            // Open and close times use the same UInt64 conversion as the create and update times.
            lua.PushUInt64((UInt64) _this.OpenDateTime);
		return 1;
	}
	private static int Get_CloseDateTime( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error( "Get_CloseDateTime is function not static." );
		}
		
		InformationData _this = CpLuaStackControl.ToInstance(lua, 1) as InformationData;
		
            lua.PushUInt64((UInt64) _this.CloseDateTime);
		return 1;
	}
	private static int Get_SpriteName( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error( "Get_SpriteName is function not static." );
		}
		
		InformationData _this = CpLuaStackControl.ToInstance(lua, 1) as InformationData;
		
            // A null sprite name becomes nil, so a script can check for nil before using the name.
            if(_this.SpriteName == null) {
            lua.PushNil();
        } else {
            lua.PushString(_this.SpriteName);
            }
		return 1;
	}
	private static int Get_CreateTime( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error( "Get_CreateTime is function not static." );
		}
		
		InformationData _this = CpLuaStackControl.ToInstance(lua, 1) as InformationData;
		
            lua.PushUInt64((UInt64) _this.CreateTime);
		return 1;
	}
	private static int Get_CreateUserId( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error( "Get_CreateUserId is function not static." );
		}
		
		InformationData _this = CpLuaStackControl.ToInstance(lua, 1) as InformationData;
		
            lua.PushInteger(_this.CreateUserId);
		return 1;
	}
	private static int Get_UpdateTime( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error( "Get_UpdateTime is function not static." );
		}
		
		InformationData _this = CpLuaStackControl.ToInstance(lua, 1) as InformationData;
		
            lua.PushUInt64((UInt64) _this.UpdateTime);
		return 1;
	}
	private static int Get_UpdateUserId( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error( "Get_UpdateUserId is function not static." );
		}
		
		InformationData _this = CpLuaStackControl.ToInstance(lua, 1) as InformationData;
		
            lua.PushInteger(_this.UpdateUserId);
		return 1;
	}
	private static int Get_DeleteFlg( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error( "Get_DeleteFlg is function not static." );
		}
		
		InformationData _this = CpLuaStackControl.ToInstance(lua, 1) as InformationData;
		
            // Pushed as an integer: a 0 returned here is still truthy in Lua, so test it with a
            // numeric comparison rather than with if alone.
            lua.PushInteger(_this.DeleteFlg);
		return 1;
	}
}
