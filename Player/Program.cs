using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using SELLEVIK.Chopin.Core;

namespace Chopin.Player
{
    /// <summary>
    /// The engine's part of the start: makes "Main" the active scene, registers the assets the
    /// game loads by name, starts the game server stand-in and calls the
    /// [RuntimeInitializeOnLoadMethod] methods (CpGameMain.Main starts the scene "Boot").
    /// The tests that start the game call Start too.
    /// </summary>
    public static class GameStart
    {
        /// <summary>
        /// Every scene name the game starts, pushes or changes to (StartScene, PushScene,
        /// ChangeScene and the scene name constants).
        /// </summary>
        public static readonly string[] SceneNames =
        {
            "AbilityDetail", "AbilityGet", "AbilityList", "AdventureMain", "AssetDownload", "Battle", "BlackList",
            "BlackSmithMenu", "BlacksmithMenu", "Boot", "BootCharacterCreate", "BuyShopItem", "CharacterMake",
            "CharacterSet", "CharacterSetMenu", "ChatTemplateDialogDummy", "Closet", "ConnectPhoton", "ContentFinder",
            "CrystalBuy", "EquipmentAbility", "EquipmentChange", "EquipmentPossessionOver", "Evolution",
            "ExistingUsersTutorial", "Faith", "FaithCollection", "FaithDetail", "Field", "FieldCheckReconnection",
            "FieldTelepo", "FirstTutorial", "Follow", "ForumPasswordEdit", "Gacha", "GachaHistory", "Guild",
            "GuildDetail", "HappyPower", "Help", "HelpDetail", "Home", "InformationDetail", "InputUserName",
            "JobChange", "JobRelease", "LoginBonusList", "MasterDataApi", "MateriaPopup", "MiniUserDetail",
            "MissionMoguri", "MyEquipment", "NoLoginMasterDataApi", "NoticePopup", "Omakase", "Option", "Other",
            "OtherUsersEquipment", "Party", "PresentBox", "Quest", "QuestAutoSetting", "QuestBreakCheck",
            "QuestDetail", "QuestDimension", "QuestInviteCodeInput", "QuestResult", "RaidEmergence", "RaidHistory",
            "RaidList", "RaidResult", "RecoveryMedicineUse", "Review", "RewardExchange", "ScoreEventPopup", "Scout",
            "SellItem", "Shop", "SortAndFilter", "Splash", "StampCard", "StartupPhotonServerSetting",
            "Strengthening", "Title", "TribeSelect", "TutorialAssetDownloadCheck", "TutorialMask", "TutorialPopup", "UserSearch",
        };

        /// <summary>
        /// The components that the game takes from the GameMain object (GetComponent on it, or
        /// FindObjectOfType of a manager that only it holds), added before CpGameMain so its
        /// Awake finds them.
        /// </summary>
        static readonly string[] GameMainComponents =
        {
            "SELLEVIK.Chopin.Core.CpResourceManager", "SELLEVIK.Chopin.Audio.CpAudioManager",
            "SELLEVIK.Chopin.Graphic.CpModelManager", "SELLEVIK.Chopin.Graphic.CpSpriteManager",
            "SELLEVIK.Chopin.Graphic.CpSceneRenderer", "SELLEVIK.Chopin.CpUICommonManager",
            "SELLEVIK.Chopin.CpServerTimeUpdater", "SELLEVIK.Chopin.CpChatClientFsm",
            "SELLEVIK.Chopin.CpAssetDownloadManager", "SELLEVIK.Chopin.CpAssetBundleLoad",
            "SELLEVIK.Chopin.CpWebApiErrorHandler", "SELLEVIK.Chopin.CpWWWLoader",
            "SELLEVIK.Chopin.CpWebViewController", "SELLEVIK.Chopin.CpSaveSyncFsm",
            "SELLEVIK.Chopin.Script.CpScriptEngine", "SELLEVIK.Chopin.CpLuaLoad",
            "SELLEVIK.Chopin.Graphic.CpTransitionEffect", "SELLEVIK.Chopin.CpWebApiHandler",
            "SELLEVIK.Chopin.CpWebApiErrorFsm", "SELLEVIK.Chopin.CpPhotonNetworkManager",
            "SELLEVIK.Chopin.CpMasterDataLoad", "SELLEVIK.Chopin.CpCharacterMotionManager",
            "SELLEVIK.Chopin.CpMakeItemThumbnailURI", "SELLEVIK.Chopin.CpEmotionControllerTimeOut",
            "SELLEVIK.Chopin.CpGameMain",
        };

