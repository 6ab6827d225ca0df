using System.Collections.Generic;
using SELLEVIK.Chopin;
using UnityEngine;
using Xunit;

namespace Chopin.Tests
{
    [Collection("Engine")]
    public class BattleTests
    {
        // A 5x5 field of 1-unit cells from (0,0) to (4,4), with the cells given walled off.
        static Pathfinder MakeField(params (int x, int y)[] walls)
        {
            var pf = new GameObject("Field").AddComponent<Pathfinder>();
            pf.MapEndPosition = new Vector2(4, 4);
            pf.CreateMap();
            foreach (var w in walls) pf.Map[w.x, w.y].walkable = false;
            return pf;
        }

        static List<Vector3> SearchQueued(Vector3 from, Vector3 to)
        {
            List<Vector3> path = null;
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
            Assert.Equal(10, path.Count);
            for (int i = 1; i < path.Count; i++) Assert.True(Vector3.Distance(path[i - 1], path[i]) < 1.5f);

            // An open field gives the straight line: four steps.
            MakeField();
            Assert.Equal(4, SearchQueued(new Vector3(0, 0, 0), new Vector3(4, 0, 0)).Count);
        }

        [Fact]
        public void PathfinderReportsNoPathWhereWallsCloseTheGoalOff()
        {
            MakeField((2, 0), (2, 1), (2, 2), (2, 3), (2, 4));
            Assert.Empty(SearchQueued(new Vector3(0, 0, 0), new Vector3(4, 0, 0)));
            // The queue goes on after an empty answer.
            MakeField();
            Assert.NotEmpty(SearchQueued(new Vector3(0, 0, 0), new Vector3(4, 0, 4)));
        }

        // Runs the strategy a frame at a time until it reports that it has finished.
        static int RunToEnd(Context ai, float dt = 0.1f, int limit = 200)
        {
            int frames = 0;
            do { EngineHost.Frame(dt); frames++; } while (ai.Exec() && frames < limit);
            return frames;
        }

        [Fact]
        public void EnemyAiWaitsIdleThenMovesToItsTargetAlongThePath()
        {
            MakeField((2, 0), (2, 1), (2, 2), (2, 3));
            var enemy = new GameObject("Enemy");
            var animator = enemy.AddComponent<Animator>();
            animator.SetBool("Move", true);
            var ai = new Context();

            ai.Strategy = new AI_Idle();
            ai.Init(new object[] { animator, 0.5f });
            Assert.False(animator.GetBool("Move"));
            Assert.InRange(RunToEnd(ai), 5, 7);

            // Move type 1 at speed 6 to the far side of the wall.
            ai.Strategy = new AI_Move();
            ai.Init(new object[] { enemy.transform, animator, new Vector3(4, 0, 0), 1, false, 6, null });
            Assert.True(animator.GetBool("Move"));
            var passed = new List<Vector3>();
            int frames = 0;
            do { EngineHost.Frame(0.1f); passed.Add(enemy.transform.position); } while (ai.Exec() && ++frames < 200);
            Assert.Equal(new Vector3(4, 0, 0), enemy.transform.position);
            Assert.Contains(passed, p => p.z > 3.5f);
            Assert.Equal(new Vector3(4, 0, 0), ((AI_Move)ai.Strategy).Path[((AI_Move)ai.Strategy).Path.Count - 1]);

            // Move type 2 stands still.
            ai.Strategy = new AI_Move();
            ai.Init(new object[] { enemy.transform, animator, new Vector3(0, 0, 0), 2, false, 6, null });
            Assert.False(ai.Exec());
            Assert.Equal(new Vector3(4, 0, 0), enemy.transform.position);
        }
    }
}
