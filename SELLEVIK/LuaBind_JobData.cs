// ******************************************************************
// LuaBind_JobData.cs
//
// バインディングクラスのソースファイル
//
// Auto Generate By ClassDefine.lua ( Ver:2.0.0.0 )
// ******************************************************************

using System;
using UniLua;
using SELLEVIK.Chopin.Script;

/// <summary>
/// Exposes SELLEVIK.Chopin.JobTable.JobData to UniLua scripts as a module named "JobData" that
/// offers a constructor and read-only getters. A host that handles ICpLuaModule objects can read
/// Name and OriginalType and call OpenLib, which builds one table holding every function and makes
/// that table its own __index. New pushes a fresh JobData through CpLuaStackControl.PushInstance.
/// Each getter pulls the instance back from stack slot 1 with CpLuaStackControl.ToInstance, pushes
/// one field and returns 1. Integer fields go through PushInteger, strings through PushString or
/// nil, and the two time fields through PushUInt64. No setter is registered, so scripts cannot
/// change a field through this module.
/// </summary>
public sealed class LuaBind_JobData : ICpLuaModule
{
	/// <summary>
	/// The module name "JobData". __New passes the same literal to PushInstance, so changing one
	/// without the other makes the two names disagree.
	/// </summary>
	public string Name
	{
		get { return "JobData"; }
	}

	/// <summary>
	/// Reports the wrapped CLR type, which is the same type __New constructs and every getter casts
	/// to.
	/// </summary>
	public Type OriginalType
	{
		get { return typeof(SELLEVIK.Chopin.JobTable.JobData); }
	}

	/// <summary>
	/// Builds the module table on the Lua stack and returns how many values it leaves there for the
	/// caller.
	/// </summary>
	public int OpenLib( ILuaState lua )
	{
		// Each pair binds a Lua-visible name to a static method. The Lua names equal the C# method
		// names except "New", which maps to __New. There are 48 getters plus New. To expose
		// another field to scripts, write its getter and add its pair here, because a method that
		// is not registered cannot be reached from Lua.
		var reg_funcs = new NameFuncPair[]
		{
			new NameFuncPair( "Get_JobId", Get_JobId),
			new NameFuncPair( "Get_JobSortId", Get_JobSortId),
			new NameFuncPair( "Get_JobName", Get_JobName),
			new NameFuncPair( "Get_Description", Get_Description),
			new NameFuncPair( "Get_LockedDescription", Get_LockedDescription),
			new NameFuncPair( "Get_TutorialDescription", Get_TutorialDescription),
			new NameFuncPair( "Get_MaxLevel", Get_MaxLevel),
			new NameFuncPair( "Get_Hp", Get_Hp),
			new NameFuncPair( "Get_Str", Get_Str),
			new NameFuncPair( "Get_Int", Get_Int),
			new NameFuncPair( "Get_Vit", Get_Vit),
			new NameFuncPair( "Get_Mnd", Get_Mnd),
			new NameFuncPair( "Get_Agi", Get_Agi),
			new NameFuncPair( "Get_Hit", Get_Hit),
			new NameFuncPair( "Get_Dodge", Get_Dodge),
			new NameFuncPair( "Get_Cri", Get_Cri),
			new NameFuncPair( "Get_MaxHp", Get_MaxHp),
			new NameFuncPair( "Get_MaxStr", Get_MaxStr),
			new NameFuncPair( "Get_MaxInt", Get_MaxInt),
			new NameFuncPair( "Get_MaxVit", Get_MaxVit),
			new NameFuncPair( "Get_MaxMnd", Get_MaxMnd),
			new NameFuncPair( "Get_MaxAgi", Get_MaxAgi),
			new NameFuncPair( "Get_MaxHit", Get_MaxHit),
			new NameFuncPair( "Get_MaxDodge", Get_MaxDodge),
			new NameFuncPair( "Get_MaxCri", Get_MaxCri),
			new NameFuncPair( "Get_ResistFire", Get_ResistFire),
			new NameFuncPair( "Get_ResistIce", Get_ResistIce),
			new NameFuncPair( "Get_ResistWind", Get_ResistWind),
			new NameFuncPair( "Get_ResistThunder", Get_ResistThunder),
			new NameFuncPair( "Get_ResistLight", Get_ResistLight),
			new NameFuncPair( "Get_ResistDark", Get_ResistDark),
			new NameFuncPair( "Get_ResistPoison", Get_ResistPoison),
			new NameFuncPair( "Get_ResistBlind", Get_ResistBlind),
			new NameFuncPair( "Get_ResistSlow", Get_ResistSlow),
			new NameFuncPair( "Get_ResistParalysis", Get_ResistParalysis),
			new NameFuncPair( "Get_ResistSilence", Get_ResistSilence),
			new NameFuncPair( "Get_ResistMute", Get_ResistMute),
			new NameFuncPair( "Get_ResistConfusion", Get_ResistConfusion),
			new NameFuncPair( "Get_ResistSleep", Get_ResistSleep),
			new NameFuncPair( "Get_ResistPetrification", Get_ResistPetrification),
			new NameFuncPair( "Get_ResistStun", Get_ResistStun),
			new NameFuncPair( "Get_ThumbPass", Get_ThumbPass),
			new NameFuncPair( "Get_ThumbSmallPass", Get_ThumbSmallPass),
			new NameFuncPair( "Get_CreateTime", Get_CreateTime),
			new NameFuncPair( "Get_CreateUserId", Get_CreateUserId),
			new NameFuncPair( "Get_UpdateTime", Get_UpdateTime),
			new NameFuncPair( "Get_UpdateUserId", Get_UpdateUserId),
			new NameFuncPair( "Get_DeleteFlg", Get_DeleteFlg),
			new NameFuncPair( "New", __New ),
		};

		// L_NewLib creates a fresh table, stores every pair in it and leaves the table on top of
		// the stack, at index -1.
		lua.L_NewLib( reg_funcs );

		// テーブル自身をメタテーブルとする
		lua.PushValue( -1 );
		// PushValue(-1) put a second reference to the table on top, so the table now sits at -2.
		// SetField pops that copy and stores it as the table's own __index field. A table whose
		// metatable is this library then finds the Get_ functions and New through that fallback
		// lookup, which is what makes a call like obj:Get_Hp() resolve.
		lua.SetField( -2, "__index" );

		// Exactly one value, the library table, remains from this method, and returning 1 hands it
		// to the caller as the module.
		return 1;
	}

