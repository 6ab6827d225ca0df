/*
 * Exposes a character's PERSONAL_DATA record to Lua scripts as a module named PersonalData.
 * OpenLib builds one table holding every binding, sets that table's __index to itself and leaves
 * it on the stack, so values pushed by New can reach the methods through it. Every binding except
 * New expects the instance table as argument 1, which colon calls supply. Each one reads the C#
 * object back out of that table, clears the Lua stack, calls the matching PERSONAL_DATA member and
 * pushes at most one result. GetHp and GetTotalPower cast their results to Int32, and GetName
 * turns a null name into nil.
 */
using System;
using UnityEngine;

using UniLua;
using Object = System.Object;

namespace SELLEVIK.Chopin.Script
{
	/// @brief PERSONAL_DATAへのアクセスモジュール.
	public sealed class LuaBind_PERSONAL_DATA : ICpLuaModule
	{
		/// @brief コンストラクタ.
		public LuaBind_PERSONAL_DATA()
		{
		}
		
		
		/// @brief モジュール名.
		public String Name { get{ return "PersonalData"; } }
		
		/// @brief オリジナルクラス型.
		public Type OriginalType { get{ return typeof( CpBattleCharaParameter.PERSONAL_DATA ); } }
		
		/// @brief リフレクションにより自動で呼ばれる関数( モジュールの初期化 ). 
		/// @param[in,out] lua	初期化するためのLua.
		/// @return 定数はつねに1を返す.
		public Int32 OpenLib( ILuaState lua )
		{
			// These strings are the names scripts call, mapped to the C# handlers. New maps to
			// __New, so the Lua name and the C# name need not match. Renaming a key here breaks
			// scripts that use it, while renaming only the C# method does not.
			NameFuncPair[] funcs = new NameFuncPair[]{
				new NameFuncPair( "Copy", Copy ),
				new NameFuncPair( "GetName", GetName ),
				new NameFuncPair( "GetLv", GetLv ),
				new NameFuncPair( "GetHp", GetHp ),
				new NameFuncPair( "GetTribe", GetTribe ),
				new NameFuncPair( "GetTypeKiller", GetTypeKiller ),
				new NameFuncPair( "GetKindKiller", GetKindKiller ),
				new NameFuncPair( "GetStr", GetStr ),
				new NameFuncPair( "GetInt", GetInt ),
				new NameFuncPair( "GetVit", GetVit ),
				new NameFuncPair( "GetMnd", GetMnd ),
				new NameFuncPair( "GetAgi", GetAgi ),
				new NameFuncPair( "GetHit", GetHit ),
				new NameFuncPair( "GetDodge", GetDodge ),
				new NameFuncPair( "GetCri", GetCri ),
				new NameFuncPair( "GetAIID", GetAIID ),
				new NameFuncPair( "GetMainJobID", GetMainJobID ),
				new NameFuncPair( "GetSubJobID", GetSubJobID ),
				new NameFuncPair( "GetTotalPower", GetTotalPower ),
				new NameFuncPair( "New", __New )
			};
			// Creates the library table from the pairs and pushes it onto the top of the stack.
			lua.L_NewLib( funcs );
			// Duplicates the table so the next step can store it inside itself.
			lua.PushValue( -1 );
			// Stores the copy as the table's own __index field and pops the copy. Wherever this
			// table serves as a metatable, lookups of missing keys then fall through to these
			// functions.
			lua.SetField( -2, "__index" );
			// One value, the library table, is left on the stack for the caller of OpenLib.
			return 1;
		}
		
		/// @brief コンストラクタ.
		/// @param[in,out] lua	LuaVM.
		/// @return スタックに残す数.
		public static Int32 __New( ILuaState lua )
		{
			// The type name passed here is the same string that Name returns. No Lua arguments are
			// read, and each call creates a fresh PERSONAL_DATA with default values.
			CpLuaStackControl.PushInstance( lua, "PersonalData", new CpBattleCharaParameter.PERSONAL_DATA() );
			// Exactly one value, the pushed instance, is returned to the script.
			return 1;
		}
		
