using System.Collections.Generic;
using System.Reflection;
using SELLEVIK.Chopin;
using UnityEngine;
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
            master.WorldAreaTable.AddData(new WorldAreaTable.WorldAreaData { world_area_id_ = kAreaB, world_id_ = kWorld, category_type_ = (int)kNormal, view_type_ = (int)kAll });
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

        // 1. Quest selection: the world, area and dungeon lists the quest scene shows come from master data and the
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

        // 2. Field: the player walks along the found path to the tapped point and stops there; an enemy symbol it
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

        // 3. Quest result: the result scene (started by the game main) turns each treasure reward into the drop the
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
    }
}
