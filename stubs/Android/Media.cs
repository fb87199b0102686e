// Stand-in for Android's media and Java I/O classes (Android.Media, Java.IO, Java.Nio, the asset manager):
// the microphone reads 16-bit PCM from the WAV file the phone was given, at the real pace, then silence;
// the player reads a WAV header for the duration and keeps the position by the clock; the AAC encoder
// passes its input through and the muxer writes what it is given.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using AndroidHost;

namespace Java.IO
{
    public partial class File
    {
        public File(string path) => AbsolutePath = System.IO.Path.GetFullPath(path);

        public string AbsolutePath { get; }
        /// <summary>
        /// Java's getPath returns the path exactly as it was given, but here Path is the same full
        /// path as AbsolutePath.
        /// </summary>
        public string Path => AbsolutePath;
        public string Name => System.IO.Path.GetFileName(AbsolutePath);
        public bool Exists() => System.IO.File.Exists(AbsolutePath) || Directory.Exists(AbsolutePath);
        public long Length() => System.IO.File.Exists(AbsolutePath) ? new FileInfo(AbsolutePath).Length : 0;

        /// <summary>
        /// Only files are removed here, while Java's delete also removes an empty directory and
        /// returns true for it.
        /// </summary>
        public bool Delete()
        {
            if (!System.IO.File.Exists(AbsolutePath)) return false;
            System.IO.File.Delete(AbsolutePath);
            return true;
        }

        public long UsableSpace => new DriveInfo(AbsolutePath).AvailableFreeSpace;
    }

    public class FileDescriptor
    {
        internal FileDescriptor(string path) => FilePath = path;
        internal string FilePath { get; }
    }

    public class FileInputStream
    {
        readonly FileStream _stream;

        public FileInputStream(File file) => _stream = System.IO.File.OpenRead(file.AbsolutePath);

        /// <summary>-1 at the end of the file, as Java has it.</summary>
        public int Read(byte[] b, int off, int len)
        {
            var read = _stream.Read(b, off, len);
            return read == 0 && len > 0 ? -1 : read;
        }

        public void Close() => _stream.Dispose();
    }
}

namespace Java.Nio
{
    public class ByteBuffer
    {
        readonly byte[] _array;
        int _position;
        int _limit;

        ByteBuffer(int capacity)
        {
            _array = new byte[capacity];
            _limit = capacity;
        }

        public static ByteBuffer Allocate(int capacity) => new ByteBuffer(capacity);

        public int Capacity() => _array.Length;
        public int Limit() => _limit;

        public ByteBuffer Limit(int newLimit)
        {
            _limit = newLimit;
            if (_position > _limit) _position = _limit;
            return this;
        }

        public int Position() => _position;

        /// <summary>
        /// Java throws IllegalArgumentException for a position below zero or past the limit, but
        /// this stub sets the position with no range check.
        /// </summary>
        public ByteBuffer Position(int newPosition)
        {
            _position = newPosition;
            return this;
        }

        public ByteBuffer Clear()
        {
            _position = 0;
            _limit = _array.Length;
            return this;
        }

        public ByteBuffer Put(byte[] src, int offset, int length)
        {
            // Overflow throws InvalidOperationException with that message, not a
            // BufferOverflowException type as Java does.
            if (length > _limit - _position) throw new InvalidOperationException("BufferOverflowException");
            Buffer.BlockCopy(src, offset, _array, _position, length);
            _position += length;
            return this;
        }

        internal byte[] Array => _array;
    }
}

namespace Android.Content.Res
{
    public class AssetFileDescriptor
    {
        internal AssetFileDescriptor(string path)
        {
            FileDescriptor = new Java.IO.FileDescriptor(path);
            Length = new FileInfo(path).Length;
        }

        public Java.IO.FileDescriptor FileDescriptor { get; }
        /// <summary>
        /// This is always 0 here because each asset is its own file, whereas an asset packed in an
        /// APK starts at an offset inside the package.
        /// </summary>
        public long StartOffset => 0;
        public long Length { get; }

