/*
 * Provides Android device services, chiefly ConvertAudio, which encodes a raw 16-bit mono PCM file
 * into AAC inside an MP4 container using MediaCodec and MediaMuxer on a background task. The task
 * alternates between feeding file bytes to the encoder and draining encoded samples into the
 * muxer. After each round it updates _percentComplete, so a caller can poll GetCompressionProgress
 * while awaiting the result. The other members report free disk space, the sandbox folder, the app
 * version and the single recording device, and post a message with a bearer token.
 */
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.OS;
using Java.IO;
using Java.Nio;
using Microsoft.AppCenter.Crashes;
using Mobile3.Interfaces;
using Mobile3.Models;
using Environment = Android.OS.Environment;
using Path = System.IO.Path;
using Application = Android.App.Application;
using Android.Views;
using System.Collections.Generic;
using Mobile3.Utils;

[assembly: Xamarin.Forms.Dependency(typeof(Mobile3.Droid.Services.DeviceService))]
namespace Mobile3.Droid.Services
{
    public class DeviceService : IDeviceService
    {
        /// <summary>
        /// Percentage from 0 to 100, written by the encoding task and read by
        /// GetCompressionProgress; one field is shared by every conversion.
        /// </summary>
        private int _percentComplete;
        /// <summary>
        /// Dequeue waits up to five seconds; on timeout the codec returns -1, which ends the feed
        /// and drain loops below.
        /// </summary>
        private const int CODEC_TIMEOUT_IN_MS = 5000;
        private const string COMPRESSED_AUDIO_FILE_MIME_TYPE = "audio/mp4a-latm";

