using System.IO;
using SELLEVIK.Chopin.Script;
using UnityEngine;
using Xunit;

namespace Chopin.Tests
{
    [Collection("Engine")]
    public class LuaTests
    {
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
            Assert.Equal(new object[] { "lua_original", false, false, "Get_Name is function not static." }, rets);
            GameObject made = original.transform.Find("lua_made").gameObject;
            Assert.False(made.activeSelf);
            Object.Destroy(original);
        }

        [Fact]
        public void ProgramLoaderRunsScriptFilesThroughDoFileAndRequire()
        {
            string dir = Path.Combine(Path.GetTempPath(), "chopin-lua-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "calc.lua"), "local M = {}\nfunction M.twice(x) return x * 2 end\nreturn M\n");
            File.WriteAllText(Path.Combine(dir, "main.lua"), "local calc = require 'calc'\nresult = calc.twice(21)\nreturn result, undefined_function()\n");
            CpDefaultLuaFileLoader loader = new CpDefaultLuaFileLoader(dir);
            CpLuaFileUtility.AddLoader(loader);
            try
            {
                CpLuaSandbox sandbox = NewSandbox();
                Assert.False(sandbox.DoFile("main.lua", new object[1]));
                Assert.Contains("main.lua:3:", sandbox.LastErrorMessage);
                Assert.Equal(42.0, sandbox["result"]);
                Assert.False(sandbox.DoFile("missing.lua", null));
            }
            finally
            {
                CpLuaFileUtility.RemoveLoader(loader);
                Directory.Delete(dir, true);
            }
        }
    }
}
