using System.Text;
using Xunit;

namespace Tests.Net
{
    public class CRCTests
    {
        // DebugFile logs a bundle's CRC16 to compare copies: the standard check value of
        // "123456789" and a one-byte change that must change it.
        [Fact]
        public void CRC16GivesTheCheckValueAndSeesAChangedByte()
        {
            byte[] data = Encoding.ASCII.GetBytes("123456789");
            Assert.Equal("BB3D", CRC.CRC16Str(data));
            data[4] ^= 1;
            Assert.NotEqual("BB3D", CRC.CRC16Str(data));
            Assert.Equal("0000", CRC.CRC16Str(new byte[0]));
        }
    }
}
