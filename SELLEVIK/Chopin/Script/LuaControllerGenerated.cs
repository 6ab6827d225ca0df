/*
 * Exposes several C# game types to Lua scripts through UniLua, with one module class per type.
 * Each class implements ICpLuaModule: Name gives the Lua-side name, OriginalType gives the wrapped
 * C# type, and OpenLib builds a library table of C# callbacks and sets that table as its own
 * __index. A script creates objects through the library's New function, which wraps a
 * default-constructed instance with CpLuaStackControl.PushInstance. Each other callback expects
 * that wrapped table in stack slot 1, turns it back into the C# object with
 * CpLuaStackControl.ToInstance, calls a method or reads a field, and pushes the results. The touch
 * module also publishes its phase enum as a table of integer constants.
 */
using System;
using UniLua;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin.Script {
    /// <summary>
    /// Binds CpLuaTouch to Lua under the name "UnityTouch". The class holds no state: every
    /// callback is static and receives the object it works on from the Lua stack, so any instance
    /// of this module can run OpenLib.
    /// </summary>
    public sealed class LuaBind_CpLuaTouch : SELLEVIK.Chopin.Script.ICpLuaModule {
        public LuaBind_CpLuaTouch() {
        }

        /// <summary>
        /// The same literal is passed to PushInstance in __New, so renaming the module means
        /// changing both places.
        /// </summary>
        public string Name {
            get {
                return "UnityTouch";
            }
        }

        public Type OriginalType {
            get {
                return typeof(SELLEVIK.Chopin.Script.CpLuaTouch);
            }
        }

        /// <summary>
        /// Builds the library table and the TouchPhase constants table. It leaves exactly one
        /// value, the library table, on the stack and returns 1 to say so.
        /// </summary>
        public int OpenLib(ILuaState lua) {
            NameFuncPair[] reg = new NameFuncPair[] {
                new NameFuncPair("GetDeltaPosition", LuaBind_CpLuaTouch.GetDeltaPosition)
                , new NameFuncPair("GetDeltaTime", LuaBind_CpLuaTouch.GetDeltaTime)
                , new NameFuncPair("GetFingerId", LuaBind_CpLuaTouch.GetFingerId)
                , new NameFuncPair("GetPhase", LuaBind_CpLuaTouch.GetPhase)
                , new NameFuncPair("GetPosition", LuaBind_CpLuaTouch.GetPosition)
                , new NameFuncPair("GetTapCount", LuaBind_CpLuaTouch.GetTapCount)
                , new NameFuncPair("New", LuaBind_CpLuaTouch.__New)
            };
            // Creates a table holding every function in reg and pushes it. The stack is now [lib].
            lua.L_NewLib(reg);
            // The copy is consumed by SetField(-2, "__index"), which sets lib.__index = lib and
            // leaves [lib]. A table whose __index is itself can serve as a metatable, so lookups
            // of missing keys fall back to these functions.
            lua.PushValue(-1);
            lua.SetField(-2, "__index");
            // The stack is now [lib, phases], so each SetField(-2, ...) below writes into phases,
            // not into lib.
            lua.NewTable();
            // Each constant is the enum cast to int, the same conversion GetPhase uses. A script
            // can therefore compare touch:GetPhase() == UnityTouch.TouchPhase.Ended as two plain
            // numbers.
            lua.PushInteger((int)SELLEVIK.Chopin.Script.CpLuaTouch.TouchPhase.Began);
            lua.SetField(-2, "Began");
            lua.PushInteger((int)SELLEVIK.Chopin.Script.CpLuaTouch.TouchPhase.Moved);
            lua.SetField(-2, "Moved");
            lua.PushInteger((int)SELLEVIK.Chopin.Script.CpLuaTouch.TouchPhase.Stationary);
            lua.SetField(-2, "Stationary");
            lua.PushInteger((int)SELLEVIK.Chopin.Script.CpLuaTouch.TouchPhase.Ended);
            lua.SetField(-2, "Ended");
            lua.PushInteger((int)SELLEVIK.Chopin.Script.CpLuaTouch.TouchPhase.Canceled);
            lua.SetField(-2, "Canceled");
            // With phases on top, this sets lib.TouchPhase = phases and pops it, so the stack is
            // back to [lib] for the return.
            lua.SetField(-2, "TouchPhase");
            return 1;
        }

        /// <summary>
        /// Registered as "New". It ignores any arguments, builds a default CpLuaTouch, and pushes
        /// it wrapped under the module name. The single return value is the wrapped object.
        /// </summary>
        public static int __New(ILuaState lua) {
            SELLEVIK.Chopin.Script.CpLuaTouch newObj = new SELLEVIK.Chopin.Script.CpLuaTouch();
            SELLEVIK.Chopin.Script.CpLuaStackControl.PushInstance(lua, "UnityTouch", newObj);
            return 1;
        }

        /// <summary>
        /// Instance method, so the script must use colon syntax, as in touch:GetDeltaPosition(). A
        /// dot call without self leaves slot 1 not a table, and L_Error raises a Lua error. The
        /// value returned from L_Error only satisfies the signature.
        /// </summary>
        private static int GetDeltaPosition(ILuaState lua) {
            if (lua.IsTable(1) == false) {
                return lua.L_Error("GetDeltaPosition is function not static.");
            }
            // Converts the Lua-side table in slot 1 back into the C# object it wraps.
            SELLEVIK.Chopin.Script.CpLuaTouch self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.Script.CpLuaTouch;
            // Drops the call arguments. The object is already held in a C# local, so nothing on
            // the stack is needed before the results are pushed.
            lua.SetTop(0);
            float[] ret = self.GetDeltaPosition();
            // A null array becomes one nil return value rather than zero values.
            if (ret == null) {
                lua.PushNil();
                return 1;
            }
            // Each array element becomes a separate Lua return value. For example, {3.5, -1}
            // pushes two numbers and returns 2, so a script writes local dx, dy =
            // touch:GetDeltaPosition(). An empty array returns 0, and the script then receives no
            // values.
            int count = ret.Length;
            for (int i = 0; i < count; i++) {
                SELLEVIK.Chopin.Script.CpLuaStackControl.PushValue(lua, ret[i]);
            }
            return count;
        }

        /// <summary>
        /// Returns the single float from CpLuaTouch.GetDeltaTime as a Lua number.
        /// </summary>
        private static int GetDeltaTime(ILuaState lua) {
            if (lua.IsTable(1) == false) {
                return lua.L_Error("GetDeltaTime is function not static.");
            }
            SELLEVIK.Chopin.Script.CpLuaTouch self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.Script.CpLuaTouch;
            lua.SetTop(0);
            float ret = self.GetDeltaTime();
            lua.PushNumber(ret);
            return 1;
        }

        /// <summary>
        /// Returns the finger id as a Lua integer after the same self check and stack clear as the
        /// other touch methods.
        /// </summary>
        private static int GetFingerId(ILuaState lua) {
            if (lua.IsTable(1) == false) {
                return lua.L_Error("GetFingerId is function not static.");
            }
            SELLEVIK.Chopin.Script.CpLuaTouch self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.Script.CpLuaTouch;
            lua.SetTop(0);
            int ret = self.GetFingerId();
            lua.PushInteger(ret);
            return 1;
        }

        /// <summary>
        /// The enum is pushed as its integer value. That value matches the entries OpenLib writes
        /// into UnityTouch.TouchPhase.
        /// </summary>
        private static int GetPhase(ILuaState lua) {
            if (lua.IsTable(1) == false) {
                return lua.L_Error("GetPhase is function not static.");
            }
            SELLEVIK.Chopin.Script.CpLuaTouch self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.Script.CpLuaTouch;
            lua.SetTop(0);
            SELLEVIK.Chopin.Script.CpLuaTouch.TouchPhase ret = self.GetPhase();
            lua.PushInteger((int)ret);
            return 1;
        }

        /// <summary>
        /// Follows the same pattern as GetDeltaPosition: a null array gives one nil, otherwise each
        /// element is its own return value and the count is returned.
        /// </summary>
        private static int GetPosition(ILuaState lua) {
            if (lua.IsTable(1) == false) {
                return lua.L_Error("GetPosition is function not static.");
            }
            SELLEVIK.Chopin.Script.CpLuaTouch self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.Script.CpLuaTouch;
            lua.SetTop(0);
            float[] ret = self.GetPosition();
            if (ret == null) {
                lua.PushNil();
                return 1;
            }
            int count = ret.Length;
            for (int i = 0; i < count; i++) {
                SELLEVIK.Chopin.Script.CpLuaStackControl.PushValue(lua, ret[i]);
            }
            return count;
        }

        /// <summary>
        /// Returns the tap count as a Lua integer.
        /// </summary>
        private static int GetTapCount(ILuaState lua) {
            if (lua.IsTable(1) == false) {
                return lua.L_Error("GetTapCount is function not static.");
            }
            SELLEVIK.Chopin.Script.CpLuaTouch self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.Script.CpLuaTouch;
            lua.SetTop(0);
            int ret = self.GetTapCount();
            lua.PushInteger(ret);
            return 1;
        }

    }
}
namespace SELLEVIK.Chopin.Script {
    /// <summary>
    /// Binds UserEnhanceTable.UserEnhanceData to Lua as "UserEnhanceData". It is read-only from
    /// Lua: each Get_ function returns one field, and OpenLib adds no constant tables.
    /// </summary>
    public sealed class LuaBind_UserEnhanceData : SELLEVIK.Chopin.Script.ICpLuaModule {
        public LuaBind_UserEnhanceData() {
        }