        public Task<string> ConvertAudio(string filePath)
        {
            // Completed from the worker thread with the output path or with null; it is never
            // faulted.
            var taskCompletionResult = new TaskCompletionSource<string>();
            Task.Run(() =>
            {
                // Declared outside the try so that a failure still closes and releases what was opened.
                FileInputStream fileInputStream = null;
                MediaMuxer muxer = null;
                MediaCodec mediaCodec = null;
                try
                {
                    _percentComplete = 0;
                    var sourceAudioFile = new File(filePath);
                    fileInputStream = new FileInputStream(sourceAudioFile);
                    // Output always goes to the same tempfile.mp4, which is deleted first so the
                    // muxer starts from an empty file.
                    var compressedFileName = Path.Combine(Utility.GetAudioFolderPath(), "tempfile.mp4");

                    var compressedFile = new File(compressedFileName);
                    if (compressedFile.Exists())
                    {
                        compressedFile.Delete();
                    }

                    muxer = new MediaMuxer(compressedFile.AbsolutePath, MuxerOutputType.Mpeg4);
                    var mediaFormat = MediaFormat.CreateAudioFormat(COMPRESSED_AUDIO_FILE_MIME_TYPE, AppConstants.SampleRateInHz, 1);
                    // Profile 2 selects AAC LC.
                    mediaFormat.SetInteger("aac-profile", 2);
                    var audioChannels = 1;
                    // Bitrate in bits per second equals the PCM byte rate: at 16000 Hz mono it is
                    // 16 * 16000 * 1 / 8 = 32000.
                    var bitrate = 16 * AppConstants.SampleRateInHz * audioChannels / 8;
                    mediaFormat.SetInteger("bitrate", bitrate);
                    mediaFormat.SetInteger("max-input-size", 16384);

                    mediaCodec = MediaCodec.CreateEncoderByType(COMPRESSED_AUDIO_FILE_MIME_TYPE);
                    mediaCodec.Configure(mediaFormat, null, null, MediaCodecConfigFlags.Encode);
                    mediaCodec.Start();

                    var bufferInfo = new MediaCodec.BufferInfo();
                    // Each read takes up to the input buffer's limit, which has to fit within
                    // these 48000 bytes.
                    var buffer = new byte[48000];

                    var hasMoreData = true;
                    double presentationTimeUs = 0;
                    var audioTrackIdx = 0;
                    var totalBytesRead = 0;

                    // Each round feeds input, drains output and updates progress; rounds repeat
                    // until the drained buffer info carries only the end-of-stream flag.
                    do
                    {
                        var inputBufferIndex = 0;
                        while (inputBufferIndex != -1 && hasMoreData)
                        {
                            inputBufferIndex = mediaCodec.DequeueInputBuffer(CODEC_TIMEOUT_IN_MS);

                            if (inputBufferIndex >= 0)
                            {
                                var dstBuf = mediaCodec.GetInputBuffer(inputBufferIndex);
                                dstBuf.Clear();

                                var bytesRead = fileInputStream.Read(buffer, 0, dstBuf.Limit());

                                // At end of file an empty buffer flagged EndOfStream tells the
                                // encoder to flush its remaining output.
                                if (bytesRead == -1)
                                {
                                    hasMoreData = false;
                                    mediaCodec.QueueInputBuffer(inputBufferIndex, 0, 0, (long)presentationTimeUs, MediaCodecBufferFlags.EndOfStream);
                                }
                                else
                                {
                                    totalBytesRead += bytesRead;
                                    dstBuf.Put(buffer, 0, bytesRead);
                                    mediaCodec.QueueInputBuffer(inputBufferIndex, 0, bytesRead, (long)presentationTimeUs, 0);
                                    // Timestamp for the next buffer, from samples so far at 2
                                    // bytes per sample: after 32000 bytes at 16000 Hz that is
                                    // 16000 samples, or 1000000 µs. The first buffer gets 0.
                                    presentationTimeUs = 1000000L * (totalBytesRead / 2) / AppConstants.SampleRateInHz;
                                }
                            }
                        }

                        // Drain audio
                        var outputBufferIndex = 0;
                        while (outputBufferIndex != -1)
                        {
                            outputBufferIndex = mediaCodec.DequeueOutputBuffer(bufferInfo, CODEC_TIMEOUT_IN_MS);

                            if (outputBufferIndex >= 0)
                            {
                                var encodedData = mediaCodec.GetOutputBuffer(outputBufferIndex);
                                encodedData.Position(bufferInfo.Offset);
                                encodedData.Limit(bufferInfo.Offset + bufferInfo.Size);

                                if ((bufferInfo.Flags & MediaCodecBufferFlags.CodecConfig) != 0 && bufferInfo.Size != 0)
                                {
                                    // The codec config data was pulled out and fed to the muxer when we got
                                    // the INFO_OUTPUT_FORMAT_CHANGED status.  Ignore it.
                                    mediaCodec.ReleaseOutputBuffer(outputBufferIndex, false);
                                }
                                else
                                {
                                    // Writing needs a started muxer and a valid track, both set in
                                    // the format-change branch below.
                                    muxer.WriteSampleData(audioTrackIdx, encodedData, bufferInfo);
                                    mediaCodec.ReleaseOutputBuffer(outputBufferIndex, false);
                                }
                            }
                            else if (outputBufferIndex == (int)MediaCodecInfoState.OutputFormatChanged)
                            {
                                mediaFormat = mediaCodec.OutputFormat;
                                audioTrackIdx = muxer.AddTrack(mediaFormat);
                                muxer.Start();
                            }
                        }
                        // Progress is input consumed over file size: 500000 of 2000000 bytes
                        // rounds to 25.
                        _percentComplete = (int)System.Math.Round(((float)totalBytesRead / sourceAudioFile.Length()) * 100d);

                    } while (bufferInfo.Flags != MediaCodecBufferFlags.EndOfStream);

                    // The muxer is stopped before the path is handed out, so the MP4 is finalized
                    // when the caller reads it.
                    fileInputStream.Close();
                    muxer.Stop();
                    muxer.Release();
                    
                    taskCompletionResult.SetResult(compressedFileName);
                }
                catch (System.Exception ex)
                {
                    // Errors are reported to App Center and turned into a null result rather than
                    // an exception.
                    Crashes.TrackError(ex);
                    taskCompletionResult.SetResult(null);
                }
                finally
                {
                    // The encoder holds a hardware codec until it is released; closing and releasing
                    // twice after a success does nothing more.
                    fileInputStream?.Close();
                    muxer?.Release();
                    mediaCodec?.Release();
                }
            });

            // Returns at once; the task completes when the worker finishes.
            return taskCompletionResult.Task;
        }

        public int GetCompressionProgress()
        {
            return _percentComplete;
        }

        public ulong GetRemainingDiskSpaceInBytes()
        {
            // Usable bytes on the external storage volume, as reported by the platform.
            return (ulong)Environment.ExternalStorageDirectory.UsableSpace;
        }

        public Task<ulong> GetRemainingDiskSpaceInBytesAsync()
        {
            return Task.FromResult(GetRemainingDiskSpaceInBytes());
        }

        public string GetAppSandboxFolder()
        {
            return AppConstants.AppSandboxFolder;
        }

        public async Task<ServiceResponse> PostMessage(string url, string token, string message)
        {
            // A new client is made and disposed for each post; the token is sent as an
            // Authorization Bearer header.
            using (var httpClient = new System.Net.Http.HttpClient())
            {
                httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
                return await HttpHelper.Post(httpClient, url, message);
            }
        }

        /// <summary>
        /// Android records from its one default microphone.
        /// </summary>
        public Task<List<DeviceInformationModel>> GetAllRecordingDevices()
        {
            return Task.FromResult(new List<DeviceInformationModel> { new DeviceInformationModel { Id = "", Name = "Microphone" } });
        }

        public string GetVersion()
        {
            Context context = Application.Context;
            // Returns the user-visible versionName of this package.
            return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
        }
    }
}
