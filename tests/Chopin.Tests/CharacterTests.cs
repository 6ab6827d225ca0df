using System.Collections.Generic;
using SELLEVIK.Chopin;
using Xunit;

namespace Chopin.Tests
{
    public class CharacterTests
    {
        // 2. Equipment change: slots as the server sends them, then equipping and unequipping sub weapons.
        [Fact]
        public void EquipmentChangeFillsAndEmptiesSlots()
        {
            var info = new CpEquipmentInfo();
            info.ImportFromJSON(new Dictionary<string, object> { { "rw", 11L }, { "he", 12L }, { "s2", 21L } });

            Assert.Equal(11UL, info.MainWeaponId);
            Assert.Equal(21UL, info.SubWeapon2Id);
            Assert.True(info.IsContainsEquipment(12));
            Assert.True(info.IsContainsEquipment(21));
            Assert.False(info.IsContainsEquipment(21, false));

            info.SetSubWeapon(4, 40);
            info.SetSubWeapon(9, 90); // no such slot: ignored
            Assert.Equal(40UL, info.SubWeapon4Id);
            Assert.False(info.IsContainsSubWeapon(90));

            info.RemoveSubWeapon(21UL);
            Assert.Equal(0UL, info.SubWeapon2Id);
            Assert.False(info.IsContainsEquipment(21));

            // a copy does not share its slots with the original
            var copy = new CpEquipmentInfo(info);
            copy.SubWeapon4Id = 41;
            Assert.Equal(40UL, info.SubWeapon4Id);
        }
    }
}
