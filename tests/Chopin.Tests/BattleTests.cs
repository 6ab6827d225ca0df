/*
 * Tests the battle and field code through EngineHost, which advances the engine one frame at a
 * time. Shared helpers build the pieces the tests need: a small pathfinding field, characters with
 * parameters and an empty status, and master data placed into MasterDataPeer's private static
 * field for the length of one call. Another helper puts together a tutorial battle with its dummy
 * server. The tests cover path search, status overlap and value rules, enemy and field-symbol AI
 * strategies, the server's battle results, a scene-driven tutorial battle, event scripts, fades
 * and target cursors. Tests that reset the engine, register views or add Lua loaders undo that in
 * finally blocks, because these registries are static.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Script;
using UnityEngine;
using Xunit;

namespace Chopin.Tests
{
    /// <summary>
    /// xUnit runs the classes of one collection one at a time. These tests share static state (the
    /// engine host, the path search queue, the Photon view list and the master data peer), so
    /// running them in parallel would mix that state.
    /// </summary>
    [Collection("Engine")]
    public class BattleTests
    {
        // A 5x5 field of 1-unit cells from (0,0) to (4,4), with the cells given walled off.
        static Pathfinder MakeField(params (int x, int y)[] walls)
        {
            // MapEndPosition has to be set before CreateMap, which builds Map from it. Walls are
            // marked afterwards by clearing walkable on cells of the map that was built.
            var pf = new GameObject("Field").AddComponent<Pathfinder>();
            pf.MapEndPosition = new Vector2(4, 4);
            pf.CreateMap();
            // The second index of Map runs along world z. With walls on cells (2,0) to (2,3), the
            // first test expects the path point (2,0,4).
            foreach (var w in walls) pf.Map[w.x, w.y].walkable = false;
            return pf;
        }

        static List<Vector3> SearchQueued(Vector3 from, Vector3 to)
        {
            List<Vector3> path = null;
            // AddQueueSearchPath only queues the search. The callback sets path when
            // ExecSearchPath works through the queue, so the result stays null if the callback is
            // never called, and the NotNull assert below catches that.
            CpPathfinder.AddQueueSearchPath(from, to, p => path = p);
            CpPathfinder.ExecSearchPath();
            return path;
        }

        [Fact]
        public void PathfinderFindsTheShortestWayRoundAWall()
        {
            // A wall on x = 2 from y = 0 to y = 3: the way goes round its top end at y = 4.
            MakeField((2, 0), (2, 1), (2, 2), (2, 3));
            var path = SearchQueued(new Vector3(0, 0, 0), new Vector3(4, 0, 0));

            Assert.NotNull(path);
            Assert.Equal(new Vector3(4, 0, 0), path[path.Count - 1]);
            Assert.Contains(new Vector3(2, 0, 4), path);
            // The open field below gives four points for four unit steps, which shows that the
            // list leaves out the start and ends on the goal. Going round the wall here takes ten
            // points.
            Assert.Equal(10, path.Count);
            // Each step must be under 1.5 units apart. A straight step (1) or a diagonal (about
            // 1.41) passes, but skipping a cell (2 or more) fails.
            for (int i = 1; i < path.Count; i++) Assert.True(Vector3.Distance(path[i - 1], path[i]) < 1.5f);

            // An open field gives the straight line: four steps.
            MakeField();
            // Four points come back, so the queued search runs on the open field that was just
            // made and not on the walled one.
            Assert.Equal(4, SearchQueued(new Vector3(0, 0, 0), new Vector3(4, 0, 0)).Count);
        }

        [Fact]
        public void PathfinderReportsNoPathWhereWallsCloseTheGoalOff()
        {
            // Walls on every cell of column x = 2 (y = 0 to 4) split the field in two, so no path
            // reaches x = 4.
            MakeField((2, 0), (2, 1), (2, 2), (2, 3), (2, 4));
            // Assert.Empty fails on null as well as on a list with points, so the callback must be
            // called with an empty list when no path exists.
            Assert.Empty(SearchQueued(new Vector3(0, 0, 0), new Vector3(4, 0, 0)));
            // The queue goes on after an empty answer.
            MakeField();
            Assert.NotEmpty(SearchQueued(new Vector3(0, 0, 0), new Vector3(4, 0, 4)));
        }

        // Runs the strategy a frame at a time until it reports that it has finished.
        static int RunToEnd(Context ai, float dt = 0.1f, int limit = 200)
        {
            int frames = 0;
            // Exec returns true while the strategy is still running, and the do-while always runs
            // at least one frame. The returned count includes the frame on which Exec returned
            // false. The limit of 200 stops a strategy that never ends. For example, a 0.5 s idle
            // at 0.1 s frames ends after about five frames.
            do { EngineHost.Frame(dt); frames++; } while (ai.Exec() && frames < limit);
            return frames;
        }

        // Runs body with master data whose status groups have the given overlap modes (1 None, 2 AddTime, 3 Add, 4 Multi).
        internal static void WithStatusGroups(Action body, params (int id, int overlap)[] groups)
        {
            var table = new StatusAilmentGroupTable();
            foreach (var g in groups)
                table.AddData(new StatusAilmentGroupTable.StatusAilmentGroupData { status_ailment_group_id_ = g.id, status_ailment_overlap_id_ = g.overlap });
            // MasterDataPeer's private static master_data_ is replaced through reflection with a
            // CpMasterData that holds only this status group table. The finally block sets it back
            // to null even when body throws, so later tests do not see these groups.
            var peer = typeof(MasterDataPeer).GetField("master_data_", BindingFlags.NonPublic | BindingFlags.Static);
            peer.SetValue(null, new CpMasterData { StatusAilmentGroupTable = table });
            try { body(); } finally { peer.SetValue(null, null); }
        }

        internal static CpBattleCharaAccessor MakeChara(long id, int str = 100)
        {
            var param = new CpBattleCharaParameter();
            // hp_ is the base HP. Tests that need a different current HP set it afterwards with
            // SetCurrentHp.
            param.PersonalData.hp_ = 100;
            param.PersonalData.str_ = str;
            var current = new CpBattleCharaCurrentParameter();
            current.SetBaseParameter(param);
            var chara = new CpBattleCharaAccessor();
            chara.SetID(id);
            chara.SetParameter(current);
            // Each character starts with a new, empty status, so statuses added in one test never
            // carry over to another.
            chara.SetStatus(new CpBattleCharaStatus());
            return chara;
        }

        static CpBattleCharaStatus.BattleStatusRequest Request(CpBattleCharaStatusExecuter.EnumType id, float time, float value = 0)
        {
            var request = new CpBattleCharaStatus.BattleStatusRequest();
            // A time of -1 makes an endless status, as the charge case and Fell below rely on. The
            // value is what GetStatusValue adds up or multiplies.
            request.SetID((int)id);
            request.SetTime(time);
            request.SetValue(value);
            return request;
        }

        [Fact]
        public void StatusesStackRunOutAndClearByTheirGroupsOverlapRules()
        {
            const CpBattleCharaStatusExecuter.EnumType POISON = CpBattleCharaStatusExecuter.EnumType.POISON,
                SLEEP = CpBattleCharaStatusExecuter.EnumType.SLEEP, CHARGE = CpBattleCharaStatusExecuter.EnumType.CHARGE;
            WithStatusGroups(() =>
            {
                var executer = new CpBattleCharaStatusExecuter(new CpBattleLuaParamCalculator());
                var chara = MakeChara(1);
                var status = chara.GetStatus();
                var cleared = new List<int>();
                status.OnClearStatus += cleared.Add;

                // Poison takes no second application while it lasts; it has run out after its 3 s.
                executer.AddStatus(chara, Request(POISON, 3));
                Assert.False(status.AddStatus(Request(POISON, 10)));
                // Update takes elapsed seconds. After 2 s of the 3 s poison is still running;
                // after 4 s it has run out.
                status.Update(2);
                Assert.False(status.GetStatus((int)POISON).IsAllFinish());
                status.Update(2);
                Assert.True(status.GetStatus((int)POISON).IsAllFinish());
                // ClearStatus raises OnClearStatus, which puts POISON into cleared, as the order
                // check below shows.
                status.ClearStatus((int)POISON);

                // Sleep empties the ATB gauge and stops the character; a second sleep runs the first one on.
                chara.GetParameter().SetAtbValue(500);
                executer.AddStatus(chara, Request(SLEEP, 2));
                Assert.Equal(0, chara.GetParameter().GetAtbValue());
                // ExecStatus returning false means the sleeping character cannot act this turn.
                Assert.False(executer.ExecStatus(chara, null));
                // Sleep is in mode 2 (AddTime): the second request is accepted but adds no entry
                // and extends the first one to 2 + 3 = 5 s. So it is still running after 4 s and
                // has run out after 6 s.
                Assert.True(status.AddStatus(Request(SLEEP, 3)));
                Assert.Single(status.GetStatus((int)SLEEP).GetAllData());
                status.Update(4);
                Assert.False(status.GetStatus((int)SLEEP).IsAllFinish());
                status.Update(2);
                Assert.True(status.GetStatus((int)SLEEP).IsAllFinish());
                status.ClearStatus((int)SLEEP);
                // Once sleep is cleared, ExecStatus lets the character act again.
                Assert.True(executer.ExecStatus(chara, null));

                // The status of each clear is reported once, in the order it was cleared.
                Assert.Equal(new[] { (int)POISON, (int)SLEEP }, cleared.ToArray());

                // Charge stacks; the endless one outlives a reset that keeps endless statuses.
                var charged = MakeChara(2).GetStatus();
                charged.AddStatus(Request(CHARGE, -1));
                // Charge is in mode 3 (Add), so each request becomes its own entry: one endless
                // (-1) and one of 5 s.
                charged.AddStatus(Request(CHARGE, 5));
                Assert.Equal(2, charged.GetStatus((int)CHARGE).GetAllData().Length);
                // ResetStatus(false) keeps the endless entry and drops the timed one, which leaves
                // the single entry checked below.
                charged.ResetStatus(false);
                Assert.Single(charged.GetStatus((int)CHARGE).GetAllData());
                charged.AddRemoveRequest((int)CHARGE);
                // ExecRemoveRequest carries out the queued removals and returns the ids of the
                // statuses it removed.
                Assert.Equal(new[] { (int)CHARGE }, charged.ExecRemoveRequest());
                Assert.False(charged.IsValid((int)CHARGE));

            }, ((int)POISON, 1), ((int)SLEEP, 2), ((int)CHARGE, 3));
        }

        [Fact]
        public void StatusValuesAddOrMultiplyAndCorrectTheParametersTheyRaise()
        {
            const CpBattleCharaStatusExecuter.EnumType ATKUP = CpBattleCharaStatusExecuter.EnumType.ATKUP,
                ATKDOWN = CpBattleCharaStatusExecuter.EnumType.ATKDOWN, HATEUP = CpBattleCharaStatusExecuter.EnumType.HATEUP;
            WithStatusGroups(() =>
            {
                var calc = new CpBattleLuaParamCalculator();
                var chara = MakeChara(1, str: 200);
                var status = chara.GetStatus();
                status.AddStatus(Request(ATKUP, 10, 20));
                status.AddStatus(Request(ATKUP, 10, 30));
                status.AddStatus(Request(ATKDOWN, 10, 10));
                // ATKUP is in mode 3 (Add), so its values add up: 20 + 30 = 50.
                Assert.Equal(50, status.GetStatusValue((int)ATKUP));
                // STR 200 with +50% and -10%.
                Assert.Equal(280f, calc.GetParamCalcMulti(calc.GetSTR(chara), (int)CpBattleLuaParamCalculator.TypeID.STR, chara));
                // The adding correction uses the same values as flat amounts: 200 + 50 − 10 = 240.
                Assert.Equal(240, calc.GetParamCalcAdd(calc.GetSTR(chara), (int)CpBattleLuaParamCalculator.TypeID.STR, chara));

                status.AddStatus(Request(HATEUP, 10, 2));
                status.AddStatus(Request(HATEUP, 10, 3));
                // HATEUP is in mode 4 (Multi), so its values multiply: 2 × 3 = 6.
                Assert.Equal(6, status.GetStatusValue((int)HATEUP));

                // Removal by value: one entry of 20, then every entry of 30.
                status.AddRemoveRequest((int)ATKUP, CpBattleCharaStatus.RemoveType.VALUEONE, 20);
                status.ExecRemoveRequest();
                Assert.Equal(30, status.GetStatusValue((int)ATKUP));
                // VALUEALL removes every entry with value 30. With none left the status is no
                // longer valid, and its value reads 0.
                status.AddRemoveRequest((int)ATKUP, CpBattleCharaStatus.RemoveType.VALUEALL, 30);
                status.ExecRemoveRequest();
                Assert.False(status.IsValid((int)ATKUP));
                Assert.Equal(0, status.GetStatusValue((int)ATKUP));
            }, ((int)ATKUP, 3), ((int)ATKDOWN, 3), ((int)HATEUP, 4));
        }

        [Fact]
        public void EnemyAiWaitsIdleThenMovesToItsTargetAlongThePath()
        {
            MakeField((2, 0), (2, 1), (2, 2), (2, 3));
            var enemy = new GameObject("Enemy");
            var animator = enemy.AddComponent<Animator>();
            // Move is set to true first, so the false after Init shows that the idle strategy
            // turned it off.
            animator.SetBool("Move", true);
            var ai = new Context();

            ai.Strategy = new AI_Idle();
            ai.Init(new object[] { animator, 0.5f });
            Assert.False(animator.GetBool("Move"));
            // The idle wait of 0.5 s at 0.1 s frames takes about five frames. The range leaves
            // room for the frame on which Exec reports the end and for rounding in the summed
            // time.
            Assert.InRange(RunToEnd(ai), 5, 7);

            // Move type 1 at speed 6 to the far side of the wall.
            ai.Strategy = new AI_Move();
            // The arguments are the mover's transform, its animator, the goal, move type 1, false,
            // speed 6 and null.
            ai.Init(new object[] { enemy.transform, animator, new Vector3(4, 0, 0), 1, false, 6, null });
            Assert.True(animator.GetBool("Move"));
            var passed = new List<Vector3>();
            int frames = 0;
            // The position is recorded after every frame, so the route can be checked afterwards.
            // The 200-frame cap ends a move that never finishes.
            do { EngineHost.Frame(0.1f); passed.Add(enemy.transform.position); } while (ai.Exec() && ++frames < 200);
            Assert.Equal(new Vector3(4, 0, 0), enemy.transform.position);
            // A position with z above 3.5 shows that the enemy went round the wall's top end at z
            // = 4 rather than through it.
            Assert.Contains(passed, p => p.z > 3.5f);
            Assert.Equal(new Vector3(4, 0, 0), ((AI_Move)ai.Strategy).Path[((AI_Move)ai.Strategy).Path.Count - 1]);

            // Move type 2 stands still.
            ai.Strategy = new AI_Move();
            ai.Init(new object[] { enemy.transform, animator, new Vector3(0, 0, 0), 2, false, 6, null });
            // With move type 2 the first Exec already reports the move as finished, and the
            // position stays where the last move ended.
            Assert.False(ai.Exec());
            Assert.Equal(new Vector3(4, 0, 0), enemy.transform.position);
        }

        // The tutorial battle as the battle scene puts it together (one object with the party, command container,
        // Lua system, event manager and scene; the field marks the tutorial), the player (id 7, one command ability 101)
        // against one enemy (id 9), and the dummy server that BattleMainState_SetUpEnemy starts for a tutorial.
        // Runs body inside master data with the Dead status group and ability 101.
        static void TutorialBattle(int player_hp, int enemy_hp, Action<CpBattleDummyServer, CpBattleLuaSystem, CpBattleCharaAccessor, CpBattleCharaAccessor> body)
        {
            // The engine is reset first, so objects left by earlier tests cannot be found by
            // FindObjectOfType here.
            EngineHost.Reset();
            WithStatusGroups(() =>
            {
                var ability = new AbilityTable.AbilityData(new AbilityCommandTable.AbilityCommandData { ability_command_id_ = 101, name_ = "Slash" });
                // GetMasterData returns the CpMasterData that WithStatusGroups installed. The
                // ability table is added to it and only lives as long as that call.
                MasterDataPeer.GetMasterData().AbilityTable = new AbilityTable();
                MasterDataPeer.GetMasterData().AbilityTable.AddData(ability);
                // The script engine sits on its own object. The server's Init finds it below
                // through FindObjectOfType.
                new GameObject("ScriptEngine").AddComponent<CpScriptEngine>();
                var field = new GameObject("Field").AddComponent<CpFieldSceneFsm>();
                field.IsTutorial = true;
                var battle = new GameObject("Battle");
                var party = battle.AddComponent<CpBattleLuaPartyContainer>();
                var commands = battle.AddComponent<CpBattleCommandContainer>();
                var system = battle.AddComponent<CpBattleLuaSystem>();
                battle.AddComponent<CpBattleLuaEventManager>();
                var scene = battle.AddComponent<CpBattleSceneFsm>();
                scene.BattleSystem = system;
                scene.PartyContainer = party;
                system.UserInfo = new CpUserInfo { UserId = 7 };
                var updater = new GameObject("Updater");
                // The updater's object stays inactive, so the engine never runs the updater during
                // these tests. Fell adds by hand the Dead status that the updater would otherwise
                // give.
                updater.SetActive(false);
                party.Updater = updater.AddComponent<CpBattleCharaUpdater>();
                EngineHost.Frame();
                // The field is switched off only after one frame has run with it active. It stays
                // present but inactive for the rest of the battle.
                field.gameObject.SetActive(false);
                commands.InitliazeCommandClass(system);

                // The player's id 7 is the same as the UserInfo UserId above and the id passed to
                // the server's Init.
                var player = MakeChara(7);
                player.GetParameter().SetCurrentHp(player_hp);
                player.GetAbilityContainer().AddAbility(new CpBattleLuaAbilityContainer.BattleLuaAbility { data_ = ability });
                var enemy = MakeChara(9);
                enemy.GetParameter().SetCurrentHp(enemy_hp);
                enemy.GetAbilityContainer().AddAbility(new CpBattleLuaAbilityContainer.BattleLuaAbility { data_ = ability });
                party.AddMember(1, player);
                party.AddMember(2, enemy);
                var server = new CpBattleDummyServer { Party = party, Command = commands, BattleSystem = system };
                // The last argument, 7, is the player's user id, the same one set on UserInfo.
                server.Init(new CpBattleLuaParamCalculator(), UnityEngine.Object.FindObjectOfType<CpScriptEngine>(), 7);
                body(server, system, player, enemy);
            }, (CpBattleBadStatusConfig.BadStatusIndex.Dead, 1));
        }

        // Sends actor's ability 101 at target as the command bar does, then runs the ability's damage step.
        static CpBattleCommand_AbilityResult.DamageInfo UseAbility(CpBattleLuaSystem system, CpBattleCharaAccessor actor, CpBattleCharaAccessor target)
        {
            var ability = actor.GetAbilityContainer().GetAbility(101);
            // SendUseAbility must accept the command. The ability's result must then hold exactly
            // one damage entry: Assert.Single returns it and fails on none or several.
            Assert.True(system.CommandContainer.SendUseAbility(actor.GetID(), ability, new[] { target }, 5, 0));
            var damage = Assert.Single(actor.GetAbilityResult().DamageList);
            Assert.Equal(target.GetID(), damage.target_id_);
            // SendAddHP comes after the damage entry has been checked.
            system.CommandContainer.SendAddHP(actor);
            return damage;
        }

        // The Dead status that CpBattleCharaUpdater gives a character whose tutorial HP request takes it to 0 or less.
        static void Fell(CpBattleCharaAccessor chara)
        {
            var dead = new CpBattleCharaStatus.BattleStatusRequest();
            dead.SetID(CpBattleBadStatusConfig.BadStatusIndex.Dead);
            dead.SetTime(-1);
            // The Dead request is endless (-1). AddStatus only accepts it while the Dead group is
            // in master data, which TutorialBattle provides with overlap mode 1.
            Assert.True(chara.GetStatus().AddStatus(dead));
        }

        [Fact]
        public void DummyServerNeverFellsThePlayerInOneHitAndEndsInDefeatWhenThePlayerFalls()
        {
            TutorialBattle(1, 100, (server, system, player, enemy) =>
            {
                // A hit that would take the player's last HP deals nothing and misses.
                var damage = UseAbility(system, enemy, player);
                // The player has 1 HP, so the enemy's hit would take the last HP. Both the damage
                // and the hit count come out as 0.
                Assert.Equal(new long[] { 0, 0 }, new long[] { damage.damage_, damage.hit_ });

                Fell(player);
                // UpdateCharacter looks at who has fallen and sends the result, here a defeat.
                server.UpdateCharacter(false);
                Assert.Equal(CpBattleLuaSystem.BATTLERESULT_LOSE, system.GetBattleResult());
                // The result is sent once.
                Fell(enemy);
                // Now the enemy has fallen too, which alone would mean victory, yet the defeat
                // that was already sent stays.
                server.UpdateCharacter(false);
                Assert.Equal(CpBattleLuaSystem.BATTLERESULT_LOSE, system.GetBattleResult());
            });
        }

        [Fact]
        public void WhenBothSidesFallTogetherTheFirstResultTheServerSendsStands()
        {
            TutorialBattle(100, 100, (server, system, player, enemy) =>
            {
                // The server sends victory (enemies down) and then defeat; a result once set is kept.
                Fell(enemy);
                Fell(player);
                server.UpdateCharacter(false);
                // Victory is sent first and defeat after it, so the result that stays is the first
                // one.
                Assert.Equal(CpBattleLuaSystem.BATTLERESULT_WIN, system.GetBattleResult());
            });
        }

        [Fact]
        public void TutorialSymbolChasesAPlayerItSeesThenIdlesAndMovesOn()
        {
            // The symbol at (0,0,0) looks along +z.
            var ai = TutorialSymbol(CpFieldSymbolAI.MoveType.Chase, Vector3.zero, 0);
            var symbol = ai.Gobj;
            // Move is cleared by hand before the first frame.
            ai.Animator.SetBool("Move", false);
            EngineHost.Frame(0.1f);
            Assert.IsType<AI_Idle>(ai.State());

            // A player behind it is not seen; one 4 units ahead is chased into its cell.
            var view = FieldPlayer();
            var player = view.gameObject;
            try
            {
                // At z = -4 the player is behind the symbol and outside its 45-degree view, so the
                // symbol stays idle.
                player.transform.position = new Vector3(0, 0, -4);
                EngineHost.Frame(0.1f);
                ai.Exec();
                Assert.Equal(CpFieldSymbolAI.ActionType.ActionIdle, ai.GetActionType);

                // At z = 4 the player is straight ahead and within the 10-unit range, so a single
                // Exec switches the symbol to chasing.
                player.transform.position = new Vector3(0, 0, 4);
                ai.Exec();
                Assert.Equal(CpFieldSymbolAI.ActionType.ActionChase, ai.GetActionType);
                Assert.IsType<AI_Chase>(ai.State());
                Assert.True(ai.Animator.GetBool("Move"));
                int frames = 0;
                // The loop runs until the action is no longer a chase, with a cap of 100 frames.
                while (ai.GetActionType == CpFieldSymbolAI.ActionType.ActionChase && ++frames < 100)
                {
                    EngineHost.Frame(0.1f);
                    ai.Exec();
                }
                // The chase ends in the player's cell (the path from there is empty).
                Assert.InRange(Vector3.Distance(symbol.transform.position, player.transform.position), 0f, 0.5f);

                // Caught up: it idles for its wait, then walks off to a point around its start.
                Assert.IsType<AI_Idle>(ai.State());
                Assert.False(ai.Animator.GetBool("Move"));
                // Up to 8 frames of 0.1 s give 0.8 s, which is more than the 0.5 s IdleWait, so
                // the idle should end within the loop.
                for (int i = 0; i < 8 && ai.GetActionType == CpFieldSymbolAI.ActionType.ActionIdle; i++)
                {
                    EngineHost.Frame(0.1f);
                    ai.Exec();
                }
                Assert.Equal(CpFieldSymbolAI.ActionType.ActionMove, ai.GetActionType);
                Assert.IsType<AI_Move>(ai.State());
            }
            finally
            {
                PhotonNetwork.networkingPeer.photonViewList.Remove(view.viewID);
            }
        }

        // A player standing at the origin is chased like any other.
        [Fact]
        public void TutorialSymbolChasesAPlayerStandingAtTheOrigin()
        {
            // The symbol at (0,0,4) looks along -z, towards the player at (0,0,0).
            var ai = TutorialSymbol(CpFieldSymbolAI.MoveType.Chase, new Vector3(0, 0, 4), 180);
            var symbol = ai.Gobj;
            EngineHost.Frame(0.1f);

            var view = FieldPlayer();
            var player = view.gameObject;
            try
            {
                ai.Exec();
                Assert.Equal(CpFieldSymbolAI.ActionType.ActionChase, ai.GetActionType);
                // The same chase loop as above: it stops when the action is no longer a chase, or
                // after 100 frames.
                for (int frames = 0; ai.GetActionType == CpFieldSymbolAI.ActionType.ActionChase && frames < 100; frames++)
                {
                    EngineHost.Frame(0.1f);
                    ai.Exec();
                }
                Assert.InRange(Vector3.Distance(symbol.transform.position, player.transform.position), 0f, 0.5f);
            }
            finally
            {
                PhotonNetwork.networkingPeer.photonViewList.Remove(view.viewID);
            }
        }

        // A tutorial symbol that walks off after its idle sends the point it walks to.
        [Fact]
        public void TutorialSymbolSendsThePointItWalksToAfterItsIdle()
        {
            var ai = TutorialSymbol(CpFieldSymbolAI.MoveType.MoveNormal, Vector3.zero, 0);
            object[] sent = null;
            // ExecRpc is replaced with a hook that only stores the parameters, so the test can
            // read what would be sent.
            ai.ExecRpc = param => sent = param;
            // Frames run until the symbol starts walking, with a cap of 100 frames (10 s).
            for (int i = 0; i < 100 && ai.GetActionType != CpFieldSymbolAI.ActionType.ActionMove; i++)
            {
                EngineHost.Frame(0.1f);
                ai.Exec();
            }
            Assert.IsType<AI_Move>(ai.State());
            // AI_Move's private target_position_ is read through reflection. It must be the third
            // element of the sent parameters.
            Assert.Equal(typeof(AI_Move).GetField("target_position_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ai.State()), sent[2]);
        }

        // A tutorial field symbol on a new field: at position, turned yaw degrees, seeing 10 units within 45 degrees.
        static CpFieldSymbolAI TutorialSymbol(CpFieldSymbolAI.MoveType type, Vector3 position, float yaw)
        {
            EngineHost.Reset();
            // Every symbol gets a new open field, so walls from earlier tests cannot block its
            // paths.
            MakeField();
            new GameObject("Random").AddComponent<CpBattleLuaRandom>();
            var symbol = new GameObject("Symbol");
            symbol.transform.position = position;
            symbol.transform.rotation = Quaternion.Euler(0, yaw, 0);
            var ai = symbol.AddComponent<CpFieldSymbolAI>();
            ai.Gobj = symbol;
            ai.Animator = symbol.AddComponent<Animator>();
            ai.Movetype = (int)type;
            // TargetRenge is the seeing distance, 10 units here. ViewAngle is 45 degrees and
            // IdleWait is 0.5 s.
            ai.TargetRenge = 10;
            ai.ViewAngle = 45;
            ai.IdleWait = 0.5f;
            ai.IsTutorial = true;
            return ai;
        }

        // A created player character with its registered view (the caller removes it from the view list).
        static PhotonView FieldPlayer()
        {
            var player = new GameObject("Player");
            // IsCreated is set, as it is on a created player character.
            player.AddComponent<CpCharacterController>().IsCreated = true;
            var view = player.AddComponent<PhotonView>();
            view.viewID = 1001;
            view.ownerId = 1;
            // The view is registered under its viewID, 1001. The caller must remove it again.
            PhotonNetwork.networkingPeer.photonViewList[view.viewID] = view;
            return view;
        }

        // The name of the battle's inner state (BattleMainState_*).
        internal static string MainState(CpBattleSceneFsm scene)
        {
            // battle_main_state_ is a private field, read through reflection.
            var state = (CpBattleSceneFsm.CpBattleMainState)typeof(CpBattleSceneFsm).GetField("battle_main_state_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scene);
            // The null-conditional operators give null while the inner state or its current state
            // is unset, so callers can poll the name from the first frame on.
            return state?.CurrentState?.GetType().Name;
        }

        // The tutorial battle through the scene the start registers: pushed over an idle tutorial field, it sets up on the
        // master rows given, starts on the field's StartBattle and makes the dummy server; a command sent through its
        // command container is answered by the server, whose TUTORIAL_HP request CpBattleCharaUpdater turns into lost HP
        // and death, and the battle ends in victory.
        [Fact]
        public void TutorialBattleSceneSendsACommandTheDummyServerAnswersAndEndsInVictory()
        {
            EngineHost.Reset();
            Chopin.Player.GameStart.Start();
            // Pack takes pairs of a path and a Lua source. Two of the scripts are empty.
            // CalcurateParam only defines the six global tables the battle reads, each empty.
            var scripts = new CpLuaPackLoader(LuaTests.Pack("Battle/BindClassHeader", "", "Battle/System/SystemMethod", "",
                "Battle/System/CalcurateParam", "PhysicalSealStatus, MagicSealStatus, SealActionStatus, IsRemoveDeadStatus, IsSelectTargetByAnyOne, IsSelectTargetFromFriend = {}, {}, {}, {}, {}, {}"));
            // The loader is added here and removed in the finally block, so later tests do not
            // load these scripts.
            CpLuaFileUtility.AddLoader(scripts);
            try
            {
                // Thirty frames give the game start time to build CpGameMain.
                EngineHost.RunFrames(30);
                var main = CpGameMain.GetInstance();
                // UserId 7 is the same as the id of the player character made below.
                main.UserInfo.UserId = 7;
                var footer = UnityEngine.Object.Instantiate(Resources.Load<CpFooter>("UI/Footer"), main.transform);
                EngineHost.Frame();
                footer.gameObject.SetActive(true);
                // The tutorial field, idle under the battle.
                var field_prefab = Resources.Load<GameObject>("Scene/Field");
                // The prefab is made inactive before it is instantiated, so the copy starts
                // inactive. Its components wake only when it is activated below, after IsTutorial,
                // enabled and its UI fields have been set.
                field_prefab.SetActive(false);
                var field = UnityEngine.Object.Instantiate(field_prefab).GetComponent<CpFieldSceneFsm>();
                field.IsTutorial = true;
                field.enabled = false;
                field.FieldInfoItem = UnityEngine.Object.Instantiate(Resources.Load<CpFieldInfoItem>("UI/FieldInfoItem"));
                field.QuestDetailUi = UnityEngine.Object.Instantiate(Resources.Load<CpQuestDetailPopup>("UI/QuestDetail"));
                field.gameObject.SetActive(true);
                // Every field manager gets an empty FaithInfoList.
                foreach (var m in UnityEngine.Object.FindObjectsOfType<CpFieldManager>()) m.FaithInfoList = new List<FaithInfo>();

                main.PushScene("Battle", UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Field/BattleMap")).transform, false);
                var master = main.MasterData;
                // Every writable master table property that is still null is filled with a new,
                // empty instance of its own type, so lookups find an empty table instead of null.
                foreach (var table in typeof(CpMasterData).GetProperties())
                    if (typeof(CpMasterTable).IsAssignableFrom(table.PropertyType) && table.CanWrite && table.GetValue(master) == null)
                        table.SetValue(master, ScriptableObject.CreateInstance(table.PropertyType));
                // The dungeon and the encounter both point to map asset 1, and the encounter also
                // points to battle formation 1. Together they give the scene one consistent set of
                // rows.
                master.WorldDungeonTable.AddData(new WorldDungeonTable.WorldDungeonData { world_dungeon_id_ = 1, field_map_asset_id_ = 1 });
                master.WorldEnemyEncountTable.AddData(new WorldEnemyEncountTable.WorldEnemyEncountData { world_enemy_encount_id_ = 1, map_asset_id_ = 1, battle_formation_id_ = 1 });
                master.MapAssetTable.AddData(new MapAssetTable.MapAssetData { map_asset_id_ = 1 });
                master.BattleSystemPathTable.AddData(new BattleSystemPathTable.BattleSystemPathData { path_ = "Battle/Character/" });
                master.BattleSystemPathTable.AddData(new BattleSystemPathTable.BattleSystemPathData { path_ = "Battle/Field/" });
                // The Dead group with mode 1 is what lets the Dead status be added when the enemy
                // falls.
                master.StatusAilmentGroupTable.AddData(new StatusAilmentGroupTable.StatusAilmentGroupData { status_ailment_group_id_ = CpBattleBadStatusConfig.BadStatusIndex.Dead, status_ailment_overlap_id_ = 1 });
                var ability = new AbilityTable.AbilityData(new AbilityCommandTable.AbilityCommandData { ability_command_id_ = 101, name_ = "Slash" });
                master.AbilityTable = new AbilityTable();
                master.AbilityTable.AddData(ability);
                // The battle uses the first dungeon row.
                main.BattleSceneInfo.WorldDungeonData = master.WorldDungeonTable.GetAllData[0];
                main.BattleSceneInfo.PhotonView = new GameObject("View").AddComponent<PhotonView>();
                EngineHost.RunFrames(5);

                // One battle scene, whose party and command containers are the ones its Lua system uses.
                var scene = Assert.Single(UnityEngine.Object.FindObjectsOfType<CpBattleSceneFsm>());
                var system = scene.BattleSystem;
                Assert.Same(scene.PartyContainer, scene.GetComponent<CpBattleLuaPartyContainer>());
                Assert.Same(scene.CommandContainerRes, system.CommandContainer);
                Assert.Same(scene.GetComponent<CpBattleCharaUpdater>(), scene.PartyContainer.Updater);

                // The battle UI's enemy and damage panels, started as the UI prefab's would be.
                foreach (var panel in new MonoBehaviour[] { scene.BattleUI.GetUI<CpBattleUIEnemyStatusContainer>(), scene.BattleUI.GetUI<CpBattleUIDamageContainer>(), scene.BattleUI.GetUI<CpBattleUIPlayerStatusContainer>(), scene.BattleUI.GetUI<CpBattleUITargetingContainer>() })
                    panel.GetType().GetMethod("Start", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(panel, null);
                // EncountId 1 is the same as the encounter row added above.
                scene.BattleSessionResponse = new CpPhotonServerRequest.CpJoinBattleSessionResponse { SpawnId = 1, EncountId = 1 };
                scene.StartBattle(1, CpLuaTransitionEffect.TransitionMode.Normal);
                // The scene gets up to 20 frames of 0.1 s to reach its update state.
                for (int i = 0; i < 20 && MainState(scene) != "BattleMainState_Update"; i++) EngineHost.Frame(0.1f);
                Assert.Equal("BattleMainState_Update", MainState(scene));
                Assert.NotNull(scene.DummyServer);

                var player = MakeChara(7);
                var enemy = MakeChara(9);
                // The enemy has 1 HP, so the one hit below takes it to 0.
                enemy.GetParameter().SetCurrentHp(1);
                foreach (var c in new[] { player, enemy })
                {
                    var model = UnityEngine.Object.Instantiate(Resources.Load<SELLEVIK.Chopin.Graphic.CpEnemyCharacter>("Chara/Model"));
                    model.GetComponent<Animator>().runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Chara/Motion");
                    c.SetModel(model);
                    var idle_action = new GameObject("Slash");
                    idle_action.SetActive(false);
                    // The ability's Lua object sits on an inactive object, so the engine does not
                    // run it by frames.
                    c.GetAbilityContainer().AddAbility(new CpBattleLuaAbilityContainer.BattleLuaAbility { data_ = ability, lua_function_ = idle_action.AddComponent<CpBattleActionLuaObject>() });
                }
                scene.PartyContainer.AddMember((int)CpBattleSceneFsm.TeamIndex.Player, player);
                scene.PartyContainer.AddMember((int)CpBattleSceneFsm.TeamIndex.Enemy, enemy);
                UseAbility(system, player, enemy);
                // Up to 10 frames are allowed for the server's answer to turn into lost HP, death
                // and a result.
                for (int i = 0; i < 10 && system.GetBattleResult() != CpBattleLuaSystem.BATTLERESULT_WIN; i++) EngineHost.Frame(0.1f);
                Assert.Equal(0, enemy.GetParameter().GetCurrentHp());
                Assert.True(enemy.GetStatus().IsValid(CpBattleBadStatusConfig.BadStatusIndex.Dead));
                Assert.Equal(CpBattleLuaSystem.BATTLERESULT_WIN, system.GetBattleResult());
                // After the win, the inner state has moved on to saving.
                Assert.Equal("BattleMainState_Save", MainState(scene));
            }
            finally
            {
                CpLuaFileUtility.RemoveLoader(scripts);
                // The game server that GameStart.Start created is disposed, and the engine is
                // reset, even if an assert failed.
                Chopin.Player.GameStart.GameServer.Dispose();
                EngineHost.Reset();
            }
        }

        // A tutorial battle's event scripts: a first one that fails to run, then one that loads an object for itself
        // (Self) and makes it; once that script ends, the object it made goes with it.
        [Fact]
        public void EventScriptsObjectGoesWhenItEndsAfterAnEarlierScriptFailed()
        {
            // The broken script raises a Lua error as soon as it runs. The arrow script's OnInit
            // loads the prefab for Self, and its OnExec makes an object named TapHere.
            var scripts = new CpLuaPackLoader(LuaTests.Pack("Battle/Event/Datas/broken", "error('broken')\n",
                "Battle/Event/Datas/arrow", "require 'CpBattleLuaEventManager'\nfunction OnInit() Manager:Load('Resources://Prefab/Arrow.prefab', Self) end\n" +
                "function OnExec() Manager:CreateObject('Arrow', 'TapHere', Self) return nil, false end\n"));
            CpLuaFileUtility.AddLoader(scripts);
            try
            {
                TutorialBattle(100, 100, (server, system, player, enemy) =>
                {
                    Resources.Register("Prefab/Arrow", new GameObject("Arrow"));
                    var events = UnityEngine.Object.FindObjectOfType<CpBattleLuaEventManager>();
                    // the resource manager and canvas the battle scene has (TutorialBattle makes neither)
                    typeof(CpBattleLuaEventManager).GetField("resource_manager_", BindingFlags.NonPublic | BindingFlags.Instance)
                        .SetValue(events, new GameObject("Resources").AddComponent<SELLEVIK.Chopin.Core.CpResourceManager>());
                    events.Canvas = new GameObject("Renderer").AddComponent<SELLEVIK.Chopin.Graphic.CpSceneRenderer>().ForegroundCanvas;
                    // The broken script is loaded first, so the arrow script has to run after a
                    // script that failed.
                    events.LoadEvent("Battle/Event/Datas/broken.lua");
                    events.LoadEvent("Battle/Event/Datas/arrow.lua");
                    events.InitEvent();
                    // Three frames let the loading finish. CheckLoading false means nothing is
                    // still loading.
                    EngineHost.RunFrames(3);
                    Assert.False(events.CheckLoading());
                    // Each of the two ExecEvent calls is followed by a frame. After them, TapHere
                    // exists.
                    for (int i = 0; i < 2; i++) { events.ExecEvent(); EngineHost.Frame(); }
                    Assert.NotNull(GameObject.Find("TapHere"));
                    events.ExecEvent();
                    EngineHost.Frame();
                    // After the third ExecEvent and a frame, TapHere is gone along with its
                    // script.
                    Assert.Null(GameObject.Find("TapHere"));
                });
            }
            finally
            {
                CpLuaFileUtility.RemoveLoader(scripts);
            }
        }

        /// <summary>
        /// Counts how often the end of the transition is reported and then calls Next, if it is
        /// set.
        /// </summary>
        sealed class FadeEnd : SELLEVIK.Chopin.Graphic.ICpTransitionEventListener
        {
            public int Ended;
            public Action Next;
            public void OnTransitionEffectEnd() { Ended++; Next?.Invoke(); }
        }

        // The battle's fade (as CpLuaTransitionEffect drives it): a fade-in started from the fade-out's end runs to its
        // own end, and the overlay ends clear.
        [Fact]
        public void FadeStartedFromTheLastFadesEndRunsToItsOwnEnd()
        {
            EngineHost.Reset();
            var effect = new GameObject("Renderer").AddComponent<SELLEVIK.Chopin.Graphic.CpTransitionEffect>();
            EngineHost.Frame();
            var fade_in = new FadeEnd();
            // The fade-in starts from inside the fade-out's end callback.
            var fade_out = new FadeEnd { Next = () => effect.StartEffect(SELLEVIK.Chopin.Graphic.CpTransitionType.FadeIn, fade_in) };
            effect.StartEffect(SELLEVIK.Chopin.Graphic.CpTransitionType.FadeOut, fade_out);
            // Ten frames of 0.1 s give 1 s in all for both fades.
            EngineHost.RunFrames(10, 0.1f);
            Assert.Equal(1, fade_out.Ended);
            Assert.Equal(1, fade_in.Ended);
            var image = (UnityEngine.UI.Image)typeof(SELLEVIK.Chopin.Graphic.CpTransitionEffect).GetField("fade_image_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(effect);
            // An alpha of 0 on the private fade image means the overlay ends clear.
            Assert.Equal(0f, image.color.a);
        }

        // The battle UI's target cursors: the enemy cursor follows the first party made selectable, the ally cursors a
        // second one; a reset (as the battle's forced result makes) takes the cursors back to idle.
        [Fact]
        public void TargetCursorsResetFromTheAllyCursorsGoBackToIdle()
        {
            EngineHost.Reset();
            new GameObject("Targets").AddComponent<CpBattleLuaTargetSystem>();
            var cursor = new GameObject("Cursor", typeof(RectTransform)).AddComponent<CpBattleUITargetingContainer>();
            // the enemy cursor and one ally cursor, as the prefab lists them
            var resources = typeof(CpBattleUITargetingContainer).GetField("resource_data_", BindingFlags.NonPublic | BindingFlags.Instance);
            // The list is created from the private field's own type. Its element type is the
            // field's single generic argument.
            var list = (System.Collections.IList)Activator.CreateInstance(resources.FieldType);
            foreach (var name in new[] { "EnemyCursor", "AllyCursor" })
            {
                var data = Activator.CreateInstance(resources.FieldType.GetGenericArguments()[0]);
                data.GetType().GetField("prefab_").SetValue(data, new GameObject(name));
                // Each entry gets a prefab named after its cursor and a count of 1.
                data.GetType().GetField("num_").SetValue(data, 1);
                list.Add(data);
            }
            resources.SetValue(cursor, list);
            var machine = typeof(CpBattleUITargetingContainer).GetField("state_machine_", BindingFlags.NonPublic | BindingFlags.Instance);
            // The state name is read from the CurrentStateType of the private state machine each
            // time it is called.
            Func<string> state = () => ((Type)machine.FieldType.GetProperty("CurrentStateType").GetValue(machine.GetValue(cursor))).Name;
            var change_enable = typeof(CpBattleUITargetingContainer).GetMethod("OnChangeEnable", BindingFlags.NonPublic | BindingFlags.Instance);
            EngineHost.Frame(0.1f);
            // One frame after creation the cursor is idle.
            Assert.Equal("CpTargetCursorStateIdle", state());

            // OnChangeEnable is private and is called with a team index. Two frames let the cursor
            // change state.
            change_enable.Invoke(cursor, new object[] { (int)CpBattleSceneFsm.TeamIndex.Enemy });
            EngineHost.RunFrames(2);
            Assert.Equal("CpTargetCursorStateEnemy", state());
            change_enable.Invoke(cursor, new object[] { (int)CpBattleSceneFsm.TeamIndex.Player });
            EngineHost.RunFrames(2);
            Assert.Equal("CpTargetCursorStatePlayer", state());

            // Reset takes the cursor back to idle from the ally state.
            cursor.Reset();
            EngineHost.RunFrames(2);
            Assert.Equal("CpTargetCursorStateIdle", state());
        }
    }
}
