/*
 * Exposes a CpChoiceObject component to Lua in the same shape as the CpBattleUI binding. OpenLib
 * returns a self-indexed library table, New adds the component to a GameObject, GetComponent
 * fetches an existing one, and the remaining callbacks take the wrapped instance as argument 1.
 * Besides Show, Close and per-choice message setting, it maps one property setter and two property
 * getters, whose values return to Lua as a boolean and an integer.
 */
using System;
using UniLua;
using SELLEVIK.Chopin.Script;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public sealed class LuaBind_CpChoiceObject :ICpLuaModule 
	{
		/// <summary>
		/// Cached delegates, as in the battle UI binding, so registration reuses the same
		/// instances.
		/// </summary>
		private static readonly CSharpFunctionDelegate _SetChoiceMessage = SetChoiceMessage;
		private static readonly CSharpFunctionDelegate _Show = Show;
		private static readonly CSharpFunctionDelegate _Close = Close;
		private static readonly CSharpFunctionDelegate _Set_SetChoiceNum = Set_SetChoiceNum;
		private static readonly CSharpFunctionDelegate _Get_IsChoice = Get_IsChoice;
		private static readonly CSharpFunctionDelegate _Get_GetChoiceIndex = Get_GetChoiceIndex;

		public LuaBind_CpChoiceObject()
		{
		}

		public string Name {
			get {
				return "CpChoiceObject";
			}
		}

		public Type OriginalType {
			get {
				return typeof(SELLEVIK.Chopin.CpChoiceObject);
			}
		}

		public int OpenLib(ILuaState lua)
		{
			NameFuncPair[] methods = {
				new NameFuncPair("SetChoiceMessage", _SetChoiceMessage),
				new NameFuncPair("Show", _Show),
				new NameFuncPair("Close", _Close),
				new NameFuncPair("Set_SetChoiceNum", _Set_SetChoiceNum),
				new NameFuncPair("Get_IsChoice", _Get_IsChoice),
				new NameFuncPair("Get_GetChoiceIndex", _Get_GetChoiceIndex),
				new NameFuncPair( "New", __New ),
				new NameFuncPair ("GetComponent", __GetComponent)
			};

			lua.L_NewLib(methods);

			lua.PushValue(-1);
			lua.SetField(-2, "__index");

			return 1;
		}

		/// <summary>
		/// Argument 1 is the GameObject itself with no self table, and each call adds another
		/// CpChoiceObject to it.
		/// </summary>
		[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
		private static int __New(ILuaState lua)
		{
			var go = lua.ToObject(1) as GameObject;
			var comp = go.AddComponent<SELLEVIK.Chopin.CpChoiceObject>();
			CpLuaStackControl.PushInstance(lua, "CpChoiceObject", comp);
			return 1;
		}

		[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
		public static int __GetComponent(ILuaState lua)
		{
			var go = lua.ToObject(1) as GameObject;
			var comp = go.GetComponent<SELLEVIK.Chopin.CpChoiceObject>();
			CpLuaStackControl.PushInstance(lua, "CpChoiceObject", comp);
			return 1;
		}

		/// <summary>
		/// choiceNo is argument 2 and message argument 3; the integer selects which choice gets the
		/// text, with its valid range left to CpChoiceObject.
		/// </summary>
		[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
		private static int SetChoiceMessage(ILuaState lua)
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error("SetChoiceMessage is function not static.");
			}

			SELLEVIK.Chopin.CpChoiceObject __CpChoiceObject = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpChoiceObject;
			int choiceNo = lua.ToInteger(2);
			string message = lua.ToString(3);
			lua.SetTop(0);

			__CpChoiceObject.SetChoiceMessage(choiceNo,message);
			return 0;		
		}

		[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
		private static int Show(ILuaState lua)
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error("Show is function not static.");
			}

			SELLEVIK.Chopin.CpChoiceObject __CpChoiceObject = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpChoiceObject;			
			lua.SetTop(0);

			__CpChoiceObject.Show();
			return 0;		
		}

		[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
		private static int Close(ILuaState lua)
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error("Close is function not static.");
			}

			SELLEVIK.Chopin.CpChoiceObject __CpChoiceObject = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpChoiceObject;			
			lua.SetTop(0);

			__CpChoiceObject.Close();
			return 0;		
		}

		/// <summary>
		/// Assigns argument 2 to the property named SetChoiceNum, with a missing value reading as
		/// 0. The stack is left as is because a return of 0 makes Lua discard it.
		/// </summary>
		[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
		private static int Set_SetChoiceNum(ILuaState lua)
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error("Set_SetChoiceNum is function not static.");
			}
			var __CpChoiceObject = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpChoiceObject;
			__CpChoiceObject.SetChoiceNum = lua.ToInteger(2);
			return 0;
		}

		/// <summary>
		/// Pushes the IsChoice property as a Lua boolean on top of the arguments, and returning 1
		/// makes it the only result.
		/// </summary>
		[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
		private static int Get_IsChoice(ILuaState lua)
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error("Get_IsChoice is function not static.");
			}
			var __CpChoiceObject = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpChoiceObject;
			lua.PushBoolean(__CpChoiceObject.IsChoice);
			return 1;
		}

		/// <summary>
		/// GetChoiceIndex is read as a property, not called, and its int value is returned to Lua
		/// as an integer.
		/// </summary>
		[MonoPInvokeCallback(typeof(CSharpFunctionDelegate))]
		private static int Get_GetChoiceIndex(ILuaState lua)
		{
			if (!lua.IsTable(1))
			{
				return lua.L_Error("Get_GetChoiceIndex is function not static.");
			}
			var __CpChoiceObject = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpChoiceObject;
			lua.PushInteger(__CpChoiceObject.GetChoiceIndex);
			return 1;
		}

	}
	
}
