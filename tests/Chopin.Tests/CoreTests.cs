/*
 * Tests for the game's core pieces. `CoreTests` runs without the engine and checks the CRC-32
 * helper and two state machines, using a shared `Context` log to record the order of `Enter` and
 * `Exit` calls. `CoreEngineTests` shares the "Engine" collection and resets `EngineHost` before
 * each test. Its tests drive frames through `EngineHost.RunFrames` or `Frame`, and most read their
 * results from live engine objects. The tests that call `GameStart.Start` always dispose
 * `GameStart.GameServer` in a `finally` block, so the next test can start a new game even when an
 * assert fails.
 */
using System.Collections.Generic;
using System.Text;
using Chopin.Player;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using UnityEngine;
using Xunit;

namespace Chopin.Tests
{
    public class CoreTests
    {
        [Fact]
        public void Crc32OfKnownInputIsTheStandardCheckValue()
        {
            // "123456789" is the standard CRC-32 check input, and 0xCBF43926 is its published
            // check value. For empty input the all-ones start and the final xor cancel out, which
            // gives 0.
            Assert.Equal(0xCBF43926u, CpCrc32.Compute(Encoding.ASCII.GetBytes("123456789")));
            Assert.Equal(0u, CpCrc32.Compute(new byte[0]));
        }

        // ---- state machines ----

        public class Context
        {
            /// <summary>
            /// The one log that every state of a machine writes to through `Owner`; the tests
            /// compare its full contents to check the order of `Enter` and `Exit` calls.
            /// </summary>
            public readonly List<string> Log = new List<string>();
        }

        /// <summary>
        /// `Owner` is the context given to the machine's constructor, so these entries land in
        /// `context.Log`.
        /// </summary>
        public class LoggingState : CpStateMachine<Context>.CpStateBase
        {
            public override void Enter() { Owner.Log.Add("enter " + GetType().Name); }
            public override void Exit() { Owner.Log.Add("exit " + GetType().Name); }
        }
        public class StateA : LoggingState { }
        public class StateB : LoggingState { }
        public class StateC : LoggingState
        {
            // C handles event 5 itself, so no table entry for 5 moves it on.
            public override bool Event(int event_id) { return event_id == 5; }
        }

        [Fact]
        public void StateMachineMovesOnItsEventsAndIgnoresTheOthers()
        {
            var context = new Context();
            var fsm = new CpStateMachine<Context>(context);
            fsm.AddTransition<StateA, StateB>(1);
            fsm.AddTransition<StateB, StateC>(2);
            fsm.AddTransition<StateC, StateA>(5);
            fsm.AddAnyTransition<StateA>(9);

            // With no event queued, the first `Update` settles in `StateA`, the from-state of the
            // first transition added, and logs only its `Enter`.
            fsm.Update();
            Assert.IsType<StateA>(fsm.CurrentState);

            // Event 2 has a transition only from `StateB`, so in `StateA` it changes nothing and
            // logs nothing.
            fsm.SendEvent(2);
            fsm.Update();
            Assert.IsType<StateA>(fsm.CurrentState);

            // The parameter sent with the event is exposed as `TransitionParameter` once the
            // transition runs.
            fsm.SendEvent(1, "param");
            fsm.Update();
            Assert.IsType<StateB>(fsm.CurrentState);
            Assert.Equal("param", fsm.TransitionParameter);

            fsm.SendEvent(2);
            fsm.Update();
            // `StateC.Event` returns true for 5, so the table's C-to-A entry for 5 is never taken
            // and the state stays `StateC`.
            fsm.SendEvent(5);
            fsm.Update();
            Assert.IsType<StateC>(fsm.CurrentState);

            fsm.SendEvent(9);
            fsm.Update();
            Assert.IsType<StateA>(fsm.CurrentState);
            // Each change logs the old state's `Exit` before the new state's `Enter`, and ignored
            // or self-handled events add no entries.
            Assert.Equal(new[] { "enter StateA", "exit StateA", "enter StateB", "exit StateB", "enter StateC", "exit StateC", "enter StateA" }, context.Log);
        }

