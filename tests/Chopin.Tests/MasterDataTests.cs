/*
 * Tests that master data rows unpack into typed tables and that the static peer classes answer
 * lookups from them. Pack builds a table the way CpInazumaMsgPack expects, with the rows under
 * data_list, and Unpack is then given the table type. One CpMasterData is attached to the scene's
 * CpGameMain through reflection when the class loads. Tests that assign a table on it depend on
 * the peers reading that same object. The two CpMasterDataLoad tests get the nested MountMemory
 * step by reflection, set its private fields by hand, and then run its coroutine or its Exit
 * directly.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using UnityEngine;
using Xunit;

namespace Chopin.Tests
{
    /// <summary>
    /// Sharing the Engine collection with NetworkEngineTests stops xUnit from running the two
    /// classes in parallel, because both reach the scene's CpGameMain.
    /// </summary>
    [Collection("Engine")]
    public class MasterDataTests
    {
        // A packed table: its row list under the table's field name, each row its columns in CpSerializeField order.
        static byte[] Pack(params object[][] rows)
        {
            var stream = new MemoryStream();
            // Each object[] is one row, so passing no rows packs an empty list under the key.
            CpInazumaMsgPack.Pack(new Dictionary<string, object> { { "data_list", new List<object[]>(rows) } }, stream);
            return stream.ToArray();
        }

        // The program hands the master data on through CpGameMain.MasterData, which MasterDataPeer finds once and keeps.
        static readonly CpMasterData master_data_ = JoinMasterData();

        /// <summary>
        /// Finds the scene's CpGameMain or creates one, gives it a master data if its private field
        /// is empty, and returns the object MasterDataPeer hands out.
        /// </summary>
        static CpMasterData JoinMasterData()
        {
            var game_main = Object.FindObjectOfType<CpGameMain>() ?? new GameObject("GameMain").AddComponent<CpGameMain>();
            var field = typeof(CpGameMain).GetField("master_data_", BindingFlags.NonPublic | BindingFlags.Instance);
            // Filling the field only when it is null keeps a master data that is already in place.
            // Every test in the class therefore shares one object.
            if (field.GetValue(game_main) == null)
                field.SetValue(game_main, new CpMasterData());
            // Returning the peer's object, not the new instance, means that later writes land on
            // the object the peers read.
            return MasterDataPeer.GetMasterData();
        }

        [Fact]
        public void PackedTableRowsFillTheirColumnsByCpSerializeFieldPosition()
        {
            // Column 0 of each row goes to TextId and column 1 goes to Text.
            var table = (TextJaJpTable)CpInazumaMsgPack.Unpack(Pack(new object[] { 10001, "通信エラー" }, new object[] { 10002, "再試行" }), typeof(TextJaJpTable));

            // ConvertAll keeps row order, so this checks both the ids and their order.
            Assert.Equal(new[] { 10001, 10002 }, table.GetAllData.ConvertAll(x => x.TextId));
            Assert.Equal("再試行", table.GetAllData[1].Text);
        }

        [Fact]
        public void ExperiencePeerFindsLevelsOfOneTypeByExperienceThresholds()
        {
            // Each row is an id, an experience type, a level, the experience needed for that
            // level, and a final 0 column. USER_RANK levels start at 0, 100 and 250. JOB_LEVEL
            // levels start at 0 and 50.
            int user = (int)EnumDefine.EXPERIENCE_TYPE.USER_RANK, job = (int)EnumDefine.EXPERIENCE_TYPE.JOB_LEVEL;
            var table = (ExperienceTable)CpInazumaMsgPack.Unpack(Pack(
                new object[] { 1, user, 1, 0, 0 }, new object[] { 2, user, 2, 100, 0 }, new object[] { 3, user, 3, 250, 0 },
                new object[] { 4, job, 1, 0, 0 }, new object[] { 5, job, 2, 50, 0 }), typeof(ExperienceTable));

            // The peer is initialized straight from this table, not through the shared master
            // data.
            ExperienceTablePeer.Initialize(table);

            // 180 passes the 100 threshold but not 250, so the level is 2.
            Assert.Equal(2, ExperienceTablePeer.CalcLevelByExp(EnumDefine.EXPERIENCE_TYPE.USER_RANK, 180));
            // 999 is past the last USER_RANK threshold, so the highest level, 3, comes back.
            Assert.Equal(3, ExperienceTablePeer.CalcLevelByExp(EnumDefine.EXPERIENCE_TYPE.USER_RANK, 999));
            // The same 999 with a third argument of 2 gives 2, so that argument limits the level
            // returned.
            Assert.Equal(2, ExperienceTablePeer.CalcLevelByExp(EnumDefine.EXPERIENCE_TYPE.USER_RANK, 999, 2));
            // Only JOB_LEVEL rows count here: 180 passes 50, and there is no level 3, so the
            // result is 2.
            Assert.Equal(2, ExperienceTablePeer.CalcLevelByExp(EnumDefine.EXPERIENCE_TYPE.JOB_LEVEL, 180));
            Assert.Equal(100, ExperienceTablePeer.CalcExpByLevel(EnumDefine.EXPERIENCE_TYPE.USER_RANK, 2));
            // A level no row has gives the empty row.
            Assert.Equal(0, ExperienceTablePeer.GetDataByLevel(EnumDefine.EXPERIENCE_TYPE.USER_RANK, 9).ExperienceId);
            // A type with no rows gives an empty collection rather than null.
            Assert.Empty(ExperienceTablePeer.GetDatas(EnumDefine.EXPERIENCE_TYPE.FAITH_LEVEL));
        }

        [Fact]
        public void AbilityActionGroupsOfOneGroupComeInOrderNo()
        {
            // columns: ability_action_group_id, ability_action_id, action_group, order_no, delete_flg
            master_data_.AbilityActionGroupTable = (AbilityActionGroupTable)CpInazumaMsgPack.Unpack(Pack(
                new object[] { 1, 11, 7, 3, 0 }, new object[] { 2, 12, 8, 1, 0 }, new object[] { 3, 13, 7, 1, 0 }, new object[] { 4, 14, 7, 2, 0 }),
                typeof(AbilityActionGroupTable));

            // Group 7 holds ids 1, 3 and 4 with order_no 3, 1 and 2. Sorting by order_no gives 3,
            // 4, 1. Id 2 is left out because it belongs to group 8.
            var list = AbilityActionGroupTablePeer.GetListByAbilityGroup(7);

            Assert.Equal(new[] { 3, 4, 1 }, list.ConvertAll(x => x.AbilityActionGroupId));
            // A group no row has gives an empty list.
            Assert.Empty(AbilityActionGroupTablePeer.GetListByAbilityGroup(99));
        }

        [Fact]
        public void LookupOfAnIdNoRowHasGivesADefaultRecord()
        {
            // The table is created empty, so no id can match.
            master_data_.TutorialPopupTable = ScriptableObject.CreateInstance<TutorialPopupTable>();

            var data = TutorialPopupTablePeer.GetByPk(12345);

            Assert.NotNull(data);
            // A missing id gives a record with default values, unlike EquipmentKindTablePeer,
            // which gives null.
            Assert.Equal(0, data.TutorialPopupId);
        }

        [Fact]
        public void EquipmentKindLookupOfAnAbsentOrDeletedIdGivesNoRow()
        {
            master_data_.EquipmentKindTable = ScriptableObject.CreateInstance<EquipmentKindTable>();
            master_data_.EquipmentKindTable.AddData(new EquipmentKindTable.EquipmentKindData { equipment_kind_id_ = 3, equipment_kind_job_ = 2 });
            // Row 4 carries delete_flg_ 1, so the lookup must skip it even though its id is
            // present.
            master_data_.EquipmentKindTable.AddData(new EquipmentKindTable.EquipmentKindData { equipment_kind_id_ = 4, equipment_kind_job_ = 2, delete_flg_ = 1 });

            Assert.Equal(2, EquipmentKindTablePeer.GetByPk(3).EquipmentKindJob);
            Assert.Null(EquipmentKindTablePeer.GetByPk(4));
            Assert.Null(EquipmentKindTablePeer.GetByPk(99));
        }

        [Fact]
        public void TextTableInJaJpGivesTheRowTextOfAKey()
        {
            // Row 20000 holds a {0} placeholder that GetText fills from its extra argument.
            var table = (TextJaJpTable)CpInazumaMsgPack.Unpack(Pack(new object[] { 10001, "通信エラー" }, new object[] { 20000, "{0}を入手" }), typeof(TextJaJpTable));

            // The locale is set before Initialize, the same order the load test uses.
            TextTablePeer.SetLocale("ja-JP");
            TextTablePeer.Initialize(table);

            // The number in each KEY name matches the text id of its row.
            Assert.Equal("通信エラー", TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10001));
            Assert.Equal("ギルを入手", TextTablePeer.GetText(TextTablePeer.KEY.COMMON_20000, "ギル"));
            // A key no row has reads as empty.
            Assert.Equal(string.Empty, TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_10002));
        }

        /// <summary>
        /// Listens for the load's progress and completion, and acts only on completion.
        /// </summary>
        sealed class LoadListener : ICpGameDataLoadListener
        {
            public System.Action Completed;
            public void OnProgress(object sender, int count, int rmax, CpGameDataLoadBase.LOAD_STATE ls) { }
            public void OnSingleProgress(object sender, double per, CpGameDataLoadBase.LOAD_STATE ls) { }
            /// <summary>
            /// Completed has to be set before the load finishes, because it is called without a
            /// null check.
            /// </summary>
            public void OnComplete(object sender, CpGameDataLoadBase.RESULT_TYPE result) { Completed(); }
        }

        // The master data step, once its tables are in, hands the user's dungeon clears to the master data before it
        // reports the load complete.
        [Fact]
        public void MasterDataLoadReportsCompleteWithTheUsersDungeonClearsInPlace()
        {
            // Every writable ScriptableObject property that is still null gets an empty instance,
            // so no table is missing on the shared master data. Tables that other tests set stay
            // as they are.
            foreach (var table in typeof(CpMasterData).GetProperties())
            {
                if (typeof(ScriptableObject).IsAssignableFrom(table.PropertyType) && table.CanWrite && table.GetValue(master_data_) == null)
                    table.SetValue(master_data_, ScriptableObject.CreateInstance(table.PropertyType));
            }
            TextTablePeer.SetLocale("ja-JP");
            var game_main = Object.FindObjectOfType<CpGameMain>() ?? new GameObject("GameMain").AddComponent<CpGameMain>();
            var user = new CpUserInfo();
            typeof(CpGameMain).GetField("user_info_", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game_main, user);
            // The clear is recorded only on the user info. It must appear on the master data by
            // the time completion is reported.
            user.DungeonClearContainer.AddClearedWorldDungeonId(402);
            var load = new GameObject("MasterDataLoad").AddComponent<CpMasterDataLoad>();
            bool cleared = false;
            // The check runs when completion is reported. It passes only if the step handed the
            // clears over before OnComplete.
            load.AddListener(new LoadListener { Completed = () => cleared = master_data_.CheckClearedDungeon(402) });

            // the step once the bundle is unpacked
            var step = typeof(CpMasterDataLoad).GetNestedType("MountMemory", BindingFlags.NonPublic);
            var mount = System.Activator.CreateInstance(step);
            // These are the private fields the step reads. fsm_ is the loader that reports to the
            // listener.
            foreach (var field in new Dictionary<string, object> { { "fsm_", load }, { "game_main_", game_main }, { "master_data_", master_data_ }, { "asset_bundle_", AssetBundle.LoadFromMemory(new byte[0]) } })
                step.GetField(field.Key, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(mount, field.Value);
            var run = (System.Collections.IEnumerator)step.GetMethod("LoadAllTables", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mount, null);
            // Stepping the enumerator to its end runs the whole coroutine at once, with no frames
            // in between, and ignores every value it yields.
            while (run.MoveNext()) { }

            Assert.True(cleared);
        }

        // The loader initialized (as a new load does) while the unpacked bundle's tables still load: the step left
        // unloads the bundle along with the stopped loading, so the next load can unpack it again.
        [Fact]
        public void MasterDataLoadInitializedWhileTablesLoadUnloadsTheBundle()
        {
            var load = new GameObject("MasterDataLoad").AddComponent<CpMasterDataLoad>();
            var step = typeof(CpMasterDataLoad).GetNestedType("MountMemory", BindingFlags.NonPublic);
            var mount = System.Activator.CreateInstance(step);
            step.GetField("fsm_", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(mount, load);
            var bundle = AssetBundle.LoadFromMemory(new byte[0]);

            // the unpacker hands the bundle over, then Initialize exits the current step
            step.GetMethod("OnComplete_Unpack", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mount, new object[] { bundle });
            step.GetMethod("Exit").Invoke(mount, null);

            // Exit must unload the bundle, so that a later load can load the same bundle again.
            Assert.DoesNotContain(bundle, AssetBundle.GetAllLoadedAssetBundles());
        }
    }
}
