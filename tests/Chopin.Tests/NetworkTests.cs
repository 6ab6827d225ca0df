using System.Collections.Generic;
using System.IO;
using SELLEVIK.Chopin;
using Valvador.MessagePack;
using Xunit;

namespace Chopin.Tests
{
    public class NetworkTests
    {
        static GetPresentsRequest SampleRequest()
        {
            var request = new GetPresentsRequest();
            request.commandkey = "12345";
            request.UserPresentBoxIdList = new List<int> { 1, 300, -7 };
            request.clientContainerIdList = new List<int>();
            return request;
        }

        static void AssertSameRequest(GetPresentsRequest expected, GetPresentsRequest actual)
        {
            Assert.Equal(expected.commandkey, actual.commandkey);
            Assert.Equal(expected.UserPresentBoxIdList, actual.UserPresentBoxIdList);
            Assert.Equal(expected.clientContainerIdList, actual.clientContainerIdList);
        }

        [Fact]
        public void NpMessagePackPacksARequestAndUnpacksAnEqualOne()
        {
            var packer = new NpMessagePack();
            var stream = new MemoryStream();
            packer.Pack(SampleRequest(), stream);
            AssertSameRequest(SampleRequest(), packer.Unpack<GetPresentsRequest>(stream.ToArray()));
        }
    }
}
