/*
 * Exposes CpLuaInput's input queries to Lua as a library named "UnityInput". OpenLib builds one
 * table of static wrappers, and each wrapper follows the same steps. It reads its argument from
 * stack slot 1, clears the stack, calls the CpLuaInput method of the same name, and pushes the
 * result. The integer each wrapper returns tells Lua how many values it pushed.
 */
using System;
using UniLua;
using SELLEVIK.Chopin.Script;

public sealed class LuaBind_CpLuaInput : ICpLuaModule
{
	public LuaBind_CpLuaInput()
	{
	}

	public string Name
	{
		get
		{
			return "UnityInput";
		}
	}

	public Type OriginalType
	{
		get
		{
			return typeof(CpLuaInput);
		}
	}

	public int OpenLib(ILuaState lua)
	{
		NameFuncPair[] l = new NameFuncPair[]
		{
			new NameFuncPair("GetButton", GetButton),
			new NameFuncPair("GetButtonDown", GetButtonDown),
			new NameFuncPair("GetButtonUp", GetButtonUp),
			new NameFuncPair("GetKey", GetKey),
			new NameFuncPair("GetKeyDown", GetKeyDown),
			new NameFuncPair("GetKeyUp", GetKeyUp),
			new NameFuncPair("GetMouseButton", GetMouseButton),
			new NameFuncPair("GetMouseButtonDown", GetMouseButtonDown),
			new NameFuncPair("GetMouseButtonUp", GetMouseButtonUp),
			new NameFuncPair("GetAxis", GetAxis),
			new NameFuncPair("GetAnyKey", GetAnyKey),
			new NameFuncPair("GetAnyKeyDown", GetAnyKeyDown),
			new NameFuncPair("GetMousePosition", GetMousePosition)
		};
		// L_NewLib leaves a table holding the functions on top of the stack. The copy pushed next
		// is popped by SetField, which sets the table's __index to the table itself. Returning 1
		// hands that one table back as the result.
		lua.L_NewLib(l);
		lua.PushValue(-1);
		lua.SetField(-2, "__index");
		return 1;
	}

	private static int GetButton(ILuaState lua)
	{
		// The argument is read before SetTop(0), because clearing the stack discards it.
		// Afterwards the pushed boolean is the only value on the stack.
		string buttonName = lua.ToString(1);
		lua.SetTop(0);
		bool value = CpLuaInput.GetButton(buttonName);
		lua.PushBoolean(value);
		return 1;
	}

	private static int GetButtonDown(ILuaState lua)
	{
		string buttonName = lua.ToString(1);
		lua.SetTop(0);
		bool value = CpLuaInput.GetButtonDown(buttonName);
		lua.PushBoolean(value);
		return 1;
	}

	private static int GetButtonUp(ILuaState lua)
	{
		string buttonName = lua.ToString(1);
		lua.SetTop(0);
		bool value = CpLuaInput.GetButtonUp(buttonName);
		lua.PushBoolean(value);
		return 1;
	}

	private static int GetKey(ILuaState lua)
	{
		string keyName = lua.ToString(1);
		lua.SetTop(0);
		bool value = CpLuaInput.GetKey(keyName);
		lua.PushBoolean(value);
		return 1;
	}

	private static int GetKeyDown(ILuaState lua)
	{
		string keyName = lua.ToString(1);
		lua.SetTop(0);
		bool value = CpLuaInput.GetKeyDown(keyName);
		lua.PushBoolean(value);
		return 1;
	}

	private static int GetKeyUp(ILuaState lua)
	{
		string keyName = lua.ToString(1);
		lua.SetTop(0);
		bool value = CpLuaInput.GetKeyUp(keyName);
		lua.PushBoolean(value);
		return 1;
	}

	private static int GetMouseButton(ILuaState lua)
	{
		// ToInteger narrows the Lua number to an int, so fractional values are truncated.
		int buttonNum = lua.ToInteger(1);
		lua.SetTop(0);
		bool value = CpLuaInput.GetMouseButton(buttonNum);
		lua.PushBoolean(value);
		return 1;
	}

	private static int GetMouseButtonDown(ILuaState lua)
	{
		int buttonNum = lua.ToInteger(1);
		lua.SetTop(0);
		bool value = CpLuaInput.GetMouseButtonDown(buttonNum);
		lua.PushBoolean(value);
		return 1;
	}

	private static int GetMouseButtonUp(ILuaState lua)
	{
		int buttonNum = lua.ToInteger(1);
		lua.SetTop(0);
		bool value = CpLuaInput.GetMouseButtonUp(buttonNum);
		lua.PushBoolean(value);
		return 1;
	}

	private static int GetAxis(ILuaState lua)
	{
		string axisName = lua.ToString(1);
		lua.SetTop(0);
		float axis = CpLuaInput.GetAxis(axisName);
		// The float axis value is widened to double, the type Lua numbers use.
		lua.PushNumber((double)axis);
		return 1;
	}

	private static int GetAnyKey(ILuaState lua)
	{
		// This wrapper takes no arguments, so anything passed to it is discarded.
		lua.SetTop(0);
		bool value = CpLuaInput.GetAnyKey();
		lua.PushBoolean(value);
		return 1;
	}

	private static int GetAnyKeyDown(ILuaState lua)
	{
		lua.SetTop(0);
		bool value = CpLuaInput.GetAnyKeyDown();
		lua.PushBoolean(value);
		return 1;
	}

	private static int GetMousePosition(ILuaState lua)
	{
		lua.SetTop(0);
		float[] mousePosition = CpLuaInput.GetMousePosition();
		if (mousePosition == null)
		{
			// A null position reaches Lua as a single nil.
			lua.PushNil();
			return 1;
		}
		int count = mousePosition.Length;
		// Each array element becomes a separate return value. For example, a three-element array
		// gives Lua three numbers, and count tells Lua how many there are.
		for (int i = 0; i < count; i++)
		{
			CpLuaStackControl.PushValue(lua, mousePosition[i]);
		}
		return count;
	}
}
