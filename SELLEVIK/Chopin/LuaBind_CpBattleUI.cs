/*
 * Exposes a Unity CpBattleUI component to Lua scripts as a library table of C# callbacks. OpenLib
 * registers each callback under a Lua name and returns that table, whose __index points back at
 * itself. New and GetComponent take a GameObject and push a CpBattleUI instance to Lua. Every
 * other callback expects that instance as argument 1, reads any further arguments by position,
 * forwards the call or property read to the component, and pushes at most one result. Objects go
 * back as light userdata, while booleans and integers go back as plain Lua values.
 */
using System;
using UniLua;
using SELLEVIK.Chopin.Script;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public sealed class LuaBind_CpBattleUI :ICpLuaModule 
	{
		/// <summary>
		/// Each callback is held in a static readonly delegate, so every OpenLib call registers the
		/// same delegate instances and they stay referenced while the class is loaded.
		/// </summary>
		private static readonly CSharpFunctionDelegate _GetCommandControl = GetCommandControl;
		private static readonly CSharpFunctionDelegate _GetEnemyStatusContainer = GetEnemyStatusContainer;
		private static readonly CSharpFunctionDelegate _GetPlayerStatusContainer = GetPlayerStatusContainer;
		private static readonly CSharpFunctionDelegate _Reset = Reset;
		private static readonly CSharpFunctionDelegate _IsReady = IsReady;
		private static readonly CSharpFunctionDelegate _GenerateStatusLabelUI = GenerateStatusLabelUI;
		private static readonly CSharpFunctionDelegate _OpenCommonPopUp1Btn = OpenCommonPopUp1Btn;
		private static readonly CSharpFunctionDelegate _OpenCommonPopUp2Btn = OpenCommonPopUp2Btn;
		private static readonly CSharpFunctionDelegate _CloseCommonPopUp = CloseCommonPopUp;
		private static readonly CSharpFunctionDelegate _IsOpenCommonPopUp = IsOpenCommonPopUp;
		private static readonly CSharpFunctionDelegate _GetCommonPopUpResult = GetCommonPopUpResult;
		private static readonly CSharpFunctionDelegate _SetCommandCursorUI = SetCommandCursorUI;
		private static readonly CSharpFunctionDelegate _GenerateMonsterGroupUI = GenerateMonsterGroupUI;
		private static readonly CSharpFunctionDelegate _Get_UICamera = Get_UICamera;
		private static readonly CSharpFunctionDelegate _Get_SpriteManager = Get_SpriteManager;
		private static readonly CSharpFunctionDelegate _Get_DialogControl = Get_DialogControl;
		private static readonly CSharpFunctionDelegate _Get_BattleUIBossEnemyStatus = Get_BattleUIBossEnemyStatus;

		public LuaBind_CpBattleUI()
		{
		}

		/// <summary>
		/// Library name for this binding; it matches the type-name literal passed to PushInstance
		/// in New and GetComponent.
		/// </summary>
		public string Name {
			get {
				return "CpBattleUI";
			}
		}

		/// <summary>
		/// Component type whose methods and properties the callbacks below forward to.
		/// </summary>
		public Type OriginalType {
			get {
				return typeof(SELLEVIK.Chopin.CpBattleUI);
			}
		}

		/// <summary>
		/// Builds the library table on the Lua stack from the name/function pairs and leaves it
		/// there as the single value handed back to Lua.
		/// </summary>
		public int OpenLib(ILuaState lua)
		{
			// New and GetComponent are converted from method groups here, so unlike the cached
			// fields they get fresh delegates on each OpenLib call.
			NameFuncPair[] methods = {
				new NameFuncPair("GetCommandControl", _GetCommandControl),
				new NameFuncPair("GetEnemyStatusContainer", _GetEnemyStatusContainer),
				new NameFuncPair("GetPlayerStatusContainer", _GetPlayerStatusContainer),
				new NameFuncPair("Reset", _Reset),
				new NameFuncPair("IsReady", _IsReady),
				new NameFuncPair("GenerateStatusLabelUI", _GenerateStatusLabelUI),
				new NameFuncPair("OpenCommonPopUp1Btn", _OpenCommonPopUp1Btn),
				new NameFuncPair("OpenCommonPopUp2Btn", _OpenCommonPopUp2Btn),
				new NameFuncPair("CloseCommonPopUp", _CloseCommonPopUp),
				new NameFuncPair("IsOpenCommonPopUp", _IsOpenCommonPopUp),
				new NameFuncPair("GetCommonPopUpResult", _GetCommonPopUpResult),
				new NameFuncPair("SetCommandCursorUI", _SetCommandCursorUI),
				new NameFuncPair("GenerateMonsterGroupUI", _GenerateMonsterGroupUI),
				new NameFuncPair("Get_UICamera", _Get_UICamera),
				new NameFuncPair("Get_SpriteManager", _Get_SpriteManager),
				new NameFuncPair("Get_DialogControl", _Get_DialogControl),
				new NameFuncPair("Get_BattleUIBossEnemyStatus", _Get_BattleUIBossEnemyStatus),
				new NameFuncPair( "New", __New ),
				new NameFuncPair ("GetComponent", __GetComponent)
			};

			lua.L_NewLib(methods);

			// PushValue(-1) duplicates the table, and SetField(-2, "__index") stores that copy as
			// table.__index and pops it. Missing-key lookups on anything using the table as a
			// metatable then fall back to these functions.
			lua.PushValue(-1);
			lua.SetField(-2, "__index");

			// Only the library table remains above whatever was on the stack before, so it is the
			// one result.
			return 1;
		}

		/// <summary>
		/// Lua-side constructor. The GameObject is read from argument 1 with no self table in front
		/// of it. AddComponent attaches a new CpBattleUI on every call, so two calls on one
		/// GameObject leave two components; GetComponent reaches an existing one instead.
		/// </summary>
		[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
		private static int __New(ILuaState lua)
		{
			var go = lua.ToObject(1) as GameObject;
			var comp = go.AddComponent<SELLEVIK.Chopin.CpBattleUI>();
			CpLuaStackControl.PushInstance(lua, "CpBattleUI", comp);
			return 1;
		}

		/// <summary>
		/// Finds the CpBattleUI already on the GameObject in argument 1 instead of adding one, then
		/// wraps it through PushInstance the same way New does.
		/// </summary>
		[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
		public static int __GetComponent(ILuaState lua)
		{
			var go = lua.ToObject(1) as GameObject;
			var comp = go.GetComponent<SELLEVIK.Chopin.CpBattleUI>();
			CpLuaStackControl.PushInstance(lua, "CpBattleUI", comp);
			return 1;
		}

		/// <summary>
		/// Argument 1 must be the table wrapping a CpBattleUI, as passed by a method call with
		/// self. A call without self, or with any non-table first argument, raises a Lua error
		/// through L_Error and never reaches the component.
		/// </summary>
		[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
		private static int GetCommandControl(ILuaState lua)
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error("GetCommandControl is function not static.");
			}

			// ToInstance recovers the C# object held by that table; the as-cast gives null when
			// the object is not a CpBattleUI.
			SELLEVIK.Chopin.CpBattleUI __CpBattleUI = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleUI;			
			// The stack is emptied so the pushed result ends up as the only value on it.
			lua.SetTop(0);

			var __result = __CpBattleUI.GetCommandControl();
			// The result is a component, so the check uses Unity's overloaded equality, and
			// destroyed components also come back as nil rather than a dead reference.
			if (__result == null)
			{
				lua.PushNil();
			}
			else
			{
				// The component goes back as light userdata, not wrapped by PushInstance as New
				// does, so Lua receives a bare handle to the object.
				lua.PushLightUserData(__result);
			}

			return 1;		
		}

		[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
		private static int GetEnemyStatusContainer(ILuaState lua)
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error("GetEnemyStatusContainer is function not static.");
			}

			SELLEVIK.Chopin.CpBattleUI __CpBattleUI = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleUI;			
			lua.SetTop(0);

			var __result = __CpBattleUI.GetEnemyStatusContainer();
			// Same nil-or-handle pattern as GetCommandControl: a null container reaches Lua as
			// nil.
			if (__result == null)
			{
				lua.PushNil();
			}
			else
			{
				lua.PushLightUserData(__result);
			}

			return 1;		
		}

		[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
		private static int GetPlayerStatusContainer(ILuaState lua)
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error("GetPlayerStatusContainer is function not static.");
			}

			SELLEVIK.Chopin.CpBattleUI __CpBattleUI = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleUI;			
			lua.SetTop(0);

			var __result = __CpBattleUI.GetPlayerStatusContainer();
			if (__result == null)
			{
				lua.PushNil();
			}
			else
			{
				lua.PushLightUserData(__result);
			}

			return 1;		
		}

		[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
		private static int Reset(ILuaState lua)
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error("Reset is function not static.");
			}

			SELLEVIK.Chopin.CpBattleUI __CpBattleUI = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleUI;			
			lua.SetTop(0);

			// Nothing is pushed, and the 0 below tells Lua this call has no results.
			__CpBattleUI.Reset();
			return 0;		
		}

		[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
		private static int IsReady(ILuaState lua)
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error("IsReady is function not static.");
			}

			SELLEVIK.Chopin.CpBattleUI __CpBattleUI = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleUI;			
			lua.SetTop(0);

			var __result = __CpBattleUI.IsReady();
			// The C# bool becomes a Lua boolean, so scripts can test it directly.
			lua.PushBoolean(__result);

			return 1;		
		}

		[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
		private static int GenerateStatusLabelUI(ILuaState lua)
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error("GenerateStatusLabelUI is function not static.");
			}

			// Arguments are positional: 2 is the character accessor, 3 showtime, 4 value, 5
			// isheal.
			SELLEVIK.Chopin.CpBattleUI __CpBattleUI = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleUI;
			// This is a direct cast, so an object of another type throws InvalidCastException
			// rather than becoming null as the as-cast on argument 1 does.
			SELLEVIK.Chopin.CpBattleCharaAccessor color = (SELLEVIK.Chopin.CpBattleCharaAccessor)CpLuaStackControl.ToInstance(lua, 2);
			int showtime = lua.ToInteger(3);
			int value = lua.ToInteger(4);
			// ToBoolean treats only nil and false as false, so a missing argument 5 means false
			// and any other value, even 0, means true.
			bool isheal = lua.ToBoolean(5);
			lua.SetTop(0);

			__CpBattleUI.GenerateStatusLabelUI(color,showtime,value,isheal);
			return 0;		
		}

		[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
		private static int OpenCommonPopUp1Btn(ILuaState lua)
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error("OpenCommonPopUp1Btn is function not static.");
			}

			SELLEVIK.Chopin.CpBattleUI __CpBattleUI = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleUI;
			// Argument 2 is tilte and argument 3 is contents, both read as strings.
			string tilte = lua.ToString(2);
			string contents = lua.ToString(3);
			lua.SetTop(0);

			__CpBattleUI.OpenCommonPopUp1Btn(tilte,contents);
			return 0;		
		}

		[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
		private static int OpenCommonPopUp2Btn(ILuaState lua)
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error("OpenCommonPopUp2Btn is function not static.");
			}

			SELLEVIK.Chopin.CpBattleUI __CpBattleUI = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleUI;
			// Four strings in order: tilte, contents, then the labels lefttilte and righttilte.
			string tilte = lua.ToString(2);
			string contents = lua.ToString(3);
			string lefttilte = lua.ToString(4);
			string righttilte = lua.ToString(5);
			lua.SetTop(0);

			__CpBattleUI.OpenCommonPopUp2Btn(tilte,contents,lefttilte,righttilte);
			return 0;		
		}

		[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
		private static int CloseCommonPopUp(ILuaState lua)
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error("CloseCommonPopUp is function not static.");
			}

			SELLEVIK.Chopin.CpBattleUI __CpBattleUI = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleUI;			
			lua.SetTop(0);

			__CpBattleUI.CloseCommonPopUp();
			return 0;		
		}

		[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
		private static int IsOpenCommonPopUp(ILuaState lua)
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error("IsOpenCommonPopUp is function not static.");
			}

			SELLEVIK.Chopin.CpBattleUI __CpBattleUI = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleUI;			
			lua.SetTop(0);

			// Pushed as a Lua boolean, like IsReady.
			var __result = __CpBattleUI.IsOpenCommonPopUp();
			lua.PushBoolean(__result);

			return 1;		
		}

		[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
		private static int GetCommonPopUpResult(ILuaState lua)
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error("GetCommonPopUpResult is function not static.");
			}

			SELLEVIK.Chopin.CpBattleUI __CpBattleUI = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleUI;			
			lua.SetTop(0);

			var __result = __CpBattleUI.GetCommonPopUpResult();
			// The int result is pushed as a Lua integer; what each value means is decided inside
			// CpBattleUI.
			lua.PushInteger(__result);

			return 1;		
		}

		[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
		private static int SetCommandCursorUI(ILuaState lua)
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error("SetCommandCursorUI is function not static.");
			}

			SELLEVIK.Chopin.CpBattleUI __CpBattleUI = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleUI;
			// no is argument 2 and isFast argument 3; a missing isFast reads as false.
			int no = lua.ToInteger(2);
			bool isFast = lua.ToBoolean(3);
			lua.SetTop(0);

			__CpBattleUI.SetCommandCursorUI(no,isFast);
			return 0;		
		}

		[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
		private static int GenerateMonsterGroupUI(ILuaState lua)
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error("GenerateMonsterGroupUI is function not static.");
			}

			SELLEVIK.Chopin.CpBattleUI __CpBattleUI = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleUI;
			// formid is the only argument after self; a missing one reads as 0 through ToInteger.
			int formid = lua.ToInteger(2);
			lua.SetTop(0);

			__CpBattleUI.GenerateMonsterGroupUI(formid);
			return 0;		
		}

		/// <summary>
		/// Property getters skip SetTop(0). The value is pushed on top of the caller's arguments,
		/// and returning 1 still hands Lua only that topmost value. A null property comes back as
		/// nil.
		/// </summary>
		[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
		private static int Get_UICamera(ILuaState lua)
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error("Get_UICamera is function not static.");
			}
			var __CpBattleUI = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleUI;
			if (__CpBattleUI.UICamera == null)
			{
				lua.PushNil();
			}
			else
			{
				// Handed over as light userdata, like the method results above.
				lua.PushLightUserData(__CpBattleUI.UICamera);
			}
			return 1;
		}

		[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
		private static int Get_SpriteManager(ILuaState lua)
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error("Get_SpriteManager is function not static.");
			}
			var __CpBattleUI = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleUI;
			if (__CpBattleUI.SpriteManager == null)
			{
				lua.PushNil();
			}
			else
			{
				lua.PushLightUserData(__CpBattleUI.SpriteManager);
			}
			return 1;
		}

		[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
		private static int Get_DialogControl(ILuaState lua)
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error("Get_DialogControl is function not static.");
			}
			var __CpBattleUI = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleUI;
			if (__CpBattleUI.DialogControl == null)
			{
				lua.PushNil();
			}
			else
			{
				lua.PushLightUserData(__CpBattleUI.DialogControl);
			}
			return 1;
		}

		[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
		private static int Get_BattleUIBossEnemyStatus(ILuaState lua)
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error("Get_BattleUIBossEnemyStatus is function not static.");
			}
			var __CpBattleUI = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleUI;
			if (__CpBattleUI.BattleUIBossEnemyStatus == null)
			{
				lua.PushNil();
			}
			else
			{
				lua.PushLightUserData(__CpBattleUI.BattleUIBossEnemyStatus);
			}
			return 1;
		}

	}
	
}