        public string Name {
            get {
                return "UserEnhanceData";
            }
        }

        public Type OriginalType {
            get {
                return typeof(SELLEVIK.Chopin.UserEnhanceTable.UserEnhanceData);
            }
        }

        /// <summary>
        /// Registers the nine Get_ accessors plus New, then makes the table its own __index, as the
        /// touch module does. It returns the one library table left on the stack.
        /// </summary>
        public int OpenLib(ILuaState lua) {
            NameFuncPair[] reg = new NameFuncPair[] {
                new NameFuncPair("Get_UserEnhanceId", LuaBind_UserEnhanceData.Get_UserEnhanceId)
                , new NameFuncPair("Get_Level", LuaBind_UserEnhanceData.Get_Level)
                , new NameFuncPair("Get_AssetCategoryId", LuaBind_UserEnhanceData.Get_AssetCategoryId)
                , new NameFuncPair("Get_AssetNum", LuaBind_UserEnhanceData.Get_AssetNum)
                , new NameFuncPair("Get_CreateTime", LuaBind_UserEnhanceData.Get_CreateTime)
                , new NameFuncPair("Get_CreateUserId", LuaBind_UserEnhanceData.Get_CreateUserId)
                , new NameFuncPair("Get_UpdateTime", LuaBind_UserEnhanceData.Get_UpdateTime)
                , new NameFuncPair("Get_UpdateUserId", LuaBind_UserEnhanceData.Get_UpdateUserId)
                , new NameFuncPair("Get_DeleteFlg", LuaBind_UserEnhanceData.Get_DeleteFlg)
                , new NameFuncPair("New", LuaBind_UserEnhanceData.__New)
            };
            lua.L_NewLib(reg);
            lua.PushValue(-1);
            lua.SetField(-2, "__index");
            return 1;
        }

