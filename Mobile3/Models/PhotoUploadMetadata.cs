/*
 * Describes one uploaded photo: its audio position in seconds, orientation, index and URL.
 */
namespace Mobile3.Models
{
    public class PhotoUploadMetadata
    {
        public int AudioPositionInSecs { get; set; }
        public bool IsLandscape { get; set; }
        public int Index { get; set; }
        public string FileUrl { get; set; }
    }
}
