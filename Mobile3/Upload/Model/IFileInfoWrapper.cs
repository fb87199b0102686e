using System;
using System.IO;

namespace Mobile3.Upload.Model
{
    /// <summary>
    /// A file to upload, read from the file system or from a content provider.
    /// </summary>
    public interface IFileInfoWrapper
    {
        Stream CreateStream();
        string ContentType { get; set; }
        string Extension { get; }
        string Name { get; }
        long Length { get; }
        DateTime LastWriteTimeUtc { get; }
    }
}
