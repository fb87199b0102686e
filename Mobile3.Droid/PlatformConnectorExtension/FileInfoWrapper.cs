/*
 * Exposes a local file to the upload model through IFileInfoWrapper. Each CreateStream call opens
 * a new read-only handle, shared with FileShare.ReadWrite so other writers keep access, and wraps
 * it in ProgressFileStream. ContentType is never derived from the file and stays null until it is
 * set.
 */
using System;
using System.IO;
using RalviVik.Services.Http.Client;
using Mobile3.Upload.Model;

namespace PlatformConnectorExtension
{
    class FileInfoWrapper : IFileInfoWrapper
    {
        private FileInfo fileInfo;
        private string contentType;

        public FileInfoWrapper(string filename)
        {
            this.fileInfo = new FileInfo(filename);
        }

        public Stream CreateStream()
        {
            return new ProgressFileStream(
                fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
        }

        public string ContentType
        {
            get { return this.contentType; }
            set { this.contentType = value; }
        }

        public string Extension
        {
            get { return fileInfo.Extension; }
        }

        public string Name => fileInfo.Name;

        public long Length => fileInfo.Length;

        public DateTime LastWriteTimeUtc =>
            fileInfo.LastWriteTime.ToUniversalTime();
    }
}
