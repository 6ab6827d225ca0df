using System.Collections.Generic;
using System.Reflection;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;
using UnityEngine;
using UnityEngine.UI;
using Chopin.Player;
using Xunit;

namespace Chopin.Tests
{
    [Collection("Engine")]
    public class ScreensTests
    {
        public ScreensTests()
        {
            EngineHost.Reset();
        }

        // Puts an object on the component's serialized field, as the prefab would.
        internal static T SerializedField<T>(object owner, string name, T value)
        {
            owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(owner, value);
            return value;
        }

        static T Part<T>(Component owner, string name) where T : Component
        {
            return SerializedField(owner, name, new GameObject(name).AddComponent<T>());
        }

        // Symbol models: a model that fails to load still counts down, so the container reports all loads done.
        [Fact]
        public void SymbolModelContainerReportsAllLoadedWhenAModelFailsToLoad()
        {
            var managers = new GameObject("Managers");
            managers.AddComponent<CpResourceManager>();
            managers.AddComponent<SELLEVIK.Chopin.Graphic.CpModelManager>();
            var container = new CpSymbolModelContainer();
            container.Start();
            int completed = 0;
            container.OnCompleteLoadAll += c => completed++;

            Resources.Register("Package/Graphic/Model/Enemy/e999/e999", new Texture2D(1, 1)); // the path holds no model
            container.Load(new ModelEnemyTable.ModelEnemyData { prefab_name_ = "Enemy/e999.prefab" }, 1);
            EngineHost.RunFrames(10);

            Assert.Equal(1, completed);
            Assert.Empty(container.ModelList);
        }

        sealed class ModelListener : SELLEVIK.Chopin.Graphic.ICpModelManagerListener
        {
            public int Loaded;
            public void OnModelLoadSuccess(string model_name, object user_data) { Loaded++; }
            public void OnModelLoadFailed(CpResourceURI uri, object user_data) { }
        }

        // A descent pickup shown as a model whose enemy id is 0 or has no row: the detail is set up to its buttons,
        // and no model is asked for, so the model manager goes on to the next load.
        [Fact]
        public void DescentDetailOfAnEnemyWithNoRowIsSetUpAndLoadsNoModel()
        {
            var managers = new GameObject("Managers");
            managers.AddComponent<CpResourceManager>();
            var models = managers.AddComponent<SELLEVIK.Chopin.Graphic.CpModelManager>();
            managers.AddComponent<SELLEVIK.Chopin.Graphic.CpSpriteManager>();
            CpEnemyDataAccessor.SetEnemyCharacterTable(ScriptableObject.CreateInstance<EnemyCharacterTable>());
            CpEnemyDataAccessor.SetEnemyKindTable(ScriptableObject.CreateInstance<EnemyKindTable>());
            CpEnemyDataAccessor.SetEnemyModelTable(ScriptableObject.CreateInstance<ModelEnemyTable>());
            var detail = Object.Instantiate(Resources.Load<CpDescentDetail>("UI/DescentDetail"));
            int quest = 0;
            detail.OnClickQuestEvent += () => quest++;

            foreach (int enemy_id in new[] { 0, 77 })
            {
                detail.SetUp(new EnemyPickupTable.EnemyPickupData { display_type_ = 1, enemy_character_id_ = enemy_id }, new List<CpHomeSceneFsm.EnemyPickupRewardInfo>(), 0, 0);
                FieldOf<Button>(detail, "quest_btn_var").onClick.Invoke();
            }
            EngineHost.RunFrames(5);
            var listener = new ModelListener();
            models.Load("Resources://Enemy/e1.prefab", listener, null);
            EngineHost.RunFrames(5);

            Assert.Equal(2, quest);
            Assert.Equal(1, listener.Loaded);
        }

        // A pager set up again for fewer pages keeps one dot a page, centred on x = 0.
        [Fact]
        public void TogglePagerSetUpAgainShowsOneDotAPage()
        {
            var dot = new GameObject("Dot");
            dot.AddComponent<Toggle>();
            var pager = new GameObject("Pager").AddComponent<CpTogglePager>();
            SerializedField(pager, "toggle_prefab_", dot);

            pager.Setup(4);
            pager.Setup(3);
            EngineHost.Frame();

            Assert.Equal(3, pager.transform.childCount);
            var xs = new List<float>();
            foreach (Transform child in pager.transform) xs.Add(((RectTransform)child).anchoredPosition.x);
            Assert.Equal(new[] { -30f, 0f, 30f }, xs);
        }

