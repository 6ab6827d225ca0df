using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Chopin.Player;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Chopin.Tests
{
    [Collection("Engine")]
    public class FieldTests
    {
        const int kWorld = 1, kAreaA = 10, kAreaB = 20;
        const EnumDefine.QUEST_AREA_CATEGORY_TYPE kNormal = EnumDefine.QUEST_AREA_CATEGORY_TYPE.NORMAL;
        const EnumDefine.QUEST_AREA_DUNGEON_SELECTABLE_TYPE kProgress = EnumDefine.QUEST_AREA_DUNGEON_SELECTABLE_TYPE.PROGRESS;
        const EnumDefine.QUEST_AREA_DUNGEON_SELECTABLE_TYPE kAll = EnumDefine.QUEST_AREA_DUNGEON_SELECTABLE_TYPE.ALL;

        static WorldDungeonTable.WorldDungeonData Dungeon(int id, int area, int prerequisite, int type = 0)
        {
            return new WorldDungeonTable.WorldDungeonData { world_dungeon_id_ = id, world_id_ = kWorld, world_area_id_ = area, prerequisite_world_dungeon_id_ = prerequisite, type_ = type };
        }

        // World 1 with two normal areas: area A's dungeons 11 -> 12 -> 13 unlock one after the other, area B opens on 13;
        // world 2's only area opens on 31, a type-4 dungeon (always counted as cleared). The user's login clear list is
        // given, and the master data is joined to the user as the master data load does once its tables are in.
        static CpMasterData Quests(params int[] cleared)
        {
            var master = new CpMasterData { WorldTable = new WorldTable(), WorldAreaTable = new WorldAreaTable(), WorldDungeonTable = new WorldDungeonTable() };
            master.WorldTable.AddData(new WorldTable.WorldData { world_id_ = kWorld });
            master.WorldTable.AddData(new WorldTable.WorldData { world_id_ = 2 });
            master.WorldTable.AddData(new WorldTable.WorldData { world_id_ = 3 });
            master.WorldAreaTable.AddData(new WorldAreaTable.WorldAreaData { world_area_id_ = kAreaA, world_id_ = kWorld, category_type_ = (int)kNormal, view_type_ = (int)kProgress });
            master.WorldAreaTable.AddData(new WorldAreaTable.WorldAreaData { world_area_id_ = kAreaB, world_id_ = kWorld, category_type_ = (int)kNormal, view_type_ = (int)EnumDefine.QUEST_AREA_DUNGEON_SELECTABLE_TYPE.ALL });
            master.WorldAreaTable.AddData(new WorldAreaTable.WorldAreaData { world_area_id_ = 30, world_id_ = 2, category_type_ = (int)kNormal, view_type_ = (int)kProgress });
            master.WorldAreaTable.AddData(new WorldAreaTable.WorldAreaData { world_area_id_ = 40, world_id_ = 3, category_type_ = (int)kNormal, view_type_ = (int)kProgress });
            master.WorldDungeonTable.AddData(Dungeon(11, kAreaA, 0));
            master.WorldDungeonTable.AddData(Dungeon(12, kAreaA, 11));
            master.WorldDungeonTable.AddData(Dungeon(13, kAreaA, 12));
            master.WorldDungeonTable.AddData(Dungeon(21, kAreaB, 13));
            master.WorldDungeonTable.AddData(Dungeon(22, kAreaB, 21));
            master.WorldDungeonTable.AddData(Dungeon(31, 99, 0, type: 4));
            master.WorldDungeonTable.AddData(Dungeon(32, 30, 31));
            master.WorldDungeonTable.AddData(Dungeon(41, 40, 13));

            var user = NewUser();
            user.DungeonClearContainer.ImportData(new List<int>(cleared));
            master.InitializeQuest(user);
            return master;
        }

        // A new user (as the login makes it) needs the game main's master data for its job status.
        static CpUserInfo NewUser()
        {
            var game_main = Object.FindObjectOfType<CpGameMain>() ?? new GameObject("GameMain").AddComponent<CpGameMain>();
            if (game_main.MasterData == null)
                typeof(CpGameMain).GetField("master_data_", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game_main, new CpMasterData());
            var peer = MasterDataPeer.GetMasterData();
            if (peer.JobStatusTypeDetailTable == null) peer.JobStatusTypeDetailTable = new JobStatusTypeDetailTable();
            if (peer.JobStatusTypeTable == null) peer.JobStatusTypeTable = new JobStatusTypeTable();
            if (peer.JobTable == null) peer.JobTable = new JobTable();
            if (peer.JobAbilityTable == null) peer.JobAbilityTable = new JobAbilityTable();
            return new CpUserInfo();
        }

        static int[] Ids(List<WorldDungeonTable.WorldDungeonData> list) { return list.ConvertAll(d => d.WorldDungeonId).ToArray(); }
        static int[] Ids(List<WorldAreaTable.WorldAreaData> list) { return list.ConvertAll(a => a.WorldAreaId).ToArray(); }
        static int[] Ids(List<WorldTable.WorldData> list) { return list.ConvertAll(w => w.WorldId).ToArray(); }

        // Quest selection: the world, area and dungeon lists the quest scene shows come from master data and the
        // user's clear list; a dungeon is listed once its prerequisite is cleared, the rest stay locked.
        [Fact]
        public void QuestListsShowWhatTheUsersClearsUnlockAndKeepTheRestLocked()
        {
            var master = Quests(11);

            // world 3's area waits on dungeon 13, so world 3 is not offered
            Assert.Equal(new[] { kWorld, 2 }, Ids(master.GetSelectableWorldDataList(kNormal)));
            // area B opens on 13, not yet cleared
            Assert.Equal(new[] { kAreaA }, Ids(master.GetSelectableWorldAreaDataList(kNormal, kWorld)));
            // 12 is open (11 cleared), 13 still locked; the dungeon scene marks 11 as cleared
            var dungeons = master.GetSelectableWorldDungeonDataList(kAreaA, kProgress);
            Assert.Equal(new[] { 11, 12 }, Ids(dungeons));
            Assert.Equal(new[] { 11 }, Ids(master.FilterClearedWordDungeonList(dungeons)));
        }

        // Unlock rules: clearing the last dungeon of an area opens the next area; an area of view type ALL lists its
        // locked dungeons too (shown locked) but is itself only open when its first dungeon's prerequisite is cleared;
        // dungeon id 0 and type-4 dungeons count as cleared; an area or world counts as cleared only when all of it is.
        [Fact]
        public void ClearingAnAreasLastDungeonOpensTheNextAreaWhichListsItsLockedDungeonsByViewType()
        {
            var master = Quests(11, 12);
            Assert.Equal(new[] { 11, 12, 13 }, Ids(master.GetSelectableWorldDungeonDataList(kAreaA, kProgress)));
            Assert.Equal(new[] { kAreaA }, Ids(master.GetSelectableWorldAreaDataList(kNormal, kWorld)));
            Assert.False(master.CheckClearedArea(kAreaA));
            Assert.Equal(new[] { kWorld, 2 }, Ids(master.GetNewestWorldDataList(kNormal)));

            master = Quests(11, 12, 13);
            Assert.True(master.CheckClearedArea(kAreaA));
            Assert.Equal(new[] { kAreaA, kAreaB }, Ids(master.GetSelectableWorldAreaDataList(kNormal, kWorld)));
            // view type ALL: 22 is listed although 21 is not cleared; the area's own view type is used by id
            Assert.Equal(new[] { 21, 22 }, Ids(master.GetSelectableWorldDungeonDataList(kAreaB)));
            Assert.Equal(new[] { 21 }, Ids(master.GetSelectableWorldDungeonDataList(kAreaB, kProgress)));
            Assert.False(master.CheckClearedWorld(kWorld));
            Assert.Equal(new[] { kAreaB }, Ids(master.GetNewestWorldAreaDataList(kNormal, kWorld)));

            // no prerequisite and the type-4 dungeon count as cleared without being in the user's list
            Assert.True(master.CheckClearedDungeon(0));
            Assert.True(master.CheckClearedDungeon(31));
            Assert.False(master.CheckClearedDungeon(32));
            Assert.Equal(new[] { 32 }, Ids(master.GetSelectableWorldDungeonDataList(30, kProgress)));
        }

        // The field's own character as the field scene spawns it: controller, animator, field AI and the RPC door the
        // move command goes through, on a 10 x 10 walkable grid. Its first frame starts the AI (idle).
        static CpFieldAIBase MyChara(List<int> hits, out CpPhotonRPCs rpcs)
        {
            EngineHost.Reset();
            var map = new GameObject("Pathfinder").AddComponent<Pathfinder>();
            map.MapStartPosition = Vector2.zero;
            map.MapEndPosition = new Vector2(10f, 10f);
            map.CreateMap();

            var go = new GameObject("MyChara");
            var chara = go.AddComponent<CpCharacterController>();
            typeof(CpCharacterController).GetField("box_collider_", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(chara, go.AddComponent<BoxCollider>());
            var ai = go.AddComponent<CpFieldAIBase>();
            ai.Animator = go.AddComponent<Animator>();
            chara.AI = ai;
            rpcs = go.AddComponent<CpPhotonRPCs>();
            rpcs.CharacterController = chara;
            EngineHost.Frame(0.1f);
            ai.OnHitTrigger += id => hits.Add(id);
            return ai;
        }

        // An enemy symbol on the field (its AI parked: the symbol's own wandering is not under test).
        static Collider Symbol(int id, CpFieldSymbolAI.ActionType action = CpFieldSymbolAI.ActionType.ActionIdle)
        {
            var go = new GameObject("Symbol") { tag = "EnemySymbol" };
            var ai = go.AddComponent<CpFieldSymbolAI>();
            ai.enabled = false;
            ai.ID = id;
            ai.GetActionType = action;
            go.AddComponent<CpSymbolData>().AiComponent = ai;
            return go.AddComponent<BoxCollider>();
        }

        // The field manager runs each character's AI once a frame.
        static void Frames(CpFieldAIBase ai, int n)
        {
            for (int i = 0; i < n; i++)
            {
                EngineHost.Frame(0.1f);
                ai.Exec();
            }
        }

        // Field: the player walks along the found path to the tapped point and stops there; an enemy symbol it
        // touches starts an encounter (the symbol's id goes to the field scene) only while walking.
        [Fact]
        public void PlayerWalksToItsTargetAndMeetsAnEnemySymbolOnlyWhileWalking()
        {
            var hits = new List<int>();
            var ai = MyChara(hits, out var rpcs);
            var symbol = Symbol(7);

            // a symbol running into the idle player starts nothing
            ai.gameObject.SendMessage("OnTriggerEnter", symbol);
            Assert.Empty(hits);

            rpcs.SetTargetPosition(new Vector3(6f, 0f, 3f));
            Frames(ai, 4);
            Assert.InRange(ai.transform.position.x, 0.5f, 5.5f);
            Assert.IsType<AI_Move>(ai.State());
            Frames(ai, 20);
            Assert.Equal(new Vector3(6f, 0f, 3f), ai.transform.position);
            Assert.IsType<AI_Idle>(ai.State());

            // arrived and idle again: touching the symbol is no encounter
            ai.gameObject.SendMessage("OnTriggerEnter", symbol);
            Assert.Empty(hits);

            // walking back, the symbol is met: reported once and the player stops where it is
            rpcs.SetTargetPosition(Vector3.zero);
            Frames(ai, 3);
            ai.gameObject.SendMessage("OnTriggerEnter", symbol);
            Assert.Equal(new[] { 7 }, hits);
            var met_at = ai.transform.position;
            Frames(ai, 10);
            Assert.Equal(met_at, ai.transform.position);
            Assert.IsType<AI_Idle>(ai.State());
        }

        // While walking, a respawning symbol (or one waiting to respawn) is walked through, and a touch by something
        // that is not an enemy symbol is ignored; the walk goes on to the target.
        [Fact]
        public void WalkingPlayerPassesRespawningSymbolsAndOtherObjects()
        {
            var hits = new List<int>();
            var ai = MyChara(hits, out var rpcs);

            rpcs.SetTargetPosition(new Vector3(4f, 0f, 0f));
            Frames(ai, 2);
            ai.gameObject.SendMessage("OnTriggerEnter", Symbol(8, CpFieldSymbolAI.ActionType.ActionRespawn));
            ai.gameObject.SendMessage("OnTriggerEnter", Symbol(9, CpFieldSymbolAI.ActionType.ActionRespawnWait));
            ai.gameObject.SendMessage("OnTriggerEnter", new GameObject("Wall").AddComponent<BoxCollider>());
            Frames(ai, 20);

            Assert.Empty(hits);
            Assert.Equal(new Vector3(4f, 0f, 0f), ai.transform.position);
        }

        // Quest result's reward list (what the result scene shows and applies): the quest detail marks the battle as a
        // replay when the dungeon is already cleared; a first clear gets the dungeon's type-1 rewards, a replay its
        // type-2 rewards, in table order, deleted rows left out.
        [Fact]
        public void QuestRewardsAreTheFirstClearRowsUntilTheDungeonIsClearedThenTheReplayRows()
        {
            var master = Quests(11);
            master.WorldDungeonRewardTable = new WorldDungeonRewardTable();
            int exp = (int)EnumDefine.ASSET_CATEGORY.USER_EXP, gil = (int)EnumDefine.ASSET_CATEGORY.GIL, box = (int)EnumDefine.ASSET_CATEGORY.TREASURE_DEF;
            foreach (var dungeon in new[] { 11, 12 })
            {
                master.WorldDungeonRewardTable.AddData(new WorldDungeonRewardTable.WorldDungeonRewardData { world_dungeon_id_ = dungeon, world_dungeon_reward_type_ = 1, asset_category_id_ = exp, asset_number_ = 150 });
                master.WorldDungeonRewardTable.AddData(new WorldDungeonRewardTable.WorldDungeonRewardData { world_dungeon_id_ = dungeon, world_dungeon_reward_type_ = 1, asset_category_id_ = box, asset_id_ = 3 });
                master.WorldDungeonRewardTable.AddData(new WorldDungeonRewardTable.WorldDungeonRewardData { world_dungeon_id_ = dungeon, world_dungeon_reward_type_ = 2, asset_category_id_ = exp, asset_number_ = 40 });
                master.WorldDungeonRewardTable.AddData(new WorldDungeonRewardTable.WorldDungeonRewardData { world_dungeon_id_ = dungeon, world_dungeon_reward_type_ = 2, asset_category_id_ = gil, asset_number_ = 9, delete_flg_ = 1 });
            }

            var battle = new CpBattleSceneInfo(master);
            battle.WorldDungeonData = master.GetWorldDungeonData(12);
            battle.IsClear = master.CheckClearedDungeon(12);
            var first_clear = battle.RewardData(-1);
            battle.WorldDungeonData = master.GetWorldDungeonData(11);
            battle.IsClear = master.CheckClearedDungeon(11);
            var replay = battle.RewardData(-1);

            Assert.Equal(new[] { EnumDefine.ASSET_CATEGORY.USER_EXP, EnumDefine.ASSET_CATEGORY.TREASURE_DEF }, first_clear.ConvertAll(r => r.AssetCategory));
            Assert.Equal(150, first_clear[0].AssetNum);
            Assert.Equal(new[] { EnumDefine.ASSET_CATEGORY.USER_EXP }, replay.ConvertAll(r => r.AssetCategory));
            Assert.Equal(40, replay[0].AssetNum);
        }

        // Quest result: the result scene (started by the game main) turns each treasure reward into the drop the
        // server sent in its place (drops line up with the reward rows; a treasure past the last drop keeps its
        // placeholder) and adds the experience rewards to the user, noting a level up.
        [Fact]
        public void QuestResultFillsTreasuresFromTheDropsAndAddsTheExperienceToTheUser()
        {
            EngineHost.Reset();
            var user = NewUser();
            var game_main = Object.FindObjectOfType<CpGameMain>();
            typeof(CpGameMain).GetField("user_info_", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game_main, user);
            // the login sets the rank cap; user ranks 2 at 100, 3 at 250 (set just before use: the peer is shared)
            typeof(CpUserInfo).GetProperty("UserMaxLv").SetValue(user, 99);
            var ranks = new ExperienceTable();
            int rank = (int)EnumDefine.EXPERIENCE_TYPE.USER_RANK;
            ranks.AddData(new ExperienceTable.ExperienceData { experience_id_ = 1, experience_type_ = rank, level_ = 1, experience_num_ = 0 });
            ranks.AddData(new ExperienceTable.ExperienceData { experience_id_ = 2, experience_type_ = rank, level_ = 2, experience_num_ = 100 });
            ranks.AddData(new ExperienceTable.ExperienceData { experience_id_ = 3, experience_type_ = rank, level_ = 3, experience_num_ = 250 });
            ExperienceTablePeer.Initialize(ranks);

            var result = new GameObject("QuestResult").AddComponent<CpQuestResultSceneFsm>();
            result.Temp_Facilitator = game_main;
            result.Reward = new List<CpRewardData>
            {
                new CpRewardData((int)EnumDefine.ASSET_CATEGORY.USER_EXP, 0, 150),
                new CpRewardData((int)EnumDefine.ASSET_CATEGORY.TREASURE_DEF, 3, 1),
                new CpRewardData((int)EnumDefine.ASSET_CATEGORY.GIL, 0, 500),
                new CpRewardData((int)EnumDefine.ASSET_CATEGORY.TREASURE_LOTTERY, 4, 1),
            };
            result.ResultResponse = new CpPhotonServerRequest.CpQuestResultResponse
            {
                DropList = new[]
                {
                    new CpPhotonServerRequest.ItemInfo { AssetCategoryId = (int)EnumDefine.ASSET_CATEGORY.GIL, AssetId = 0, Num = 1 },
                    new CpPhotonServerRequest.ItemInfo { AssetCategoryId = (int)EnumDefine.ASSET_CATEGORY.MATERIA, AssetId = 77, Num = 2 },
                    new CpPhotonServerRequest.ItemInfo { AssetCategoryId = (int)EnumDefine.ASSET_CATEGORY.GIL, AssetId = 0, Num = 500 },
                },
            };

            // what the result scene's first state does once its reward list is laid out
            typeof(CpQuestResultSceneFsm).GetMethod("UpdateRewardData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(result, null);

            Assert.Equal(EnumDefine.ASSET_CATEGORY.MATERIA, result.Reward[1].AssetCategory);
            Assert.Equal(77, result.Reward[1].AssetId);
            Assert.Equal(2, result.Reward[1].AssetNum);
            Assert.Equal(EnumDefine.ASSET_CATEGORY.TREASURE_LOTTERY, result.Reward[3].AssetCategory);
            Assert.Equal(4, result.Reward[3].AssetId);
            Assert.Equal(150, user.UserExp.Value);
            Assert.Equal(2, user.UserLv.Value);
            Assert.True(result.IsLevelUp);
        }

        // Quest selection shows a dungeon as cleared (and the next one unlocked) from the user's clear list:
        // the login's list is imported, a finished quest adds its dungeon once, and an empty import keeps the list.
        [Fact]
        public void DungeonClearListTakesTheLoginListAndAddsEachClearedDungeonOnce()
        {
            var clears = new CpDungeonClearContainer();
            clears.ImportData(new List<int> { 101, 102 });
            clears.AddClearedWorldDungeonId(103);
            clears.AddClearedWorldDungeonId(103);
            clears.ImportData(new List<int>());

            Assert.Equal(new[] { 101, 102, 103 }, clears.DungeonClearList);
            Assert.True(clears.CheckClearedDungeon(102));
            Assert.False(clears.CheckClearedDungeon(104));
        }

        // An event quest's saved progress at its start begins at its first dungeon's prerequisite; a saved progress
        // whose event has left the master data loads too and keeps its start.
        [Fact]
        public void SavedQuestProgressLoadsEvenForAnEventNoLongerInTheMasterData()
        {
            var master = Quests();
            master.WorldAreaTable.AddData(new WorldAreaTable.WorldAreaData { world_area_id_ = 50, world_id_ = kWorld, progres_id_ = 7 });
            master.WorldDungeonTable.AddData(Dungeon(51, 50, 13));
            var peer = typeof(MasterDataPeer).GetField("master_data_", BindingFlags.NonPublic | BindingFlags.Static);
            var before = peer.GetValue(null);
            peer.SetValue(null, master);
            try
            {
                var progress = new CpQuestProgress();
                progress.ImportFromJSON(new Dictionary<string, object> { { "list", new List<object> {
                    new Dictionary<string, object> { { "id", 7L }, { "p", 0L } },
                    new Dictionary<string, object> { { "id", 8L }, { "p", 0L } } } } });

                Assert.Equal(13, progress.GetProgressInfo(7).Progress);
                Assert.Equal(0, progress.GetProgressInfo(8).Progress);
            }
            finally
            {
                peer.SetValue(null, before);
            }
        }

        // A condition row whose icons and sub text sit in a box after the main text (the box is walked too).
        [Fact]
        public void ConditionRowFindsItsPartsUnderABoxAfterTheMainText()
        {
            var row = new GameObject("WinCondition_0");
            new GameObject("condition_text").AddComponent<UnityEngine.UI.Text>().transform.SetParent(row.transform, false);
            var box = new GameObject("box");
            box.transform.SetParent(row.transform, false);
            foreach (var part in new[] { "enemy_icon", "icon", "condition_sub_text" })
            {
                var child = new GameObject(part);
                child.transform.SetParent(box.transform, false);
                if (part.EndsWith("icon")) child.AddComponent<UnityEngine.UI.Image>(); else child.AddComponent<UnityEngine.UI.Text>();
            }
            var cell = row.AddComponent<CpQuestDetailConditionListCell>();

            cell.SetUp("Defeat the boss", "within 5 turns");
            Assert.Equal("Defeat the boss", cell.ConditionText.text);
            Assert.Equal("within 5 turns", cell.ConditionSubText.text);
            Assert.True(cell.Icon.gameObject.activeSelf);
            Assert.False(cell.EnemyIcon.gameObject.activeSelf);
            Object.Destroy(row);
        }
    }

    // The scene jobs through the start: the game main, its scene stack and the registered scene prefabs, frames, and
    // the HTTP game API stand-in answering a new user's save.
    [Collection("Engine")]
    public class FieldSceneTests
    {
        public FieldSceneTests()
        {
            EngineHost.Reset();
        }

        // The start (Boot stopped), with master data tables that hold no rows and the game API in place of the login.
        static CpGameMain StartGame()
        {
            // a new program: no character models built yet
            typeof(CpCharacterModelContainer).GetField("instance_", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            GameStart.Start();
            EngineHost.RunFrames(3);
            // a new program: the peer looks up this game main's master data (it keeps the first it finds)
            typeof(MasterDataPeer).GetField("master_data_", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            var peer = MasterDataPeer.GetMasterData();
            foreach (var table in typeof(CpMasterData).GetProperties())
            {
                if (table.CanWrite && table.PropertyType.Name.EndsWith("Table") && table.GetValue(peer) == null && table.PropertyType.GetConstructor(Type.EmptyTypes) != null)
                    table.SetValue(peer, Activator.CreateInstance(table.PropertyType));
            }
            // as the master data load hands its enemy table on
            CpEnemyDataAccessor.SetEnemyCharacterTable(peer.EnemyCharacterTable);
            GameStart.GameApi.Connect();
            GameStart.GameApi.On<GetSaveDataRequest, GetSaveDataResponse>(r => new GetSaveDataResponse { UserInfo = "{\"u\":\"Hero\"}" });
            GameStart.GameApi.On<GetSaveData2Request, GetSaveData2Response>(r => new GetSaveData2Response { ClosetContainer = "{\"max_closet_count\":0}" });
            return CpGameMain.GetInstance();
        }

        static void Stop()
        {
            GameStart.GameServer.Dispose();
            GameStart.GameApi.Dispose();
        }

        static string StateOf(CpSceneBaseFsm scene)
        {
            var machine = typeof(CpSceneBaseFsm).GetField("state_machine_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scene);
            return ((Type)machine?.GetType().GetProperty("CurrentStateType").GetValue(machine))?.Name;
        }

        // Runs frames (the game API answers on its own threads) until done. Given a scene, it acts for each screen
        // pushed over it that stays on top for 10 frames: it ends as such a screen ends, through the finish callback
        // the tutorial gives it, or by popping itself and calling its CompleteCallback. Returns the screens pushed.
        static List<string> RunUntil(CpGameMain main, ICpScene under, Func<bool> done, int frames = 3000)
        {
            var pushed = new List<string>();
            ICpScene top = null;
            int on_top = 0;
            for (int i = 0; i < frames && !done(); i++)
            {
                EngineHost.Frame(0.1f);
                Thread.Sleep(2);
                if (main.TopScene != top) { top = main.TopScene; on_top = 0; if (top != null && top != under) pushed.Add(top.GameObject.name); }
                if (under == null || top == null || top == under || ++on_top != 10) continue;
                if (top.StartParameter is Dictionary<int, object> info && info.ContainsKey(1))
                {
                    ((Action)info[1])();
                }
                else if (top.StartParameter?.GetType().GetProperty("CompleteCallback")?.GetValue(top.StartParameter) is Action complete)
                {
                    main.PopScene();
                    complete();
                }
            }
            return pushed;
        }

        // The decrypted Lua pack as the game loads it (file count, then per file: CRC32 of its name without ".lua",
        // length, text), given to the game's Lua file loading.
        static CpLuaPackLoader LuaPack(params string[] name_and_text)
        {
            return new CpLuaPackLoader(LuaTests.Pack(name_and_text));
        }

        // The adventure's runner script (the game's Adventure/main.lua, which no repository holds): it takes the
        // controller, loads the story, and once started plays it from Update, a coroutine the scene resumes every frame.
        const string kAdventureMain = @"
require 'CpAdventureControler'
local adv, story, started
function SetADVControler(controler) adv = controler adv:Initialize() end
function SetImageEffect(effect) end
function LoadEventScript(path) story = require(string.gsub(string.gsub(path, '%.lua$', ''), '/', '.')) adv:Ready() end
function StartADVEvent() started = true end
function Finish() adv:Finish() end
function Update()
  if not started then return end
  story(adv)
  adv:Finish()
end
";

        // A story: a line of the guide that waits for a tap, then an effect loaded and played.
        const string kStory = @"
return function(adv)
  adv:OpenMessageWindow()
  adv:SetSpeakerName('Guide')
  adv:SetMessage('The gate is open.')
  while not adv:IsClick() do coroutine.yield() end
  adv:OffClick()
  adv:LoadEffect({ i_1 = 3 })
  while adv:IsLoadingEffect() do coroutine.yield() end
  adv:EffectSetPosition(3, { x = 1, y = 2, z = 0 })
  adv:PlayEffect(3)
  adv:CameraShake(0.5, 0.5)
end
";

        static string Text(CpMessageWindowItem window, string field)
        {
            return ((UnityEngine.UI.Text)typeof(CpMessageWindowItem).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window)).text;
        }

        // Adventure: the story scene, given what a quest passes it (the story's name and a finish callback), runs
        // the story through the game's script engine: the guide's line is shown and waits for a tap, the effect is
        // loaded from its table row, placed and played, and at the story's end the scene calls back.
        [Fact]
        public void AdventureSceneRunsItsStoryCommandsToTheEndAndCallsBack()
        {
            var main = StartGame();
            var pack = LuaPack("Adventure/main", kAdventureMain, "Adventure/quest_story", kStory);
            CpLuaFileUtility.AddLoader(pack);
            try
            {
                var spark = new GameObject("Spark");
                Resources.Register("Effect/Spark", spark);
                MasterDataPeer.GetMasterData().AdvEffectTable.AddData(new AdvEffectTable.AdvEffectData { adv_effect_id_ = 3, adv_effect_category_ = CpAdventureEffectController.effectCategory3d, assetbundle_path_ = "Resources://Effect/Spark.prefab" });
                bool finished = false;
                var story = new Dictionary<int, object> { { 0, "quest_story" } };
                main.StartScene("AdventureMain", new Dictionary<int, object> { { 0, story }, { 1, (Action)(() => finished = true) } });

                var window = (CpMessageWindowItem)null;
                RunUntil(main, null, () => (window = Object.FindObjectOfType<CpMessageWindowItem>()) != null && main.TopScene is CpAdventureSceneFsm scene && StateOf(scene) == "RunState", 200);
                RunUntil(main, null, () => false, 20);
                Assert.False(finished);
                Assert.Equal("Guide", Text(window, "adv_3300_message_box_02_txt_var"));
                Assert.Equal("The gate is open.", Text(window, "adv_3300_message_box_01_txt_var"));
                Assert.Null(GameObject.Find("Spark(Clone)"));

                // the tap area of the message window
                window.OnClickTapBtn();
                RunUntil(main, null, () => finished);
                Assert.True(finished);
                var effect = GameObject.Find("Spark(Clone)");
                Assert.True(effect.activeSelf);
                Assert.Equal(new Vector3(1f, 2f, 0f), effect.transform.position);
            }
            finally
            {
                CpLuaFileUtility.RemoveLoader(pack);
                Stop();
            }
        }

        // A story that loads an effect list naming an id with no table row, then loads an effect it already has, and
        // builds a map twice (its asset fails to load, which counts as done), still sees each load end and goes on.
        [Fact]
        public void AdventureEffectAndMapLoadsEndWithARowlessIdAndOnAReload()
        {
            var main = StartGame();
            var pack = LuaPack("Adventure/main", kAdventureMain, "Adventure/quest_story", @"
return function(adv)
  adv:LoadEffect({ i_1 = 3, i_2 = 99 })
  while adv:IsLoadingEffect() do coroutine.yield() end
  adv:LoadEffect({ i_1 = 3 })
  while adv:IsLoadingEffect() do coroutine.yield() end
  for i = 1, 2 do
    adv:CreateMapModel({ i_1 = 5 })
    while adv:IsLoadingMap() do coroutine.yield() end
  end
end
");
            CpLuaFileUtility.AddLoader(pack);
            try
            {
                Resources.Register("Effect/Spark", new GameObject("Spark"));
                MasterDataPeer.GetMasterData().AdvEffectTable.AddData(new AdvEffectTable.AdvEffectData { adv_effect_id_ = 3, adv_effect_category_ = CpAdventureEffectController.effectCategory3d, assetbundle_path_ = "Resources://Effect/Spark.prefab" });
                MasterDataPeer.GetMasterData().MapAssetTable.AddData(new MapAssetTable.MapAssetData { map_asset_id_ = 5, asset_bundle_name_ = "Missing", prefab_name_ = "Town.prefab" });
                bool finished = false;
                main.StartScene("AdventureMain", new Dictionary<int, object> { { 0, new Dictionary<int, object> { { 0, "quest_story" } } }, { 1, (Action)(() => finished = true) } });
                RunUntil(main, null, () => finished, 400);
                Assert.True(finished);
            }
            finally
            {
                CpLuaFileUtility.RemoveLoader(pack);
                Stop();
            }
        }

        // A story that rolls the camera to -10 degrees at once, then to -30 over a second: the roll turns the short way,
        // through the 20 degrees between (which the camera reads as 350 down to 330).
        [Fact]
        public void AdventureCameraRollTurnsTheShortWayToANegativeAngle()
        {
            var main = StartGame();
            var pack = LuaPack("Adventure/main", kAdventureMain, "Adventure/quest_story", @"
return function(adv)
  adv:CameraZRotate(-10, 0, 24)
  adv:CameraZRotate(-30, 1, 24)
  adv:OpenMessageWindow()
  while not adv:IsClick() do coroutine.yield() end
end
");
            CpLuaFileUtility.AddLoader(pack);
            try
            {
                main.StartScene("AdventureMain", new Dictionary<int, object> { { 0, new Dictionary<int, object> { { 0, "quest_story" } } }, { 1, (Action)(() => { }) } });
                RunUntil(main, null, () => main.TopScene is CpAdventureSceneFsm scene && StateOf(scene) == "RunState", 200);
                var roll = Object.FindObjectOfType<CpAdventureCameraZRoteteMotionController>();
                var camera = (Camera)typeof(CpAdventureCameraZRoteteMotionController).GetField("camera_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(roll);
                // the story's first roll
                RunUntil(main, null, () => camera.transform.eulerAngles.z != 0, 200);
                var angles = new List<float>();
                RunUntil(main, null, () => { angles.Add(camera.transform.eulerAngles.z); return false; }, 15);
                Assert.All(angles, z => Assert.InRange(z, 329.9f, 350.1f));
                Assert.Equal(330f, angles[angles.Count - 1], 1);
            }
            finally
            {
                CpLuaFileUtility.RemoveLoader(pack);
                Stop();
            }
        }

        // Quest detail's entry: a faith set other than the character's current one is registered with the server
        // first; one the server refuses (its message shown) does not become the current set, so the next entry
        // asks again.
        [Fact]
        public void QuestDetailEntryKeepsTheCurrentFaithSetWhenTheServerRefusesTheChosenOne()
        {
            var main = StartGame();
            try
            {
                MasterDataPeer.GetMasterData().WorldDungeonTable.AddData(new WorldDungeonTable.WorldDungeonData { world_dungeon_id_ = 501 });
                main.StartScene("QuestDetail", new CpQuestDetailScene.SceneParameter { SelectedDungeonId = 501 });
                RunUntil(main, null, () => main.TopScene is CpQuestDetailScene s && StateOf(s) == "CheckEquipmentPossessionOver", 300);
                var scene = (CpQuestDetailScene)main.TopScene;
                var popups = (System.Collections.IDictionary)typeof(CpSceneBaseWithTitlePanelFsm).GetField("pops1_callbacks", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scene);
                main.UserInfo.CurrentCharacter.CurrentFaithSetNo.Value = 1;
                scene.SelectedFaithSetInfo = new FaithSetInfo { SetNo = 2 };
                // the registration step entered, as the raid release choice enters it
                var machine = typeof(CpSceneBaseFsm).GetField("state_machine_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scene);
                var register = typeof(CpQuestDetailScene).GetNestedType("RegisterFaithSet", BindingFlags.NonPublic);
                machine.GetType().GetMethod("AddTransition").MakeGenericMethod((Type)((dynamic)machine).CurrentStateType, register).Invoke(machine, new object[] { 1000 });

                GameStart.GameApi.On<FaithSetInfoRequest, FaithSetInfoResponse>(r => new FaithSetInfoResponse { result = 1, detail = "refused" });
                int shown = popups.Count;
                ((dynamic)machine).SendEvent(1000);
                RunUntil(main, null, () => popups.Count > shown, 300);
                Assert.True(popups.Count > shown);
                var sent = (FaithSetInfoRequest)GameStart.GameApi.Requests.Find(r => r is FaithSetInfoRequest);
                Assert.Equal((1, 2), (sent.act, sent.setno));
                Assert.Equal(1, main.UserInfo.CurrentCharacter.CurrentFaithSetNo.Value);
            }
            finally
            {
                Stop();
            }
        }

        // Dimension area 60 of the event world with the given dungeons, its tutorial already seen, the enemy pickup
        // answered, and its area map's bundle and prefab parts: the area map with its map script and the area's
        // locator, the area icon with its parts.
        static void DimensionArea(CpGameMain main, params int[] dungeon_ids)
        {
            var master = MasterDataPeer.GetMasterData();
            master.WorldTable.AddData(new WorldTable.WorldData { world_id_ = CpMasterData.kEventWorldId });
            master.WorldAreaTable.AddData(new WorldAreaTable.WorldAreaData { world_area_id_ = 60, world_id_ = CpMasterData.kEventWorldId,
                category_type_ = (int)EnumDefine.QUEST_AREA_CATEGORY_TYPE.DIMENSION, view_type_ = (int)EnumDefine.QUEST_AREA_DUNGEON_SELECTABLE_TYPE.ALL, prefab_name_ = "Resources://UI/QuestDimension/AreaIcon" });
            foreach (var id in dungeon_ids)
                master.WorldDungeonTable.AddData(new WorldDungeonTable.WorldDungeonData { world_dungeon_id_ = id, world_id_ = CpMasterData.kEventWorldId, world_area_id_ = 60 });
            master.InitializeQuest(main.UserInfo);
            var flags = ScriptableObject.CreateInstance<EventFlagTable>();
            flags.AddData(new EventFlagTable.EventFlagData { event_flag_id_ = 1, search_key_ = "QUEST_DIMENSION" });
            master.EventFlagTable = flags;
            CpGameEventFlagAccessor.SetFlag("QUEST_DIMENSION", true);
            GameStart.GameApi.On<GetEnemyPickupDataRequest, GetEnemyPickupDataResponse>(r => new GetEnemyPickupDataResponse());
            System.IO.File.WriteAllBytes(Object.FindObjectOfType<CpResourceManager>().CreateAssetBundlePath("2017-ver200_questdimension"), new byte[0]);
            var area_map = Resources.Load<GameObject>("Package/2017-ver200/QuestDimension/AreaMap");
            area_map.transform.Find("locators/locator_0");
            area_map.GetComponent<QuestDimensionAreaMap>();
            var area_icon = Resources.Load<GameObject>("UI/QuestDimension/AreaIcon");
            area_icon.transform.Find("area_icon_btn").GetComponent<UnityEngine.UI.Button>();
            area_icon.transform.Find("area_name_text").GetComponent<UnityEngine.UI.Text>();
            foreach (var part in new[] { "area_name", "clear_icon", "new_icon" }) area_icon.transform.Find(part);
            area_icon.GetComponent<QuestDimensionAreaIcon>();
        }

        // The dimension quest scene started for a dungeon of a dimension area (as the quest scene starts it for an event
        // dungeon picked there): once its area map is set up it goes past the map and the dungeon list to that
        // dungeon's quest detail.
        [Fact]
        public void DimensionSceneStartedForADungeonOpensThatDungeonsDetail()
        {
            var main = StartGame();
            try
            {
                DimensionArea(main, 601);
                GameStart.GameApi.On<GetQuestDungeonConditionsRequest, GetQuestDungeonConditionsResponse>(r => new GetQuestDungeonConditionsResponse());

                main.StartScene("QuestDimension", new QuestDimensionScene.SceneStartInfo { ToWorldAreaId = 60, ToWorldDungeonId = 601 });
                RunUntil(main, null, () => main.TopScene is CpQuestDetailScene pushed && pushed.SceneParam != null, 300);
                var detail = Assert.IsType<CpQuestDetailScene>(main.TopScene);
                Assert.Equal(601, detail.SceneParam.SelectedDungeonId);
                Assert.Equal(60, ((GetEnemyPickupDataRequest)GameStart.GameApi.Requests.Find(r => r is GetEnemyPickupDataRequest)).targetId);
            }
            finally
            {
                Stop();
            }
        }

        // The dimension dungeon list, whose first dungeon is still locked (its condition not met), keeps the dungeons
        // the player has already seen unlocked, of this area and others, so their unlock animations don't play again.
        [Fact]
        public void DimensionDungeonListWithALockedFirstDungeonKeepsTheSeenUnlockedDungeons()
        {
            var main = StartGame();
            try
            {
                DimensionArea(main, 601, 602);
                GameStart.GameApi.On<GetQuestDungeonConditionsRequest, GetQuestDungeonConditionsResponse>(r => new GetQuestDungeonConditionsResponse
                {
                    dungeonConditionsList = new List<DungeonCondition> { new DungeonCondition { world_dungeon_id = 601, is_challenge = 0 } },
                });
                // seen unlocked: 602 here, 701 in another area
                PlayerPrefs.SetString("UnlockedWorldDungeonIdListKey", "602,701");

                main.StartScene("QuestDimension", new QuestDimensionScene.SceneStartInfo { ToWorldAreaId = 60, ToWorldDungeonId = 602 });
                RunUntil(main, null, () => main.TopScene is CpQuestDetailScene pushed && pushed.SceneParam != null, 300);
                Assert.Equal("602,701", PlayerPrefs.GetString("UnlockedWorldDungeonIdListKey"));
            }
            finally
            {
                Stop();
            }
        }

        // Raids: the raid list (opened from home or the field) asks the server for the raids emerging now, newest
        // first unless a raid is named, sorted by time left, and shows each with its table rows, its boss's HP and
        // close time, and whether it is new and who made it emerge; a reload asks for the raid the server last named.
        [Fact]
        public void RaidListShowsTheServersEmergingRaidsAndReloadsTheRaidItLastNamed()
        {
            var main = StartGame();
            try
            {
                var master = MasterDataPeer.GetMasterData();
                master.RaidDetailTable.AddData(new RaidDetailTable.RaidDetailData { raid_detail_id_ = 5, raid_id_ = 9, arrival_world_dungeon_id_ = 501 });
                master.RaidDetailTable.AddData(new RaidDetailTable.RaidDetailData { raid_detail_id_ = 6, raid_id_ = 9, arrival_world_dungeon_id_ = 502 });
                master.WorldDungeonTable.AddData(new WorldDungeonTable.WorldDungeonData { world_dungeon_id_ = 501 });
                master.WorldDungeonTable.AddData(new WorldDungeonTable.WorldDungeonData { world_dungeon_id_ = 502 });
                main.UserInfo.UserId = 77;
                GameStart.GameApi.On<GetEmergingRaidListRequest, GetEmergingRaidListResponse>(r => new GetEmergingRaidListResponse
                {
                    raidId = 9,
                    raidList = new List<EmergingRaidData>
                    {
                        new EmergingRaidData { raidDetailId = 5, newFlg = 1, lastHp = 1200, bossCloseTime = 86400, arrivalUserId = 77, arrivalUserName = "Hero" },
                        new EmergingRaidData { raidDetailId = 6, lastHp = 300, arrivalUserId = 12, arrivalUserName = "Ally", guildMemberFlg = 1 },
                    },
                });

                main.StartScene("RaidList", new RaidListScene.SceneParameter());
                RunUntil(main, null, () => main.TopScene is RaidListScene list && list.RaidInfoList != null && list.RaidInfoList.Count == 2);
                var scene = (RaidListScene)main.TopScene;

                var request = (GetEmergingRaidListRequest)GameStart.GameApi.Requests.Find(r => r is GetEmergingRaidListRequest);
                Assert.Equal(0, request.raidId);
                Assert.Equal((int)EnumDefine.QUEST_RAID_LIST_SORT_TYPE.TIME_LEFT, request.type);
                Assert.Equal(9, scene.RaidId);
                RaidInfo mine = scene.RaidInfoList[0], ally = scene.RaidInfoList[1];
                Assert.Equal(501, mine.WorldDungeonData.WorldDungeonId);
                Assert.True(mine.IsNew && mine.IsArrivalMyself && mine.IsValid());
                Assert.Equal(1200, mine.EnemyCurrentHp.Value);
                Assert.Equal(CpGlobalTime.kUnixEpoch.AddDays(1).ToLocalTime(), mine.EnemyCloseTime);
                Assert.Equal(502, ally.WorldDungeonData.WorldDungeonId);
                Assert.False(ally.IsNew || ally.IsArrivalMyself);
                Assert.True(ally.IsArrivalGuildMember);
                Assert.Equal(DateTime.MinValue, ally.EnemyCloseTime);

                // the list's update button
                RunUntil(main, null, () => StateOf(scene) == "OpenList");
                scene.RaidListPopupUi.OnClickListUpdateEvent.OnNext(UniRx.Unit.Default);
                RunUntil(main, null, () => GameStart.GameApi.Requests.FindAll(r => r is GetEmergingRaidListRequest).Count == 2);
                Assert.Equal(9, ((GetEmergingRaidListRequest)GameStart.GameApi.Requests.FindLast(r => r is GetEmergingRaidListRequest)).raidId);
            }
            finally
            {
                Stop();
            }
        }

        // Raid emergence, as the field pushes it when a raid boss appears: once its sound is loaded the warning shows
        // the raid's level digits; taking it (the right button) closes the warning, and when its close animation ends
        // the scene pops itself and tells the one that pushed it that the raid was taken.
        [Fact]
        public void RaidEmergenceWarnsOfTheRaidAndReportsItTakenWhenItsCloseAnimationEnds()
        {
            var main = StartGame();
            try
            {
                var master = MasterDataPeer.GetMasterData();
                master.AllSeTable.AddData(new AllSeTable.AllSeData { se_key_ = CpSoundEnum.kRaidEmergence, se_path_ = "Resources://Sound/se_raid_emergence.bytes" });
                master.RaidDetailTable.AddData(new RaidDetailTable.RaidDetailData { raid_detail_id_ = 5, arrival_world_dungeon_id_ = 501 });
                master.WorldDungeonTable.AddData(new WorldDungeonTable.WorldDungeonData { world_dungeon_id_ = 501 });
                var taken = new List<bool>();
                main.StartScene("RaidEmergence", new RaidEmergenceFsm.RaidEmergenceParam { world_dungeon_id_ = 501, end_callback = taken.Add });
                AnimatorTerminationReceiver warning = null;
                RunUntil(main, null, () => (warning = Object.FindObjectOfType<AnimatorTerminationReceiver>()) != null && warning.Callback != null);

                var ui = warning.transform;
                Assert.True(ui.Find("tximg_o").gameObject.activeSelf);
                Assert.False(ui.Find("tximg_t").gameObject.activeSelf);
                ui.Find("btn_right").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                Assert.Empty(taken);
                // the close animation's end
                warning.Callback();
                RunUntil(main, null, () => main.IsSceneStackEmpty, 100);
                Assert.Equal(new[] { true }, taken);
                Assert.True(main.IsSceneStackEmpty);
            }
            finally
            {
                Stop();
            }
        }

        // A raid whose warning sound has no table row still shows its warning (nothing to load first).
        [Fact]
        public void RaidEmergenceWithoutItsSoundStillShowsTheWarning()
        {
            var main = StartGame();
            try
            {
                MasterDataPeer.GetMasterData().WorldDungeonTable.AddData(new WorldDungeonTable.WorldDungeonData { world_dungeon_id_ = 501 });
                main.StartScene("RaidEmergence", new RaidEmergenceFsm.RaidEmergenceParam { world_dungeon_id_ = 501 });
                AnimatorTerminationReceiver warning = null;
                RunUntil(main, null, () => (warning = Object.FindObjectOfType<AnimatorTerminationReceiver>()) != null && warning.Callback != null, 200);
                Assert.NotNull(warning?.Callback);
            }
            finally
            {
                Stop();
            }
        }

        // The back key pressed while the raid's banner still loads does nothing; once the warning is up it declines
        // the raid and the scene pops itself.
        [Fact]
        public void RaidEmergenceBackKeyWaitsForTheWarningThenDeclines()
        {
            var main = StartGame();
            try
            {
                var master = MasterDataPeer.GetMasterData();
                master.RaidDetailTable.AddData(new RaidDetailTable.RaidDetailData { raid_detail_id_ = 5, arrival_world_dungeon_id_ = 501, banner_name_ = "AssetBundle://raid_banner/Package/Raid/Banner.png" });
                master.WorldDungeonTable.AddData(new WorldDungeonTable.WorldDungeonData { world_dungeon_id_ = 501 });
                System.IO.File.WriteAllBytes(Object.FindObjectOfType<CpResourceManager>().CreateAssetBundlePath("raid_banner"), new byte[0]);
                // the loading overlay hidden, as on the field that pushes the scene
                Object.FindObjectOfType<CpUICommonManager>().CommonLoading.Hide();
                var taken = new List<bool>();
                main.StartScene("RaidEmergence", new RaidEmergenceFsm.RaidEmergenceParam { world_dungeon_id_ = 501, end_callback = taken.Add });
                AnimatorTerminationReceiver warning = null;
                RunUntil(main, null, () => (warning = Object.FindObjectOfType<AnimatorTerminationReceiver>()) != null && warning.Callback != null, 200);
                // the level digits are set once the warning is built
                var tens = warning.transform.Find("tximg_t").gameObject;
                Assert.True(tens.activeSelf);

                main.SendEvent(-100, null);
                Assert.Empty(taken);
                RunUntil(main, null, () => !tens.activeSelf, 200);
                main.SendEvent(-100, null);
                Assert.Equal(new[] { false }, taken);
                RunUntil(main, null, () => main.IsSceneStackEmpty, 100);
                Assert.True(main.IsSceneStackEmpty);
            }
            finally
            {
                Stop();
            }
        }

        static string TextOf(Transform row, string name)
        {
            return row.Find(name).GetComponent<UnityEngine.UI.Text>().text;
        }

        // Raid result, as the quest result hands it the server's subjugation detail: the boss's card, then the
        // players who won the subjugation reward two a row, the MVP damage and players (none here: a "no one" row),
        // the guild's average damage and its member count.
        [Fact]
        public void RaidResultAfterAQuestListsTheRewardedPlayersTwoARowAndTheDamages()
        {
            var main = StartGame();
            try
            {
                var result = new GetRaidSubjugateDetailResponse
                {
                    raidDetailId = 5, lastHp = 0, mvpUserDamage = 1234567, ownDamage = 8000, guildMemberCnt = 3,
                    finishUserList = new List<RaidUserInfoList>
                    {
                        new RaidUserInfoList { nickname = "Ann" }, new RaidUserInfoList { nickname = "Bo" }, new RaidUserInfoList { nickname = "Cy" },
                    },
                };
                main.StartScene("RaidResult", new RaidResultFsm.RaidResultParam { ShowType = RaidResultFsm.ShowType.QuestResult, Response = result });
                RaidResultPopup popup = null;
                RunUntil(main, null, () => (popup = Object.FindObjectOfType<RaidResultPopup>()) != null);
                RunUntil(main, null, () => false, 5);

                var rows = new List<Transform>();
                foreach (Transform row in popup.transform.Find("content")) rows.Add(row);
                Assert.Equal(10, rows.Count);
                Assert.Equal(new[] { "Ann", "Bo" }, new[] { TextOf(rows[1], "left_text"), TextOf(rows[1], "right_text") });
                Assert.Equal("Cy", TextOf(rows[2], "left_text"));
                Assert.False(rows[2].Find("right").gameObject.activeSelf);
                Assert.Equal("1,234,567", TextOf(rows[4], "text"));
                Assert.StartsWith("RaidResultCellNonUser", rows[5].name);
                Assert.Equal("8,000", TextOf(rows[7], "text"));
                Assert.Equal("3", TextOf(rows[9], "text"));
                Assert.Empty(GameStart.GameApi.Requests.FindAll(r => r is GetRaidSubjugateDetailRequest));
            }
            finally
            {
                Stop();
            }
        }

        // Tutorial: a user who made a character and left the tutorial at step 25 comes back to it: the character
        // creation screen, the home it passes through, then the steps left (third home visit, ability change, asset
        // check, Photon set-up), and its end saves the progress on the server, marks the tutorial finished and loads
        // the save again on the way to the next scene.
        [Fact]
        public void ResumedTutorialRunsItsRemainingStepsFromCharacterCreationToItsSavedEnd()
        {
            var main = StartGame();
            try
            {
                main.UserInfo.TutorialStepNo = 25;
                main.StartScene("FirstTutorial", null);
                RunUntil(main, null, () => main.TopScene is CpFirstTutorialSceneFsm);
                var tutorial = (CpSceneBaseFsm)main.TopScene;
                var pushed = RunUntil(main, tutorial, () => StateOf(tutorial) == "NextScene");

                Assert.Equal(new[] { "BootCharacterCreate", "Home", "Home", "CharacterSet", "TutorialAssetDownloadCheck", "StartupPhotonServerSetting" }, pushed);
                Assert.True(main.UserInfo.IsFinishedTutorial);
                var progress = GameStart.GameApi.Requests.FindAll(r => r is TutorialProgressRequest).ConvertAll(r => (TutorialProgressRequest)r);
                Assert.Single(progress);
                Assert.Equal((int)TutorialProgress.End, progress[0].step);
                Assert.Equal(2, progress[0].end_flag);
                Assert.Equal(2, GameStart.GameApi.Requests.FindAll(r => r is GetSaveDataRequest).Count);
            }
            finally
            {
                Stop();
            }
        }

        // Tutorial resumed at a field battle (the second, at step 15; the third, at step 22; a tip to show on the way):
        // once the field is over, the chat area has the maximum height it had before.
        [Fact]
        public void TutorialFieldGivesTheChatAreaItsMaximumHeightBack()
        {
            foreach (var (step, field) in new[] { (15, "FieldSecond"), (22, "FieldThird") })
            {
                var main = StartGame();
                try
                {
                    main.UserInfo.TutorialStepNo = step;
                    MasterDataPeer.GetMasterData().TipsTable.AddData(new TipsTable.TipsData { display_end_rank_ = 99 });
                    main.StartScene("FirstTutorial", null);
                    RunUntil(main, null, () => main.TopScene is CpFirstTutorialSceneFsm);
                    var tutorial = (CpSceneBaseFsm)main.TopScene;
                    var arrow = tutorial.GetFooter().GetChatAreaArrow();
                    arrow.SetMaximumHeight(420f, false); // as the footer prefab sets it
                    bool entered = false;
                    var pushed = RunUntil(main, tutorial, () => (entered |= StateOf(tutorial) == field) && StateOf(tutorial) != field);

                    Assert.Contains("Field", pushed);
                    Assert.Equal(420f, arrow.GetLimitMaximumHeight());
                }
                finally
                {
                    Stop();
                }
            }
        }

        // A new user (tutorial step 2 or less) goes from tribe selection and character creation into the first story
        // instead of the home: that step's progress is sent as the first part's end, and the story it pushes is the
        // tutorial's first.
        [Fact]
        public void NewUsersTutorialGoesFromCharacterCreationIntoTheFirstStory()
        {
            var main = StartGame();
            try
            {
                main.UserInfo.TutorialStepNo = 2;
                main.StartScene("FirstTutorial", null);
                RunUntil(main, null, () => main.TopScene is CpFirstTutorialSceneFsm);
                var tutorial = main.TopScene;
                var pushed = RunUntil(main, tutorial, () => main.TopScene is CpAdventureSceneFsm);

                Assert.Equal(new[] { "TribeSelect", "BootCharacterCreate", "AdventureMain" }, pushed);
                var story = (Dictionary<int, object>)((Dictionary<int, object>)main.TopScene.StartParameter)[0];
                Assert.Equal("tutorial/adv1", story[0]);
                RunUntil(main, null, () => GameStart.GameApi.Requests.Exists(r => r is TutorialProgressRequest), 500);
                var progress = (TutorialProgressRequest)GameStart.GameApi.Requests.Find(r => r is TutorialProgressRequest);
                Assert.Equal((int)TutorialProgress.AdventurePartFirst, progress.step);
                Assert.Equal(1, progress.end_flag);
                Assert.False(main.UserInfo.IsFinishedTutorial);
            }
            finally
            {
                Stop();
            }
        }

        // The master data step's mounting of the tables it loaded (its peers and table accessors).
        static void Mount(CpMasterData master)
        {
            var step = typeof(CpMasterDataLoad).GetNestedType("MountMemory", BindingFlags.NonPublic);
            var mount = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(step);
            step.GetField("master_data_", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(mount, master);
            foreach (var name in new[] { "InitializeMasterDataPeer", "SetTableAccessor" })
                step.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mount, null);
            CpCharacterModelFactory.MasterData = master;
        }

        // Past the title with what the download would bring given as data (the dungeon 402 on map 9402 with one enemy
        // encounter, the blank art bundles, prefab parts), the user 77 and its model: the content finder's step to the
        // field through ConnectPhoton.
        static void ToTheField(CpGameMain main, List<string> errors)
        {
            server_ = null;
            RunUntil(main, null, () => main.TopScene is CpAssetDownloadSceneFsm && errors.Exists(e => e.Contains("CpAesDecryptor")));
            errors.Clear();
            var master = MasterDataPeer.GetMasterData();
            master.WorldTable.AddData(new WorldTable.WorldData { world_id_ = 4 });
            master.WorldAreaTable.AddData(new WorldAreaTable.WorldAreaData { world_area_id_ = 40, world_id_ = 4 });
            master.WorldDungeonTable.AddData(new WorldDungeonTable.WorldDungeonData { world_dungeon_id_ = 402, world_id_ = 4, world_area_id_ = 40, field_map_asset_id_ = 9402, map_asset_id_ = 9402 });
            master.MapAssetTable.AddData(new MapAssetTable.MapAssetData { map_asset_id_ = 9402, asset_bundle_name_ = "AssetBundle://map9402", prefab_name_ = "Map/F9402/field.prefab", locator_prefab_name_ = "locator", skydome_id_ = 2 });
            master.SkydomeTable.AddData(new SkydomeTable.SkydomeData { asset_id_ = (int)EnumDefine.SKYDOME.BATTLE, asset_bundle_name_ = "AssetBundle://sky", prefab_name_ = "Sky/dome.prefab" });
            master.SkydomeTable.AddData(new SkydomeTable.SkydomeData { asset_id_ = 2, asset_bundle_name_ = "AssetBundle://sky", prefab_name_ = "Sky/sky.mat" });
            master.WorldEnemyEncountTable.AddData(new WorldEnemyEncountTable.WorldEnemyEncountData { type_ = 1, world_enemy_party_group_ = 3, spawn_point_ = 1, map_asset_id_ = 9402 });
            master.WorldEnemyPartyTable.AddData(new WorldEnemyPartyTable.WorldEnemyPartyData { world_enemy_party_group_ = 3, level_ = 2, symbol_ = 5 });
            master.ModelSymbolTable.AddData(new ModelSymbolTable.ModelSymbolData { model_id_ = 5, asset_bundle_name_ = "AssetBundle://symbol", prefab_name_ = "Symbol/s5_LOD.prefab" });
            master.AllSeTable.AddData(new AllSeTable.AllSeData { se_key_ = CpSoundEnum.kSeFieldStartJing, se_path_ = "Resources://Audio/Se/se_quest_start_jingle.akb.bytes" });
            master.BattleSystemPathTable.AddData(new BattleSystemPathTable.BattleSystemPathData { path_ = "Resources://Battle/Character/" });
            master.BattleSystemPathTable.AddData(new BattleSystemPathTable.BattleSystemPathData { path_ = "Resources://Battle/Field/" });
            master.ConstantNumberTable.AddData(new ConstantNumberTable.ConstantNumberData { constant_number_id_ = (int)ConstantNumberTablePeer.KEY.ROOM_PLAYER_MAX, value_ = 4 });
            Mount(master);
            master.InitializeQuest(main.UserInfo);
            var resources = Object.FindObjectOfType<CpResourceManager>();
            foreach (var bundle in new[] { "map9402", "sky", "symbol" })
                System.IO.File.WriteAllBytes(resources.CreateAssetBundlePath(bundle), new byte[0]);

            // prefab parts: the quest detail's button labels and lose condition rows, the treasure popup under its
            // root, the field character's own view, the map's walkable grid and the locator's spawn point
            var detail = (CpQuestDetailPopup)typeof(CpFieldSceneFsm).GetField("quest_detail_ui_base_", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(Resources.Load<GameObject>("Scene/Field").GetComponent<CpFieldSceneFsm>());
            foreach (var button in new[] { "enter_btn", "members_btn", "solo_btn" })
                new GameObject("label").AddComponent<UnityEngine.UI.Text>().transform.SetParent(detail.transform.Find(button), false);
            foreach (var name in new[] { "LoseCondition_0", "LoseCondition_1" })
            {
                var row = new GameObject(name);
                row.transform.SetParent(Resources.Load<CpQuestDetailContents>("UI/Common/QuestDetailContents").transform, false);
                foreach (var part in new[] { "enemy_icon", "icon", "condition_text", "condition_sub_text" })
                {
                    var child = new GameObject(part);
                    child.transform.SetParent(row.transform, false);
                    if (part.EndsWith("icon")) child.AddComponent<UnityEngine.UI.Image>(); else child.AddComponent<UnityEngine.UI.Text>();
                }
                row.AddComponent<CpQuestDetailConditionListCell>();
            }
            Resources.Load<GameObject>("UI/QuestField/TresureBoxGetPop").transform.Find("popup").GetComponent<CpFieldGimmickGetItemPopup>();
            var chara = Resources.Load<GameObject>("FieldCharaObject");
            typeof(CpCharacterController).GetField("photonview_", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(chara.GetComponent<CpCharacterController>(), chara.GetComponent<PhotonView>());
            chara.GetComponent<CpFieldAIBase>();
            chara.GetComponent<CpFieldLevelUp>();
            ((GameObject)Resources.Load("Map/F9402/field")).GetComponent<Pathfinder>().MapEndPosition = new Vector2(10f, 10f);
            ((GameObject)Resources.Load("Map/F9402/locator")).transform.Find("pl_spawn_001").position = new Vector3(3f, 0f, 4f);

            // the user (its save as the game syncs it) and its own model, as NextScene makes it
            main.UserInfo.UserId = 77;
            bool saved = false;
            Object.FindObjectOfType<CpSaveSyncFsm>().Request((ok, message, data) => saved = ok);
            CpCharacterModelContainer.Instance.EquipChangeContainer.Add(0);
            CpCharacterModelContainer.Instance.RequestModelReload();
            RunUntil(main, null, () => saved && CpCharacterModelContainer.Instance.IsFinishedLoadModel());

            // the content finder's step to the field
            WorldTable.WorldData world; WorldAreaTable.WorldAreaData area; WorldDungeonTable.WorldDungeonData dungeon;
            master.FindDungeonId(402, out world, out area, out dungeon);
            main.BattleSceneInfo.WorldData = world;
            main.BattleSceneInfo.WorldAreaData = area;
            main.BattleSceneInfo.WorldDungeonData = dungeon;
            main.PushScene("ConnectPhoton", new CpConnectPhotonSceneFsm.CpConnectPhotonParamater
            {
                MapAssetID = dungeon.FieldMapAssetId.ToString(), UserName = main.UserInfo.UserName.Value, EndCallback = code => { },
                NextState = CpConnectPhotonSceneFsm.NEXT_STATE.ContentFinder, BeforeMapAssetId = dungeon.FieldMapAssetId.ToString(),
            }, false);
        }

        // A panel of the battle UI holding its one component, its lists empty and its prefabs blank.
        static T Panel<T>() where T : Component
        {
            var panel = new GameObject(typeof(T).Name, typeof(RectTransform)).AddComponent<T>();
            foreach (var field in typeof(T).GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
            {
                if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>) && field.GetValue(panel) == null)
                    field.SetValue(panel, Activator.CreateInstance(field.FieldType));
                if (field.Name.EndsWith("prefab_") && typeof(Component).IsAssignableFrom(field.FieldType))
                    field.SetValue(panel, Resources.Load("UI/Battle/" + field.FieldType.Name, field.FieldType));
            }
            return panel;
        }

        // The client's requests with this event code to the game's server on the room.
        static List<PhotonServer.SentEvent> Sent(byte code)
        {
            return PhotonServer.SentEvents.FindAll(e => e.Code == code && e.Sender.IsLocal);
        }

        // The server's answer to the field's entry.
        static CpPhotonServerRequest.CpInitFieldResponse Entry(bool result)
        {
            return new CpPhotonServerRequest.CpInitFieldResponse
            {
                Result = result, WinningList = new CpPhotonServerRequest.CpQuestWinning[0], EventScoreTypeList = new CpPhotonServerRequest.EventScoreTypeList[0],
            };
        }

        // The game's server on the room (joined with the first answer) answers the client alone.
        static PhotonPlayer server_;
        static void ServerAnswers(byte code, object response)
        {
            if (server_ == null) server_ = PhotonServer.JoinRemote(PhotonNetwork.room.Name, "server");
            PhotonServer.RaiseEvent(server_, code, CpPhotonServerRequest.ClassToPack(response), new RaiseEventOptions { TargetActors = new[] { PhotonNetwork.player.ID } });
        }

        // The start with a new Photon server, the field's Lua (its ini and the given name and text pairs) and exceptions
        // logged into errors, for the body; the log, the Lua and the game end after it.
        static void InTheFieldStart(Action<CpGameMain, List<string>> body, params string[] more_lua)
        {
            PhotonServer.Reset();
            var main = StartGame();
            var errors = new List<string>();
            Application.LogCallback log = (text, trace, type) => { if (type == LogType.Exception) errors.Add(text + trace); };
            Application.logMessageReceived += log;
            var pack = LuaPack(new[] { "Field/ini", "local Ini = require 'CpFieldIni'\nfunction Initialize() return Ini.New() end" }.Concat(more_lua).ToArray());
            CpLuaFileUtility.AddLoader(pack);
            try
            {
                body(main, errors);
            }
            finally
            {
                Application.logMessageReceived -= log;
                CpLuaFileUtility.RemoveLoader(pack);
                Stop();
            }
        }

        // Field set-up, as a quest that the content finder starts reaches it (past the title, with what the download
        // would bring given as data): ConnectPhoton joins the dungeon map's room and starts the field, which loads its
        // map, sky and character, then sends its entry to the game's server on the room (dungeon, map, user, spawn
        // point) and waits; once the server answers, the field leaves its set-up with the camera on the player.
        [Fact]
        public void FieldFromTheContentFinderSendsItsEntryAndStartsOnceTheServerAnswers()
        {
            InTheFieldStart((main, errors) =>
            {
                ToTheField(main, errors);
                RunUntil(main, null, () => Sent(6).Count > 0, 600);
                var field = (CpFieldSceneFsm)main.TopScene;
                var entry = CpPhotonServerRequest.ClassToUnPack<CpPhotonServerRequest.CpInitFieldRequest>((byte[])Sent(6)[0].Content);
                Assert.Equal((402, 9402, 77L, "9402_1000"), (entry.DungeonId, entry.FieldId, entry.UserId, entry.RoomName));
                Assert.Equal(new Vector2(3f, 4f), entry.InitPosition);
                RunUntil(main, null, () => false, 20);
                Assert.Equal("SetupState", StateOf(field));

                // the game's server answers the entry: a refusal has it sent again, an acceptance ends the set-up
                ServerAnswers(6, Entry(false));
                RunUntil(main, null, () => Sent(6).Count == 2, 100);
                Assert.Equal(2, Sent(6).Count);
                Assert.Equal("SetupState", StateOf(field));
                ServerAnswers(6, Entry(true));
                RunUntil(main, null, () => StateOf(field) != "SetupState", 600);
                Assert.Equal("StartState", StateOf(field));
                var player = field.GetPhotonNetworkManager().my_chara_;
                Assert.Equal(new Vector3(3f, 0f, 4f), player.transform.position);
                Assert.Same(field.CameraTarget.transform, field.ThirdpersonCamera.OriginObject);
                Assert.Equal(player.transform.position, field.CameraTarget.transform.position);
                Assert.Empty(errors);
            });
        }

        // Teleport to another map (from outside a field) while the master server never answers (its answers held back):
        // after its 10 seconds the teleport scene gives up waiting and shows its connection failure popup.
        [Fact]
        public void TeleportShowsItsFailurePopupWhenTheMasterServerNeverAnswers()
        {
            PhotonServer.Reset();
            var main = StartGame();
            try
            {
                RunUntil(main, null, () => main.TopScene is CpAssetDownloadSceneFsm);
                var prefab = Resources.Load<GameObject>("Scene/Telepo");
                prefab.GetComponent<CpTelepoFsm>();
                Resources.Register("Scene/Telepo", prefab);
                main.BattleSceneInfo.WorldDungeonData = new WorldDungeonTable.WorldDungeonData { field_map_asset_id_ = 9402 };
                PhotonNetwork.isMessageQueueRunning = false;
                main.PushScene("Telepo", new Dictionary<int, object> { { 0, (Action)(() => { }) }, { 1, false }, { 2, main.BattleSceneInfo } }, false);
                RunUntil(main, null, () => main.TopScene is CpTelepoFsm && PhotonNetwork.connectionState == ConnectionState.Connecting);
                var telepo = (CpTelepoFsm)main.TopScene;
                RunUntil(main, null, () => false, 90);
                Assert.False(telepo.GetCommonPopS1Btn().IsOpened);
                RunUntil(main, null, () => telepo.GetCommonPopS1Btn().IsOpened, 30);
                Assert.True(telepo.GetCommonPopS1Btn().IsOpened);
            }
            finally
            {
                Stop();
                PhotonServer.Reset();
            }
        }

        // Teleport to another map (from outside a field) whose connect to the master server fails (the stand-in's client
        // back to never connected, its answer dropped, and the failure reported): the teleport connects again, joins the
        // map's room and goes on to the field (showing a tip meanwhile).
        [Fact]
        public void TeleportTriesAgainWhenItsConnectFailsAndJoinsTheRoom()
        {
            PhotonServer.Reset();
            var main = StartGame();
            try
            {
                RunUntil(main, null, () => main.TopScene is CpAssetDownloadSceneFsm);
                var prefab = Resources.Load<GameObject>("Scene/Telepo");
                prefab.GetComponent<CpTelepoFsm>();
                Resources.Register("Scene/Telepo", prefab);
                main.BattleSceneInfo.WorldDungeonData = new WorldDungeonTable.WorldDungeonData { field_map_asset_id_ = 9402 };
                var manager = Object.FindObjectOfType<CpPhotonNetworkManager>();
                manager.LastRoomName = "9402_1";
                MasterDataPeer.GetMasterData().TipsTable.AddData(new TipsTable.TipsData { display_end_rank_ = 99 });
                PhotonNetwork.isMessageQueueRunning = false;
                main.PushScene("Telepo", new Dictionary<int, object> { { 0, (Action)(() => { }) }, { 1, false }, { 2, main.BattleSceneInfo } }, false);
                RunUntil(main, null, () => main.TopScene is CpTelepoFsm && PhotonNetwork.connectionState == ConnectionState.Connecting);
                var telepo = (CpTelepoFsm)main.TopScene;
                PhotonServer.Reset();
                PhotonServer.Rooms.Add((Room)Activator.CreateInstance(typeof(Room), BindingFlags.NonPublic | BindingFlags.Instance, null,
                    new object[] { "9402_1", new RoomOptions(), "9402" }, null));
                manager.gameObject.SendMessage("OnFailedToConnectToPhoton", (object)1);
                RunUntil(main, null, () => StateOf(telepo) == "ExitState", 100);
                Assert.Equal("ExitState", StateOf(telepo));
                Assert.Equal("9402_1", PhotonNetwork.room.Name);
            }
            finally
            {
                Stop();
                PhotonServer.Reset();
            }
        }

        // Teleport (from outside a field) to a room that doesn't exist: the popup's OK returns to the caller. A second
        // teleport that fails the same way returns to its own caller alone; the first, left, hears nothing of it.
        [Fact]
        public void TeleportToAMissingRoomReturnsToItsOwnCallerOnly()
        {
            PhotonServer.Reset();
            var main = StartGame();
            try
            {
                RunUntil(main, null, () => main.TopScene is CpAssetDownloadSceneFsm);
                var prefab = Resources.Load<GameObject>("Scene/Telepo");
                prefab.GetComponent<CpTelepoFsm>();
                Resources.Register("Scene/Telepo", prefab);
                main.BattleSceneInfo.WorldDungeonData = new WorldDungeonTable.WorldDungeonData { field_map_asset_id_ = 9402 };
                Object.FindObjectOfType<CpPhotonNetworkManager>().LastRoomName = "9402_1";
                var returns = new int[2];
                for (int i = 0; i < 2; i++)
                {
                    int caller = i;
                    main.PushScene("Telepo", new Dictionary<int, object> { { 0, (Action)(() => { returns[caller]++; main.PopScene(); }) }, { 1, false }, { 2, main.BattleSceneInfo } }, false);
                    RunUntil(main, null, () => main.TopScene is CpTelepoFsm telepo && telepo.GetCommonPopS1Btn().IsOpened, 300);
                    var popup = ((CpTelepoFsm)main.TopScene).GetCommonPopS1Btn();
                    Assert.True(popup.IsOpened);
                    ((UnityEngine.UI.Button)typeof(CpCommonPopS1Btn).GetField("btn_ok_var", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(popup)).onClick.Invoke();
                    RunUntil(main, null, () => !(main.TopScene is CpTelepoFsm), 100);
                }
                Assert.Equal(new[] { 1, 1 }, returns);
            }
            finally
            {
                Stop();
                PhotonServer.Reset();
            }
        }

        // The content finder's room can't be joined: ConnectPhoton shows the error, and its OK returns to the caller.
        [Fact]
        public void FieldFromTheContentFinderReturnsAfterTheErrorWhenTheRoomCannotBeJoined()
        {
            InTheFieldStart((main, errors) =>
            {
                PhotonServer.Rooms.Add((Room)Activator.CreateInstance(typeof(Room), BindingFlags.NonPublic | BindingFlags.Instance, null,
                    new object[] { "9402_1000", new RoomOptions { IsOpen = false, IsVisible = false }, "other" }, null));
                ToTheField(main, errors);
                RunUntil(main, null, () => main.TopScene is CpConnectPhotonSceneFsm connect && connect.GetErrorPopup().IsOpened, 600);
                var popup = ((CpConnectPhotonSceneFsm)main.TopScene).GetErrorPopup();
                Assert.True(popup.IsOpened);
                ((UnityEngine.UI.Button)typeof(CpCommonPopS1Btn).GetField("btn_ok_var", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(popup)).onClick.Invoke();
                RunUntil(main, null, () => !(main.TopScene is CpConnectPhotonSceneFsm), 300);
                Assert.False(main.TopScene is CpConnectPhotonSceneFsm);
                Assert.Empty(errors);
            });
        }

        // An encounter row whose party group has no parties, ahead of the map's symbol row: the field still places
        // the later symbol and loads its model.
        [Fact]
        public void FieldSkipsAnEncounterWithoutPartiesAndStillPlacesTheNextSymbol()
        {
            InTheFieldStart((main, errors) =>
            {
                ToTheField(main, errors);
                MasterDataPeer.GetMasterData().WorldEnemyEncountTable.GetAllData.Insert(0, new WorldEnemyEncountTable.WorldEnemyEncountData { type_ = 1, world_enemy_party_group_ = 99, spawn_point_ = 2, map_asset_id_ = 9402 });
                RunUntil(main, null, () => Sent(6).Count > 0, 600);
                var enemies = ((CpFieldSceneFsm)main.TopScene).FieldManager.FieldEnemyManager;
                var symbol = Assert.Single(enemies.EnemySymbolDataList);
                Assert.Equal((1, 5), (symbol.spawn_id_, symbol.symbol_id_));
                RunUntil(main, null, () => enemies.SymbolModelContainer.GetModelData(symbol.id_).model_ != null || errors.Count > 0, 300);
                Assert.NotNull(enemies.SymbolModelContainer.GetModelData(symbol.id_).model_);
                Assert.Empty(errors);
            });
        }

        // The field's own character, hidden and shown again past the set-up, stays in the field (its re-enable looks
        // for a double of its owner and must not find itself).
        [Fact]
        public void FieldPlayerHiddenAndShownAgainStaysInTheField()
        {
            InTheFieldStart((main, errors) =>
            {
                ToTheField(main, errors);
                RunUntil(main, null, () => Sent(6).Count > 0, 600);
                var field = (CpFieldSceneFsm)main.TopScene;
                ServerAnswers(6, Entry(true));
                RunUntil(main, null, () => StateOf(field) != "SetupState", 600);
                var player = field.GetPhotonNetworkManager().my_chara_;
                Assert.Contains(player, field.FieldManager.CharaControllerList);
                player.gameObject.SetActive(false);
                player.gameObject.SetActive(true);
                RunUntil(main, null, () => false, 5);
                Assert.True(player != null);
                Assert.Contains(player, field.FieldManager.CharaControllerList);
            });
        }

        // Battle from the field: past the set-up the start overlay opens and closes (as its animation would), and
        // the field runs. The player meets the map's enemy symbol: the field asks the game's server on the room to join
        // that symbol's battle, once; the server's answer takes the field into the battle, which loads the user's
        // character and its ability's action, and runs with the user in the party. Closing the battle's action
        // container ends its loading thread.
        [Fact]
        public void FieldHitOnAnEnemySymbolJoinsItsBattleWhichLoadsTheUsersCharacter()
        {
            InTheFieldStart((main, errors) =>
            {
                ToTheField(main, errors);
                // the stage overlays (start, clear, failed), each with its animator
                var effects = (CpStageEffects)typeof(CpFieldSceneFsm).GetField("stage_effect_", BindingFlags.NonPublic | BindingFlags.Instance)
                    .GetValue(Resources.Load<GameObject>("Scene/Field").GetComponent<CpFieldSceneFsm>());
                var overlays = new List<GameObject>();
                foreach (var name in new[] { "start", "clear", "failed" })
                {
                    var overlay = new GameObject(name);
                    overlay.AddComponent<Animator>();
                    overlays.Add(overlay);
                }
                typeof(CpStageEffects).GetField("ui_prefab_list_", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(effects, overlays);
                // the battle's formation 0: one place for each side
                var formation = ScriptableObject.CreateInstance<CpBattleMapPlaceObject>();
                formation.AddPlayerPlaceData(new CpBattleMapPlaceObject.PlaceData());
                formation.AddEnemyPlaceData(new CpBattleMapPlaceObject.PlaceData());
                Resources.Register("Battle/Field/FieldSet_000", formation);
                // the battle UI's panels: the enemies' and the party's name plates, the wave count, the cured ailments' icons
                var battle_ui = (CpBattleUI)typeof(CpBattleSceneFsm).GetField("ui_prefab_", BindingFlags.NonPublic | BindingFlags.Instance)
                    .GetValue(Resources.Load<GameObject>("Scene/Battle").GetComponent<CpBattleSceneFsm>());
                typeof(CpBattleUI).GetField("prefab_list_", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(battle_ui, new[]
                    { Panel<CpBattleUIEnemyStatusContainer>().gameObject, Panel<CpBattleUIPlayerStatusContainer>().gameObject, Panel<CpBattleUIChainCount>().gameObject,
                      Panel<CpBattleUIStatusCloseLabel>().gameObject });
                // the command UI's window of type A, the ability sheet
                var command = ((GameObject)typeof(CpBattleUI).GetField("battle_ui_command_prefab_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(battle_ui)).GetComponent<CpBattleUICommandControl>();
                typeof(CpBattleUICommandControl).GetField("command_prefab_list_", BindingFlags.NonPublic | BindingFlags.Instance)
                    .SetValue(command, new List<GameObject> { ((Component)Resources.Load("UI/Battle/AbilitySheet", typeof(CpBattleUI).Assembly.GetType("SELLEVIK.Chopin.CpBattleAbilitySheet"))).gameObject });
                RunUntil(main, null, () => Sent(6).Count > 0, 600);
                var field = (CpFieldSceneFsm)main.TopScene;
                ServerAnswers(6, Entry(true));
                RunUntil(main, null, () => field.StageEffects.EffectType == 0, 600);
                var start = GameObject.Find("start(Clone)").GetComponent<Animator>();
                start.Play("Idle");
                RunUntil(main, null, () => false, 5);
                start.Play("CloseEnd");
                RunUntil(main, null, () => StateOf(field) == "ExecState", 600);
                Assert.Equal("ExecState", StateOf(field));

                // the player meets the symbol (list index 0, spawned at point 1): a join request, sent once
                var ai = field.GetPhotonNetworkManager().my_chara_.AI;
                var hit = (Action<int>)typeof(CpFieldAIBase).GetField("OnHitTrigger", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ai);
                hit(0);
                RunUntil(main, null, () => Sent(1).Count > 0, 20);
                var join = CpPhotonServerRequest.ClassToUnPack<CpPhotonServerRequest.CpJoinBattleSessionRequest>((byte[])Sent(1)[0].Content);
                Assert.Equal((1, 0), (join.SpawnId, join.JoinType));
                hit(0);
                RunUntil(main, null, () => false, 10);
                Assert.Single(Sent(1));
                Assert.Empty(errors);

                // the server lets the user into the symbol's battle
                ServerAnswers(1, new CpPhotonServerRequest.CpJoinBattleSessionResponse
                {
                    Result = true, SpawnId = 1, EncountId = 1, PlayerList = new[] { new CpPhotonServerRequest.PlayerList(77, 0, 0) },
                    VisitedActorList = new long[0], WaveInfo = new CpPhotonServerRequest.BattleSessionResponseWaveInfo { WaveMax = 1 },
                });
                // the battle loads the user's character: its looks from the game API, its HP and ability from the server
                GameStart.GameApi.On<UserDetailRequest, UserDetailResponse>(r => new UserDetailResponse { userList = { new UserDetailUserList { user_id = r.userIdList[0], user_name = "Hero", main_job_id = 1 } } });
                var battle = Object.FindObjectOfType<CpBattleSceneFsm>();
                RunUntil(main, null, () => Sent(38).Count > 0 || errors.Count > 0, 300);
                var setup = CpPhotonServerRequest.ClassToUnPack<CpPhotonServerRequest.CpRequestUserSetUpData>((byte[])Sent(38)[0].Content);
                Assert.Equal((1, 77L), (setup.SpawnId, setup.UserId));
                Assert.NotNull(Object.FindObjectOfType<BattleCharaLoader>());
                ServerAnswers(38, new CpPhotonServerRequest.CpResponseUserSetUpData { SpawnId = 1, UserId = 77, Hp = 120, PhotonID = PhotonNetwork.player.ID, ability_command_id_list_ = new[] { 101 } });
                RunUntil(main, null, () => BattleTests.MainState(battle) == "BattleMainState_Update" && battle.PartyContainer.GetParty((int)CpBattleSceneFsm.TeamIndex.Player).GetMember().Length > 0 || errors.Count > 0, 300);
                Assert.Empty(errors);
                Assert.Equal("BattleMainState_Update", BattleTests.MainState(battle));
                Assert.Null(Object.FindObjectOfType<BattleCharaLoader>());
                var hero = Assert.Single(battle.PartyContainer.GetParty((int)CpBattleSceneFsm.TeamIndex.Player).GetMember());
                var parameter = hero.GetParameter().GetBaseParameter();
                Assert.Equal((77L, "Hero", 120), (hero.GetID(), parameter.PersonalData.GetName(), (int)parameter.PersonalData.hp_));
                Assert.Equal(1, parameter.GetAbilityNum());
                Assert.Equal(101, parameter.GetAbilityData(0).AbilityID);
                var actions = Object.FindObjectOfType<BattleActionContainer>();
                Assert.True(actions.IsLoaded(101));

                // closing the battle's action container ends its loading thread
                var loading = typeof(BattleActionContainer).GetField("thread_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(actions);
                var thread = (Thread)typeof(BattleActionLoadingThread).GetField("loading_thread_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(loading);
                Assert.True(thread.IsAlive);
                Object.Destroy(actions);
                EngineHost.Frame(0.1f);
                Assert.False(thread.IsAlive);
            }, "Battle/BindClassHeader", "", "Battle/System/SystemMethod", "", "Battle/Ability/Ability_0101", "function OnUpdate() end",
                "Battle/System/CalcurateParam", "PhysicalSealStatus, MagicSealStatus, SealActionStatus, IsRemoveDeadStatus, IsSelectTargetByAnyOne, IsSelectTargetFromFriend = {}, {}, {}, {}, {}, {}");
        }
    }
}