        public void Close() { }
    }

    /// <summary>The app's assets, shipped in the Assets folder beside the app.</summary>
    public class AssetManager
    {
        public AssetFileDescriptor OpenFd(string fileName)
        {
            var path = Path.Combine(AppContext.BaseDirectory, "Assets", fileName);
            if (!File.Exists(path)) throw new Java.IO.FileNotFoundException(fileName);
            return new AssetFileDescriptor(path);
        }
    }
}

namespace Java.IO
{
    /// <summary>As on Android, a Java exception and not a System.IO.IOException.</summary>
    public class IOException : Exception
    {
        public IOException(string message) : base(message) { }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message) { }
    }
}

namespace Android.Media
{
    public enum Encoding { Pcm16bit = 2 }
    public enum ChannelIn { Mono = 16 }
    public enum AudioSource { Mic = 1 }
    public enum RecordState { Stopped = 1, Recording = 3 }
    public enum MuxerOutputType { Mpeg4 = 0 }

    [Flags]
    public enum MediaCodecBufferFlags { None = 0, CodecConfig = 2, EndOfStream = 4 }

    public enum MediaCodecConfigFlags { None = 0, Encode = 1 }

    public enum MediaCodecInfoState { TryAgainLater = -1, OutputFormatChanged = -2 }

    /// <summary>The device's microphone: the PCM of the phone's WAV file, read on from where it stopped, then silence.</summary>
    internal static class Microphone
    {
        static Stream _source;
        static string _sourcePath;

        public static int Read(byte[] data, int offset, int size)
        {
            lock (typeof(Microphone))
            {
                if (Device.MicrophoneFile != _sourcePath)
                {
                    _source?.Dispose();
                    _sourcePath = Device.MicrophoneFile;
                    _source = _sourcePath == null ? null : WaveFile.OpenData(_sourcePath, out _);
                }
                var read = _source?.Read(data, offset, size) ?? 0;
                while (read > 0 && read < size)
                {
                    var more = _source.Read(data, offset + read, size - read);
                    if (more == 0) break;
                    read += more;
                }
                System.Array.Clear(data, offset + read, size - read);
                return size;
            }
        }
    }

    internal static class WaveFile
    {
        /// <summary>Opens a WAV file at the start of its data chunk; the format's byte rate and the data size come out.</summary>
        public static Stream OpenData(string path, out (int byteRate, long dataSize) format)
        {
            var stream = File.OpenRead(path);
            var reader = new BinaryReader(stream);
            if (new string(reader.ReadChars(4)) != "RIFF") throw new Java.IO.IOException("Not a WAV file: " + path);
            reader.ReadInt32();
            if (new string(reader.ReadChars(4)) != "WAVE") throw new Java.IO.IOException("Not a WAV file: " + path);
            int byteRate = 0;
            while (stream.Position + 8 <= stream.Length)
            {
                var id = new string(reader.ReadChars(4));
                var size = reader.ReadInt32();
                if (id == "fmt ")
                {
                    var fmt = reader.ReadBytes(size);
                    byteRate = BitConverter.ToInt32(fmt, 8);
                }
                else if (id == "data")
                {
                    format = (byteRate, size);
                    return stream;
                }
                else stream.Seek(size, SeekOrigin.Current);
            }
            throw new Java.IO.IOException("No audio data: " + path);
        }
    }

    public class AudioRecord
    {
        readonly int _sampleRate;
        readonly Stopwatch _clock = new Stopwatch();
        long _bytesDelivered;
        readonly ManualResetEventSlim _stopped = new ManualResetEventSlim();

        public AudioRecord(AudioSource audioSource, int sampleRateInHz, ChannelIn channelConfig, Encoding audioFormat, int bufferSizeInBytes)
        {
            _sampleRate = sampleRateInHz;
        }

