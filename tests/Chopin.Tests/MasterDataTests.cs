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
    }
}