        [Fact]
        public void LoadingOverlayShowsOverTheScreensWithItsTextAndHidesBackToLoading()
        {
            var canvas = new GameObject("Canvas");
            var go = new GameObject("CommonLoading");
            go.SetActive(false);
            go.transform.SetParent(canvas.transform, false);
            new GameObject("Screen").transform.SetParent(canvas.transform, false);
            var loading = go.AddComponent<CpCommonLoading>();
            var backdrop = Part<Image>(loading, "base_");
            var loading_text = Part<Text>(loading, "loading_text_");
            var communicating_text = Part<Text>(loading, "communicating_text_");
            var locator = SerializedField(loading, "loading_m_locator", (RectTransform)new GameObject("Locator").transform);
            SerializedField(loading, "loading_m_prefab_", new GameObject("Chocobo"));

            // Awake hides the overlay until Show.
            go.SetActive(true);
            Assert.False(go.activeSelf);

            loading.Show(CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Communicating);
            EngineHost.RunFrames(2);
            Assert.True(go.activeSelf);
            Assert.Equal(1, go.transform.GetSiblingIndex());
            Assert.Equal(0.5f, backdrop.color.a);
            Assert.True(communicating_text.gameObject.activeSelf);
            Assert.False(loading_text.gameObject.activeSelf);
            Assert.Equal(1, locator.childCount);

            loading.Hide();
            Assert.False(go.activeSelf);
            Assert.True(loading_text.gameObject.activeSelf);
            Assert.False(communicating_text.gameObject.activeSelf);

            // The indicator is made once, on the first Show only.
            loading.Show(CpCommonLoading.CpBaseType.Opaque);
            EngineHost.RunFrames(2);
            Assert.Equal(1f, backdrop.color.a);
            Assert.Equal(1, locator.childCount);
        }

        // ---- common popups ----

        [Fact]
        public void OneButtonPopupShowsItsTextsAndCallsItsOkHandlersUntilClosed()
        {
            var popup = new GameObject("PopS1Btn").AddComponent<CpCommonPopS1Btn>();
            var body = Part<Text>(popup, "body_text_var");
            var ok = Part<Button>(popup, "btn_ok_var");
            var ok_text = Part<Text>(popup, "btn_ok_text_var");
            Child<Image>(popup.gameObject, "bg");
            Child<RectTransform>(popup.gameObject, "content");
            int ok_calls = 0, ret_calls = 0;

            // As the scene's GetNewCommonPopS1Btn: closed state, then SetUp.
            popup.Closed();
            popup.SetUp("connection lost", "Retry");
            popup.OnClickOkEvent += () => ok_calls++;
            popup.OnClickOkEventRet += sender => { Assert.Same(popup, sender); ret_calls++; };
            ok.onClick.Invoke();
            ok.onClick.Invoke();
            Assert.Equal("connection lost", body.text);
            Assert.Equal("Retry", ok_text.text);
            // The OK handler runs once; the Ret handler on every click.
            Assert.Equal(1, ok_calls);
            Assert.Equal(2, ret_calls);

            // A second SetUp replaces the button's listener rather than adding one.
            popup.SetUp("again");
            popup.OnClickOkEvent += () => ok_calls++;
            ok.onClick.Invoke();
            Assert.Equal(2, ok_calls);
            Assert.Equal(3, ret_calls);
            Assert.Equal("ＯＫ", ok_text.text);

            // Closing drops the handlers: a click during the close reaches no one.
            popup.OnClickOkEvent += () => ok_calls++;
            bool closed = false;
            popup.Close(() => closed = true);
            ok.onClick.Invoke();
            Assert.True(closed);
            Assert.Equal(2, ok_calls);
            Assert.Equal(3, ret_calls);
        }

        static T Child<T>(GameObject parent, string name) where T : Component
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            var part = child.GetComponent<T>();
            return part != null ? part : child.AddComponent<T>();
        }

        [Fact]
        public void TwoButtonPopupBindsItsChildrenAndCallsOkOrCancelHandlers()
        {
            var go = new GameObject("PopS2Btn");
            var popup = go.AddComponent<CpCommonPopS2Btn>();
            var title = Child<Text>(go, "title_text_var");
            var body = Child<Text>(go, "body_text_var");
            var ok = Child<Button>(go, "btn_ok_var");
            var ok_text = Child<Text>(go, "btn_ok_text");
            var cancel = Child<Button>(go, "btn_cancel_var");
            var cancel_text = Child<Text>(go, "btn_cancel_text");
            var thumbnail = Child<Image>(go, "thumbnail_var");
            Child<Image>(go, "bg");
            Child<RectTransform>(go, "content");
            int ok_calls = 0, cancel_calls = 0;
            System.Action on_ok = () => ok_calls++, on_cancel = () => cancel_calls++;

            popup.Closed();
            popup.SetUp("Sell", "Sell 3 items?", "Sell");
            popup.SetEvent(on_ok, on_cancel);
            Assert.Equal("Sell", title.text);
            Assert.Equal("Sell 3 items?", body.text);
            Assert.Equal("Sell", ok_text.text);
            Assert.Equal("キャンセル", cancel_text.text);
            Assert.False(thumbnail.gameObject.activeSelf);

            ok.onClick.Invoke();
            Assert.Equal(1, ok_calls);
            Assert.Equal(0, cancel_calls);
            cancel.onClick.Invoke();
            Assert.Equal(1, ok_calls);
            Assert.Equal(1, cancel_calls);

            // SetEvent adds: set twice, each handler runs twice; RemoveEvent takes one back.
            popup.SetEvent(on_ok, on_cancel);
            ok.onClick.Invoke();
            Assert.Equal(3, ok_calls);
            popup.RemoveEvent(on_ok, on_cancel);
            cancel.onClick.Invoke();
            Assert.Equal(2, cancel_calls);

            // A second SetUp does not double the button listeners; closing clears the handlers.
            popup.SetUp("Sell", "Sell 1 item?");
            ok.onClick.Invoke();
            Assert.Equal(4, ok_calls);
            bool closed = false;
            popup.Close(() => closed = true);
            ok.onClick.Invoke();
            cancel.onClick.Invoke();
            Assert.True(closed);
            Assert.Equal(4, ok_calls);
            Assert.Equal(2, cancel_calls);
        }

