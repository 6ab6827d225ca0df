using System.Collections.Generic;
using System.Reflection;
using SELLEVIK.Chopin;
using UnityEngine;
using Xunit;

namespace Chopin.Tests
{
    [Collection("Engine")]
    public class CharacterTests
    {
        const int kSword = 500, kHelm = 501, kOre = 7;

        // The game main the program makes at its start (master data and user), with the tables these jobs read.
        static CpGameMain GameMain()
        {
            var game_main = Object.FindObjectOfType<CpGameMain>() ?? new GameObject("GameMain").AddComponent<CpGameMain>();
            if (game_main.MasterData == null)
                typeof(CpGameMain).GetField("master_data_", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game_main, new CpMasterData());

            var master = MasterDataPeer.GetMasterData();
            master.EquipmentTable = new EquipmentTable();
            master.EquipmentTable.AddData(new EquipmentTable.EquipmentData { equipment_id_ = kSword, rarity_id_ = 1, parameter_level_ = 3, min_hp_ = 10, max_hp_ = 30, min_str_ = 2, max_str_ = 6 });
            master.EquipmentTable.AddData(new EquipmentTable.EquipmentData { equipment_id_ = kHelm, rarity_id_ = 2, parameter_level_ = 3, min_hp_ = 5, max_hp_ = 9 });
            master.EquipmentElementTable = new EquipmentElementTable();
            master.EquipmentLimitbreakLvTable = new EquipmentLimitbreakLvTable();
            master.EquipmentLimitbreakLvTable.AddData(new EquipmentLimitbreakLvTable.EquipmentLimitbreakLvData { rarity_id_ = 1, limitbreak_count_ = 0, equipment_limitbreak_lv_max_ = 2 });
            master.EquipmentLimitbreakLvTable.AddData(new EquipmentLimitbreakLvTable.EquipmentLimitbreakLvData { rarity_id_ = 1, limitbreak_count_ = 1, equipment_limitbreak_lv_max_ = 3 });
            master.EquipmentLimitbreakTable = new EquipmentLimitbreakTable();
            master.EquipmentLimitbreakTable.AddData(new EquipmentLimitbreakTable.EquipmentLimitbreakData { rarity_id_ = 1, element_id_ = (int)EnumDefine.Element.FIRE, rank_ = 1, asset_category_id1_ = (int)EnumDefine.ASSET_CATEGORY.MATERIA, asset_id1_ = kOre, asset_number1_ = 2 });
            master.AbilityInheritanceTable = new AbilityInheritanceTable();
            master.AbilityInheritanceTable.AddData(new AbilityInheritanceTable.AbilityInheritanceData { element_kind_id_ = (int)EnumDefine.ATTRIBUTE.FIRE, rarity_id_ = 1, item_type_1_ = (int)EnumDefine.ITEM_TYPE.MATERIA, item_id_1_ = kOre, item_num_1_ = 3 });
            master.JobTable = new JobTable();
            master.JobTable.AddData(new JobTable.JobData { job_id_ = 1 });
            master.JobTable.AddData(new JobTable.JobData { job_id_ = 2 });
            master.JobStatusTypeTable = new JobStatusTypeTable();
            master.JobStatusTypeDetailTable = new JobStatusTypeDetailTable();
            master.JobStatusTypeDetailTable.AddData(new JobStatusTypeDetailTable.JobStatusTypeDetailData { level_ = 1, parameter_type_ = (int)EnumDefine.JOB_STATUS_PARAMETER_TYPE.HP, growth_value_ = 40 });
            master.JobStatusTypeDetailTable.AddData(new JobStatusTypeDetailTable.JobStatusTypeDetailData { level_ = 1, parameter_type_ = (int)EnumDefine.JOB_STATUS_PARAMETER_TYPE.STR, growth_value_ = 7 });
            master.JobAbilityTable = new JobAbilityTable();
            master.TribeSurfaceTable = new TribeSurfaceTable();
            master.TribeSurfaceTable.AddData(new TribeSurfaceTable.TribeSurfaceData { surface_id_ = 12, main_r_ = 255, main_g_ = 0, main_b_ = 0, sub_r_ = 0, sub_g_ = 255, sub_b_ = 0 });
            // a new user once the tables are there
            typeof(CpGameMain).GetField("user_info_", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game_main, new CpUserInfo());
            CpStatusCalculator.Instance.GameMain = game_main;
            return game_main;
        }