        /// <summary>
        /// Here states are registered with `AddState`, and `SetNextState` names the target directly
        /// instead of going through an event table.
        /// </summary>
        public class SimpleState : CpSimpleStateMachine<Context>.CpStateBase
        {
            public override void Enter() { Owner.Log.Add("enter " + GetType().Name); }
            public override void Exit() { Owner.Log.Add("exit " + GetType().Name); }
        }
        public class SimpleA : SimpleState { }
        public class SimpleB : SimpleState { }
        public class SimpleUnknown : SimpleState { }

        [Fact]
        public void SimpleStateMachineGoesOnlyToAddedStates()
        {
            var context = new Context();
            var fsm = new CpSimpleStateMachine<Context>(context);
            fsm.AddState<SimpleA>();
            fsm.AddState<SimpleB>();

            fsm.SetNextState<SimpleA>();
            fsm.Update();
            // `SimpleUnknown` was never added, so this request is dropped: `SimpleA` stays current
            // and logs no `Exit`.
            fsm.SetNextState<SimpleUnknown>();
            fsm.Update();
            Assert.IsType<SimpleA>(fsm.CurrentState);

            // The 42 passed here becomes `TransitionParameter` after the switch.
            fsm.SetNextState<SimpleB>(42);
            fsm.Update();
            Assert.IsType<SimpleB>(fsm.CurrentState);
            Assert.Equal(42, fsm.TransitionParameter);
            Assert.Equal(new[] { "enter SimpleA", "exit SimpleA", "enter SimpleB" }, context.Log);
        }
    }

    /// <summary>
    /// xUnit does not run tests of one collection in parallel, and every engine test shares the
    /// static `EngineHost`, `GameStart` and `Resources` state.
    /// </summary>
    [Collection("Engine")]
    public class CoreEngineTests
    {
        public CoreEngineTests()
        {
            // xUnit builds a new instance for each test, so this reset runs before every test in
            // the class.
            EngineHost.Reset();
        }

        // ---- the start ----

        [Fact]
        public void StartBuildsGameMainRegistersItsSingletonsAndRunsBootIntoTheNextScene()
        {
            GameStart.Start();
            try
            {
                // Five frames are enough for the game main to build itself and register its
                // singletons, before Boot's states move on.
                EngineHost.RunFrames(5);
                var main = Object.FindObjectOfType<CpGameMain>();
                Assert.NotNull(main);
                Assert.Same(main, CpGameMain.GetInstance());
                Assert.NotNull(main.MasterData);
                Assert.NotNull(main.UserInfo);
                Assert.NotNull(main.GameLoginInfo);
                Assert.NotNull(main.BattleSceneInfo);
                // The model container and the event flag accessor must point at this game main's
                // objects, not at copies.
                Assert.Same(main, CpCharacterModelContainer.Instance.GameMain);
                Assert.Same(main.UserInfo.GameEventFlag, CpGameEventFlagAccessor.GameEventFlag);
                Assert.Equal(1, main.SceneStackCount);
                Assert.IsType<CpBootScene>(main.TopScene);
                Assert.Equal("Boot", main.TopScene.GameObject.name);

                // Boot's states run (Initialize makes the common overlays from its prefabs and adds the login,
                // ReadyAudio, LocalAssetDelete, NextScene hides the loading overlay) and it starts the scene it names.
                EngineHost.RunFrames(25);
                var loading = Object.FindObjectOfType<CpUICommonManager>().CommonLoading;
                Assert.NotNull(loading);
                Assert.False(loading.gameObject.activeSelf);
                Assert.NotNull(main.GetComponent<CpGameLogin>());
                // The stack count is still 1 because the next scene replaces Boot instead of being
                // pushed over it.
                Assert.Equal(1, main.SceneStackCount);
                Assert.IsType<CpSplashSceneFsm>(main.TopScene);
                // ... which runs: Splash made its UI from its prefab, set it up and opened it.
                Assert.True(((CpSplashSceneFsm)main.TopScene).SplashUI.gameObject.activeSelf);
            }
            finally
            {
                // Disposing the fake server here lets the next test call `GameStart.Start` again.
                GameStart.GameServer.Dispose();
            }
        }