        // Title: while the start runs the splash, the login added at boot reaches the server stand-in: the game's
        // init names the game API and the sign-in service, then the one-time token, the sign-in (a session and a
        // shared key), the game start (a new user's id is saved) and the game data, from then on under the shared key.
        // The splash then starts the title, which pushes the asset download; that stops at unpacking the game's
        // encrypted Lua pack (CpAesDecryptor has no key), before the master data step and home.
        [Fact]
        public void StartLogsInAgainstTheServerStandIn()
        {
            PlayerPrefs.DeleteAll();
            System.IO.File.Delete(CpGameMain.GetSaveUserIdFilePath());
            global::Chopin.Player.GameStart.Start();
            var api = global::Chopin.Player.GameStart.GameApi;
            try
            {
                api.On<GameStartRequest, GameStartResponse>(r => new GameStartResponse { userId = 4021, key = "venus-4021" });
                var clock = System.Diagnostics.Stopwatch.StartNew();
                CpGameLogin login = null;
                while ((login == null || !login.IsComplete) && clock.ElapsedMilliseconds < 15000)
                {
                    EngineHost.Frame();
                    System.Threading.Thread.Sleep(5);
                    login = Object.FindObjectOfType<CpGameLogin>();
                }
                Assert.True(login.IsComplete);
                Assert.Equal(new[] { typeof(GetAuthenticationTokenRequest), typeof(GameStartRequest), typeof(InitializeGameDataRequest) },
                    api.Requests.ConvertAll(r => r.GetType()));
                Assert.Equal(api.Url, GenericClientSettings.GameApiURL);
                Assert.Equal(api.Server.Keys[1], GenericClientSettings.SharedSecurityKey);
                Assert.Equal("venus-4021", GenericClientSettings.SessionKey);
                var main = CpGameMain.GetInstance();
                main.UserInfo.UserId = 0;
                Assert.True(main.LoadUserId());
                Assert.Equal(4021, main.UserInfo.UserId);
                for (int i = 0; i < 300 && !(main.TopScene is CpAssetDownloadSceneFsm); i++) EngineHost.Frame();
                Assert.Equal(2, main.SceneStackCount);
                Assert.IsType<CpAssetDownloadSceneFsm>(main.TopScene);
                Assert.Contains("1 : Title", main.DumpSceneStack);
            }
            finally
            {
                global::Chopin.Player.GameStart.GameServer.Dispose();
                api.Dispose();
            }
        }

        // ---- options ----

