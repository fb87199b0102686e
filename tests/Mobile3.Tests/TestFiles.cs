/*
 * Writes test inputs to disk: Wave builds a PCM WAV byte by byte and Png decodes a fixed Base64
 * image. Both create the folder first and return the full path.
 */
using System.IO;
using System.Linq;

namespace Mobile3.Tests
{
    /// <summary>
    /// Audio and pictures the tests hand to the phone.
    /// </summary>
    public static class TestFiles
    {
        /// <summary>A 16-bit mono WAV at 8 kHz whose every sample has one value (a steady level).</summary>
        public static string Wave(string folder, string name, double seconds, short level)
        {
            // At 8000 samples per second, 2 seconds gives 16000 samples. The cast truncates, so a
            // duration under 1/8000 s gives no samples.
            var count = (int)(8000 * seconds);
            // Each 16-bit sample is written low byte first, as WAV requires; 900 (0x0384) becomes
            // 0x84, 0x03.
            var data = Enumerable.Repeat(level, count).SelectMany(s => new[] { (byte)s, (byte)(s >> 8) }).ToArray();
            var path = Path.Combine(folder, name);
            Directory.CreateDirectory(folder);
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                // ToCharArray writes the tag as four one-byte ASCII characters, whereas writing
                // the string itself would add a length prefix.
                writer.Write("RIFF".ToCharArray());
                // The RIFF size counts everything after this field: 36 header bytes plus the data,
                // so 32036 for 2 seconds.
                writer.Write(36 + data.Length);
                writer.Write("WAVEfmt ".ToCharArray());
                // Format chunk: 16 bytes long, PCM (1), one channel, 8000 Hz, byte rate 8000 × 2,
                // block align 2, 16 bits per sample.
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(8000);
                writer.Write(16000);
                writer.Write((short)2);
                writer.Write((short)16);
                writer.Write("data".ToCharArray());
                writer.Write(data.Length);
                writer.Write(data);
            }
            return path;
        }

        /// <summary>A real 2 x 3 pixel PNG.</summary>
        public static string Png(string folder, string name)
        {
            var path = Path.Combine(folder, name);
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(path, System.Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAIAAAADCAIAAAA2iEnWAAAAEklEQVR4nGP4z8DAwMDAxMAAAA4ZAQOBe0XNAAAAAElFTkSuQmCC"));
            return path;
        }
    }
}