	/// <summary>
	/// Constructor exposed to Lua as New. It ignores any arguments and builds JobData with its
	/// parameterless constructor, so every field starts at whatever that constructor sets.
	/// </summary>
	public static int __New( ILuaState lua )
	{
		// The new instance goes to CpLuaStackControl.PushInstance together with the type name, and
		// whatever that call leaves on the stack becomes the script's result.
		CpLuaStackControl.PushInstance( lua, "JobData", new SELLEVIK.Chopin.JobTable.JobData() );
		// One return value: the wrapped instance.
		return 1;
	}


	#region Functions

	/// <summary>
	/// Like every getter below, this must be called with the object in slot 1, as in
	/// obj:Get_JobId(). A dot call such as JobData.Get_JobId() with no object leaves slot 1 empty
	/// and fails the table check.
	/// </summary>
	static int Get_JobId( ILuaState lua )
	{
		// Slot 1 must hold a table. A number, string or nil there is rejected with the error
		// below, which L_Error raises into the Lua caller. Its return value is passed through so
		// that the method still returns an int.
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_JobId is function not static." );

		// The table check only confirms the value's shape. CpLuaStackControl.ToInstance must
		// return a JobData for the field read that follows; an object of any other type makes the
		// as-cast yield null.
		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		// The field is pushed through PushInteger, so the Lua side sees a number.
		lua.PushInteger( t.JobId );

		// Every getter returns 1, meaning one pushed value. Any further arguments the script
		// passes are ignored.
		return 1;
	}

	static int Get_JobSortId( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_JobSortId is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.JobSortId );