		/// @brief コピー.
		/// @param[in,out] lua	LuaVM.
		/// @return スタックに残す数.
		private static Int32 Copy( ILuaState lua )
		{
			// Argument 1 must be a table: the instance that a colon call passes as self. A dot
			// call whose first argument is not a table raises this error instead of running.
			if( lua.IsTable(1) == false ){
				return lua.L_Error( "Copy is function not static.", new Object[0] );
			}
			// Argument 1 is converted with as, while argument 2 below uses a direct cast. Both
			// objects are fetched before the stack is cleared.
			CpBattleCharaParameter.PERSONAL_DATA me = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleCharaParameter.PERSONAL_DATA;
			CpBattleCharaParameter.PERSONAL_DATA ripOnPersonalData = (CpBattleCharaParameter.PERSONAL_DATA)CpLuaStackControl.ToInstance( lua, 2 );
			// Emptying the stack is harmless at this point because both objects are already held
			// in C# locals.
			lua.SetTop(0);
			// The work is done on the C# objects themselves, so its effect is seen through later
			// getter calls rather than through a return value.
			me.Copy( ripOnPersonalData );
			// Nothing is pushed, so the script receives no return values.
			return 0;
		}
		
		/// @brief 名前を取得.
		/// @param[in,out] lua	LuaVM.
		/// @return スタックに残す数.
		private static Int32 GetName( ILuaState lua )
		{
			if( lua.IsTable(1) == false ){
				return lua.L_Error( "GetName is function not static.", new Object[0] );
			}
			CpBattleCharaParameter.PERSONAL_DATA me = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleCharaParameter.PERSONAL_DATA;
			lua.SetTop( 0 );
			String ret = me.GetName();
			// A null name becomes nil rather than an empty string, so a script can test it with a
			// plain if.
			if ( ret == null ) {
				lua.PushNil();
			}else{
				lua.PushString( ret );
			}
			// Exactly one value, nil or the string, goes back to the script.
			return 1;
		}
		
		/// @brief レベルを取得.
		/// @param[in,out] lua	LuaVM.
		/// @return スタックに残す数.
		private static Int32 GetLv( ILuaState lua )
		{
			if( lua.IsTable(1) == false ){
				return lua.L_Error( "GetLv is function not static.", new Object[0] );
			}
			CpBattleCharaParameter.PERSONAL_DATA me = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleCharaParameter.PERSONAL_DATA;
			// The stack is emptied before the push, so afterwards it holds only the result and
			// returning 1 hands back that single integer.
			lua.SetTop( 0 );
			Int32 ret = me.GetLv();
			lua.PushInteger( ret );
			return 1;
		}
		
		/// @brief HPを取得.
		/// @param[in,out] lua	LuaVM.
		/// @return スタックに残す数.
		private static Int32 GetHp( ILuaState lua )
		{
			if( lua.IsTable(1) == false ){
				return lua.L_Error( "GetHp is function not static.", new Object[0] );
			}
			CpBattleCharaParameter.PERSONAL_DATA me = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleCharaParameter.PERSONAL_DATA;
			lua.SetTop( 0 );
			// The explicit cast converts GetHp's result to Int32 before pushing. If that result
			// has a wider or fractional type, the value Lua sees is truncated.
			Int32 ret = (Int32)me.GetHp();
			lua.PushInteger( ret );
			return 1;
		}
		
		/// @brief 種族を取得.
		/// @param[in,out] lua	LuaVM.
		/// @return スタックに残す数.
		private static Int32 GetTribe( ILuaState lua )
		{
			if( lua.IsTable(1) == false ){
				return lua.L_Error( "GetTribe is function not static.", new Object[0] );
			}
			CpBattleCharaParameter.PERSONAL_DATA me = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleCharaParameter.PERSONAL_DATA;
			lua.SetTop( 0 );
			// The tribe goes to Lua as the bare integer from GetTribe, and this binding applies no
			// mapping to a name.
			Int32 ret = me.GetTribe();
			lua.PushInteger( ret );
			return 1;
		}
		
		/// @brief タイプキラーを取得.
		/// @param[in,out] lua	LuaVM.
		/// @return スタックに残す数.
		private static Int32 GetTypeKiller( ILuaState lua )
		{
			if( lua.IsTable(1) == false ){
				return lua.L_Error( "GetTypeKiller is function not static.", new Object[0] );
			}
			CpBattleCharaParameter.PERSONAL_DATA me = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleCharaParameter.PERSONAL_DATA;
			lua.SetTop( 0 );
			// The same integer pass-through applies here: scripts receive whatever GetTypeKiller
			// returns, unchanged.
			Int32 ret = me.GetTypeKiller();
			lua.PushInteger( ret );
			return 1;
		}
		
