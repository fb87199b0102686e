/*
 * Wraps another stream for forward-only reading. Each Read passes through to the inner stream and
 * adds the returned count to BytesRead, which Position also reports. Length is the inner stream's
 * length or a value the caller gives. Seeking, writing and setting the length or position throw
 * NotSupportedException, and disposing this stream disposes the inner one.
 */
using System.IO;

namespace RalviVik.Services.Http.Client
{
    /// <summary>
    /// A read-only stream over a file that counts the bytes read, so an upload can report its
    /// progress against Length.
    /// </summary>
    public class ProgressFileStream : Stream
    {
        private readonly Stream inner;
        private readonly long length;

        /// <summary>
        /// Reads inner.Length once, here, so a stream that cannot report its length fails at
        /// construction.
        /// </summary>
        public ProgressFileStream(Stream inner) : this(inner, inner.Length)
        {
        }

        public ProgressFileStream(Stream inner, long length)
        {
            this.inner = inner;
            this.length = length;
        }

        public long BytesRead { get; private set; }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int read = inner.Read(buffer, offset, count);
            // At the end of the stream read is 0, so the count stops growing.
            BytesRead += read;
            return read;
        }

        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => false;
        public override long Length => length;
        public override long Position { get => BytesRead; set => throw new System.NotSupportedException(); }
        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) => throw new System.NotSupportedException();
        public override void SetLength(long value) => throw new System.NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => throw new System.NotSupportedException();

        protected override void Dispose(bool disposing)
        {
            if (disposing) inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
