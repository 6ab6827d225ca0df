/*
 * Exposes HateTypeData records to Lua scripts as read-only objects. OpenLib registers a table of
 * getter functions plus a New constructor, and makes that table its own __index so instances that
 * use it as a metatable find the getters by name. Each getter expects the instance as its first
 * argument, as Lua colon-call syntax passes it, reads one property and pushes it as a single Lua
 * result.
 */
using System;
using UniLua;
using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin;
using static SELLEVIK.Chopin.HateTypeTable;

public sealed class LuaBind_HateTypeData : ICpLuaModule
{
    public LuaBind_HateTypeData()
    {
    }

    public string Name
    {
        get { return "HateTypeData"; }
    }

    public Type OriginalType
    {
        get { return typeof(HateTypeData); }
    }

    public int OpenLib( ILuaState lua )
    {
        NameFuncPair[] define_funcs = new NameFuncPair[]
        {
			new NameFuncPair( "Get_HateTypeId" , Get_HateTypeId  ),
			new NameFuncPair( "Get_KindName" , Get_KindName  ),
			new NameFuncPair( "Get_KindId" , Get_KindId  ),
			new NameFuncPair( "Get_CreateTime" , Get_CreateTime  ),
			new NameFuncPair( "Get_CreateUserId" , Get_CreateUserId  ),
			new NameFuncPair( "Get_UpdateTime" , Get_UpdateTime  ),
			new NameFuncPair( "Get_UpdateUserId" , Get_UpdateUserId  ),
			new NameFuncPair( "Get_DeleteFlg" , Get_DeleteFlg  ),
            new NameFuncPair( "New" , __New )
        };

        // L_NewLib leaves the new function table on top of the stack; duplicating it and storing
        // the copy under __index sets table.__index = table, so a call such as obj:Get_KindId() on
        // an instance using this table as its metatable resolves to these functions.
        lua.L_NewLib( define_funcs );
        lua.PushValue( -1 );
        lua.SetField( -2, "__index" );

        // The library table is the one value returned to the caller.
        return 1;
    }
	
	
	public static int __New( ILuaState lua )
	{
		// The tag string is the same one Name returns, and the single result is the new instance.
		CpLuaStackControl.PushInstance(lua, "HateTypeData", new HateTypeData());
		return 1;
	}

	private static int Get_HateTypeId( ILuaState lua )
	{
		// Argument 1 must be the instance table; a call like HateTypeData.Get_HateTypeId() without
		// self fails here with a Lua error before ToInstance is reached.
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error( "Get_HateTypeId is function not static." );
		}
		
		HateTypeData _this = CpLuaStackControl.ToInstance(lua, 1) as HateTypeData;
		
            lua.PushInteger(_this.HateTypeId);
		return 1;
	}
	private static int Get_KindName( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error( "Get_KindName is function not static." );
		}
		
		HateTypeData _this = CpLuaStackControl.ToInstance(lua, 1) as HateTypeData;
		
            // A null C# string becomes Lua nil, not an empty string, so scripts can tell a missing
            // name apart.
            if(_this.KindName == null) {
            lua.PushNil();
        } else {
            lua.PushString(_this.KindName);
            }
		return 1;
	}
	private static int Get_KindId( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error( "Get_KindId is function not static." );
		}
		
		HateTypeData _this = CpLuaStackControl.ToInstance(lua, 1) as HateTypeData;
		
            lua.PushInteger(_this.KindId);
		return 1;
	}
	private static int Get_CreateTime( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error( "Get_CreateTime is function not static." );
		}
		
		HateTypeData _this = CpLuaStackControl.ToInstance(lua, 1) as HateTypeData;
		
            // The time value is converted to an unsigned 64-bit integer before it is pushed.
            lua.PushUInt64((UInt64) _this.CreateTime);
		return 1;
	}
	private static int Get_CreateUserId( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error( "Get_CreateUserId is function not static." );
		}
		
		HateTypeData _this = CpLuaStackControl.ToInstance(lua, 1) as HateTypeData;
		
            lua.PushInteger(_this.CreateUserId);
		return 1;
	}
	private static int Get_UpdateTime( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error( "Get_UpdateTime is function not static." );
		}
		
		HateTypeData _this = CpLuaStackControl.ToInstance(lua, 1) as HateTypeData;
		
            lua.PushUInt64((UInt64) _this.UpdateTime);
		return 1;
	}
	private static int Get_UpdateUserId( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error( "Get_UpdateUserId is function not static." );
		}
		
		HateTypeData _this = CpLuaStackControl.ToInstance(lua, 1) as HateTypeData;
		
            lua.PushInteger(_this.UpdateUserId);
		return 1;
	}
	private static int Get_DeleteFlg( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) ) {
			return lua.L_Error( "Get_DeleteFlg is function not static." );
		}
		
		HateTypeData _this = CpLuaStackControl.ToInstance(lua, 1) as HateTypeData;
		
            // This record's flag reaches Lua as a boolean, so a script can test it directly with
            // if.
            lua.PushBoolean(_this.DeleteFlg);
		return 1;
	}
}
