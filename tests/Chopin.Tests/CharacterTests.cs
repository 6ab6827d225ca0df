using System.Collections.Generic;
using System.Reflection;
using Chopin.Player;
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
            int command = (int)EnumDefine.ABILITY_TYPE.COMMAND;
            master.JobAbilityTable.AddData(new JobAbilityTable.JobAbilityData { job_ability_id_ = 31, job_id_ = 1, job_level_ = 1, ability_id_ = 901, ability_type_ = command });
            master.JobAbilityTable.AddData(new JobAbilityTable.JobAbilityData { job_ability_id_ = 32, job_id_ = 1, job_level_ = 5, ability_id_ = 902, ability_type_ = command });
            master.TribeSurfaceTable = new TribeSurfaceTable();
            master.TribeSurfaceTable.AddData(new TribeSurfaceTable.TribeSurfaceData { surface_id_ = 12, main_r_ = 255, main_g_ = 0, main_b_ = 0, sub_r_ = 0, sub_g_ = 255, sub_b_ = 0 });
            master.AbilityTable = new AbilityTable();
            master.AbilityTable.AddData(new AbilityTable.AbilityData(new AbilityCommandTable.AbilityCommandData { ability_command_id_ = 901, ability_install_group_ = 1 }));
            master.AbilityTable.AddData(new AbilityTable.AbilityData(new AbilityCommandTable.AbilityCommandData { ability_command_id_ = 902, ability_install_group_ = 2 }));
            master.AbilityInstallTable = new AbilityInstallTable();
            master.AbilityInstallTable.AddData(new AbilityInstallTable.AbilityInstallData { ability_install_group_ = 1, job_id_ = 1 });
            master.AbilityInstallTable.AddData(new AbilityInstallTable.AbilityInstallData { ability_install_group_ = 2, job_id_ = 2 });
            // every other table empty, as the unpacked master data holds them all
            foreach (var table in typeof(CpMasterData).GetProperties())
            {
                if (table.CanWrite && table.GetValue(master) == null && table.PropertyType.Name.EndsWith("Table") && table.PropertyType.GetConstructor(System.Type.EmptyTypes) != null)
                    table.SetValue(master, System.Activator.CreateInstance(table.PropertyType));
            }
            foreach (var table in typeof(CpModelResourceTableAccessor).GetProperties())
                table.SetValue(null, System.Activator.CreateInstance(table.PropertyType));
            // a new user once the tables are there
            typeof(CpGameMain).GetField("user_info_", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game_main, new CpUserInfo());
            // as CpGameMain (its start) and CpMasterDataLoad (once the tables are loaded) join them
            CpStatusCalculator.Instance.GameMain = game_main;
            CpEquipmentBuilder.Instance.GameMain = game_main;
            CpCharacterModelContainer.Instance.GameMain = game_main;
            CpCharacterModelFactory.MasterData = master;
            return game_main;
        }

        // The start (Boot, then Splash) joined to the game API, with a user past the tutorial.
        static CpGameMain StartedGame()
        {
            EngineHost.RunFrames(20);
            GameStart.GameApi.Connect();
            var main = GameMain();
            main.UserInfo.IsFinishedTutorial = true;
            return main;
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

        // Status: the character's status is its job status plus each worn item's, at the item's level.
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

        // Equipment change: slots as the server sends them, then equipping and unequipping sub weapons.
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

        // The equipment screens' lists report the equipment each row holds: the ability list's first row (the main
        // weapon) its equipment id, the auxiliary equipment list a slot its container index.
        [Fact]
        public void EquipmentListsReportTheEquipmentOfEachRow()
        {
            var root = Resources.Load<GameObject>("Test/AbilityList");
            root.GetComponent<CpTableView>();
            var abilities = CpAbilityListController.AddComponentTo(root, null, 10);
            abilities.ListItemCellParamInfo.Add(new CpAbilityListCellParamInfo(0) { EquipmentId = kSword });
            abilities.ListItemCellParamInfo.Add(new CpAbilityListCellParamInfo(1) { EquipmentId = kHelm });

            Assert.Equal(kSword, abilities.GetEquipmentIdAtIndex(0));
            Assert.Equal(kHelm, abilities.GetEquipmentIdAtIndex(1));

            var aux_root = Resources.Load<GameObject>("Test/AuxiliaryEquipmentList");
            aux_root.GetComponent<CpTableView>();
            var auxiliary = CpAuxiliaryEquipmentListController.AddComponentTo(aux_root, null, 5);
            auxiliary.ListItemCellParamInfo.Add(new CpAuxiliaryEquipmentListController.CpAuxiliaryEquipmentCellParamInfo { ContainerIndex = 3 });
            auxiliary.ListItemCellParamInfo.Add(new CpAuxiliaryEquipmentListController.CpAuxiliaryEquipmentCellParamInfo());
            Assert.Equal(3, auxiliary.GetEquipmentIdAtIndex(0));
            Assert.Equal(0, auxiliary.GetEquipmentIdAtIndex(1)); // an empty slot
        }

        // Strengthening and limit break: experience raises the level up to the limit break's cap; the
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

        // Strengthening, on the scene the blacksmith opens with a base item: the confirmed materials go to the game API, the
        // server's item and gil are taken, and the result popup shows the levels before and after from the experience.
        [Fact]
        public void StrengtheningSceneResultShowsTheLevelsOfTheServersExperience()
        {
            EngineHost.Reset();
            GameStart.Start();
            try
            {
                var main = StartedGame();
                var user = main.UserInfo;
                EquipmentLevels();
                user.EquipmentContainer.ImportFromJSON(new Dictionary<string, object> { { "list", new List<object> {
                    Item(61, kSword, 60), Item(62, kHelm), Item(63, kHelm), Item(64, kSword) } } });
                GameStart.GameApi.On<ExecuteStrengtheningRequest, ExecuteStrengtheningResponse>(r => new ExecuteStrengtheningResponse {
                    gil = 7520, equipment = new Map86_equipment { ueid = 61, ei = kSword, exp = 260 } });

                main.ChangeScene("Strengthening", new CpBlacksmithMenuSceneFsm.SceneParam { equip = user.EquipmentContainer.List[0] });
                Pump(100);
                var scene = main.TopScene.GameObject.GetComponent<CpStrengtheningSceneFsm>();
                scene.SelectedMaterials = user.EquipmentContainer.List.GetRange(1, 2); // as the materials screen leaves them
                ScreensTests.SerializedField(scene.ResultUIBase, "param_views_", new[] { new GameObject("Page") }); // the popup's status page
                Tap(scene.ConfirmUI, "btn_ok_var");

                var sent = (ExecuteStrengtheningRequest)GameStart.GameApi.Requests.FindLast(r => r is ExecuteStrengtheningRequest);
                Assert.Equal(new ulong[] { 62, 63 }, sent.materialUeidList);
                Assert.Equal(new ulong[] { 64, 61 }, user.EquipmentContainer.List.ConvertAll(x => x.UserEquipmentId));
                Assert.Equal(7520, user.UserGil.Value);
                var result = scene.ResultUI.transform; // exp 60 is level 1; 260, level 2
                Assert.Equal("1", result.Find("txt_current_lv_var").GetComponent<UnityEngine.UI.Text>().text);
                Assert.Equal("2", result.Find("txt_next_lv_var").GetComponent<UnityEngine.UI.Text>().text);
                Assert.True(result.Find("level_up_arrow_var").gameObject.activeSelf);
            }
            finally
            {
                GameStart.GameServer.Dispose();
            }
        }

        // Abilities, on the ability list scene the equipment screens push for a slot: the ability chosen in its popup
        // goes into that slot of the character and leaves the slot it held, and the scene closes.
        [Fact]
        public void AbilityListSceneSetsTheChosenAbilityInTheSlot()
        {
            EngineHost.Reset();
            GameStart.Start();
            try
            {
                EngineHost.RunFrames(20); // Boot, then Splash
                var main = GameMain();
                var user = main.UserInfo;
                user.IsFinishedTutorial = true;
                int command = (int)EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY;
                user.AbilityContainer.ImportFromJSON(new Dictionary<string, object> { { "list", new List<object> {
                    new Dictionary<string, object> { { "uaid", 71UL }, { "acid", command }, { "aid", 901 } } } } });
                var slots = user.CurrentCharacter.AbilityContainer;
                slots.ImportFromJSON(new Dictionary<string, object> { { "commandList", new List<object> {
                    new Dictionary<string, object> { { "slot", 1L }, { "uaid", 0UL } },
                    new Dictionary<string, object> { { "slot", 2L }, { "uaid", 71UL } } } } });
                int stack = main.SceneStackCount;

                main.PushScene("AbilityList", new AbilityListSceneFsm.AbilityListSceneParam {
                    SelectSlotID = 0, IsCommand = true, AssetCategory = EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY }, false);
                Pump(60);
                var popup = main.TopScene.GameObject.GetComponent<AbilityListSceneFsm>().AbilityListPopup;
                popup.OnTapEvent(new Dictionary<ulong, int> { { 71UL, 0 } }); // the popup's OK with the ability picked
                Pump(60);

                Assert.Equal(71UL, slots.GetCommandAbility(1).UserAbilityId);
                Assert.Equal(0UL, slots.GetCommandAbility(2).UserAbilityId);
                Assert.Equal(stack, main.SceneStackCount);
            }
            finally
            {
                GameStart.GameServer.Dispose();
            }
        }

        // Abilities: a copy of the character (the popups' tentative set) has slots of its own; setting one on the copy
        // leaves the character's slot as it was.
        [Fact]
        public void CopiedCharacterSetsAbilitiesWithoutChangingTheOriginal()
        {
            GameMain();
            var chara = new CpCharaSaveFormat("abilities");
            chara.AbilityContainer.ImportFromJSON(new Dictionary<string, object> {
                { "commandList", new List<object> { new Dictionary<string, object> { { "slot", 1L }, { "uaid", 71UL } } } },
                { "passiveList", new List<object> { new Dictionary<string, object> { { "slot", 1L }, { "uaid", 81UL } } } } });

            var copy = new CpCharaSaveFormat(chara);
            copy.AbilityContainer.SetCommandAbility(1, 0);
            copy.AbilityContainer.SetPassiveAbility(1, 0);

            Assert.Equal(71UL, chara.AbilityContainer.GetCommandAbility(1).UserAbilityId);
            Assert.Equal(81UL, chara.AbilityContainer.GetPassiveAbility(1).UserAbilityId);
        }

        // Abilities: the ability list offers the user's abilities that the character's main job can set (the install
        // table), and the job's own command abilities open as the job level reaches theirs.
        [Fact]
        public void AbilityListOffersWhatTheMainJobCanSetAndJobAbilitiesOpenWithTheJobLevel()
        {
            var user = GameMain().UserInfo;
            int command = (int)EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY;
            user.AbilityContainer.ImportFromJSON(new Dictionary<string, object> { { "list", new List<object> {
                new Dictionary<string, object> { { "uaid", 71UL }, { "acid", command }, { "aid", 901 } },
                new Dictionary<string, object> { { "uaid", 72UL }, { "acid", command }, { "aid", 902 } } } } });
            var chara = new CpCharaSaveFormat("abilities");
            chara.MainJobId.Value = 1;

            var offered = user.AbilityContainer.GetAbilities(EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY, chara.MainJob.JobId, 0);
            Assert.Equal(new ulong[] { 71 }, offered.ConvertAll(a => a.UserAbilityId));

            var opened = chara.MainJob.GetAvailableCommandList(); // level 1: the level 5 ability is not open yet
            Assert.Equal(new[] { 31 }, opened.ConvertAll(a => a.JobAbilityId));
            Assert.Equal(901, opened[0].AbilityId);
        }

        // A job read from the user's data offers the command abilities of the job it names.
        [Fact]
        public void JobImportedFromJsonOffersTheAbilitiesOfItsJob()
        {
            GameMain();
            var job = new JobInfo();
            job.ImportFromJSON(new Dictionary<string, object> { { "jid", 1 }, { "exp", 0 } });

            Assert.Equal(new[] { 31 }, job.GetAvailableCommandList().ConvertAll(a => a.JobAbilityId));
        }

        // Ability composition: a material hands on its ability when the user owns the items its attribute and rarity need.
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

        // Job change: the character's job status follows its main job, and a sub job adds its values at half its level.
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

        sealed class BuildListener : ICpCharacterModelBuilderListener
        {
            public int Done, Failed;
            public object Data;
            public void OnComplete_CharacterModelBuild(object user_data) { Done++; Data = user_data; }
            public void OnFaild_CharacterModelBuild(object user_data) { Failed++; }
        }

        // Closet and character make: the look a character shows (a looks item over the worn one, a hidden slot empty)
        // becomes its model's build info, and the model builder's adapters build it with the avatar's palette colours.
        [Fact]
        public void ChosenLooksAreBuiltIntoTheCharacterModelWithThePaletteColours()
        {
            var main = GameMain();
            var user = main.UserInfo;
            user.EquipmentContainer.ImportFromJSON(new Dictionary<string, object> { { "list", new List<object> {
                Item(1, kSword), Item(2, kSword), Item(3, kHelm), Item(4, kSword) } } });
            var chara = user.CurrentCharacter;
            chara.EquipmentInfo.HeadId = 2;
            chara.EquipmentLooksInfo.HeadId = 3;
            chara.EquipmentInfo.ArmorId = 4;
            chara.EquipmentInfo.MainWeaponId = 1;
            chara.EquipmentLooksInfo.IsInvisibleMainWeapon = true;
            chara.AvatarInfo.HairPalette = 12;

            var info = CpCharacterModelContainer.Instance.CreateModelBuildInfo(chara);
            Assert.Equal(kHelm, info.EquipmentIdInfo.HeadEquipmentId);
            Assert.Equal(kSword, info.EquipmentIdInfo.ArmorEquipmentId);
            Assert.Equal(0, info.EquipmentIdInfo.MainWeaponEquipmentId);

            var builder = (CpCharacterModelBuilder)CpCharacterModelFactory.CreateCharacterModelBuilder(
                CpCharacterModelFactory.BuilderType.Equipment, "chara", "Root", Resources.Load<RuntimeAnimatorController>("Test/Controller"));
            var listener = new BuildListener();
            Assert.True(builder.RequestReload(info, null, listener));
            Assert.Equal(1, listener.Done);
            Assert.Equal(Color.red, builder.MainHairColor);
            Assert.Equal(Color.green, builder.SubHairColor);
            Assert.Equal(kHelm, builder.EquipmentIdInfo.HeadEquipmentId);
            Assert.Equal(12, builder.AvatarInfo.HairPalette);
        }

        // Model builders: a reload asked for while a build still loads is refused, and the running build reports to its
        // own listener with its own data.
        [Fact]
        public void ModelBuildersRefuseAReloadWhileBuildingAndReportTheRunningBuild()
        {
            var main = GameMain();
            var managers = new GameObject("Managers");
            managers.AddComponent<SELLEVIK.Chopin.Core.CpResourceManager>();
            managers.AddComponent<SELLEVIK.Chopin.Graphic.CpModelManager>();
            var info = CpCharacterModelContainer.Instance.CreateModelBuildInfo(main.UserInfo.CurrentCharacter);
            CpModelResourceTableAccessor.ModelTribeTable.AddData(new ModelTribeTable.ModelTribeData {
                tribe_id_ = info.AvatarInfo.Tribe, gender_ = info.AvatarInfo.Gender, asset_bundle_name_ = "Resources://Package/Test", prefab_name_ = "t999.prefab" });

            var controller = Resources.Load<RuntimeAnimatorController>("Test/Controller");
            var chara = CpCharacterModelFactory.CreateCharacterModelBuilder(CpCharacterModelFactory.BuilderType.Equipment, "chara", "Root", controller);
            var monster = CpCharacterModelFactory.CreateCharacterModelBuilder(CpCharacterModelFactory.BuilderType.Monster, "monster", "Root", controller);
            var monster_info = new CpModelBuildingInfomationPathDirect { AssetBundlePath = "Resources://Package/Test", PrefabName = "e999.prefab" };
            var first = new BuildListener();
            var second = new BuildListener();
            var monster_first = new BuildListener();
            var monster_second = new BuildListener();

            Assert.True(chara.RequestReload(info, "first", first));
            Assert.False(chara.RequestReload(info, "second", second));
            Assert.True(monster.RequestReload(monster_info, "first", monster_first));
            Assert.False(monster.RequestReload(monster_info, "second", monster_second));
            EngineHost.RunFrames(20);

            Assert.Equal(1, first.Done);
            Assert.Equal("first", first.Data);
            Assert.Equal(0, second.Done);
            Assert.Equal(1, monster_first.Done);
            Assert.Equal("first", monster_first.Data);
            Assert.Equal(0, monster_second.Done);
        }

        // Character models: the regret action fires its animator trigger, as the other actions do.
        [Fact]
        public void CharacterRegretActionFiresItsAnimatorTrigger()
        {
            var chara = new GameObject("chara").AddComponent<SELLEVIK.Chopin.Graphic.CpPlayerCharacter>();
            chara.SetAnimatorController(Resources.Load<RuntimeAnimatorController>("Test/Controller"));

            chara.Action(SELLEVIK.Chopin.Graphic.CpCharacter.ActionType.Regret, null);

            Assert.True(chara.ActiveAnimator.GetBool("Regret"));
        }

        // Equipment detail: the popup shown for an item of equipment, then a material, then the equipment again, shows the
        // icon in the layout of each.
        [Fact]
        public void EquipmentDetailPopupMovesItsIconToTheLayoutItShows()
        {
            var user = GameMain().UserInfo;
            EquipmentLevels();
            user.EquipmentContainer.ImportFromJSON(new Dictionary<string, object> { { "list", new List<object> { Item(1, kSword) } } });
            new GameObject("Managers").AddComponent<SELLEVIK.Chopin.Graphic.CpSpriteManager>();
            CpItemIcon.LoadPrefab();
            var popup = Object.Instantiate(Resources.Load<CpEquipmentStatusDetailPopup>("Test/EquipmentDetailPopup"));
            var ui = typeof(CpEquipmentStatusDetailPopup).GetField("ui_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(popup);
            ui.GetType().GetField("item_icon").SetValue(ui, null); // the popup makes its icon itself
            System.Func<string> icon_area = () => ((CpItemIcon)ui.GetType().GetField("item_icon").GetValue(ui)).transform.parent.name;

            popup.SetUp(user.EquipmentContainer.List[0], 1, "detail");
            Assert.Equal("popup_detail_item_img_var", icon_area());
            popup.SetUp(new ItemStatusInfo(kOre, 3, EnumDefine.ASSET_CATEGORY.MATERIA), 3, 99, 3, "detail");
            Assert.Equal("item_icon_area_var", icon_area());
            popup.SetUp(user.EquipmentContainer.List[0], 1, "detail");
            Assert.Equal("popup_detail_item_img_var", icon_area());
        }

        // The closet dialog opened over a scene that is not the closet scene: a long tap on an equipment icon opens no detail.
        [Fact]
        public void ClosetDialogOverAnotherSceneOpensNoEquipmentDetailOnALongTap()
        {
            var dialog = Resources.Load<CpClosetDialogFsm>("Closet/ClosetDialog");
            dialog.OwnerScene = Resources.Load<CpEquipmentChangeSceneFsm>("Scene/EquipmentChange");
            var details = typeof(CpClosetDialogFsm).GetNestedType("DetailsState", BindingFlags.NonPublic);
            var state = System.Activator.CreateInstance(details);
            details.GetField("closet_dialog_fsm_", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(state, dialog);

            details.GetMethod("ShowEquipmentDetail", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(state, new object[] { 0 });

            Assert.False((bool)details.GetField("is_show_details_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(state));
        }

        // The closet puts a set on through CpEquipmentBuilder: the worn mark moves from the old item to the new one,
        // a simulation only stores the id, no callback changes nothing, and removing empties the slot.
        [Fact]
        public void EquipmentBuilderMovesTheWornMarkWhenASlotChanges()
        {
            var user = GameMain().UserInfo;
            user.EquipmentContainer.ImportFromJSON(new Dictionary<string, object> { { "list", new List<object> { Item(1, kSword), Item(2, kSword) } } });
            var items = user.EquipmentContainer.List;
            var builder = CpEquipmentBuilder.Instance;
            ulong slot = 0;

            Assert.True(builder.ChangeEquipment(0, 1, slot, id => slot = id));
            Assert.Equal(1UL, slot);
            Assert.True(items[0].IsEquiped);
            builder.ChangeEquipment(0, 2, slot, id => slot = id);
            Assert.Equal(2UL, slot);
            Assert.False(items[0].IsEquiped);
            Assert.True(items[1].IsEquiped);

            builder.ChangeEquipment(0, 1, slot, id => slot = id, null, true);
            Assert.Equal(1UL, slot);
            Assert.False(items[0].IsEquiped);
            Assert.False(builder.ChangeEquipment(0, 2, slot, null));
            Assert.Equal(1UL, slot);

            items[0].IsEquiped = true;
            Assert.True(builder.RemoveEquipment(0, slot, id => slot = id));
            Assert.Equal(0UL, slot);
            Assert.False(items[0].IsEquiped);
        }

        // Character make: the palette colours of the avatar's choice, from the tribe surface table.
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

        // Character make: the menu's decision button is enabled when the screen makes it selectable, and disabled when not.
        [Fact]
        public void CharacterMakeDecisionButtonFollowsItsSelectableState()
        {
            var menu = new GameObject("CharaMakeMenu").AddComponent<CpCharacterMakeMenuBinder>();
            var decision = ScreensTests.SerializedField(menu, "button_decision_", new GameObject("Decision").AddComponent<UnityEngine.UI.Button>());

            menu.SetDecisionButtonState(true);
            Assert.True(decision.interactable);
            menu.SetDecisionButtonState(false);
            Assert.False(decision.interactable);
        }

        // Faith sets: a set cell set up again with a set that has fewer slots shows the slots it lacks empty, and their taps
        // report their own slot.
        [Fact]
        public void FaithSetCellSetUpAgainShowsTheSlotsTheSetLacksEmpty()
        {
            GameMain();
            TextTablePeer.SetLocale("ja-JP"); // the sets' default names
            TextTablePeer.Initialize(new TextJaJpTable());
            var faiths = new FaithContainer();
            foreach (var (id, name) in new[] { (71UL, "Ayla"), (72UL, "Bors"), (73UL, "Cid") })
                faiths.List.Add(new FaithInfo { UserFaithId = id, FaithData = new FaithTable.FaithData { name_ = name } });
            var full = new FaithSetInfo(1);
            var one = new FaithSetInfo(2);
            for (int slot = 1; slot <= 3; slot++)
                full.CharacterFaithInfoList.Add(new CharacterFaithInfo(slot, 70UL + (ulong)slot, 0));
            one.CharacterFaithInfoList.Add(new CharacterFaithInfo(1, 73UL, 0));
            var cell = Object.Instantiate(Resources.Load<GameObject>("Test/FaithSetCell")).GetComponent<FaithSetCell>();
            var tapped = new List<int>();

            cell.Setup(full, faiths, null, tapped.Add, null, null);
            cell.Setup(one, faiths, null, tapped.Add, null, null);

            var third = cell.transform.Find("faithslot_3");
            Assert.Equal("Cid", cell.transform.Find("faithslot_1").Find("tx_name").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("", third.Find("tx_name").GetComponent<UnityEngine.UI.Text>().text);
            third.Find("faith_cell").GetComponent<FaithCell>().OnFaithCellClick(null);
            Assert.Equal(new[] { 3 }, tapped);
        }

        // Selling, on the sell scene the blacksmith opens: the list leaves the worn item out, the automatic choice is
        // confirmed with its price, and the sale sent to the game API takes the items out of the box and sets the gil it
        // answers. A CACHE_INVALIDATION answer ends the sale with nothing removed.
        [Fact]
        public void SellSceneSellsTheConfirmedItemsThroughTheGameApi()
        {
            EngineHost.Reset();
            GameStart.Start();
            try
            {
                var main = StartedGame();
                var user = main.UserInfo;
                user.EquipmentContainer.ImportFromJSON(new Dictionary<string, object> { { "list", new List<object> {
                    Item(1, kHelm), Item(2, kSword, 0, true), Item(3, kSword), Item(4, kSword) } } });
                user.CurrentCharacter.EquipmentInfo.MainWeaponId = 4;
                var auto = main.LocalData.AutoSelectInfo; // the user's automatic choice settings
                auto.only_adaman_ = false;
                auto.only_1_level_ = false;
                auto.max_rarity_ = EnumDefine.RARITY.S;
                int result = 0;
                GameStart.GameApi.On<ExecuteSellEquipRequest, ExecuteSellEquipResponse>(r => new ExecuteSellEquipResponse { result = result, gil = 5000 });
                // the list's cells, as the blacksmith menu queues them
                GameObjectCacher.GetInstance().AddInstantiateQue(Resources.Load<GameObject>("Test/SellCell"), CpSelectEquipTableViewController.CellKey, 1);

                main.ChangeScene("SellItem", null);
                Pump(100);
                var scene = main.TopScene.GameObject.GetComponent<CpSellItemSceneFsm>();
                Assert.Equal(new ulong[] { 3, 2, 1 }, scene.SelectItemUI.EquipmentList.ConvertAll(x => x.UserEquipmentId)); // in the saved sort order

                Tap(scene.SelectItemUI, "btn_omakase_var");
                Assert.Equal("400", scene.ConfirmUI.transform.Find("cost_var").GetComponent<UnityEngine.UI.Text>().text); // rarity 1 and 2 at level 1
                Tap(scene.ConfirmUI, "btn_ok_var");
                var sold = (ExecuteSellEquipRequest)GameStart.GameApi.Requests.FindLast(r => r is ExecuteSellEquipRequest);
                Assert.Equal(new ulong[] { 3, 1 }, sold.ueidList);
                Assert.Equal(new ulong[] { 2, 4 }, user.EquipmentContainer.List.ConvertAll(x => x.UserEquipmentId));
                Assert.Equal(5000, user.UserGil.Value);
                Assert.Empty(scene.SelectedMaterials);

                user.UserGil.Value = 10;
                user.CurrentCharacter.EquipmentInfo.MainWeaponId = 0;
                user.EquipmentContainer.List[1].IsEquiped = false;
                result = (int)CpDefine.ApiResultCode.CACHE_INVALIDATION;
                scene.SelectItemUI.SelectMaterials(new List<CpEquipmentStatusInfo> { user.EquipmentContainer.List[1] });
                Tap(scene.SelectItemUI, "btn_ok_var");
                Tap(scene.ConfirmUI, "btn_ok_var");
                Assert.Equal(new ulong[] { 2, 4 }, user.EquipmentContainer.List.ConvertAll(x => x.UserEquipmentId));
                Assert.Equal(10, user.UserGil.Value);
                Assert.Empty(scene.SelectedMaterials);
            }
            finally
            {
                GameStart.GameServer.Dispose();
            }
        }

        // The character top: after a menu button the scene has no screen for (the job button) the input guard comes down
        // again, so the auxiliary equipment button still opens its panel.
        [Fact]
        public void CharacterTopLeavesInputOpenAfterAButtonThatLeadsNowhere()
        {
            EngineHost.Reset();
            GameStart.Start();
            var models = CpCharacterModelContainer.Instance.ListContainer; // the scene shows the user's model, at index 0
            models.Insert(0, CpCharacterModelFactory.CreateCharacterModelBuilder(
                CpCharacterModelFactory.BuilderType.Equipment, "chara", "Root", Resources.Load<RuntimeAnimatorController>("Test/Controller")));
            try
            {
                var main = StartedGame();
                var prefab = Resources.Load<GameObject>("Scene/CharacterTop"); // the character set starts it by a name it keeps
                var numerals = new List<Sprite>();
                for (int i = 0; i < 10; i++) numerals.Add(Sprite.Create(null, new Rect(), Vector2.zero));
                ScreensTests.SerializedField(prefab.GetComponent<CpCharacterTopSceneFsm>(), "sprite_list_numeric_large_", numerals); // total power digits
                Resources.Register("Scene/CharacterTop", prefab);

                main.ChangeScene("CharacterTop", null);
                Pump(100);
                var scene = main.TopScene.GameObject.GetComponent<CpCharacterTopSceneFsm>();
                scene.CharacterTopButtonEvent.OnPressed(new GameObject("chara_5000_btn_02"));
                Pump(5);
                Assert.False(scene.GuardCollision.activeSelf);
                scene.CharacterTopButtonEvent.OnPressed(new GameObject("chara_5000_btn_04"));
                Pump(5);
                Assert.True(scene.AuxiliaryEquipment.activeSelf);
            }
            finally
            {
                GameStart.GameServer.Dispose();
                EngineHost.Reset(); // the scene lets go of the model before it leaves the list
                models.RemoveAt(0);
            }
        }

        // A tap on the named button of a popup, then frames with time for the game API's answers.
        static void Tap(Component popup, string button)
        {
            popup.transform.Find(button).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Pump(100);
        }

        static void Pump(int frames)
        {
            for (int i = 0; i < frames; i++) { EngineHost.Frame(); System.Threading.Thread.Sleep(5); }
        }

        // Strengthening's gauge: a gain of one level that ends on a full gauge shows one level-up, then completes.
        [Fact]
        public void StrengtheningGaugeShowsOneLevelUpForOneLevelEndingFull()
        {
            EngineHost.Reset();
            var gauge = new GameObject("Gauge").AddComponent<CpStrengtheningLevelUpGauge>();
            var mask = ScreensTests.SerializedField(gauge, "gage_mask_var", (RectTransform)new GameObject("Mask").transform);
            mask.sizeDelta = new Vector2(200f, 10f);
            ScreensTests.SerializedField(gauge, "level_up_go_locator_", new GameObject("Locator"));
            ScreensTests.SerializedField(gauge, "level_up_go_base_", new GameObject("LevelUp").AddComponent<CpStrengtheningLevelUp>());
            int level_ups = 0;
            bool completed = false;
            gauge.OnLevelUpEvent += () => level_ups++;
            gauge.OnCompleteEvent += () => completed = true;

            gauge.SetUp(1, 0.5f, 2, 1.0f);
            gauge.Open();
            gauge.Play();
            for (int i = 0; i < 300 && !completed; i++) EngineHost.Frame();

            Assert.True(completed);
            Assert.Equal(1, level_ups);
            Assert.Equal(200f, mask.sizeDelta.x);
        }

        // Selling: the automatic choice by itself leaves worn items alone, keeps to the rarity cap and stops at the count asked for.
        [Fact]
        public void SellAutoSelectionSkipsWornItemsAndKeepsToRarityAndCount()
        {
            var user = GameMain().UserInfo;
            user.EquipmentContainer.ImportFromJSON(new Dictionary<string, object> { { "list", new List<object> {
                Item(1, kHelm), Item(2, kSword), Item(3, kSword) } } });
            var items = user.EquipmentContainer.List;
            items[1].IsEquiped = true;
            var auto = new CpAutoSelectInfo { max_rarity_ = EnumDefine.RARITY.S, only_1_level_ = false, only_adaman_ = false };

            Assert.Equal(new ulong[] { 3, 1 }, auto.AutoSelectMaterial(null, null, items, 10).ConvertAll(x => x.UserEquipmentId));
            Assert.Single(auto.AutoSelectMaterial(null, null, items, 1));
            auto.max_rarity_ = EnumDefine.RARITY.D; // rarity 1: the helm (rarity 2) is left
            Assert.Equal(new ulong[] { 3 }, auto.AutoSelectMaterial(null, null, items, 10).ConvertAll(x => x.UserEquipmentId));
        }

        // Automatic choice: with the skill option off, an item that holds an ability is not chosen as material.
        [Fact]
        public void AutoSelectionLeavesItemsWithAnAbilityWhenTheSkillOptionIsOff()
        {
            var user = GameMain().UserInfo;
            var with_ability = Item(2, kSword);
            with_ability["a1"] = 41;
            user.EquipmentContainer.ImportFromJSON(new Dictionary<string, object> { { "list", new List<object> { Item(1, kSword), with_ability } } });
            var auto = new CpAutoSelectInfo { only_1_level_ = false, only_adaman_ = false, has_ability_ = false };

            Assert.Equal(new ulong[] { 1 }, auto.AutoSelectMaterial(null, null, user.EquipmentContainer.List, 10).ConvertAll(x => x.UserEquipmentId));
        }
    }
}
