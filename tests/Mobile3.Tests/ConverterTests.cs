/*
 * Checks two display converters under the invariant culture: byte counts turned into a size text,
 * and millisecond counts turned into a clock text.
 */
using System.Globalization;
using Mobile3.Converters;
using Xunit;

namespace Mobile3.Tests
{
    public class ConverterTests
    {
        [Theory]
        [InlineData(0L, "0KB")]
        [InlineData(1023L, "0KB")]
        [InlineData(1048575L, "1023KB")]
        [InlineData(1048576L, "1MB")]
        [InlineData(5500000L, "5MB")]
        public void BytesShowAsWholeKilobytesBelowAMebibyteElseMegabytes(long bytes, string shown)
        {
            // 1023 bytes give 0KB and 1048575 give 1023KB, so sizes are truncated, not rounded;
            // 5500000 bytes are about 5.2 MiB and show as 5MB.
            Assert.Equal(shown, new LongToBytesStringConverter().Convert(bytes, typeof(string), null, CultureInfo.InvariantCulture));
        }

        [Theory]
        [InlineData(0L, "00:00:00")]
        [InlineData(59999L, "00:00:59")]
        [InlineData(3600000L, "01:00:00")]
        [InlineData(90061000L, "01:01:01")]
        public void DurationsShowAsHoursMinutesSecondsWrappingAtADay(long milliseconds, string shown)
        {
            // 90061000 ms is 25 h 1 min 1 s and shows as 01:01:01, so whole days are dropped;
            // 59999 ms shows as 59 seconds.
            Assert.Equal(shown, new LongToDurationConverter().Convert(milliseconds, typeof(string), null, CultureInfo.InvariantCulture));
        }
    }
}