        // The master data step's tables, as an empty download gives them; a test sets the rows it needs.
        static CpMasterData LoadMasterData()
        {
            // One master data, as in the program: the peer keeps the first it found (an earlier test's), so GameMain holds that.
            var master_data = MasterDataPeer.GetMasterData();
            SerializedField(CpGameMain.GetInstance(), "master_data_", master_data);
            foreach (var table in typeof(CpMasterData).GetProperties())
            {
                if (typeof(ScriptableObject).IsAssignableFrom(table.PropertyType) && table.CanWrite && table.GetValue(master_data) == null)
                    table.SetValue(master_data, ScriptableObject.CreateInstance(table.PropertyType));
            }
            // Then what the step does once the tables are in: the peers and the model table accessors.
            var step = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(CpMasterDataLoad).GetNestedType("MountMemory", BindingFlags.NonPublic));
            SerializedField(step, "master_data_", master_data);
            foreach (var name in new[] { "InitializeMasterDataPeer", "SetTableAccessor" })
                step.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(step, null);
            CpCharacterModelFactory.MasterData = master_data;
            return master_data;
        }

        // A master table as the master data step unpacks it: its rows, each its columns in CpSerializeField order.
        static T MasterTable<T>(params object[][] rows)
        {
            var stream = new System.IO.MemoryStream();
            CpInazumaMsgPack.Pack(new Dictionary<string, object> { { "data_list", new List<object[]>(rows) } }, stream);
            return (T)CpInazumaMsgPack.Unpack(stream.ToArray(), typeof(T));
        }

        [Fact]
        public void OptionsPreviewAChangedVolumeKeepItInTheLocalDataOnOkAndCloseWithTheCallback()
        {
            System.IO.File.Delete(CpGameMain.GetLocalDataPath());
            GameStart.Start();
            try
            {
                EngineHost.RunFrames(3);
                var main = CpGameMain.GetInstance();
                LoadMasterData();
                main.GameLoginInfo.PhotonServerList = new List<PhotonServerData> { new PhotonServerData { no = 1, name = "World 1", server_id = "w1" } };
                main.UserInfo.PhotonServerNo = 1;
                main.StartScene("Other");
                EngineHost.RunFrames(10);
                bool closed = false;
                // As the other menu opens it: pushed with its closed callback.
                main.PushScene("Option", (System.Action)(() => closed = true));
                EngineHost.RunFrames(5);
                var popup = Assert.IsType<CpOptionSceneFsm>(main.TopScene).OptionPopup;

                FieldOf<Slider>(popup, "bgm_volume_slider_").value = 0.25f;
                Assert.Equal(0.25f, main.GetComponent<SELLEVIK.Chopin.Audio.CpAudioManager>().GetVolume(SELLEVIK.Chopin.Audio.CpAudioCategory.CpBgm));
                Assert.Equal(0.5f, main.LocalData.GameConfigration.BgmVolume);
                EngineHost.RunFrames(10);
                FieldOf<Button>(popup, "ok_btn_").onClick.Invoke();
                EngineHost.RunFrames(20);

                Assert.True(closed);
                // Kept: read back from the saved local data.
                main.LocalData.GameConfigration.BgmVolume = 1f;
                Assert.True(main.LoadLocalData());
                Assert.Equal(0.25f, main.LocalData.GameConfigration.BgmVolume);
            }
            finally
            {
                GameStart.GameServer.Dispose();
            }
        }

        // Saving asks the server only when a friend or push setting differs from the user's; its answer is kept.
        [Fact]
        public void OptionsSendTheFriendSettingsOnlyWhenOneChanged()
        {
            GameStart.Start();
            try
            {
                EngineHost.RunFrames(3);
                var main = CpGameMain.GetInstance();
                GameStart.GameApi.Connect();
                LoadMasterData();
                main.GameLoginInfo.PhotonServerList = new List<PhotonServerData> { new PhotonServerData { no = 1, name = "World 1", server_id = "w1" } };
                main.UserInfo.PhotonServerNo = 1;
                // The teleport limit's on and off toggles, as the popup prefab gives them.
                var prefab = Resources.Load<GameObject>("Scene/Option").GetComponent<CpOptionSceneFsm>().OptionPopupBase;
                var group = FieldOf<ToggleGroup>(prefab, "friend_only_terepo_toggle_group_");
                foreach (var name in new[] { "Terepo_On", "Terepo_Off" })
                    Child<Toggle>(group.gameObject, name).group = group;
                main.StartScene("Other");
                EngineHost.RunFrames(10);

                int closed = 0;
                main.PushScene("Option", (System.Action)(() => closed++));
                EngineHost.RunFrames(5);
                var popup = Assert.IsType<CpOptionSceneFsm>(main.TopScene).OptionPopup;
                System.Array.Find(popup.GetComponentsInChildren<Toggle>(true), t => t.name == "Terepo_On").isOn = true;
                FieldOf<Button>(popup, "ok_btn_").onClick.Invoke();
                Assert.True(Pump(() => closed == 1));
                var request = Assert.Single(GameStart.GameApi.Requests.FindAll(r => r is PushNotificationSettingRequest)) as PushNotificationSettingRequest;
                Assert.Equal(new[] { 1, 0, 0, 0 }, new[] { request.friendOnlyTerepo, request.friendOnlyDirectChat, request.friendOnlyInviteGuild, request.friendOnlyInviteParty });
                Assert.Equal(1, main.UserInfo.FriendOnlyTerepo.Value);

                // Opened again and kept as it is: nothing is sent.
                main.PopScene();
                main.PushScene("Option", (System.Action)(() => closed++));
                EngineHost.RunFrames(10);
                FieldOf<Button>(Assert.IsType<CpOptionSceneFsm>(main.TopScene).OptionPopup, "ok_btn_").onClick.Invoke();
                Assert.True(Pump(() => closed == 2));
                Assert.Single(GameStart.GameApi.Requests.FindAll(r => r is PushNotificationSettingRequest));
            }
            finally
            {
                GameStart.GameServer.Dispose();
            }
        }

        static T FieldOf<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        // ---- help ----

        // Help with three topics (a folder "Battle" holding "Attacks", and "Quests"), started as the other menu starts it.
        static CpHelpSceneFsm OpenHelp(CpGameMain main)
        {
            EngineHost.RunFrames(3);
            // columns: help_id, title, detail, parent_help_id, device_type, sort_weight, created/updated time and user, delete_flg
            LoadMasterData().HelpTable = MasterTable<HelpTable>(
                new object[] { 1, "Battle", "", 0, 0, 2, 0L, 0, 0L, 0, 0 }, new object[] { 2, "Quests", "Pick a quest on the map.", 0, 0, 1, 0L, 0, 0L, 0, 0 },
                new object[] { 3, "Attacks", "Tap an enemy.", 1, 0, 1, 0L, 0, 0L, 0, 0 });
            // The list's cell, as the prefab gives it: a title text.
            var list = FieldOf<CpHelpList>(Resources.Load<GameObject>("Scene/Help").GetComponent<CpHelpSceneFsm>(), "help_list_ui_base_");
            var cell = new GameObject("HelpCell").AddComponent<CpHelpTableViewCell>();
            SerializedField(cell, "help_title_text_", Child<Text>(cell.gameObject, "Title"));
            var controller = FieldOf<CpHelpTableViewController>(list, "table_controller_");
            SerializedField<Object>(controller, "cell_prefab_", cell.gameObject);
            SerializedField<CpTableViewController>(controller.TableView, "controller_", controller);

            // The detail's scrolled content, as its prefab gives it.
            var detail_ui = FieldOf<CpHelpDetail>(Resources.Load<GameObject>("Scene/HelpDetail").GetComponent<CpHelpDetailSceneFsm>(), "help_detail_ui_base_");
            FieldOf<ScrollRect>(detail_ui, "scroll_rect_").content = Child<RectTransform>(detail_ui.gameObject, "Content");

            main.StartScene("Help");
            EngineHost.RunFrames(10);
            return Assert.IsType<CpHelpSceneFsm>(main.TopScene);
        }

        // Back (the back key's event) goes up one folder, and from the top leaves help for the other menu.
        [Fact]
        public void HelpBackGoesUpAFolderThenLeavesForTheOtherMenu()
        {
            GameStart.Start();
            try
            {
                var main = CpGameMain.GetInstance();
                var scene = OpenHelp(main);
                Cell(scene, "Battle").OnClick();
                EngineHost.RunFrames(3);

                main.SendEvent(-100, null);
                EngineHost.RunFrames(3);
                Assert.Equal(new[] { "Quests", "Battle" }, ShownHelp(scene));

                main.SendEvent(-100, null);
                Assert.True(Pump(() => main.TopScene is CpOtherSceneFsm));
                Assert.Equal(1, main.SceneStackCount);
            }
            finally
            {
                GameStart.GameServer.Dispose();
            }
        }

        // The title bar's back button takes the back key's path: one folder up per press, then out of help.
        [Fact]
        public void HelpTitleBackButtonGoesUpOneFolderPerPress()
        {
            GameStart.Start();
            try
            {
                var main = CpGameMain.GetInstance();
                var scene = OpenHelp(main);
                Cell(scene, "Battle").OnClick();
                EngineHost.RunFrames(3);

                scene.ButtonEventBinderTitle.OnPressed(null);
                Assert.False(Pump(() => main.TopScene is CpOtherSceneFsm, 3000));
                Assert.Equal(new[] { "Quests", "Battle" }, ShownHelp(scene));

                scene.ButtonEventBinderTitle.OnPressed(null);
                Assert.True(Pump(() => main.TopScene is CpOtherSceneFsm));
            }
            finally
            {
                GameStart.GameServer.Dispose();
            }
        }

        static string[] ShownHelp(CpHelpSceneFsm scene)
        {
            var cells = new List<CpHelpTableViewCell>(scene.HelpListUI.GetComponentsInChildren<CpHelpTableViewCell>());
            cells.Sort((a, b) => a.CellIndex - b.CellIndex);
            return cells.ConvertAll(c => FieldOf<Text>(c, "help_title_text_").text).ToArray();
        }

        static CpHelpTableViewCell Cell(CpHelpSceneFsm scene, string title)
        {
            return System.Array.Find(scene.HelpListUI.GetComponentsInChildren<CpHelpTableViewCell>(), c => c.HelpData.HelpTitle == title);
        }

        [Fact]
        public void HelpListsTopicsOpensAFolderAndShowsATopicsDetailUntilClosed()
        {
            GameStart.Start();
            try
            {
                var main = CpGameMain.GetInstance();
                var scene = OpenHelp(main);
                Assert.Equal(new[] { 2, 1 }, scene.HelpDatas.ConvertAll(h => h.HelpId));
                Assert.Equal(new[] { "Quests", "Battle" }, ShownHelp(scene));

                // A topic without detail is a folder: its topics are listed.
                Cell(scene, "Battle").OnClick();
                EngineHost.RunFrames(3);
                Assert.Equal(new[] { "Attacks" }, ShownHelp(scene));

                // A topic with detail opens it over the list; closing it goes back to the list.
                Cell(scene, "Attacks").OnClick();
                EngineHost.RunFrames(10);
                var detail = Assert.IsType<CpHelpDetailSceneFsm>(main.TopScene);
                Assert.Equal("Attacks", FieldOf<Text>(detail.HelpDetailUI, "title_label_").text);
                Assert.Contains(detail.HelpDetailUI.GetComponentsInChildren<Text>(), t => t.text == "Tap an enemy.");
                FieldOf<Button>(detail.HelpDetailUI, "close_big_btn_").onClick.Invoke();
                EngineHost.RunFrames(20);
                Assert.Same(scene, main.TopScene);
                Assert.Equal(1, main.SceneStackCount);
                Assert.False(CpHelpDetailSceneFsm.NowOpened);
            }
            finally
            {
                GameStart.GameServer.Dispose();
            }
        }

        // ---- home ----

        // Runs frames until done, giving the HTTP game API stand-in time to answer.
        internal static bool Pump(System.Func<bool> done, int milliseconds = 10000)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!done() && clock.ElapsedMilliseconds < milliseconds) { EngineHost.Frame(); System.Threading.Thread.Sleep(2); }
            return done();
        }

        static string CurrentState(ICpScene scene)
        {
            var machine = FieldOf<object>(scene, "state_machine_");
            return machine == null ? null : ((System.Type)machine.GetType().GetProperty("CurrentStateType").GetValue(machine))?.Name;
        }

        // Home started as the title starts it after the login, its startup answered by the game API stand-in, run to Main.
        static CpGameMain OpenHome(out CpLuaPackLoader motion_script, bool to_main = true)
        {
            EngineHost.RunFrames(10);
            var main = CpGameMain.GetInstance();
            GameStart.GameApi.Connect();
            // columns: home_asset_id, name, path, position x y z, rotation y, open and close time, delete_flg
            LoadMasterData().HomeAssetTable = MasterTable<HomeAssetTable>(new object[] { 1, "room", "Package/Home/room_001", 0f, 0f, 0f, 0f, 0L, long.MaxValue, 0 });
            // The user as the login gives it: a hume man past the tutorial.
            main.UserInfo.IsFinishedTutorial = true;
            main.UserInfo.UserName.Value = "Lenna";
            main.UserInfo.UserLv.Value = 12;
            main.UserInfo.UserGil.Value = 3400;
            main.UserInfo.UserGem.Value = 25;
            main.UserInfo.CurrentCharacter.AvatarInfo.Tribe = 1;
            main.UserInfo.CurrentCharacter.AvatarInfo.Gender = 1;
            // The avatar's animator controllers, one a tribe and gender, as the home prefab gives them.
            var home = Resources.Load<GameObject>("Scene/Home").GetComponent<CpHomeSceneFsm>();
            var controllers = FieldOf<GameObject>(home, "animator_controller_list_prefab_").GetComponent<CpAnimatorControllerList>();
            SerializedField(controllers, "list_animator_controller_", new List<RuntimeAnimatorController> { new RuntimeAnimatorController() });
            // The home UI's bargain balloon texts, found by name as its prefab names them.
            var balloon = FieldOf<ShopBargainBalloon>(FieldOf<CpHome>(home, "home_ui_base_"), "shop_bargain_balloon_");
            Child<Text>(balloon.gameObject, "bargain_tx_var");
            Child<Text>(balloon.gameObject, "bargain_tx2_var");
            // The equipment motion script, as the Lua step unpacks it, and the motion manager the title readies.
            CpLuaFileUtility.AddLoader(motion_script = new CpLuaPackLoader(LuaTests.Pack("Equipment/equipment_motion",
                "function SetupEquipmentMotionEnvironment() end\nfunction GetMotionFileName(kind) return {} end\nfunction SwitchActiveMotion(i) end\n" +
                "function GetNowWeaponAnimationName(i) return '' end\nfunction UpdateWeaponMotion(t) end\nfunction GetActiveWeightParam() return {} end\n")));
            var motion = Object.FindObjectOfType<CpCharacterMotionManager>();
            motion.RequestSetup();
            EngineHost.RunFrames(3);
            // No quest was left off.
            GameStart.GameApi.On<GetQuestInfoRequest, GetQuestInfoResponse>(r => new GetQuestInfoResponse { result = (int)CpStandardDef.APIResult.RES_NOTQUIZ_OR_STAMINA });
            main.StartScene("Home");
            Assert.True(!to_main || Pump(() => main.TopScene is CpHomeSceneFsm && CurrentState(main.TopScene) == "Main"));
            return main;
        }

        [Fact]
        public void HomeOpensWithTheUsersHeaderValuesAndAMenuButtonStartsItsScene()
        {
            CpLuaPackLoader motion_script = null;
            GameStart.Start();
            try
            {
                var main = OpenHome(out motion_script);

                // The header shows the user's values.
                var header = Object.FindObjectOfType<CpHeaderHome>();
                Assert.True(header.gameObject.activeInHierarchy);
                Assert.Equal(new[] { "Lenna", "12", "3400", "25" }, System.Array.ConvertAll(new[] { "user_name_txt_var", "user_rank_txt_var", "user_gil_txt_var", "user_jem_txt_var" },
                    n => System.Array.Find(header.GetComponentsInChildren<Text>(true), t => t.name == n).text));
                // A value the user gets later reaches the header too.
                main.UserInfo.UserGil.Value = 3500;
                Assert.Equal("3500", System.Array.Find(header.GetComponentsInChildren<Text>(true), t => t.name == "user_gil_txt_var").text);

                // The footer's other-menu button fades out and starts the scene it names.
                FieldOf<Button>(Object.FindObjectOfType<CpFooter>(), "menu_btn_other_var").onClick.Invoke();
                Assert.True(Pump(() => main.TopScene is CpOtherSceneFsm));
                Assert.Equal(1, main.SceneStackCount);
            }
            finally
            {
                CpLuaFileUtility.RemoveLoader(motion_script);
                GameStart.GameServer.Dispose();
            }
        }

        // Title: the game's init reply counts only when its key is the hash of its detail: a forged one stops the
        // login as an init error before anything is asked of the game API; a server in maintenance stops it as such.
        [Fact]
        public void LoginStopsOnAForgedInitReplyAndForMaintenance()
        {
            foreach (var forged in new[] { true, false })
            {
                EngineHost.Reset();
                global::Chopin.Player.GameStart.Start();
                var api = global::Chopin.Player.GameStart.GameApi;
                try
                {
                    var answer = api.Server.Routes["/ctrldispatcher"];
                    if (forged)
                    {
                        api.Server.Routes["/ctrldispatcher"] = body =>
                        {
                            var reply = SELLEVIK.Chopin.Core.CpRabbitPack.Deserialize<GameInitResponse>(answer(body));
                            reply.key = "x" + reply.key.Substring(1);
                            return SELLEVIK.Chopin.Core.CpRabbitPack.Serialize(reply);
                        };
                    }
                    else
                    {
                        api.GameInit.result = 10;
                    }
                    var clock = System.Diagnostics.Stopwatch.StartNew();
                    CpGameLogin login = null;
                    while ((login == null || !login.IsSuspended) && clock.ElapsedMilliseconds < 10000)
                    {
                        EngineHost.Frame();
                        System.Threading.Thread.Sleep(5);
                        login = Object.FindObjectOfType<CpGameLogin>();
                    }
                    Assert.True(login.IsSuspended);
                    Assert.Equal(forged ? CpGameLogin.CpSuspendedType.ApiInitError : CpGameLogin.CpSuspendedType.Maintenance, login.SuspendedType);
                    Assert.Empty(api.Requests);
                }
                finally
                {
                    global::Chopin.Player.GameStart.GameServer.Dispose();
                    api.Dispose();
                }
            }
        }

        // ---- information ----

        [Fact]
        public void HomeInformationListsTheServersNoticesAndOpensOnesDetail()
        {
            CpLuaPackLoader motion_script = null;
            GameStart.Start();
            try
            {
                GameStart.GameApi.On<InfoListRequest, InfoListResponse>(r => new InfoListResponse { informationList = {
                    new Map84_informationList { information_id = 7, title = "Maintenance", category_title = "Notice", sort_weight = 1 },
                    new Map84_informationList { information_id = 8, title = "New quest", category_title = "Event", sort_weight = 2 } } });
                GameStart.GameApi.On<InfoDetailRequest, InfoDetailResponse>(r => new InfoDetailResponse { informationDetail = { information_id = r.informationId, information_detail = "Servers stop at 3:00." } });
                // The list's cell and scrolled content, as the popup prefab gives them.
                var list = FieldOf<CpInformationListPopup>(Resources.Load<GameObject>("Scene/Home").GetComponent<CpHomeSceneFsm>(), "info_list_ui_base_");
                FieldOf<ScrollRect>(list, "scroll_rect_").content = Child<RectTransform>(list.gameObject, "Content");
                FieldOf<CpInformationListCell>(list, "cell_base_").gameObject.AddComponent<Button>();
                var detail_ui = FieldOf<CpInformationDetailPopup>(Resources.Load<GameObject>("Scene/InformationDetail").GetComponent<CpInformationDetailScene>(), "info_detail_list_ui_base_");
                FieldOf<ScrollRect>(detail_ui, "scroll_rect_").content = Child<RectTransform>(detail_ui.gameObject, "Content");
                var main = OpenHome(out motion_script);

                FieldOf<Button>(((CpHomeSceneFsm)main.TopScene).HomeUI, "btn_info_var").onClick.Invoke();
                Assert.True(Pump(() => CurrentState(main.TopScene) == "ViewInfo" && ((CpHomeSceneFsm)main.TopScene).InformationListUI.IsOpened));
                var cells = ((CpHomeSceneFsm)main.TopScene).InformationListUI.GetComponentsInChildren<CpInformationListCell>();
                Assert.Equal(new[] { "New quest", "Maintenance" }, System.Array.ConvertAll(cells, c => FieldOf<Text>(c, "title_text_").text));

                // A notice's cell opens its detail over home, as the server gives it.
                cells[1].GetComponent<Button>().onClick.Invoke();
                Assert.True(Pump(() => main.TopScene is CpInformationDetailScene));
                var detail = (CpInformationDetailScene)main.TopScene;
                Pump(() => detail.InformationDetailUi != null && detail.InformationDetailUi.IsOpened);
                Assert.Contains(detail.InformationDetailUi.GetComponentsInChildren<Text>(), t => t.text == "Servers stop at 3:00.");
                Assert.Equal(7, ((InfoDetailRequest)GameStart.GameApi.Requests.FindLast(r => r is InfoDetailRequest)).informationId);

                // Closing the detail goes back to the list.
                FieldOf<Button>(detail.InformationDetailUi, "close_btn_2_").onClick.Invoke();
                Assert.True(Pump(() => main.TopScene is CpHomeSceneFsm && CurrentState(main.TopScene) == "ViewInfo"));
                Assert.Equal(1, main.SceneStackCount);
            }
            finally
            {
                CpLuaFileUtility.RemoveLoader(motion_script);
                GameStart.GameServer.Dispose();
            }
        }

        // A new notice the home info names opens once over home: here one that shows an information's detail.
        [Fact]
        public void HomeOpensTheNewNoticeTheServerNamesThenGoesOnToMain()
        {
            CpLuaPackLoader motion_script = null;
            PlayerPrefs.DeleteKey(CpHomeSceneFsm.kNoticePopupKey);
            GameStart.Start();
            try
            {
                GameStart.GameApi.On<HomeInfoRequest, HomeInfoResponse>(r => new HomeInfoResponse { new_popup_category_id = 4 });
                GameStart.GameApi.On<GetNoticePopupDataRequest, GetNoticePopupDataResponse>(r => new GetNoticePopupDataResponse { list = {
                    new NoticePopupData { action_type = (int)EnumDefine.NOTICE_POPUP_ACTION_TYPE.INFORMATION_DETAIL, action_id = 7 } } });
                GameStart.GameApi.On<InfoDetailRequest, InfoDetailResponse>(r => new InfoDetailResponse { informationDetail = { information_id = r.informationId, information_detail = "Servers stop at 3:00." } });
                var detail_ui = FieldOf<CpInformationDetailPopup>(Resources.Load<GameObject>("Scene/InformationDetail").GetComponent<CpInformationDetailScene>(), "info_detail_list_ui_base_");
                FieldOf<ScrollRect>(detail_ui, "scroll_rect_").content = Child<RectTransform>(detail_ui.gameObject, "Content");
                var main = OpenHome(out motion_script, false);

                Assert.True(Pump(() => main.TopScene is CpInformationDetailScene detail && detail.InformationDetailUi != null && detail.InformationDetailUi.IsOpened));
                Assert.Equal(4, ((GetNoticePopupDataRequest)GameStart.GameApi.Requests.Find(r => r is GetNoticePopupDataRequest)).category_id);
                Assert.Equal(7, ((InfoDetailRequest)GameStart.GameApi.Requests.Find(r => r is InfoDetailRequest)).informationId);

                FieldOf<Button>(((CpInformationDetailScene)main.TopScene).InformationDetailUi, "close_btn_2_").onClick.Invoke();
                Assert.True(Pump(() => main.TopScene is CpHomeSceneFsm && CurrentState(main.TopScene) == "Main"));
                Assert.Equal(1, main.SceneStackCount);
                Assert.Equal(0, PlayerPrefs.GetInt(CpHomeSceneFsm.kNoticePopupKey, 0));
            }
            finally
            {
                CpLuaFileUtility.RemoveLoader(motion_script);
                GameStart.GameServer.Dispose();
            }
        }

        // The item container posts its items as save data JSON; that JSON, an enum field included, reads back.
        [Fact]
        public void SavedItemReadsBackFromItsJsonWithItsTypeAndCount()
        {
            var saved = new CpItemStatusInfo(5, 3, EnumDefine.ITEM_TYPE.MATERIA);

            var loaded = new CpItemStatusInfo();
            loaded.ImportFromJSON((Dictionary<string, object>)MiniJSON.Json.Deserialize(saved.JSON));

            Assert.Equal(5, loaded.ItemId);
            Assert.Equal(EnumDefine.ITEM_TYPE.MATERIA, loaded.ItemType);
            Assert.Equal(3, loaded.Count);
        }

        // A first home info that fails (no home info yet) offers the request again; the second answer fills home,
        // which goes on to Main.
        [Fact]
        public void HomeAsksForItsInfoAgainWhenTheFirstAnswerFails()
        {
            CpLuaPackLoader motion_script = null;
            GameStart.Start();
            try
            {
                int asked = 0;
                GameStart.GameApi.On<HomeInfoRequest, HomeInfoResponse>(r => ++asked == 1 ? new HomeInfoResponse { result = 1, detail = "Try again." } : new HomeInfoResponse { presentNumber = 3 });
                var main = OpenHome(out motion_script, false);

                CpCommonPopS1Btn popup = null;
                Assert.True(Pump(() => (popup = System.Array.Find(Object.FindObjectsOfType<CpCommonPopS1Btn>(), p => p.IsOpened)) != null));
                Assert.Equal(1, asked);
                FieldOf<Button>(popup, "btn_ok_var").onClick.Invoke();
                Assert.True(Pump(() => main.TopScene is CpHomeSceneFsm && CurrentState(main.TopScene) == "Main"));
                Assert.Equal(2, asked);
                Assert.Equal(3, ((CpHomeSceneFsm)main.TopScene).HomeInfo.presentNumber);
            }
            finally
            {
                CpLuaFileUtility.RemoveLoader(motion_script);
                GameStart.GameServer.Dispose();
            }
        }
    }
}
