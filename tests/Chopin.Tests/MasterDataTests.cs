using System.Collections.Generic;
using System.IO;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using Xunit;

namespace Chopin.Tests
{
    public class MasterDataTests
    {
        // A packed table: its row list under the table's field name, each row its columns in CpSerializeField order.
        static byte[] Pack(params object[][] rows)
        {
            var stream = new MemoryStream();
            CpInazumaMsgPack.Pack(new Dictionary<string, object> { { "data_list", new List<object[]>(rows) } }, stream);
            return stream.ToArray();
        }

        [Fact]
        public void PackedTableRowsFillTheirColumnsByCpSerializeFieldPosition()
        {
            var table = (TextJaJpTable)CpInazumaMsgPack.Unpack(Pack(new object[] { 10001, "通信エラー" }, new object[] { 10002, "再試行" }), typeof(TextJaJpTable));

            Assert.Equal(new[] { 10001, 10002 }, table.GetAllData.ConvertAll(x => x.TextId));
            Assert.Equal("再試行", table.GetAllData[1].Text);
        }

        [Fact]
        public void ExperiencePeerFindsLevelsOfOneTypeByExperienceThresholds()
        {
            int user = (int)EnumDefine.EXPERIENCE_TYPE.USER_RANK, job = (int)EnumDefine.EXPERIENCE_TYPE.JOB_LEVEL;
            var table = (ExperienceTable)CpInazumaMsgPack.Unpack(Pack(
                new object[] { 1, user, 1, 0, 0 }, new object[] { 2, user, 2, 100, 0 }, new object[] { 3, user, 3, 250, 0 },
                new object[] { 4, job, 1, 0, 0 }, new object[] { 5, job, 2, 50, 0 }), typeof(ExperienceTable));

            ExperienceTablePeer.Initialize(table);

            Assert.Equal(2, ExperienceTablePeer.CalcLevelByExp(EnumDefine.EXPERIENCE_TYPE.USER_RANK, 180));
            Assert.Equal(3, ExperienceTablePeer.CalcLevelByExp(EnumDefine.EXPERIENCE_TYPE.USER_RANK, 999));
            Assert.Equal(2, ExperienceTablePeer.CalcLevelByExp(EnumDefine.EXPERIENCE_TYPE.USER_RANK, 999, 2));
            Assert.Equal(2, ExperienceTablePeer.CalcLevelByExp(EnumDefine.EXPERIENCE_TYPE.JOB_LEVEL, 180));
            Assert.Equal(100, ExperienceTablePeer.CalcExpByLevel(EnumDefine.EXPERIENCE_TYPE.USER_RANK, 2));
            // A level no row has gives the empty row.
            Assert.Equal(0, ExperienceTablePeer.GetDataByLevel(EnumDefine.EXPERIENCE_TYPE.USER_RANK, 9).ExperienceId);
            Assert.Empty(ExperienceTablePeer.GetDatas(EnumDefine.EXPERIENCE_TYPE.FAITH_LEVEL));
        }
    }
}