        /// <summary>
        /// Registered as "New". It creates an empty UserEnhanceData and pushes it wrapped under
        /// "UserEnhanceData".
        /// </summary>
        public static int __New(ILuaState lua) {
            SELLEVIK.Chopin.UserEnhanceTable.UserEnhanceData newObj = new SELLEVIK.Chopin.UserEnhanceTable.UserEnhanceData();
            SELLEVIK.Chopin.Script.CpLuaStackControl.PushInstance(lua, "UserEnhanceData", newObj);
            return 1;
        }

        /// <summary>
        /// These getters do not clear the stack, so the self argument stays below the pushed field.
        /// Returning 1 hands back only the top value, which is the field.
        /// </summary>
        private static int Get_UserEnhanceId(ILuaState lua) {
            if (lua.IsTable(1) == false) {
                return lua.L_Error("Get_UserEnhanceId is function not static.");
            }
            SELLEVIK.Chopin.UserEnhanceTable.UserEnhanceData self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.UserEnhanceTable.UserEnhanceData;
            lua.PushInteger(self.UserEnhanceId);
            return 1;
        }

        private static int Get_Level(ILuaState lua) {
            if (lua.IsTable(1) == false) {
                return lua.L_Error("Get_Level is function not static.");
            }
            SELLEVIK.Chopin.UserEnhanceTable.UserEnhanceData self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.UserEnhanceTable.UserEnhanceData;
            lua.PushInteger(self.Level);
            return 1;
        }

