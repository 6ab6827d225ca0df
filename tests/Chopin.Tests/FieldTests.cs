using System.Collections.Generic;
using SELLEVIK.Chopin;
using Xunit;

namespace Chopin.Tests
{
    public class FieldTests
    {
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
