/*
 * Describes one file upload: its URL, name, SAS token and the photos that go with it.
 */
using System.Collections.Generic;

namespace Mobile3.Models
{
    public class FileUploadMetadata
    {
        public FileUploadMetadata()
        {
            // The photo list starts empty rather than null.
            PhotoUploadMetaDatas = new List<PhotoUploadMetadata>();
        }
        public string FileUrl { get; set; }
        public string FileName { get; set; }
        public string SasToken { get; set; }
        public List<PhotoUploadMetadata> PhotoUploadMetaDatas { get; set; }
    }
}
