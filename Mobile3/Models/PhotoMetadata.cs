/*
 * SQLite row for one photo, tied to an audio recording by AudioMetadataId, with its file location
 * and its millisecond offset in the audio.
 */
using SQLite;
using System;

namespace Mobile3.Models
{
    public class PhotoMetadata
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int AudioMetadataId { get; set; }
        public string Filename { get; set; }
        public string Filepath { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public int PositionInAudioInMs { get; set; }
    }
}