		/// @brief 種族キラーを取得.
		/// @param[in,out] lua	LuaVM.
		/// @return スタックに残す数.
		private static Int32 GetKindKiller( ILuaState lua )
		{
			if( lua.IsTable(1) == false ){
				return lua.L_Error( "GetKindKiller is function not static.", new Object[0] );
			}
			CpBattleCharaParameter.PERSONAL_DATA me = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleCharaParameter.PERSONAL_DATA;
			lua.SetTop( 0 );
			Int32 ret = me.GetKindKiller();
			lua.PushInteger( ret );
			return 1;
		}
		
		/// @brief STRを取得.
		/// @param[in,out] lua	LuaVM.
		/// @return スタックに残す数.
		private static Int32 GetStr( ILuaState lua )
		{
			// Like the other getters, this binding runs the table check, the instance fetch and
			// the stack reset in the same order as GetLv. Only the member called differs.
			if( lua.IsTable(1) == false ){
				return lua.L_Error( "GetStr is function not static.", new Object[0] );
			}
			CpBattleCharaParameter.PERSONAL_DATA me = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleCharaParameter.PERSONAL_DATA;
			lua.SetTop( 0 );
			Int32 ret = me.GetStr();
			lua.PushInteger( ret );
			return 1;
		}
		
		/// @brief INTを取得.
		/// @param[in,out] lua	LuaVM.
		/// @return スタックに残す数.
		private static Int32 GetInt( ILuaState lua )
		{
			if( lua.IsTable(1) == false ){
				return lua.L_Error( "GetInt is function not static.", new Object[0] );
			}
			CpBattleCharaParameter.PERSONAL_DATA me = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleCharaParameter.PERSONAL_DATA;
			lua.SetTop( 0 );
			// Here Int is the intelligence stat getter's name and unrelated to the C# Int32 type
			// used for the return value.
			Int32 ret = me.GetInt();
			lua.PushInteger( ret );
			return 1;
		}
		
		
		/// @brief VITを取得.
		/// @param[in,out] lua	LuaVM.
		/// @return スタックに残す数.
		private static Int32 GetVit( ILuaState lua )
		{
			if( lua.IsTable(1) == false ){
				return lua.L_Error( "GetVit is function not static.", new Object[0] );
			}
			CpBattleCharaParameter.PERSONAL_DATA me = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleCharaParameter.PERSONAL_DATA;
			lua.SetTop( 0 );
			Int32 ret = me.GetVit();
			lua.PushInteger( ret );
			return 1;
		}
		
		/// @brief MNDを取得.
		/// @param[in,out] lua	LuaVM.
		/// @return スタックに残す数.
		private static Int32 GetMnd( ILuaState lua )
		{
			if( lua.IsTable(1) == false ){
				return lua.L_Error( "GetMnd is function not static.", new Object[0] );
			}
			CpBattleCharaParameter.PERSONAL_DATA me = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleCharaParameter.PERSONAL_DATA;
			lua.SetTop( 0 );
			Int32 ret = me.GetMnd();
			lua.PushInteger( ret );
			return 1;
		}
		
		/// @brief AGIを取得.
		/// @param[in,out] lua	LuaVM.
		/// @return スタックに残す数.
		private static Int32 GetAgi( ILuaState lua )
		{
			if( lua.IsTable(1) == false ){
				return lua.L_Error( "GetAgi is function not static.", new Object[0] );
			}
			CpBattleCharaParameter.PERSONAL_DATA me = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleCharaParameter.PERSONAL_DATA;
			lua.SetTop( 0 );
			Int32 ret = me.GetAgi();
			lua.PushInteger( ret );
			return 1;
		}
		
		/// @brief HITを取得.
		/// @param[in,out] lua	LuaVM.
		/// @return スタックに残す数.
		private static Int32 GetHit( ILuaState lua )
		{
			if( lua.IsTable(1) == false ){
				return lua.L_Error( "GetHit is function not static.", new Object[0] );
			}
			CpBattleCharaParameter.PERSONAL_DATA me = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleCharaParameter.PERSONAL_DATA;
			lua.SetTop( 0 );
			// Hit, Dodge and Cri below also reach Lua as bare integers, with no scaling applied in
			// this binding.
			Int32 ret = me.GetHit();
			lua.PushInteger( ret );
			return 1;
		}
		
