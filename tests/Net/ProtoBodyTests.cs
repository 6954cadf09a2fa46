using NetClient;
using Xunit;

namespace Tests.Net
{
    public class ProtoBodyTests
    {
        // The login request is packed and read back in the same order; Size counts the fixed part
        // and each string with its terminator.
        [Fact]
        public void AccLoginPacksAndUnpacksInTheSameOrder()
        {
            AccLogin sent = new AccLogin { _sg_id = 7, _acc_name = "player", _password = "pw", _extra = null };
            ProtoBodyStream ps = new ProtoBodyStream(sent.Size);
            sent.Pack(ps);
            Assert.Equal(4 + 7 + 3 + 1, sent.Size);

            byte[] bytes = ps.GetBytes();
            AccLogin read = new AccLogin();
            Assert.True(read.Unpack(new ProtoBodyStream(ref bytes)));
            Assert.Equal(7u, read._sg_id);
            Assert.Equal("player", read._acc_name);
            Assert.Equal("pw", read._password);
        }

        // A request without a body packs to its header alone: the size field is absent.
        [Fact]
        public void ARequestWithoutABodyPacksToItsHeaderOnly()
        {
            byte[] bytes = new ProtoSend(OutCodes.GetServerTime, MessageType.Request, Proto.dest_z, (IProtoBody)null).Pack();
            Assert.Equal(0, bytes[0] & 0xC0);
        }
    }
}
