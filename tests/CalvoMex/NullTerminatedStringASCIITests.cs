using System.Collections.Generic;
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
            // The return value counts the bytes taken from offset 1, terminator included: 'E',
            // 'Z', 0 gives 3. The trailing 'x' is never read.
            int read = NullTerminatedStringASCII.ParseBytes(bytes, 1, out var parsed);
            Assert.Equal(3, read);
            Assert.Equal("EZ", (string)parsed);
            Assert.Equal(new byte[] { (byte)'E', (byte)'Z', 0 }, parsed.GetBytes());
        }

        [Fact]
        public void EqualTextsAreOneKeyAndDifferFromNull()
        {
            // Equal texts must hash and compare equal, or a second instance would not be found in
            // the set.
            var names = new HashSet<NullTerminatedStringASCII> { (NullTerminatedStringASCII)"Channel 1" };

            Assert.Contains((NullTerminatedStringASCII)"Channel 1", names);
            // Comparing with null on either side gives "not equal" and does not throw.
            Assert.False((NullTerminatedStringASCII)"Channel 1" == null);
            Assert.True(null != (NullTerminatedStringASCII)"Channel 1");
        }
    }
}