		return 1;
	}

	/// <summary>
	/// String fields are checked for null before pushing, here and in the Description,
	/// LockedDescription, TutorialDescription, ThumbPass and ThumbSmallPass getters.
	/// </summary>
	static int Get_JobName( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_JobName is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		// A null JobName reaches Lua as nil, so a script can test it with a plain nil check. An
		// empty string is not null and arrives as an empty Lua string.
		if( t.JobName == null )
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString( t.JobName );
		}

		return 1;
	}

	static int Get_Description( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_Description is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		if( t.Description == null )
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString( t.Description );
		}

		return 1;
	}

	static int Get_LockedDescription( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_LockedDescription is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		if( t.LockedDescription == null )
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString( t.LockedDescription );
		}

		return 1;
	}

	static int Get_TutorialDescription( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_TutorialDescription is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		if( t.TutorialDescription == null )
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString( t.TutorialDescription );
		}

		return 1;
	}

	/// <summary>
	/// The integer getters from here to Get_ResistStun follow Get_JobId exactly, changing only the
	/// field read and the name in the error text.
	/// </summary>
	static int Get_MaxLevel( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_MaxLevel is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.MaxLevel );

		return 1;
	}

	/// <summary>
	/// The base stat getters, Hp through Cri, each push one integer field.
	/// </summary>
	static int Get_Hp( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_Hp is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.Hp );

		return 1;
	}

	static int Get_Str( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_Str is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.Str );

		return 1;
	}

	static int Get_Int( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_Int is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.Int );

		return 1;
	}

	static int Get_Vit( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_Vit is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.Vit );

		return 1;
	}

	static int Get_Mnd( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_Mnd is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.Mnd );

		return 1;
	}

	static int Get_Agi( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_Agi is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.Agi );

		return 1;
	}

	static int Get_Hit( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_Hit is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.Hit );

		return 1;
	}

	static int Get_Dodge( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_Dodge is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.Dodge );

		return 1;
	}

	static int Get_Cri( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_Cri is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.Cri );

		return 1;
	}

	/// <summary>
	/// The Max getters pair one for one with the base stats above, Hp through Cri, and each reads
	/// its own field.
	/// </summary>
	static int Get_MaxHp( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_MaxHp is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.MaxHp );

		return 1;
	}

	static int Get_MaxStr( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_MaxStr is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.MaxStr );

		return 1;
	}

	static int Get_MaxInt( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_MaxInt is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.MaxInt );

		return 1;
	}

	static int Get_MaxVit( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_MaxVit is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.MaxVit );

		return 1;
	}

	static int Get_MaxMnd( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_MaxMnd is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.MaxMnd );

		return 1;
	}

	static int Get_MaxAgi( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_MaxAgi is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.MaxAgi );

		return 1;
	}

	static int Get_MaxHit( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_MaxHit is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.MaxHit );

		return 1;
	}

	static int Get_MaxDodge( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_MaxDodge is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.MaxDodge );

		return 1;
	}

	static int Get_MaxCri( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_MaxCri is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.MaxCri );

		return 1;
	}

	/// <summary>
	/// The sixteen Resist getters, Fire through Stun, each push one integer field. Nothing here
	/// clamps or converts the values.
	/// </summary>
	static int Get_ResistFire( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_ResistFire is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.ResistFire );

		return 1;
	}

	static int Get_ResistIce( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_ResistIce is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.ResistIce );

		return 1;
	}

	static int Get_ResistWind( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_ResistWind is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.ResistWind );

		return 1;
	}

	static int Get_ResistThunder( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_ResistThunder is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.ResistThunder );

		return 1;
	}

	static int Get_ResistLight( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_ResistLight is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.ResistLight );

		return 1;
	}

	static int Get_ResistDark( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_ResistDark is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.ResistDark );

		return 1;
	}

	static int Get_ResistPoison( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_ResistPoison is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.ResistPoison );

		return 1;
	}

	static int Get_ResistBlind( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_ResistBlind is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.ResistBlind );

		return 1;
	}

	static int Get_ResistSlow( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_ResistSlow is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.ResistSlow );

		return 1;
	}

	static int Get_ResistParalysis( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_ResistParalysis is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.ResistParalysis );

		return 1;
	}

	static int Get_ResistSilence( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_ResistSilence is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.ResistSilence );

		return 1;
	}

	static int Get_ResistMute( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_ResistMute is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.ResistMute );

		return 1;
	}

	static int Get_ResistConfusion( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_ResistConfusion is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.ResistConfusion );

		return 1;
	}

	static int Get_ResistSleep( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_ResistSleep is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.ResistSleep );

		return 1;
	}

	static int Get_ResistPetrification( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_ResistPetrification is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.ResistPetrification );

		return 1;
	}

	static int Get_ResistStun( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_ResistStun is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.ResistStun );

		return 1;
	}

	/// <summary>
	/// ThumbPass and ThumbSmallPass follow the same null-to-nil rule as JobName.
	/// </summary>
	static int Get_ThumbPass( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_ThumbPass is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		if( t.ThumbPass == null )
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString( t.ThumbPass );
		}

		return 1;
	}

	static int Get_ThumbSmallPass( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_ThumbSmallPass is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		if( t.ThumbSmallPass == null )
		{
			lua.PushNil();
		}
		else
		{
			lua.PushString( t.ThumbSmallPass );
		}

		return 1;
	}

	/// <summary>
	/// The two time getters differ from the rest: they convert the field to UInt64 and push it with
	/// PushUInt64.
	/// </summary>
	static int Get_CreateTime( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_CreateTime is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		// The explicit (UInt64) cast converts the field before PushUInt64 receives it, so the
		// number Lua gets is the value after that conversion.
		lua.PushUInt64( (UInt64)t.CreateTime );

		return 1;
	}

	/// <summary>
	/// The user id getters go back to PushInteger, like the stat getters.
	/// </summary>
	static int Get_CreateUserId( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_CreateUserId is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.CreateUserId );

		return 1;
	}

	static int Get_UpdateTime( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_UpdateTime is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		// Applies the same UInt64 conversion as Get_CreateTime, here to UpdateTime.
		lua.PushUInt64( (UInt64)t.UpdateTime );

		return 1;
	}

	static int Get_UpdateUserId( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_UpdateUserId is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		// Same integer path as Get_CreateUserId, reading UpdateUserId instead.
		lua.PushInteger( t.UpdateUserId );

		return 1;
	}

	/// <summary>
	/// DeleteFlg is pushed as a Lua number, not a boolean. In Lua, 0 counts as true, so a script
	/// must compare the value with a number instead of testing it directly.
	/// </summary>
	static int Get_DeleteFlg( ILuaState lua )
	{
		if( !lua.IsTable( 1 ) )
			return lua.L_Error( "Get_DeleteFlg is function not static." );

		var t = CpLuaStackControl.ToInstance( lua, 1 ) as SELLEVIK.Chopin.JobTable.JobData;
		lua.PushInteger( t.DeleteFlg );

		return 1;
	}

	#endregion
}
