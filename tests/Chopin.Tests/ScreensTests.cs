using System.Reflection;
using SELLEVIK.Chopin;
using UnityEngine;
using UnityEngine.UI;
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
        static T SerializedField<T>(Component owner, string name, T value)
        {
            owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(owner, value);
            return value;
        }

        static T Part<T>(Component owner, string name) where T : Component
        {
            return SerializedField(owner, name, new GameObject(name).AddComponent<T>());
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
    }
}
