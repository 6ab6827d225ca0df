using System.Collections.Generic;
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
    }
}
