namespace Mobile3.Upload.Model
{
    /// <summary>
    /// Marks a file wrapper whose data comes from a shared upload source rather than a path.
    /// </summary>
    public interface IFileUploadInfo
    {
    }
}
