/*
 * Exposes HelpData records to Lua scripts through one module table that holds getter functions and
 * a New constructor and serves as its own __index. A script creates an instance with New, then
 * calls getters with colon syntax so the instance arrives as argument 1, and each getter pushes
 * one property as a single result. Strings map to nil when null, the create and update times to
 * unsigned 64-bit integers, and the remaining fields, including the delete flag, to integers.
 */
using System;
using UniLua;
using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin;
using static SELLEVIK.Chopin.HelpTable;

public sealed class LuaBind_HelpData : ICpLuaModule
{
    public LuaBind_HelpData()
    {
    }

    public string Name
    {
        get { return "HelpData"; }
    }

    public Type OriginalType
    {
        get { return typeof(HelpData); }
    }

    public int OpenLib( ILuaState lua )
    {
        NameFuncPair[] define_funcs = new NameFuncPair[]
        {
			new NameFuncPair( "Get_HelpId" , Get_HelpId  ),
			new NameFuncPair( "Get_HelpTitle" , Get_HelpTitle  ),
			new NameFuncPair( "Get_HelpDetail" , Get_HelpDetail  ),
			new NameFuncPair( "Get_ParentHelpId" , Get_ParentHelpId  ),
			new NameFuncPair( "Get_DeviceType" , Get_DeviceType  ),
			new NameFuncPair( "Get_SortWeight" , Get_SortWeight  ),
			new NameFuncPair( "Get_CreateTime" , Get_CreateTime  ),
			new NameFuncPair( "Get_CreateUserId" , Get_CreateUserId  ),
			new NameFuncPair( "Get_UpdateTime" , Get_UpdateTime  ),
			new NameFuncPair( "Get_UpdateUserId" , Get_UpdateUserId  ),
			new NameFuncPair( "Get_DeleteFlg" , Get_DeleteFlg  ),
            new NameFuncPair( "New" , __New )
        };

        // After L_NewLib the table is at index -1; the PushValue copy is consumed by SetField(-2,
        // ...), which writes it into the original, leaving only the table on the stack for the
        // return of 1.
        lua.L_NewLib( define_funcs );
        lua.PushValue( -1 );
        lua.SetField( -2, "__index" );

        return 1;
    }
	
	
	public static int __New( ILuaState lua )
	{
		// Creates a fresh record and pushes it tagged with the module name; the single result is
		// the new instance.
		CpLuaStackControl.PushInstance(lua, "HelpData", new HelpData());
		return 1;
	}

	private static int Get_HelpId( ILuaState lua )
	{
		// Rejects calls whose first argument is not a table, which is what happens when a getter
		// is called with a dot and no self argument.
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error( "Get_HelpId is function not static." );
		}
		
		HelpData _this = CpLuaStackControl.ToInstance(lua, 1) as HelpData;
		
            lua.PushInteger(_this.HelpId);
		return 1;
	}
	private static int Get_HelpTitle( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error( "Get_HelpTitle is function not static." );
		}
		
		HelpData _this = CpLuaStackControl.ToInstance(lua, 1) as HelpData;
		
            // Null titles reach Lua as nil rather than as an empty string.
            if(_this.HelpTitle == null) {
            lua.PushNil();
        } else {
            lua.PushString(_this.HelpTitle);
            }
		return 1;
	}
	private static int Get_HelpDetail( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error( "Get_HelpDetail is function not static." );
		}
		
		HelpData _this = CpLuaStackControl.ToInstance(lua, 1) as HelpData;
		
            // The detail text follows the same rule: nil when null, otherwise the string itself.
            if(_this.HelpDetail == null) {
            lua.PushNil();
        } else {
            lua.PushString(_this.HelpDetail);
            }
		return 1;
	}
	private static int Get_ParentHelpId( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error( "Get_ParentHelpId is function not static." );
		}
		
		HelpData _this = CpLuaStackControl.ToInstance(lua, 1) as HelpData;
		
            lua.PushInteger(_this.ParentHelpId);
		return 1;
	}
	private static int Get_DeviceType( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error( "Get_DeviceType is function not static." );
		}
		
		HelpData _this = CpLuaStackControl.ToInstance(lua, 1) as HelpData;
		
            lua.PushInteger(_this.DeviceType);
		return 1;
	}
	private static int Get_SortWeight( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error( "Get_SortWeight is function not static." );
		}
		
		HelpData _this = CpLuaStackControl.ToInstance(lua, 1) as HelpData;
		
            lua.PushInteger(_this.SortWeight);
		return 1;
	}
	private static int Get_CreateTime( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error( "Get_CreateTime is function not static." );
		}
		
		HelpData _this = CpLuaStackControl.ToInstance(lua, 1) as HelpData;
		
            // Cast to UInt64 before pushing, so Lua receives the value as an unsigned 64-bit
            // number.
            lua.PushUInt64((UInt64) _this.CreateTime);
		return 1;
	}
	private static int Get_CreateUserId( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error( "Get_CreateUserId is function not static." );
		}
		
		HelpData _this = CpLuaStackControl.ToInstance(lua, 1) as HelpData;
		
            lua.PushInteger(_this.CreateUserId);
		return 1;
	}
	private static int Get_UpdateTime( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error( "Get_UpdateTime is function not static." );
		}
		
		HelpData _this = CpLuaStackControl.ToInstance(lua, 1) as HelpData;
		
            lua.PushUInt64((UInt64) _this.UpdateTime);
		return 1;
	}
	private static int Get_UpdateUserId( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error( "Get_UpdateUserId is function not static." );
		}
		
		HelpData _this = CpLuaStackControl.ToInstance(lua, 1) as HelpData;
		
            lua.PushInteger(_this.UpdateUserId);
		return 1;
	}
	private static int Get_DeleteFlg( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error( "Get_DeleteFlg is function not static." );
		}
		
		HelpData _this = CpLuaStackControl.ToInstance(lua, 1) as HelpData;
		
            // Pushed as an integer rather than a boolean: in Lua only nil and false are falsy, so
            // if obj:Get_DeleteFlg() then is true even for 0, and scripts must compare the result
            // with a number instead of relying on truthiness.
            lua.PushInteger(_this.DeleteFlg);
		return 1;
	}
}
