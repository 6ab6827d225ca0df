/*
 * Component that loads and runs the ability script for its serialized ID on the main thread when
 * its OnGUI button is pressed, without the loading thread or its generator. It finds the scene's
 * CpScriptEngine once, reuses one Lua thread for all its sandboxes, and loads the file. It sets
 * Actor, AbilityID and Target, calls OnUpdate, and then collects the Sounds, Motions, Effects and
 * Cameras globals into a text listing.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpBattleActionContainer : MonoBehaviour
    {
        [SerializeField]
        private int ability_id;

        private const string AbilityPathFormat = "Battle/Ability/Ability_{0:D4}.lua";

        private const string AUDIO_TAG = "Sounds";
        private const string MOTION_TAG = "Motions";
        private const string EFFECT_TAG = "Effects";
        private const string CAMERA_TAG = "Cameras";

        private Script.CpScriptEngine engine_;
        private Script.CpLua work_;

        public void OnGUI()
        {
            // The button is labelled with the ability ID.
            if (GUILayout.Button(ability_id.ToString()))
            {
                RegistLua(ability_id);
            }
        }

        public void RegistLua(int ability_id)
        {
            // Null when the scene has no engine or the file fails to load.
            Script.CpLuaSandbox lua = GenerateAbilityLua(ability_id);
            if (lua == null)
            {
                return;
            }

            // 必要な引数をセットする
            lua["Actor"] = BattleActionGenerator.Actor;
            lua["AbilityID"] = ability_id;
            lua["Target"] = BattleActionGenerator.Target;

            object[] args = new object[1];
            object[] retrun = new object[1];
            if (!lua.CallLuaFunction("OnUpdate", args, retrun))
            {
            }

            // The resource listing runs whether or not OnUpdate succeeded, because the tables are
            // globals set when the file loads.
            ResourceTagLog(lua, ability_id);
        }

        private Script.CpLuaSandbox GenerateAbilityLua(int id)
        {
            // An ID of 42 gives "Battle/Ability/Ability_0042.lua".
            string path = string.Format(AbilityPathFormat, id);

            // アビリティファイル作成
            Script.CpLuaSandbox lua = GenerateSandBox();
            if (lua == null)
            {
                return null;
            }

            if (!lua.DoFile(path, null))
            {
                return null;
            }

            return lua;
        }

        /// <summary>
        /// Every sandbox from this component shares this one cached Lua thread, unlike the loader
        /// thread, which makes a new thread per sandbox. It stays null while no engine is found.
        /// </summary>
        private Script.CpLua GetLuaThread()
        {
            if (work_ != null)
            {
                return work_;
            }

            Script.CpScriptEngine engine = GetLuaManager();

            if (engine != null)
            {
                work_ = engine.GetNewThread();
            }

            return work_;
        }

        private Script.CpScriptEngine GetLuaManager()
        {
            if (engine_ != null)
            {
                return engine_;
            }

            // If no engine exists the field stays null, and the search runs again on the next
            // call.
            engine_ = FindObjectOfType<Script.CpScriptEngine>();
            return engine_;
        }

        /// <summary>
        /// Sandboxを生成
        /// </summary>
        private Script.CpLuaSandbox GenerateSandBox()
        {
            SELLEVIK.Chopin.Script.CpScriptEngine engine = GetLuaManager();
            SELLEVIK.Chopin.Script.CpLua thread = GetLuaThread();
            SELLEVIK.Chopin.Script.CpLuaSandbox sandbox = null;
            // Without an engine no sandbox is made, and the caller gets null.
            if (engine != null)
            {
                sandbox = engine.GetNewSandbox();
                sandbox.OwnerThread = thread;
            }

            return sandbox;
        }

        private void ResourceTagLog(Script.CpLuaSandbox ability, int id)
        {
            if (ability == null)
            {
                return;
            }

            // A header line and then one line per non-empty tag, in the order Sounds, Motions,
            // Effects, Cameras.
            string log = string.Format("ResourceList[{0}]\n------------------------------------------------------------\n", id);

            string resource_list = GetResourceList(ability, AUDIO_TAG);
            if (!string.IsNullOrEmpty(resource_list))
            {
                log += resource_list;
            }

            resource_list = GetResourceList(ability, MOTION_TAG);
            if (!string.IsNullOrEmpty(resource_list))
            {
                log += resource_list;
            }


            resource_list = GetResourceList(ability, EFFECT_TAG);
            if (!string.IsNullOrEmpty(resource_list))
            {
                log += resource_list;
            }

            resource_list = GetResourceList(ability, CAMERA_TAG);
            if (!string.IsNullOrEmpty(resource_list))
            {
                log += resource_list;
            }
        }

        /// <summary>
        /// Same format as the loader's version: ["x","y"] under Motions gives "[Motions]:x,y,\n".
        /// </summary>
        private string GetResourceList(Script.CpLuaSandbox ability, string tag)
        {
            string log = string.Empty;

            if (ability[tag] == null)
            {
                return log;
            }

            object[] datas = ability[tag] as object[];

            log = "[" + tag + "]:";

            foreach (object data in datas)
            {
                log += string.Format("{0},", data.ToString());
            }
            log += "\n";

            return log;
        }

    }

}