        static Assembly Game { get { return typeof(ICpGameFacilitator).Assembly; } }

        /// <summary>Registers the assets, starts the server stand-in and runs CpGameMain.Main.</summary>
        public static void Start()
        {
            SceneManager.LoadScene("Main");
            RegisterAssets();
            StartGameServer();
            StartGameApi();
            EngineHost.RunInitializeOnLoadMethods(Game);
            ConnectGameServer();
        }

        /// <summary>
        /// "System/GameMain" and "Scene/&lt;name&gt;" for every scene name whose class is in the
        /// build: the class a name stands for is the ICpScene named Cp&lt;name&gt;SceneFsm,
        /// Cp&lt;name&gt;Scene, &lt;name&gt;SceneFsm, &lt;name&gt;Scene, Cp&lt;name&gt;Fsm,
        /// &lt;name&gt;Fsm or Cp&lt;name&gt; (case aside), in that order. No repository holds these
        /// prefabs, so each is the engine's blank placeholder with those components, their
        /// serialized references blank objects of their field's type.
        /// </summary>
        public static void RegisterAssets()
        {
            Register("System/GameMain", GameMainComponents.Select(n => Game.GetType(n)).Where(t => t != null));
            foreach (var name in SceneNames)
            {
                string[] held;
                if (SceneObjects.TryGetValue(name, out held))
                {
                    Join(Register("Scene/" + name, held.Select(n => Game.GetType(n))));
                    continue;
                }
                var type = SceneClass(name);
                if (type != null)
                {
                    Register("Scene/" + name, new[] { type });
                }
            }
        }

        static GameObject Register(string path, IEnumerable<Type> components)
        {
            var prefab = Resources.Load<GameObject>(path);
            foreach (var type in components)
            {
                prefab.GetComponent(type);
            }
            Resources.Register(path, prefab);
            return prefab;
        }

        /// <summary>
        /// Scene names whose object holds more than a class named after it: the components the game
        /// takes from that one object (the adventure's story runner beside its scene, found by the
        /// scene's name; the field's UI camera, found by type; the battle's Lua system, containers and
        /// Photon event handler beside its scene, the action container shared with the field under it).
        /// </summary>
        static readonly Dictionary<string, string[]> SceneObjects = new Dictionary<string, string[]>
        {
            { "AdventureMain", new[] { "SELLEVIK.Chopin.CpAdventureSceneFsm", "SELLEVIK.Chopin.CpAdventureMain" } },
            { "Field", new[] { "SELLEVIK.Chopin.CpFieldSceneFsm", "CpUICamera" } },
            { "Battle", new[] { "SELLEVIK.Chopin.CpBattleSceneFsm", "SELLEVIK.Chopin.CpBattleLuaSystem",
                "SELLEVIK.Chopin.CpBattleLuaPartyContainer", "SELLEVIK.Chopin.CpBattleCommandContainer",
                "SELLEVIK.Chopin.CpBattleLuaMotionContainer", "SELLEVIK.Chopin.CpBattleAudioContainer",
                "SELLEVIK.Chopin.CpBattleChatController", "SELLEVIK.Chopin.CpBattleTresureCreator",
                "SELLEVIK.Chopin.CpBattleEncountDataAccessor", "SELLEVIK.Chopin.CpBattleEnemyPartyModelContainer",
                "SELLEVIK.Chopin.BattleActionContainer", "SELLEVIK.Chopin.CpBattlePunEvents" } },
        };

        /// <summary>
        /// The parts of one scene object refer to its components: a reference (from it or a child) to
        /// a type the object holds is that component, in place of the blank object made for it.
        /// </summary>
        static void Join(GameObject prefab)
        {
            var held = prefab.GetComponents<Component>().Where(c => !(c is Transform)).ToList();
            foreach (var component in prefab.GetComponentsInChildren<Component>(true))
            {
                if (component == null) continue;
                foreach (var field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var same = held.FirstOrDefault(c => c != component && field.FieldType.IsInstanceOfType(c));
                    var blank = field.GetValue(component) as Component;
                    if (same != null && blank != null && blank.gameObject != prefab)
                    {
                        field.SetValue(component, same);
                        UnityEngine.Object.DestroyImmediate(blank.gameObject, true);
                    }
                }
            }
        }

