/*
 * Tests Utility.CalculateLevel on buffers of 16-bit samples that Samples builds, with bytes in the
 * machine's own order as Buffer.BlockCopy copies them.
 */
using System;
using Mobile3;
using Xunit;

namespace Mobile3.Tests
{
    public class CalculateLevelTests
    {
        /// <summary>
        /// Two bytes per sample.
        /// </summary>
        static byte[] Samples(params short[] samples)
        {
            var bytes = new byte[samples.Length * 2];
            Buffer.BlockCopy(samples, 0, bytes, 0, bytes.Length);
            return bytes;
        }

        [Fact]
        public void SilenceIsZeroAndFullScaleIsOne()
        {
            Assert.Equal(0f, Utility.CalculateLevel(new byte[800], 0, 0, true, true, false));
            // short.MinValue has magnitude 32768, which is full scale, so the level is 1.
            Assert.Equal(1f, Utility.CalculateLevel(Samples(0, short.MinValue, 0), 0, 0, true, true, false));
        }

        [Fact]
        public void TheLevelIsThePeakOfTheSixteenBitSamples()
        {
            // The peak magnitude is 16384, and 16384 / 32768 gives 0.5; the other samples are
            // smaller.
            Assert.Equal(0.5f, Utility.CalculateLevel(Samples(100, -16384, 8000), 0, 0, true, true, false));
        }

        [Fact]
        public void OffsetAndTrailingBytesLeaveSamplesOut()
        {
            var buffer = Samples(32000, 100, 200, 32000);
            // Skipping two bytes at each end leaves only 100 and 200, so the level is 200 / 32768.
            Assert.Equal(200 / 32768f, Utility.CalculateLevel(buffer, 2, 2, true, true, false));
        }
    }
}
