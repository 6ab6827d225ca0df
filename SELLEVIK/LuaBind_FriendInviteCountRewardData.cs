/*
 * Exposes the fields of a FriendInviteCountRewardData record to Lua scripts as read-only getters.
 * OpenLib registers a table of C# functions plus a New constructor and makes that table its own
 * __index, so objects created by New can call the getters as methods. Each getter expects the
 * object as its first argument (colon-call syntax), turns it back into the C# object through
 * CpLuaStackControl, reads one property and pushes that value as its single result.
 */
using UniLua;
using System;
using SELLEVIK.Chopin.Script;
using static SELLEVIK.Chopin.FriendInviteCountRewardTable;

public sealed class LuaBind_FriendInviteCountRewardData : ICpLuaModule
{
	/// <summary>
	/// Name holds the same string that __New passes to PushInstance, and OriginalType names the C#
	/// type that every getter casts its argument to.
	/// </summary>
	public string Name { get { return "FriendInviteCountRewardData"; } }
	public Type OriginalType { get { return typeof(FriendInviteCountRewardData); } }

	public int OpenLib(ILuaState lua)
	{
		// Each entry pairs the key Lua sees with its handler; New maps to __New, the only entry
		// that creates an object instead of reading an existing one.
		var l = new NameFuncPair[]
		{
			new NameFuncPair("Get_FriendInviteCountRewardM", Get_FriendInviteCountRewardM),
			new NameFuncPair("Get_FriendInviteM", Get_FriendInviteM),
			new NameFuncPair("Get_RewardNeedCount", Get_RewardNeedCount),
			new NameFuncPair("Get_RewardItemType", Get_RewardItemType),
			new NameFuncPair("Get_RewardItemId", Get_RewardItemId),
			new NameFuncPair("Get_RewardItemNum", Get_RewardItemNum),
			new NameFuncPair("Get_CreateTime", Get_CreateTime),
			new NameFuncPair("Get_CreateUserId", Get_CreateUserId),
			new NameFuncPair("Get_UpdateTime", Get_UpdateTime),
			new NameFuncPair("Get_UpdateUserId", Get_UpdateUserId),
			new NameFuncPair("Get_DeleteFlg", Get_DeleteFlg),
			new NameFuncPair("New", __New)
		};

		// L_NewLib builds a fresh table holding every pair above and leaves it on top of the
		// stack.
		lua.L_NewLib(l);

		// Copying the table and storing the copy under its own __index field lets the table serve
		// as a metatable whose failed lookups fall back to itself.
		lua.PushValue(-1);
		lua.SetField(-2, "__index");

		// After SetField pops the copy, only the library table remains, and 1 tells the caller
		// that this one value is the result.
		return 1;
	}

	/// <summary>
	/// Ignores any arguments, builds an object with the parameterless constructor and pushes it
	/// wrapped under the FriendInviteCountRewardData name as the single result.
	/// </summary>
	public static int __New(ILuaState lua)
	{
		CpLuaStackControl.PushInstance(lua, "FriendInviteCountRewardData", new FriendInviteCountRewardData());
		return 1;
	}

	private static int Get_FriendInviteCountRewardM(ILuaState lua)
	{
		// The object must arrive as argument 1, which a script supplies by writing
		// obj:Get_RewardNeedCount(); a dot call through the library table with no object fails
		// this check.
		if (!lua.IsTable(1))
		{
			// L_Error raises a Lua error with this message, so the script stops here and the
			// return value only satisfies the signature.
			return lua.L_Error("Get_FriendInviteCountRewardM is function not static.");
		}

		// ToInstance maps the table at argument 1 back to its C# object, which the as cast then
		// treats as this record type.
		var instance = CpLuaStackControl.ToInstance(lua, 1) as FriendInviteCountRewardData;
		lua.PushInteger(instance.FriendInviteCountRewardM);
		return 1;
	}

	private static int Get_FriendInviteM(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_FriendInviteM is function not static.");
		}

		var instance = CpLuaStackControl.ToInstance(lua, 1) as FriendInviteCountRewardData;
		// FriendInviteM is cast to ulong and pushed with PushUInt64, unlike the PushInteger
		// fields; in the default unchecked context a negative value, if the type allows one, would
		// wrap, so -1 would reach Lua as 18446744073709551615.
		lua.PushUInt64((ulong)instance.FriendInviteM);
		return 1;
	}

	private static int Get_RewardNeedCount(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_RewardNeedCount is function not static.");
		}

		var instance = CpLuaStackControl.ToInstance(lua, 1) as FriendInviteCountRewardData;
		lua.PushInteger(instance.RewardNeedCount);
		return 1;
	}

	private static int Get_RewardItemType(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_RewardItemType is function not static.");
		}

		var instance = CpLuaStackControl.ToInstance(lua, 1) as FriendInviteCountRewardData;
		lua.PushInteger(instance.RewardItemType);
		return 1;
	}

	private static int Get_RewardItemId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_RewardItemId is function not static.");
		}

		var instance = CpLuaStackControl.ToInstance(lua, 1) as FriendInviteCountRewardData;
		lua.PushInteger(instance.RewardItemId);
		return 1;
	}

	private static int Get_RewardItemNum(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_RewardItemNum is function not static.");
		}

		var instance = CpLuaStackControl.ToInstance(lua, 1) as FriendInviteCountRewardData;
		lua.PushInteger(instance.RewardItemNum);
		return 1;
	}

	private static int Get_CreateTime(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_CreateTime is function not static.");
		}

		var instance = CpLuaStackControl.ToInstance(lua, 1) as FriendInviteCountRewardData;
		// CreateTime and UpdateTime take the same ulong conversion as FriendInviteM, while the
		// user ids go through PushInteger.
		lua.PushUInt64((ulong)instance.CreateTime);
		return 1;
	}

	private static int Get_CreateUserId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_CreateUserId is function not static.");
		}

		var instance = CpLuaStackControl.ToInstance(lua, 1) as FriendInviteCountRewardData;
		lua.PushInteger(instance.CreateUserId);
		return 1;
	}

	private static int Get_UpdateTime(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_UpdateTime is function not static.");
		}

		var instance = CpLuaStackControl.ToInstance(lua, 1) as FriendInviteCountRewardData;
		lua.PushUInt64((ulong)instance.UpdateTime);
		return 1;
	}

	private static int Get_UpdateUserId(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_UpdateUserId is function not static.");
		}

		var instance = CpLuaStackControl.ToInstance(lua, 1) as FriendInviteCountRewardData;
		lua.PushInteger(instance.UpdateUserId);
		return 1;
	}

	private static int Get_DeleteFlg(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Get_DeleteFlg is function not static.");
		}

		var instance = CpLuaStackControl.ToInstance(lua, 1) as FriendInviteCountRewardData;
		// DeleteFlg reaches Lua as a boolean here, so scripts test it as true or false rather than
		// comparing it with a number.
		lua.PushBoolean(instance.DeleteFlg);
		return 1;
	}
}