        private static int Get_AssetCategoryId(ILuaState lua) {
            if (lua.IsTable(1) == false) {
                return lua.L_Error("Get_AssetCategoryId is function not static.");
            }
            SELLEVIK.Chopin.UserEnhanceTable.UserEnhanceData self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.UserEnhanceTable.UserEnhanceData;
            lua.PushInteger(self.AssetCategoryId);
            return 1;
        }

        private static int Get_AssetNum(ILuaState lua) {
            if (lua.IsTable(1) == false) {
                return lua.L_Error("Get_AssetNum is function not static.");
            }
            SELLEVIK.Chopin.UserEnhanceTable.UserEnhanceData self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.UserEnhanceTable.UserEnhanceData;
            lua.PushInteger(self.AssetNum);
            return 1;
        }

        private static int Get_CreateTime(ILuaState lua) {
            if (lua.IsTable(1) == false) {
                return lua.L_Error("Get_CreateTime is function not static.");
            }
            SELLEVIK.Chopin.UserEnhanceTable.UserEnhanceData self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.UserEnhanceTable.UserEnhanceData;
            // The two time fields are cast to ulong and pushed with PushUInt64, while the id,
            // level, count and flag fields go through PushInteger. Scripts receive the times
            // through a different push path from the other fields.
            lua.PushUInt64((ulong)self.CreateTime);
            return 1;
        }

        private static int Get_CreateUserId(ILuaState lua) {
            if (lua.IsTable(1) == false) {
                return lua.L_Error("Get_CreateUserId is function not static.");
            }
            SELLEVIK.Chopin.UserEnhanceTable.UserEnhanceData self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.UserEnhanceTable.UserEnhanceData;
            lua.PushInteger(self.CreateUserId);
            return 1;
        }

        private static int Get_UpdateTime(ILuaState lua) {
            if (lua.IsTable(1) == false) {
                return lua.L_Error("Get_UpdateTime is function not static.");
            }
            SELLEVIK.Chopin.UserEnhanceTable.UserEnhanceData self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.UserEnhanceTable.UserEnhanceData;
            // Follows the same cast-and-push path as Get_CreateTime.
            lua.PushUInt64((ulong)self.UpdateTime);
            return 1;
        }

        private static int Get_UpdateUserId(ILuaState lua) {
            if (lua.IsTable(1) == false) {
                return lua.L_Error("Get_UpdateUserId is function not static.");
            }
            SELLEVIK.Chopin.UserEnhanceTable.UserEnhanceData self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.UserEnhanceTable.UserEnhanceData;
            lua.PushInteger(self.UpdateUserId);
            return 1;
        }

        private static int Get_DeleteFlg(ILuaState lua) {
            if (lua.IsTable(1) == false) {
                return lua.L_Error("Get_DeleteFlg is function not static.");
            }
            SELLEVIK.Chopin.UserEnhanceTable.UserEnhanceData self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.UserEnhanceTable.UserEnhanceData;
            // The delete flag is pushed as an integer, so scripts test it numerically rather than
            // as a Lua boolean.
            lua.PushInteger(self.DeleteFlg);
            return 1;
        }

    }
}
namespace SELLEVIK.Chopin.Script {
    /// <summary>
    /// Binds UserExperienceTable.UserExperienceData to Lua as "UserExperienceData". It has the same
    /// shape as the enhance-data module: read-only Get_ accessors and a New constructor.
    /// </summary>
    public sealed class LuaBind_UserExperienceData : SELLEVIK.Chopin.Script.ICpLuaModule {
        public LuaBind_UserExperienceData() {
        }

        public string Name {
            get {
                return "UserExperienceData";
            }
        }

        public Type OriginalType {
            get {
                return typeof(SELLEVIK.Chopin.UserExperienceTable.UserExperienceData);
            }
        }

        /// <summary>
        /// Registers eight accessors plus New and sets the table as its own __index. One value is
        /// left on the stack.
        /// </summary>
        public int OpenLib(ILuaState lua) {
            NameFuncPair[] reg = new NameFuncPair[] {
                new NameFuncPair("Get_UserExperienceId", LuaBind_UserExperienceData.Get_UserExperienceId)
                , new NameFuncPair("Get_Level", LuaBind_UserExperienceData.Get_Level)
                , new NameFuncPair("Get_ExperienceNum", LuaBind_UserExperienceData.Get_ExperienceNum)
                , new NameFuncPair("Get_CreateTime", LuaBind_UserExperienceData.Get_CreateTime)
                , new NameFuncPair("Get_CreateUserId", LuaBind_UserExperienceData.Get_CreateUserId)
                , new NameFuncPair("Get_UpdateTime", LuaBind_UserExperienceData.Get_UpdateTime)
                , new NameFuncPair("Get_UpdateUserId", LuaBind_UserExperienceData.Get_UpdateUserId)
                , new NameFuncPair("Get_DeleteFlg", LuaBind_UserExperienceData.Get_DeleteFlg)
                , new NameFuncPair("New", LuaBind_UserExperienceData.__New)
            };
            lua.L_NewLib(reg);
            lua.PushValue(-1);
            lua.SetField(-2, "__index");
            return 1;
        }