        // A guide the user has already seen, asked for with no closed callback (as the S-rare exchange asks for
        // "TUTORIAL_EQUIPMENT_EXCHANGE"): nothing to call back and no guide pushed.
        [Fact]
        public void TutorialPopupAlreadySeenWithoutClosedCallbackShowsNothing()
        {
            GameStart.Start();
            try
            {
                EngineHost.RunFrames(5);
                var main = Object.FindObjectOfType<CpGameMain>();
                // A flag table mapping the key to id 1, so the accessor can resolve it; setting
                // the flag to true marks the guide as already seen.
                var flags = ScriptableObject.CreateInstance<EventFlagTable>();
                flags.AddData(new EventFlagTable.EventFlagData { event_flag_id_ = 1, search_key_ = "TUTORIAL_EQUIPMENT_EXCHANGE" });
                MasterDataPeer.GetMasterData().EventFlagTable = flags;
                CpGameEventFlagAccessor.SetFlag("TUTORIAL_EQUIPMENT_EXCHANGE", true);

                // The method is a non-public instance member of `CpSceneBaseFsm`, so it is called
                // through reflection on the current top scene.
                var show = typeof(CpSceneBaseFsm).GetMethod("ShowTutorialPopupAndSaveFlag", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                // The key is passed with null and false for the remaining arguments.
                show.Invoke(main.TopScene, new object[] { "TUTORIAL_EQUIPMENT_EXCHANGE", null, false, null });
                EngineHost.RunFrames(3);

                // Three frames later no tutorial popup scene exists anywhere.
                Assert.Null(Object.FindObjectOfType<CpTutorialPopupSceneFsm>());
            }
            finally
            {
                GameStart.GameServer.Dispose();
            }
        }

        // A guide closed while the save of another guide's flag is on its way: its own save is refused, and once the first
        // save succeeds its flag is still to be saved, so the next save sends it.
        [Fact]
        public void FlagSetWhileAnotherFlagSaveRunsIsSentByTheNextSave()
        {
            GameStart.Start();
            try
            {
                // The splash held by a login that finds the server in maintenance, as the social tests start the game.
                GameStart.GameApi.GameInit.result = 10;
                var main = CpGameMain.GetInstance();
                Assert.True(ScreensTests.Pump(() => main.TopScene is CpSplashSceneFsm));
                GameStart.GameApi.Connect();
                var flags = ScriptableObject.CreateInstance<EventFlagTable>();
                flags.AddData(new EventFlagTable.EventFlagData { event_flag_id_ = 1, search_key_ = "TUTORIAL_EQUIPMENT_EXCHANGE" });
                // Flag ids 1 and 40 are picked so that they fall in different 32-bit words of the
                // saved flag list.
                flags.AddData(new EventFlagTable.EventFlagData { event_flag_id_ = 40, search_key_ = "TUTORIAL_GUILD_000" });
                MasterDataPeer.GetMasterData().EventFlagTable = flags;
                var save = typeof(CpSceneBaseFsm).GetMethod("RequestEventFlgSave", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                var results = new List<bool>();
                System.Action<bool, string> done = (ok, message) => results.Add(ok);

                CpGameEventFlagAccessor.SetFlag("TUTORIAL_EQUIPMENT_EXCHANGE", true);
                // The first save is still in flight when the second is invoked, so the second is
                // refused; its false arrives first in `results`.
                save.Invoke(main.TopScene, new object[] { done });
                CpGameEventFlagAccessor.SetFlag("TUTORIAL_GUILD_000", true);
                save.Invoke(main.TopScene, new object[] { done });
                Assert.True(ScreensTests.Pump(() => results.Count == 2));
                // This third save carries the guide flag that was set while the first save ran.
                save.Invoke(main.TopScene, new object[] { done });
                Assert.True(ScreensTests.Pump(() => results.Count == 3));

                Assert.Equal(new[] { false, true, true }, results);
                var sent = GameStart.GameApi.Requests.FindAll(r => r is GameEventFlgChangeRequest).ConvertAll(r => ((GameEventFlgChangeRequest)r).list.ConvertAll(f => (f.i, f.v)));
                // Each entry is a word index and a bit mask, with id / 32 as the word and id % 32
                // as the bit. Id 1 gives (0, 1<<1), and id 40 gives (1, 1<<8) since 40 = 32 + 8.
                // The second request holds only word 1, so the word already saved is not sent
                // again.
                Assert.Equal(new[] { new List<(int, uint)> { (0, 1u << 1) }, new List<(int, uint)> { (1, 1u << 8) } }, sent);
            }
            finally
            {
                GameStart.GameServer.Dispose();
            }
        }

        // ---- save data ----

        [Fact]
        public void UserIdMovesFromTheOldFileToPlayerPrefsAndIsSavedAndLoadedThere()
        {
            GameStart.Start();
            try
            {
                EngineHost.RunFrames(1);
                var main = CpGameMain.GetInstance();
                // Clearing both the old file and the stored id makes `LoadUserId` fail and leaves
                // `UserId` at 0.
                System.IO.File.Delete(CpGameMain.GetSaveUserIdFilePath());
                main.DeleteUserId();
                Assert.False(main.LoadUserId());
                Assert.Equal(0, main.UserInfo.UserId);

                // The old cpuid.bin is read once into PlayerPrefs and deleted.
                CpInazumaMsgPack.Pack(new CpUserId { UserId = 1234, UUID = "uuid-1234" }, CpGameMain.GetSaveUserIdFilePath());
                Assert.True(main.LoadUserId());
                Assert.Equal(1234, main.UserInfo.UserId);
                Assert.Equal("uuid-1234", main.UserInfo.UserUuid);
                Assert.False(System.IO.File.Exists(CpGameMain.GetSaveUserIdFilePath()));

                // A saved id is kept unless the save is forced.
                main.UserInfo.UserId = 99;
                main.UserInfo.UserUuid = "uuid-99";
                main.SaveUserId();
                Assert.True(main.LoadUserId());
                Assert.Equal(1234, main.UserInfo.UserId);
                main.UserInfo.UserId = 99;
                main.UserInfo.UserUuid = "uuid-99";
                main.SaveUserId(is_force_save: true);
                // Zeroing the id in memory first shows that the 99 comes back from storage.
                main.UserInfo.UserId = 0;
                Assert.True(main.LoadUserId());
                Assert.Equal(99, main.UserInfo.UserId);
                Assert.Equal("uuid-99", main.UserInfo.UserUuid);
                // Removes the stored id so no later test sees it.
                main.DeleteUserId();
            }
            finally
            {
                GameStart.GameServer.Dispose();
            }
        }

        // ---- scene stack ----

        public class TestFacilitator : ICpGameFacilitator { }

        /// <summary>
        /// A bare scene type registered under several names; tests tell the instances apart by
        /// their GameObject names.
        /// </summary>
        public class TestScene : CpScene<TestScene, TestFacilitator>
        {
            /// <summary>
            /// Static, so it collects events from every instance; each test that reads it clears it
            /// first.
            /// </summary>
            public static readonly List<string> Events = new List<string>();

            public override void SendEvent(int event_id, object param)
            {
                // The id is cast to `ICpGameFacilitator.StateEvent` so the log holds names such as
                // "Destroy" and "Resume".
                Events.Add(gameObject.name + ":" + (ICpGameFacilitator.StateEvent)event_id);
                base.SendEvent(event_id, param);
            }
        }

        static void RegisterScene(string name)
        {
            var scene = new GameObject(name);
            scene.AddComponent<TestScene>();
            // The facilitator looks up scenes by the name under "Scene/", so `StartScene("A",
            // ...)` finds this object.
            Resources.Register("Scene/" + name, scene);
        }

        [Fact]
        public void SceneStackStartsPushesPopsAndChangesWithDestroyAndResume()
        {
            foreach (var name in new[] { "A", "B", "C" }) { RegisterScene(name); }
            TestScene.Events.Clear();
            var facilitator = new GameObject("Facilitator").AddComponent<TestFacilitator>();

            facilitator.StartScene("A", "start");
            EngineHost.RunFrames(3);
            Assert.Equal("A", facilitator.TopScene.GameObject.name);
            Assert.Equal("start", facilitator.TopScene.StartParameter);

            // B is pushed over A, so the stack holds two scenes.
            facilitator.PushScene("B", null, true);
            EngineHost.RunFrames(3);
            var a = facilitator.TopScene;
            Assert.Equal(2, facilitator.SceneStackCount);
            Assert.Equal("B", facilitator.TopScene.GameObject.name);
            Assert.True(facilitator.IsSceneExists<TestScene>());

            var b = facilitator.TopScene.GameObject;
            // Popping destroys B and resumes A underneath it.
            facilitator.PopScene();
            EngineHost.RunFrames(5);
            Assert.Equal(1, facilitator.SceneStackCount);
            Assert.Equal("A", facilitator.TopScene.GameObject.name);
            Assert.True(facilitator.TopScene.GameObject.activeSelf);
            // Unity's overloaded `==` reports a destroyed object as null, even though `b` still
            // holds a reference.
            Assert.True(b == null);

            // `ChangeScene` destroys A and puts C in its place, so the count stays 1.
            facilitator.ChangeScene("C", null);
            EngineHost.RunFrames(6);
            Assert.Equal(1, facilitator.SceneStackCount);
            Assert.Equal("C", facilitator.TopScene.GameObject.name);
            // Over the whole run only these three state events pass through `SendEvent`, in this
            // order.
            Assert.Equal(new[] { "B:Destroy", "A:Resume", "A:Destroy" }, TestScene.Events);

            facilitator.PopScene();
            EngineHost.RunFrames(5);
            Assert.True(facilitator.IsSceneStackEmpty);
            // An empty stack is dumped as this fixed text.
            Assert.Equal("Scene stack is empty.", facilitator.DumpSceneStack);
        }

        [Fact]
        public void ChangeSceneAsTheFirstRequestStartsTheSceneAndLaterRequestsStillRun()
        {
            foreach (var name in new[] { "A", "B" }) { RegisterScene(name); }
            var facilitator = new GameObject("Facilitator").AddComponent<TestFacilitator>();

            // With an empty stack, `ChangeScene` starts A just as `StartScene` would, start
            // parameter included.
            facilitator.ChangeScene("A", "start");
            EngineHost.RunFrames(3);
            Assert.Equal("A", facilitator.TopScene.GameObject.name);
            Assert.Equal("start", facilitator.TopScene.StartParameter);

            facilitator.PushScene("B", null);
            EngineHost.RunFrames(3);
            Assert.Equal(2, facilitator.SceneStackCount);
            Assert.Equal("B", facilitator.TopScene.GameObject.name);
        }

        // ---- tweens ----

        class TweenListener : ICpGalsalorTweenListener
        {
            /// <summary>
            /// Update calls are not logged, so the log holds only the start, complete and pause
            /// events.
            /// </summary>
            public readonly List<string> Log = new List<string>();
            public void OnTweenStart(CpGalsalorTween tween) { Log.Add("start"); }
            public void OnTweenUpdate(float value, CpGalsalorTween tween) { }
            public void OnTweenComplete(CpGalsalorTween tween) { Log.Add("complete"); }
            public void OnTweenPause(CpGalsalorTween tween) { Log.Add("pause"); }
        }

        // A story image moved after it faded out shows again, ends its move and calls back; a move asked for while a
        // fade runs leaves the fade to end at its colour.
        [Fact]
        public void AdventureImageMovesAfterAFadeOutAndAlongARunningFade()
        {
            // `CpAdventureImage` works on an `Image` component placed on the same object, so the
            // Image is added first.
            var go = new GameObject("Portrait");
            go.AddComponent<UnityEngine.UI.Image>();
            var image = go.AddComponent<CpAdventureImage>();
            image.SetUp();
            bool moved = false;
            image.ChangePositionTween(new Vector3(5f, 0f, 0f), 0.5f, new CpEaseLinear(), () => moved = true);
            // Eight frames of 0.1 s make 0.8 s, past the 0.5 s move, so the callback has run and x
            // sits at 5.
            EngineHost.RunFrames(8, 0.1f);
            Assert.True(moved);
            Assert.Equal(5f, go.transform.localPosition.x, 4);

            // A fade down to alpha 0 ends by deactivating the object.
            image.ChangeColor(Color.white, new Color(1f, 1f, 1f, 0f), 0.5f);
            EngineHost.RunFrames(8, 0.1f);
            Assert.False(go.activeSelf);
            // The colour is set back to white before the move; the move reactivates the object and
            // leaves alpha at 1.
            image.Image.color = Color.white;
            image.ChangePositionTween(Vector3.zero, 0.5f, new CpEaseLinear());
            EngineHost.RunFrames(8, 0.1f);
            Assert.True(go.activeSelf);
            Assert.Equal(1f, image.Image.color.a, 4);

            image.ChangeColor(new Color(1f, 1f, 1f, 0f), Color.white, 1f, null, new CpEaseLinear());
            // Three frames into a 1 s fade-in, the move below starts while the fade is still
            // running.
            EngineHost.RunFrames(3, 0.1f);
            image.ChangePositionTween(new Vector3(5f, 0f, 0f), 1f, new CpEaseLinear());
            // Fifteen frames give 1.5 s, so both the fade and the 1 s move have ended, and the
            // fade reached its full alpha.
            EngineHost.RunFrames(15, 0.1f);
            Assert.Equal(1f, image.Image.color.a, 4);
        }

        [Fact]
        public void TweenMovesItsTransformAlongItsEaseOverFrames()
        {
            var go = new GameObject("Moving");
            go.transform.position = new Vector3(0f, 2f, 0f);
            var tween = go.AddComponent<CpGalsalorTween>();
            var listener = new TweenListener();
            tween.Tween = new CpGalsalorTweenMoveTo { End = new Vector3(8f, 2f, 0f) };
            tween.Ease = new CpEaseQuadIn();
            tween.DurationTime = 1f;
            tween.Listener = listener;
            // Before `Play` is called, a frame leaves the tween in `Stopping` and nothing moves.
            EngineHost.Frame(0.1f);
            Assert.Equal(CpTweenStatus.Stopping, tween.Status);

            tween.Play();
            // Five frames make 0.5 s of a 1 s quad-in ease: 0.5² = 0.25, and 0.25 × 8 = 2, so x is
            // 2 while y stays at its start of 2.
            EngineHost.RunFrames(5, 0.1f);
            Assert.Equal(CpTweenStatus.Running, tween.Status);
            Assert.Equal(2f, go.transform.position.x, 2);
            Assert.Equal(2f, go.transform.position.y, 4);

            // At 1.1 s the tween has passed its end, so x is clamped to 8, and start and complete
            // were each reported once.
            EngineHost.RunFrames(6, 0.1f);
            Assert.Equal(8f, go.transform.position.x, 4);
            Assert.Equal(CpTweenStatus.Stopping, tween.Status);
            Assert.Equal(new[] { "start", "complete" }, listener.Log);
        }

        [Fact]
        public void PingPongTweenOfTwoSecondsTurnsAtItsEndAndCompletesAfterTheWayBack()
        {
            var go = new GameObject("Bobbing");
            var tween = go.AddComponent<CpGalsalorTween>();
            var listener = new TweenListener();
            tween.Tween = new CpGalsalorTweenMoveTo { End = new Vector3(8f, 0f, 0f) };
            tween.Ease = new CpEaseLinear();
            tween.DurationTime = 2f;
            // A linear ping-pong over 2 s goes out to 8 and back. At 1.5 s x is 0.75 × 8 = 6. At
            // 2.5 s it is 0.5 s into the way back, so x is 8 − 0.25 × 8 = 6. At 4.1 s the whole
            // trip is over.
            tween.Loop = CpTweenLoopType.PingPong;
            tween.Listener = listener;

            tween.Play();
            EngineHost.RunFrames(15, 0.1f);
            Assert.Equal(6f, go.transform.position.x, 2);
            EngineHost.RunFrames(10, 0.1f);
            Assert.Equal(6f, go.transform.position.x, 2);
            Assert.Equal(CpTweenStatus.Running, tween.Status);

            EngineHost.RunFrames(16, 0.1f);
            Assert.Equal(CpTweenStatus.Stopping, tween.Status);
            // The turn at the far end is not reported; complete comes only after the way back.
            Assert.Equal(new[] { "start", "complete" }, listener.Log);
        }

        // ---- resources ----

        class Listener : ICpResourceEventListener
        {
            public readonly List<string> Log = new List<string>();
            /// <summary>
            /// Each line holds the outcome, the asset name or uri, and the user data, so the three
            /// loads can be told apart.
            /// </summary>
            public void OnResourceLoadSuccess(object resource, object user_data) { Log.Add("ok " + ((Object)resource).name + " " + user_data); }
            public void OnResourceLoadFailed(string uri, object user_data) { Log.Add("failed " + uri + " " + user_data); }
        }

        // A fade-in effect starts fully faded and clears over the frames that follow.
        [Fact]
        public void FadeEffectFadesInFromFullyFaded()
        {
            var fade = new GameObject("Model").AddComponent<FadeEffect>();
            EngineHost.Frame();
            // The weight is read after one frame, and the loop then waits up to 600 frames for it
            // to reach 0.
            float first = fade._FadeWeight;
            for (int i = 0; i < 600 && fade._FadeWeight > 0f; i++) EngineHost.Frame();

            Assert.InRange(first, 0.5f, 0.99f);
            Assert.Equal(0f, fade._FadeWeight);
        }

        [Fact]
        public void ResourceManagerLoadsByUriAndUnloadsAll()
        {
            var asset = new GameObject("Thing");
            Resources.Register("Prefab/Thing", asset);
            var manager = new GameObject("Resources").AddComponent<CpResourceManager>();

            Assert.Same(asset, manager.Load<GameObject>("Resources://Prefab/Thing.prefab"));
            // A string without a scheme loads nothing and returns null, with no exception.
            Assert.Null(manager.Load<GameObject>("not a uri"));

            var listener = new Listener();
            // The numbers 1, 2 and 3 come back as user data, which matches each callback to its
            // request.
            manager.LoadAsync<GameObject>("Resources://Prefab/Thing.prefab", 1, listener);
            manager.LoadAsync<GameObject>("no uri", 2, listener);
            manager.LoadAsync<GameObject>("Zip://pkg/a.bin", 3, listener);
            EngineHost.RunFrames(3);
            Assert.Contains("ok Thing 1", listener.Log);
            Assert.Contains("failed no uri 2", listener.Log);
            Assert.Contains("failed Zip://pkg/a.bin 3", listener.Log);

            bool unloaded = false;
            // `UnloadAll` finishes over later frames and reports through its callback.
            manager.UnloadAll(() => unloaded = true);
            EngineHost.RunFrames(3);
            Assert.True(unloaded);
        }

        // ---- materials ----

        // An enemy model whose renderer has two slots, one material's name starting with the other's: each slot
        // swaps to its own shader copy and back.
        [Fact]
        public void MaterialChangerSwapsEverySlotToItsOwnCopyAndBack()
        {
            var controller = new GameObject("EnemyParty").AddComponent<CpMaterialController>();
            var unlit = Shader.Find("Unlit/Texture");
            // `shader_` is private, so reflection sets the shader the changer swaps in.
            typeof(CpMaterialController).GetField("shader_", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(controller, unlit);
            var model = new GameObject("Enemy");
            var renderer = model.AddComponent<MeshRenderer>();
            // "BodyArmor" starts with "Body", so a slot matched by name prefix could pick the
            // wrong material.
            renderer.sharedMaterials = new[] { new Material(Shader.Find("Standard")) { name = "Body" }, new Material(Shader.Find("Standard")) { name = "BodyArmor" } };

            var changer = controller.AddMaterialChanger(model);
            changer.ChangeMode(CpMaterialChanger.Mode.Unlit);
            // Each slot gets its own copy, named with "_COPY", in the original order and using the
            // swapped-in shader.
            Assert.Equal(new[] { "Body_COPY", "BodyArmor_COPY" }, System.Array.ConvertAll(renderer.sharedMaterials, m => m.name));
            Assert.All(renderer.sharedMaterials, m => Assert.Same(unlit, m.shader));

            changer.ChangeMode(CpMaterialChanger.Mode.FadeAlpha);
            // `FadeAlpha` mode puts the original materials back in every slot.
            Assert.Equal(new[] { "Body", "BodyArmor" }, System.Array.ConvertAll(renderer.sharedMaterials, m => m.name));
            // Both objects are destroyed so they do not stay in the shared engine for later tests.
            Object.Destroy(controller.gameObject);
            Object.Destroy(model);
        }
    }
}
