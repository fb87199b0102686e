using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Mobile3
{
    public static class Utility
    {
        public static string GetAudioFolderPath()
        {
            return CreateFolder(AppConstants.AppSandboxFolder);
        }

        public static string GetPhotoFolderPath()
        {
            return CreateFolder(Path.Combine(AppConstants.AppSandboxFolder, "images"));
        }

        public static string GetDatabaseFilePath()
        {
            return Path.Combine(CreateFolder(Path.Combine(AppConstants.AppSandboxFolder, "database")), "EvlaLin.db3");
        }

        static string CreateFolder(string path)
        {
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// A new file name for a job's audio or photo, e.g. "20261214-021906-3f9a1c".
        /// </summary>
        public static string GetRandomJobFilename()
        {
            return DateTime.Now.ToString("yyyyMMdd-HHmmss") + "-" + Guid.NewGuid().ToString("N").Substring(0, 6);
        }

        /// <summary>
        /// Wraps the recorder's temp.pcm (16-bit samples at AppConstants.SampleRateInHz) into a WAV
        /// file at wavPath; false when it fails.
        /// </summary>
        public static bool CreateWaveFile(string wavPath, int channels)
        {
            try
            {
                var pcmPath = Path.Combine(GetAudioFolderPath(), "temp.pcm");
                var sampleRate = AppConstants.SampleRateInHz;
                var byteRate = 16 * sampleRate * channels / 8;

                using (var input = File.OpenRead(pcmPath))
                using (var output = new FileStream(wavPath, FileMode.Create, FileAccess.Write))
                {
                    // The header follows the copy: the recorder may still be adding to the PCM file.
                    output.Position = 44;
                    input.CopyTo(output);
                    output.Position = 0;
                    WriteWaveFileHeader(output, output.Length - 44, output.Length - 8, sampleRate, channels, byteRate);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the 44-byte RIFF/WAVE header of 16-bit PCM at the stream's position: audioLength is
        /// the size of the sample data, dataLength the RIFF chunk size (audioLength + 36).
        /// </summary>
        public static void WriteWaveFileHeader(Stream stream, long audioLength, long dataLength, int sampleRate, int channels, int byteRate)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(new[] { 'R', 'I', 'F', 'F' });
            writer.Write((int)dataLength);
            writer.Write(new[] { 'W', 'A', 'V', 'E', 'f', 'm', 't', ' ' });
            writer.Write(16);
            writer.Write((short)1);
            writer.Write((short)channels);
            writer.Write(sampleRate);
            writer.Write(byteRate);
            writer.Write((short)(channels * 16 / 8));
            writer.Write((short)16);
            writer.Write(new[] { 'd', 'a', 't', 'a' });
            writer.Write((int)audioLength);
            writer.Flush();
        }

        /// <summary>
        /// Composes an email carrying the read link of an uploaded audio; returns "" or the error to show.
        /// </summary>
        public static async Task<string> SendEmail(string filename, string sasToken)
        {
            try
            {
                await Email.ComposeAsync(new EmailMessage
                {
                    Subject = filename,
                    Body = $"Audio file: {filename}\n{sasToken}",
                    To = new List<string>()
                });
                return "";
            }
            catch (FeatureNotSupportedException)
            {
                return "Your device does not support email functionality, make sure you have a valid email app installed and you are signed into it.";
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// The peak level, 0 to 1, of the PCM samples in buffer from offset, leaving out the last
        /// trailingBytes bytes.
        /// </summary>
        public static float CalculateLevel(byte[] buffer, int offset, int trailingBytes, bool use16Bit, bool littleEndian, bool stereo)
        {
            int bytesPerSample = use16Bit ? 2 : 1;
            int step = bytesPerSample * (stereo ? 2 : 1);
            int end = buffer.Length - trailingBytes;
            int peak = 0;

            for (int i = offset; i + bytesPerSample <= end; i += step)
            {
                int sample;
                if (use16Bit)
                {
                    sample = littleEndian
                        ? (short)(buffer[i] | (buffer[i + 1] << 8))
                        : (short)((buffer[i] << 8) | buffer[i + 1]);
                }
                else
                {
                    // 8-bit PCM is unsigned around 128; scale it to the 16-bit range.
                    sample = (buffer[i] - 128) << 8;
                }
                peak = Math.Max(peak, Math.Abs(sample));
            }

            return Math.Min(1f, peak / 32768f);
        }
    }
}