        /// <summary>
        /// Pushes a default-constructed UserExperienceData under the module name. The name must
        /// match Name for scripts to find its methods.
        /// </summary>
        public static int __New(ILuaState lua) {
            SELLEVIK.Chopin.UserExperienceTable.UserExperienceData newObj = new SELLEVIK.Chopin.UserExperienceTable.UserExperienceData();
            SELLEVIK.Chopin.Script.CpLuaStackControl.PushInstance(lua, "UserExperienceData", newObj);
            return 1;
        }

        /// <summary>
        /// Like the other getters in these data modules, it leaves the argument on the stack and
        /// returns only the pushed field.
        /// </summary>
        private static int Get_UserExperienceId(ILuaState lua) {
            if (lua.IsTable(1) == false) {
                return lua.L_Error("Get_UserExperienceId is function not static.");
            }
            SELLEVIK.Chopin.UserExperienceTable.UserExperienceData self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.UserExperienceTable.UserExperienceData;
            lua.PushInteger(self.UserExperienceId);
            return 1;
        }

        private static int Get_Level(ILuaState lua) {
            if (lua.IsTable(1) == false) {
                return lua.L_Error("Get_Level is function not static.");
            }
            SELLEVIK.Chopin.UserExperienceTable.UserExperienceData self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.UserExperienceTable.UserExperienceData;
            lua.PushInteger(self.Level);
            return 1;
        }

        private static int Get_ExperienceNum(ILuaState lua) {
            if (lua.IsTable(1) == false) {
                return lua.L_Error("Get_ExperienceNum is function not static.");
            }
            SELLEVIK.Chopin.UserExperienceTable.UserExperienceData self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.UserExperienceTable.UserExperienceData;
            lua.PushInteger(self.ExperienceNum);
            return 1;
        }

        private static int Get_CreateTime(ILuaState lua) {
            if (lua.IsTable(1) == false) {
                return lua.L_Error("Get_CreateTime is function not static.");
            }
            SELLEVIK.Chopin.UserExperienceTable.UserExperienceData self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.UserExperienceTable.UserExperienceData;
            // Time fields go through the ulong cast and PushUInt64, unlike the integer fields
            // around them.
            lua.PushUInt64((ulong)self.CreateTime);
            return 1;
        }

        private static int Get_CreateUserId(ILuaState lua) {
            if (lua.IsTable(1) == false) {
                return lua.L_Error("Get_CreateUserId is function not static.");
            }
            SELLEVIK.Chopin.UserExperienceTable.UserExperienceData self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.UserExperienceTable.UserExperienceData;
            lua.PushInteger(self.CreateUserId);
            return 1;
        }

        private static int Get_UpdateTime(ILuaState lua) {
            if (lua.IsTable(1) == false) {
                return lua.L_Error("Get_UpdateTime is function not static.");
            }
            SELLEVIK.Chopin.UserExperienceTable.UserExperienceData self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.UserExperienceTable.UserExperienceData;
            lua.PushUInt64((ulong)self.UpdateTime);
            return 1;
        }

        private static int Get_UpdateUserId(ILuaState lua) {
            if (lua.IsTable(1) == false) {
                return lua.L_Error("Get_UpdateUserId is function not static.");
            }
            SELLEVIK.Chopin.UserExperienceTable.UserExperienceData self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.UserExperienceTable.UserExperienceData;
            lua.PushInteger(self.UpdateUserId);
            return 1;
        }

