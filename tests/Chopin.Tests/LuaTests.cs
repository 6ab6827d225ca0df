/*
 * Checks how C# values and Lua scripts cross over in the script sandbox. Each test gets a sandbox
 * from a new script engine, sets globals on it, runs a chunk with DoString or DoFile, and then
 * compares the return array and LastErrorMessage. Bound modules are loaded with require; calling
 * an instance getter through the module table must fail with a fixed message. Pack builds the byte
 * layout that CpLuaPackLoader reads, and the home tests reuse it. A pack loader is registered
 * globally, so it is removed in a finally block.
 */
using System.IO;
using System.Text;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;
using UnityEngine;
using Xunit;

namespace Chopin.Tests
{
    [Collection("Engine")]
    public class LuaTests
    {
        /// <summary>
        /// Adds a new engine component to a new GameObject and returns a sandbox from that engine.
        /// </summary>
        private static CpLuaSandbox NewSandbox()
        {
            CpScriptEngine engine = new GameObject("ScriptEngine").AddComponent<CpScriptEngine>();
            return engine.GetNewSandbox();
        }

        [Fact]
        public void ScriptUsesABoundModuleThroughNewGettersAndFunctions()
        {
            GameObject original = new GameObject("lua_original");
            CpLuaSandbox sandbox = NewSandbox();
            sandbox["original"] = original;
            // Sized to the four values the chunk returns.
            object[] rets = new object[4];

            bool ok = sandbox.DoString(@"
                local G = require 'UnityGameObject'
                local wrapped = G.New(original)
                local made = G.Create('lua_made')
                made:Set_Active(false)
                made:Set_Parent(wrapped)
                local ok, err = pcall(G.Get_Name)
                return wrapped:Get_Name(), made:Get_Active(), ok, err", rets);

            Assert.True(ok, sandbox.LastErrorMessage);
            // pcall calls G.Get_Name with no instance, so ok comes back false and err holds the
            // binding's message.
            Assert.Equal(new object[] { "lua_original", false, false, "Get_Name is function not static." }, rets);
            // Set_Parent made the Lua-created object a child of original, so Find reaches it by
            // name; destroying original also destroys that child.
            GameObject made = original.transform.Find("lua_made").gameObject;
            Assert.False(made.activeSelf);
            Object.Destroy(original);
        }

        [Fact]
        public void ScriptAppliesAStatusAndFillsAnEnemyRecordThroughTheBattleModules()
        {
            BattleTests.WithStatusGroups(() =>
            {
                CpLuaSandbox sandbox = NewSandbox();
                Assert.True(sandbox.DoString("require 'CpBattleCharaStatus' require 'BattleStatus'", null), sandbox.LastErrorMessage);
                CpBattleCharaStatus status = new CpBattleCharaStatus();
                sandbox["status"] = status;
                object[] rets = new object[5];

                bool ok = sandbox.DoString(@"
                    local Request = require 'BattleStatusRequest'
                    local Enemy = require 'CpBattleCharaEnemyParameter'
                    local enemy = Enemy.New()
                    enemy:Set_DropTableID(7)
                    local request = Request.New()
                    request:SetID(11)
                    request:SetTime(-1)
                    local added = status:AddStatus(request)
                    local ok, err = pcall(Enemy.Get_DropTableID)
                    return enemy:Get_DropTableID(), added, status:GetStatus(11):Get_ID(), ok, err", rets);

                Assert.True(ok, sandbox.LastErrorMessage);
                // Lua numbers come back as doubles, so the ids 7 and 11 compare as 7.0 and 11.0.
                Assert.Equal(new object[] { 7.0, true, 11.0, false, "Get_DropTableID is function not static." }, rets);
                Assert.True(status.IsValid(11));
            }, (11, 3));
        }

        /// <summary>The decrypted lua_pack.bin: file count, then per file the CRC32 of its name without ".lua", length, bytes.</summary>
        internal static byte[] Pack(params string[] name_and_text)
        {
            MemoryStream mem = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(mem);
            // One Int32 count of pairs, for example 2 for four strings, then each entry.
            writer.Write(name_and_text.Length / 2);
            for (int i = 0; i < name_and_text.Length; i += 2)
            {
                byte[] text = Encoding.UTF8.GetBytes(name_and_text[i + 1]);
                // Hashes the name as given, so callers pass it without ".lua";
                // DoFile("Battle/main.lua") finds the entry that Pack wrote under "Battle/main".
                writer.Write(CpCrc32.Compute(name_and_text[i]));
                writer.Write(text.Length);
                writer.Write(text);
            }
            return mem.ToArray();
        }

        [Fact]
        public void PackedScriptsRunThroughDoFileAndRequire()
        {
            // What LuaUnpacker does with the decrypted pack.
            CpLuaPackLoader loader = new CpLuaPackLoader(Pack(
                "Battle/calc", "local M = {}\nfunction M.twice(x) return x * 2 end\nreturn M\n",
                "Battle/main", "local calc = require 'Battle.calc'\nresult = calc.twice(21)\nreturn result, undefined_function()\n"));
            CpLuaFileUtility.AddLoader(loader);
            try
            {
                CpLuaSandbox sandbox = NewSandbox();
                Assert.False(sandbox.DoFile("Battle/main.lua", new object[1]));
                Assert.Contains("Battle/main.lua:3:", sandbox.LastErrorMessage);
                // The assignment before the failing call still ran: require 'Battle.calc' loaded
                // the "Battle/calc" entry, and twice(21) gave 42.
                Assert.Equal(42.0, sandbox["result"]);
                // A name with no entry in the pack also makes DoFile return false.
                Assert.False(sandbox.DoFile("Battle/missing.lua"));
            }
            finally
            {
                CpLuaFileUtility.RemoveLoader(loader);
            }
        }

        [Fact]
        public void NegativeLongAndNumberKeyedTableCrossBetweenCSharpAndLua()
        {
            CpLuaSandbox sandbox = NewSandbox();
            // The long reaches Lua as a number, so offset + 1 returns as the double -4.0.
            sandbox["offset"] = -5L;
            object[] rets = new object[2];

            bool ok = sandbox.DoString("return offset + 1, { [10] = 'ten', [20] = 'twenty' }", rets);

            Assert.True(ok, sandbox.LastErrorMessage);
            Assert.Equal(-4.0, rets[0]);
            CpLuaTable table = Assert.IsType<CpLuaTable>(rets[1]);
            // The table's numeric keys 10 and 20 are read back here through the string keys "10"
            // and "20".
            Assert.Equal("ten", table["10"]);
            Assert.Equal("twenty", table["20"]);
        }
    }
}
