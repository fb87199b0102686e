/*
 * Holds the name, extension, length and an already opened stream of an upload, and serves them
 * through both implemented interfaces. CreateStream wraps that one stored stream with the stored
 * length in a new ProgressFileStream on each call.
 */
using RalviVik.Services.Http.Client;
using Mobile3.Upload.Model;
using System;
using System.IO;

namespace Mobile3.Droid.ContentResolvers
{
    internal class ContentUriWrapper : IFileInfoWrapper, IFileUploadInfo
    {
        private string filename;
        private string extension;
        private long length;
        private Stream stream;
        private string contentType;

        public ContentUriWrapper(string filename, string extension, long length, Stream stream)
        {
            this.filename = filename;
            this.extension = extension;
            this.length = length;
            this.stream = stream;
        }

        public Stream CreateStream()
        {
            return new ProgressFileStream(stream, length);
        }

        /// <summary>
        /// Not set by the constructor, so it stays null until a caller assigns it.
        /// </summary>
        public string ContentType { get => contentType; set => contentType = value; }

        public string Extension => extension;

        public string Name => filename;

        public long Length => length;

        /// <summary>
        /// No write time is stored, so this reports the current local time at each read.
        /// </summary>
        public DateTime LastWriteTimeUtc => DateTime.Now;
    }
}