        /// <summary>
        /// This stub always gives 20 ms of 16-bit mono samples, so 44100 Hz gives 44100 * 2 / 50 =
        /// 1764 bytes, where Android's value depends on the hardware.
        /// </summary>
        public static int GetMinBufferSize(int sampleRateInHz, ChannelIn channelConfig, Encoding audioFormat) =>
            sampleRateInHz * 2 / 50;

        public RecordState RecordingState { get; private set; } = RecordState.Stopped;

        public void StartRecording()
        {
            RecordingState = RecordState.Recording;
            _clock.Start();
        }

        /// <summary>Blocks until the microphone has heard that many bytes, as a real one does.</summary>
        public int Read(byte[] audioData, int offsetInBytes, int sizeInBytes)
        {
            if (RecordingState != RecordState.Recording) return -3;
            _bytesDelivered += sizeInBytes;
            var due = TimeSpan.FromSeconds(_bytesDelivered / (2.0 * _sampleRate)) - _clock.Elapsed;
            if (due > TimeSpan.Zero) _stopped.Wait(due);
            // Read always returns the full size asked for, padded with silence, and its pace
            // assumes two bytes per sample on one channel whatever format the constructor was
            // given.
            return Microphone.Read(audioData, offsetInBytes, sizeInBytes);
        }

        public void Stop()
        {
            RecordingState = RecordState.Stopped;
            _stopped.Set();
        }

        public void Release() => Stop();
    }

    /// <summary>Plays WAV files: the duration comes from the header, the position from the clock.</summary>
    public class MediaPlayer
    {
        string _path;
        int _duration;
        int _startPosition;
        readonly Stopwatch _clock = new Stopwatch();

        int _starts;

        public event EventHandler Prepared;
        public event EventHandler Completion;

        public void SetDataSource(string path) => _path = path;

        public void SetDataSource(Java.IO.FileDescriptor fd, long offset, long length) => _path = fd.FilePath;

        public void Prepare()
        {
            if (!File.Exists(_path)) throw new Java.IO.IOException("Unable to open " + _path);
            using (WaveFile.OpenData(_path, out var format))
            {
                _duration = format.byteRate == 0 ? 0 : (int)(format.dataSize * 1000 / format.byteRate);
            }
            Prepared?.Invoke(this, EventArgs.Empty);
        }

        public void Start()
        {
            if (_clock.IsRunning) return;
            if (_startPosition >= _duration) _startPosition = 0;
            _clock.Restart();
            Device.Ask("sound", "playing " + Path.GetFileName(_path) + " from " + _startPosition + " ms");
            // The end of this start's playback, unless it was paused, moved or released since.
            var start = ++_starts;
            Device.MainThread.PostDelayed(() =>
            {
                if (start == _starts && _clock.IsRunning && CurrentPosition >= _duration) Completion?.Invoke(this, EventArgs.Empty);
            }, TimeSpan.FromMilliseconds(_duration - _startPosition));
        }

        public void Pause()
        {
            _startPosition = CurrentPosition;
            _clock.Reset();
        }

        /// <summary>
        /// On Android a stopped player must be prepared again before Start, but here Stop only
        /// pauses and Start plays on from the same position.
        /// </summary>
        public void Stop() => Pause();

        public void Release() => _clock.Reset();

        public bool IsPlaying => _clock.IsRunning && CurrentPosition < _duration;

        public int CurrentPosition => (int)Math.Min(_duration, _startPosition + _clock.ElapsedMilliseconds);

        public int Duration => _duration;

        public void SeekTo(int msec)
        {
            var playing = _clock.IsRunning;
            _startPosition = Math.Max(0, Math.Min(_duration, msec));
            if (playing) _clock.Restart();
        }
    }

    public class MediaFormat
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static MediaFormat CreateAudioFormat(string mime, int sampleRate, int channelCount)
        {
            var format = new MediaFormat();
            format._values["mime"] = mime;
            format._values["sample-rate"] = sampleRate;
            format._values["channel-count"] = channelCount;
            return format;
        }

        public void SetInteger(string name, int value) => _values[name] = value;

