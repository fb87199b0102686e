namespace Mobile3.Upload.Model
{
    /// <summary>
    /// Makes the wrapper of a file handed to the app (a path or a content URI), when the upload
    /// page needs it.
    /// </summary>
    public abstract class AbsFileInfoWrapperFactory
    {
        protected AbsFileInfoWrapperFactory(string filename)
        {
            FilePath = filename;
        }

        public string FilePath { get; }

        /// <summary>
        /// True when the file was picked or copied by the app, so an upload of it may be resumed.
        /// </summary>
        public bool IsResumable { get; set; }

        public abstract IFileInfoWrapper createFileInfoWrapper();
    }
}