        // Equipment level experience: level 2 at 100, level 3 at 300. Set just before use (the peer's cache is shared).
        static void EquipmentLevels()
        {
            var table = new ExperienceTable();
            int type = (int)EnumDefine.EXPERIENCE_TYPE.EQUIPMENT_LEVEL;
            table.AddData(new ExperienceTable.ExperienceData { experience_id_ = 1, experience_type_ = type, level_ = 1, experience_num_ = 0 });
            table.AddData(new ExperienceTable.ExperienceData { experience_id_ = 2, experience_type_ = type, level_ = 2, experience_num_ = 100 });
            table.AddData(new ExperienceTable.ExperienceData { experience_id_ = 3, experience_type_ = type, level_ = 3, experience_num_ = 300 });
            ExperienceTablePeer.Initialize(table);
        }

        static Dictionary<string, object> Item(ulong user_equipment_id, int equipment_id, long exp = 0, bool favorite = false)
        {
            return new Dictionary<string, object> { { "ci", user_equipment_id }, { "ei", equipment_id }, { "e", exp }, { "f", favorite } };
        }

        // 1. Status: the character's status is its job status plus each worn item's, at the item's level.
        [Fact]
        public void StatusCalculatorAddsWornEquipmentAtItsLevel()
        {
            var user = GameMain().UserInfo;
            user.EquipmentContainer.ImportFromJSON(new Dictionary<string, object> { { "list", new List<object> { Item(1, kSword, 300), Item(2, kHelm), Item(3, kSword) } } });
            var chara = user.CurrentCharacter;
            chara.EquipmentInfo.MainWeaponId = 1;
            chara.EquipmentInfo.HeadId = 2;
            EquipmentLevels();

            var status = CpStatusCalculator.Instance.CalculateStatusParameter(chara);

            // the sword is capped at level 2 of 3 by its limit break: 10 + (30 - 10) / 2; the helm at level 1; item 3 is not worn
            Assert.Equal(chara.JobStatus.Hp + 20 + 5, status.Hp);
            Assert.Equal(chara.JobStatus.Str + 4, status.Str);
        }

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

        // 3. Strengthening and limit break: experience raises the level up to the limit break's cap; the
        // next rank needs the materials its row names.
        [Fact]
        public void StrengtheningRaisesLevelUpToTheLimitBreakCapAndLimitBreakNeedsItsMaterials()
        {
            var user = GameMain().UserInfo;
            var sword = new CpEquipmentStatusInfo(1UL, kSword, EnumDefine.Element.FIRE, 0, 0);
            EquipmentLevels();

            Assert.Equal(10, sword.Hp);
            sword.Exp.Value += 350;
            Assert.Equal(20, sword.Hp);
            Assert.Equal(2, sword.Level.Value);

            sword.CheckMaterialsForLimitbreak(user.ItemContainer);
            Assert.False(sword.HaveMaterialsForLimitbreak);
            user.ItemContainer.SetItem(kOre, EnumDefine.ASSET_CATEGORY.MATERIA, 1);
            user.ItemContainer.SetItem(kOre, EnumDefine.ASSET_CATEGORY.MATERIA, 2);
            sword.CheckMaterialsForLimitbreak(user.ItemContainer);
            Assert.True(sword.HaveMaterialsForLimitbreak);

            sword.LimitBreakRank.Value = 1;
            EquipmentLevels();
            Assert.Equal(30, sword.Hp);
            Assert.Equal(3, sword.Level.Value);
            sword.CheckMaterialsForLimitbreak(user.ItemContainer); // rank 1 is the last
            Assert.False(sword.HaveMaterialsForLimitbreak);
        }