        internal int GetInteger(string name, int defaultValue) => _values.TryGetValue(name, out var v) ? (int)v : defaultValue;
    }

    /// <summary>The encoder: each input buffer comes out as it went in.</summary>
    public class MediaCodec
    {
        public sealed class BufferInfo
        {
            public int Offset { get; set; }
            public int Size { get; set; }
            public long PresentationTimeUs { get; set; }
            public MediaCodecBufferFlags Flags { get; set; }
        }

        const int BufferCount = 4;
        readonly Java.Nio.ByteBuffer[] _buffers = new Java.Nio.ByteBuffer[BufferCount];
        readonly Queue<int> _free = new Queue<int>();
        readonly Queue<(int index, BufferInfo info)> _output = new Queue<(int, BufferInfo)>();
        MediaFormat _format;
        bool _formatAnnounced;

        /// <summary>
        /// The type is ignored, so any type gives the same pass-through codec, while Android throws
        /// for a type it has no encoder for.
        /// </summary>
        public static MediaCodec CreateEncoderByType(string type) => new MediaCodec();

        public void Configure(MediaFormat format, object surface, object crypto, MediaCodecConfigFlags flags)
        {
            _format = format;
            for (int i = 0; i < BufferCount; i++)
            {
                _buffers[i] = Java.Nio.ByteBuffer.Allocate(format.GetInteger("max-input-size", 16384));
                _free.Enqueue(i);
            }
        }

        public void Start() { }

        public MediaFormat OutputFormat => _format;

        /// <summary>
        /// This returns at once whatever the timeout is, while Android waits up to timeoutUs for a
        /// free buffer.
        /// </summary>
        public int DequeueInputBuffer(long timeoutUs) => _free.Count > 0 ? _free.Dequeue() : (int)MediaCodecInfoState.TryAgainLater;

        public Java.Nio.ByteBuffer GetInputBuffer(int index) => _buffers[index];

        public void QueueInputBuffer(int index, int offset, int size, long presentationTimeUs, MediaCodecBufferFlags flags) =>
            _output.Enqueue((index, new BufferInfo { Offset = offset, Size = size, PresentationTimeUs = presentationTimeUs, Flags = flags }));

        public int DequeueOutputBuffer(BufferInfo info, long timeoutUs)
        {
            if (!_formatAnnounced && _output.Count > 0)
            {
                _formatAnnounced = true;
                return (int)MediaCodecInfoState.OutputFormatChanged;
            }
            if (_output.Count == 0) return (int)MediaCodecInfoState.TryAgainLater;
            var (index, queued) = _output.Dequeue();
            info.Offset = queued.Offset;
            info.Size = queued.Size;
            info.PresentationTimeUs = queued.PresentationTimeUs;
            info.Flags = queued.Flags;
            return index;
        }

        public Java.Nio.ByteBuffer GetOutputBuffer(int index) => _buffers[index];

        public void ReleaseOutputBuffer(int index, bool render) => _free.Enqueue(index);

        public void Release()
        {
            _free.Clear();
            _output.Clear();
        }
    }

    public class MediaMuxer
    {
        readonly FileStream _file;

        public MediaMuxer(string path, MuxerOutputType format) => _file = File.Create(path);

        /// <summary>
        /// This stub always returns track 0 and writes no container, only the raw samples one after
        /// another, so Stop just flushes where Android finishes the MPEG-4 file.
        /// </summary>
        public int AddTrack(MediaFormat format) => 0;

        public void Start() { }

        /// <summary>
        /// This writes from the buffer's position to its limit and ignores bufferInfo, while
        /// Android takes the offset and size from bufferInfo.
        /// </summary>
        public void WriteSampleData(int trackIndex, Java.Nio.ByteBuffer byteBuf, MediaCodec.BufferInfo bufferInfo) =>
            _file.Write(byteBuf.Array, byteBuf.Position(), byteBuf.Limit() - byteBuf.Position());

        public void Stop() => _file.Flush();

        public void Release() => _file.Dispose();
    }
}
