/*
 * Tests Utility.CreateWaveFile, which wraps the recorder's temp.pcm from the audio folder in a
 * 44-byte WAV header, and its false result when there is no recording. Each test gets a new temp
 * folder, set as XDG_DOCUMENTS_DIR, which Dispose deletes.
 */
using System;
using System.IO;
using System.Linq;
using Mobile3;
using Xunit;

namespace Mobile3.Tests
{
    public class WaveFileTests : IDisposable
    {
        readonly string _folder = Path.Combine(Path.GetTempPath(), "mobile3-wave-" + Guid.NewGuid().ToString("N"));

        public WaveFileTests()
        {
            Directory.CreateDirectory(_folder);
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", _folder);
        }

        public void Dispose() => Directory.Delete(_folder, true);

        [Fact]
        public void CreateWaveFileWrapsTheRecordersPcmInAWaveHeader()
        {
            // 1600 bytes counting 0 to 255 and wrapping, so every data position can be checked
            // after the header.
            var pcm = Enumerable.Range(0, 1600).Select(i => (byte)i).ToArray();
            File.WriteAllBytes(Path.Combine(Utility.GetAudioFolderPath(), "temp.pcm"), pcm);
            var wav = Path.Combine(_folder, "take.wav");

            Assert.True(Utility.CreateWaveFile(wav, 1));

            var bytes = File.ReadAllBytes(wav);
            using var reader = new BinaryReader(new MemoryStream(bytes));
            Assert.Equal("RIFF", new string(reader.ReadChars(4)));
            // 1600 data bytes plus 36 header bytes after this field gives 1636.
            Assert.Equal(1600 + 36, reader.ReadInt32());
            Assert.Equal("WAVEfmt ", new string(reader.ReadChars(8)));
            Assert.Equal(16, reader.ReadInt32());
            Assert.Equal(1, reader.ReadInt16());
            Assert.Equal(1, reader.ReadInt16());
            Assert.Equal(AppConstants.SampleRateInHz, reader.ReadInt32());
            // The byte rate is the sample rate times 2 bytes per mono 16-bit sample.
            Assert.Equal(AppConstants.SampleRateInHz * 2, reader.ReadInt32());
            Assert.Equal(2, reader.ReadInt16());
            Assert.Equal(16, reader.ReadInt16());
            Assert.Equal("data", new string(reader.ReadChars(4)));
            Assert.Equal(1600, reader.ReadInt32());
            // The PCM must follow the 44-byte header unchanged.
            Assert.Equal(pcm, bytes.Skip(44).ToArray());
        }

        [Fact]
        public void CreateWaveFileFailsWithoutARecording()
        {
            // The new folder has no temp.pcm, and the call must return false rather than throw.
            Assert.False(Utility.CreateWaveFile(Path.Combine(_folder, "take.wav"), 1));
        }
    }
}
