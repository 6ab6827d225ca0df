using System.Text;
using SELLEVIK.Chopin.Core;
using Xunit;

namespace Chopin.Tests
{
    public class CoreTests
    {
        [Fact]
        public void Crc32OfKnownInputIsTheStandardCheckValue()
        {
            Assert.Equal(0xCBF43926u, CpCrc32.Compute(Encoding.ASCII.GetBytes("123456789")));
            Assert.Equal(0u, CpCrc32.Compute(new byte[0]));
        }
    }
}
