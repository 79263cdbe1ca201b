using CalvoMex.DataTypes.String;
using Xunit;

namespace Tests.CalvoMex
{
    public class NullTerminatedStringASCIITests
    {
        [Fact]
        public void ParseBytesStopsAtTheTerminatorAndRoundTrips()
        {
            var bytes = new byte[] { 0xFF, (byte)'E', (byte)'Z', 0, (byte)'x' };
            int read = NullTerminatedStringASCII.ParseBytes(bytes, 1, out var parsed);
            Assert.Equal(3, read);
            Assert.Equal("EZ", (string)parsed);
            Assert.Equal(new byte[] { (byte)'E', (byte)'Z', 0 }, parsed.GetBytes());
        }
    }
}