        // 4. Ability composition: a material hands on its ability when the user owns the items its attribute and rarity need.
        [Fact]
        public void AbilityCompositionMaterialNeedsAnAbilityAndTheInheritanceItems()
        {
            var user = GameMain().UserInfo;
            var with_ability = new CpEquipmentStatusInfo(kSword, 0, new List<int> { 901 }) { Element = EnumDefine.Element.FIRE };
            var without = new CpEquipmentStatusInfo(kSword, 0, new List<int>()) { Element = EnumDefine.Element.FIRE };
            user.ItemContainer.SetItem(kOre, EnumDefine.ASSET_CATEGORY.MATERIA, 2);

            with_ability.CheckMaterialsForAbilityComposition(user.ItemContainer);
            Assert.False(with_ability.IsAvailableAbilityCompositeMaterial);

            user.ItemContainer.SetItem(kOre, EnumDefine.ASSET_CATEGORY.MATERIA, 3);
            with_ability.CheckMaterialsForAbilityComposition(user.ItemContainer);
            without.CheckMaterialsForAbilityComposition(user.ItemContainer);
            Assert.True(with_ability.IsAvailableAbilityCompositeMaterial);
            Assert.False(without.IsAvailableAbilityCompositeMaterial);
        }

        // 5. Job change: the character's job status follows its main job, and a sub job adds its values at half its level.
        [Fact]
        public void JobChangeWorksOutTheJobStatusOfMainAndSubJob()
        {
            GameMain();
            var chara = new CpCharaSaveFormat("job");

            chara.MainJobId.Value = 1;
            Assert.Equal(1, chara.MainJob.JobId);
            Assert.Equal(40, chara.JobStatus.Hp);

            chara.SubJobId.Value = 2;
            Assert.Equal(80, chara.JobStatus.Hp);
            Assert.Equal(14, chara.JobStatus.Str);
            Assert.Equal(2, chara.JobStatus.Vit); // no growth row: each job gives at least 1

            chara.MainJobId.Value = 0; // no main job: no job status at all
            Assert.Equal(new CharacterStatus().Hp, chara.JobStatus.Hp);
        }

        // 6. Character make: the palette colours of the avatar's choice, from the tribe surface table.
        [Fact]
        public void CharacterMakeReadsPaletteColoursOfTheAvatar()
        {
            GameMain();
            var avatar = new CpAvatarInfo { HairPalette = 12, EyePalette = 99 };
            Color main = Color.white, sub = Color.white;

            Assert.True(CpCharacterModelBuilderAdapter_LoadHairPalette.GetPaletteInfo(avatar, ref main, ref sub));
            Assert.Equal(Color.red, main);
            Assert.Equal(Color.green, sub);

            // no such palette: the colours stay
            Color eye = Color.white, eye_sub = Color.white;
            Assert.False(CpCharacterModelBuilderAdapter_LoadEyePalette.GetPaletteInfo(avatar, ref eye, ref eye_sub));
            Assert.Equal(Color.white, eye);
        }

        // 7. Selling: the automatic choice takes the lowest rarity first and leaves favourites and worn items alone.
        [Fact]
        public void SellAutoSelectionSkipsFavouritesAndWornItems()
        {
            var user = GameMain().UserInfo;
            user.EquipmentContainer.ImportFromJSON(new Dictionary<string, object> { { "list", new List<object> {
                Item(1, kHelm), Item(2, kSword, 0, true), Item(3, kSword), Item(4, kSword) } } });
            var items = user.EquipmentContainer.List;
            items[3].IsEquiped = true;
            var auto = new CpAutoSelectInfo { max_rarity_ = EnumDefine.RARITY.S, only_1_level_ = false, only_adaman_ = false };

            var chosen = auto.AutoSelectMaterial(null, null, items, 10);

            Assert.Equal(new ulong[] { 3, 1 }, chosen.ConvertAll(x => x.UserEquipmentId));
            Assert.Single(auto.AutoSelectMaterial(null, null, items, 1));
        }
    }
}