        public static Type SceneClass(string name)
        {
            var candidates = new[] { "Cp{0}SceneFsm", "Cp{0}Scene", "{0}SceneFsm", "{0}Scene", "Cp{0}Fsm", "{0}Fsm", "Cp{0}" }
                .Select(f => string.Format(f, name)).ToList();
            var scenes = Game.GetTypes().Where(t => typeof(ICpScene).IsAssignableFrom(t) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition).ToList();
            foreach (var candidate in candidates)
            {
                var type = scenes.FirstOrDefault(t => string.Equals(t.Name, candidate, StringComparison.OrdinalIgnoreCase));
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }

        /// <summary>The game server stand-in (stubs/GameServer) that the start runs.</summary>
        public static Chopin.GameServer.GameServer GameServer { get; private set; }

        /// <summary>
        /// Starts the game server stand-in on 127.0.0.1, on the port the setting CHOPIN_GAME_SERVER_PORT
        /// names (unset or 0: any free port).
        /// </summary>
        static void StartGameServer()
        {
            int port;
            int.TryParse(Environment.GetEnvironmentVariable("CHOPIN_GAME_SERVER_PORT"), out port);
            // The key the client's CpVrmpTcpProtocol signs with.
            GameServer = new Chopin.GameServer.GameServer("YOUR_HMAC_SECRET_KEY_PLACEHOLDER", port);
            Console.WriteLine("game server stand-in on 127.0.0.1:" + GameServer.Port);
        }

        /// <summary>The game's HTTP game API stand-in (Player/GameApi.cs) that the start runs.</summary>
        public static GameApi GameApi { get; private set; }

        /// <summary>
        /// Starts the HTTP game API stand-in on 127.0.0.1, on the port the setting CHOPIN_GAME_API_PORT names
        /// (unset or 0: any free port), and points GenericClientSettings.GameApiURL and every request to another
        /// machine at it.
        /// </summary>
        static void StartGameApi()
        {
            int port;
            int.TryParse(Environment.GetEnvironmentVariable("CHOPIN_GAME_API_PORT"), out port);
            if (GameApi != null) GameApi.Dispose();
            GameApi = new GameApi(port);
            Console.WriteLine("game api stand-in on " + GameApi.Url);
            SELLEVIK.Chopin.GenericClientSettings.GameApiURL = GameApi.Url;
            // The addresses the game names (its init endpoint, the clock) are other machines: they go to the stand-in.
            UnityEngine.Networking.UnityWebRequest.OffMachineRedirect = GameApi.Url;
        }

        /// <summary>
        /// Points the running game's WebAPI handler at the server stand-in (its Protocol and UserId, which
        /// the engine's scene would set) and connects it (CpWebApiHandler.ConnectVenus).
        /// </summary>
        static void ConnectGameServer()
        {
            var handler = UnityEngine.Object.FindObjectOfType<SELLEVIK.Chopin.CpWebApiHandler>();
            handler.Protocol = GameServer.Url("chopin", "");
            handler.UserId = "player";
            handler.ConnectVenus();
        }
    }

    public static class Program
    {
        /// <summary>Runs the start, then the given number of frames (300 unless an argument says).</summary>
        public static int Main(string[] args)
        {
            int frames = args.Length > 0 ? int.Parse(args[0]) : 300;
            GameStart.Start();
            string last = null;
            for (int i = 0; i < frames; i++)
            {
                EngineHost.Frame();
                // A frame takes real time too (here at least a millisecond), so a timeout counted in game
                // time (the loader's 10 s are 300 frames) leaves the servers on this machine time to answer.
                System.Threading.Thread.Sleep(1);
                var facilitator = UnityEngine.Object.FindObjectOfType<ICpGameFacilitator>();
                string dump = facilitator == null ? "no game main" : facilitator.DumpSceneStack;
                if (dump != last)
                {
                    Console.WriteLine("frame {0}:\n{1}", i, dump);
                    last = dump;
                }
            }
            return 0;
        }
    }
}