        private static int Get_DeleteFlg(ILuaState lua) {
            if (lua.IsTable(1) == false) {
                return lua.L_Error("Get_DeleteFlg is function not static.");
            }
            SELLEVIK.Chopin.UserExperienceTable.UserExperienceData self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.UserExperienceTable.UserExperienceData;
            lua.PushInteger(self.DeleteFlg);
            return 1;
        }

    }
}
namespace SELLEVIK.Chopin.Script {
    /// <summary>
    /// Binds CpBattleCharaParameter.WEAPON_DATA to Lua as "WeaponData". It offers a two-object Copy
    /// call and two integer queries.
    /// </summary>
    public sealed class LuaBind_WEAPON_DATA : SELLEVIK.Chopin.Script.ICpLuaModule {
        public LuaBind_WEAPON_DATA() {
        }

        public string Name {
            get {
                return "WeaponData";
            }
        }

        public Type OriginalType {
            get {
                return typeof(SELLEVIK.Chopin.CpBattleCharaParameter.WEAPON_DATA);
            }
        }

        /// <summary>
        /// Registers Copy, GetWeaponType, GetWeaponKind and New, then sets the table as its own
        /// __index. It returns the single library table.
        /// </summary>
        public int OpenLib(ILuaState lua) {
            NameFuncPair[] reg = new NameFuncPair[] {
                new NameFuncPair("Copy", LuaBind_WEAPON_DATA.Copy)
                , new NameFuncPair("GetWeaponType", LuaBind_WEAPON_DATA.GetWeaponType)
                , new NameFuncPair("GetWeaponKind", LuaBind_WEAPON_DATA.GetWeaponKind)
                , new NameFuncPair("New", LuaBind_WEAPON_DATA.__New)
            };
            lua.L_NewLib(reg);
            lua.PushValue(-1);
            lua.SetField(-2, "__index");
            return 1;
        }

        /// <summary>
        /// Creates a default WEAPON_DATA and pushes it wrapped as "WeaponData". A script typically
        /// calls New before using Copy to fill the object.
        /// </summary>
        public static int __New(ILuaState lua) {
            SELLEVIK.Chopin.CpBattleCharaParameter.WEAPON_DATA newObj = new SELLEVIK.Chopin.CpBattleCharaParameter.WEAPON_DATA();
            SELLEVIK.Chopin.Script.CpLuaStackControl.PushInstance(lua, "WeaponData", newObj);
            return 1;
        }

        /// <summary>
        /// Called as dst:Copy(src), with the target in slot 1 and the source in slot 2. Only slot 1
        /// goes through the table check. The slot 2 value is converted by ToInstance and cast
        /// directly to WEAPON_DATA. It returns 0, so the Lua call yields no values.
        /// </summary>
        private static int Copy(ILuaState lua) {
            if (lua.IsTable(1) == false) {
                return lua.L_Error("Copy is function not static.");
            }
            SELLEVIK.Chopin.CpBattleCharaParameter.WEAPON_DATA self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCharaParameter.WEAPON_DATA;
            SELLEVIK.Chopin.CpBattleCharaParameter.WEAPON_DATA src = (SELLEVIK.Chopin.CpBattleCharaParameter.WEAPON_DATA)SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 2);
            // This clear has to come after both ToInstance reads. Clearing first would leave slot
            // 2 empty when src is read.
            lua.SetTop(0);
            self.Copy(src);
            return 0;
        }

        /// <summary>
        /// Returns the integer from WEAPON_DATA.GetWeaponType after the usual self check and stack
        /// clear.
        /// </summary>
        private static int GetWeaponType(ILuaState lua) {
            if (lua.IsTable(1) == false) {
                return lua.L_Error("GetWeaponType is function not static.");
            }
            SELLEVIK.Chopin.CpBattleCharaParameter.WEAPON_DATA self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCharaParameter.WEAPON_DATA;
            lua.SetTop(0);
            // The weapon type and kind are plain integers, so scripts see their
            // numeric values, not names.
            int ret = self.GetWeaponType();
            lua.PushInteger(ret);
            return 1;
        }

        /// <summary>
        /// Returns the integer from WEAPON_DATA.GetWeaponKind as a Lua integer.
        /// </summary>
        private static int GetWeaponKind(ILuaState lua) {
            if (lua.IsTable(1) == false) {
                return lua.L_Error("GetWeaponKind is function not static.");
            }
            SELLEVIK.Chopin.CpBattleCharaParameter.WEAPON_DATA self = SELLEVIK.Chopin.Script.CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.CpBattleCharaParameter.WEAPON_DATA;
            lua.SetTop(0);
            int ret = self.GetWeaponKind();
            lua.PushInteger(ret);
            return 1;
        }

    }
}