		/// @brief DODGEを取得.
		/// @param[in,out] lua	LuaVM.
		/// @return スタックに残す数.
		private static Int32 GetDodge( ILuaState lua )
		{
			if( lua.IsTable(1) == false ){
				return lua.L_Error( "GetDodge is function not static.", new Object[0] );
			}
			CpBattleCharaParameter.PERSONAL_DATA me = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleCharaParameter.PERSONAL_DATA;
			lua.SetTop( 0 );
			Int32 ret = me.GetDodge();
			lua.PushInteger( ret );
			return 1;
		}
		
		/// @brief CRIを取得.
		/// @param[in,out] lua	LuaVM.
		/// @return スタックに残す数.
		private static Int32 GetCri( ILuaState lua )
		{
			if( lua.IsTable(1) == false ){
				return lua.L_Error( "GetCri is function not static.", new Object[0] );
			}
			CpBattleCharaParameter.PERSONAL_DATA me = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleCharaParameter.PERSONAL_DATA;
			lua.SetTop( 0 );
			Int32 ret = me.GetCri();
			lua.PushInteger( ret );
			return 1;
		}
		
		/// @brief AIIDを取得.
		/// @param[in,out] lua	LuaVM.
		/// @return スタックに残す数.
		private static Int32 GetAIID( ILuaState lua )
		{
			if( lua.IsTable(1) == false ){
				return lua.L_Error( "GetAIID is function not static.", new Object[0] );
			}
			CpBattleCharaParameter.PERSONAL_DATA me = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleCharaParameter.PERSONAL_DATA;
			lua.SetTop( 0 );
			// The identifier is pushed as a plain integer, and this binding does not check it
			// against any table of AI entries.
			Int32 ret = me.GetAIID();
			lua.PushInteger( ret );
			return 1;
		}
		
		/// @brief メインジョブIDを取得.
		/// @param[in,out] lua	LuaVM.
		/// @return スタックに残す数.
		private static Int32 GetMainJobID( ILuaState lua )
		{
			if( lua.IsTable(1) == false ){
				return lua.L_Error( "GetMainJobID is function not static.", new Object[0] );
			}
			CpBattleCharaParameter.PERSONAL_DATA me = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleCharaParameter.PERSONAL_DATA;
			lua.SetTop( 0 );
			// Main and sub job IDs are separate calls, so a script needing both must make two
			// calls on the same instance.
			Int32 ret = me.GetMainJobID();
			lua.PushInteger( ret );
			return 1;
		}
		
		/// @brief サブジョブIDを取得.
		/// @param[in,out] lua	LuaVM.
		/// @return スタックに残す数.
		private static Int32 GetSubJobID( ILuaState lua )
		{
			if( lua.IsTable(1) == false ){
				return lua.L_Error( "GetSubJobID is function not static.", new Object[0] );
			}
			CpBattleCharaParameter.PERSONAL_DATA me = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleCharaParameter.PERSONAL_DATA;
			lua.SetTop( 0 );
			Int32 ret = me.GetSubJobID();
			lua.PushInteger( ret );
			return 1;
		}
		
		/// @brief 戦闘力を取得.
		/// @param[in,out] lua	LuaVM.
		/// @return スタックに残す数.
		private static Int32 GetTotalPower( ILuaState lua )
		{
			if( lua.IsTable(1) == false ){
				return lua.L_Error( "GetTotalPower is function not static.", new Object[0] );
			}
			CpBattleCharaParameter.PERSONAL_DATA me = CpLuaStackControl.ToInstance( lua, 1 ) as CpBattleCharaParameter.PERSONAL_DATA;
			lua.SetTop( 0 );
			// As in GetHp, the cast converts GetTotalPower's result to Int32 before pushing, so a
			// wider or fractional result is truncated.
			Int32 ret = (Int32)me.GetTotalPower();
			lua.PushInteger( ret );
			// One value, the converted power figure, is returned to the script.
			return 1;
		}
	}
}
