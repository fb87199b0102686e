/*
 * Each call builds a FileInfoWrapper for the base class's FilePath; it serves plain file-system
 * paths, while content URIs use ContentUriWrapperFactory.
 */
using Mobile3.Upload.Model;

namespace PlatformConnectorExtension
{
    public class FileInfoWrapperFactory : AbsFileInfoWrapperFactory
    {
        public FileInfoWrapperFactory(string filename) : base(filename)
        {
        }

        public override IFileInfoWrapper createFileInfoWrapper()
        {
            return new FileInfoWrapper(this.FilePath);
        }
    }
}
