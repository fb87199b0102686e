/*
 * Legacy SQLite row for a photo tied to an audio file, with its place in the audio.
 */
using System;
using SQLite;

namespace Mobile3.Models.Legacy
{
    public class AudioPhoto
    {
        [PrimaryKey, AutoIncrement]
        public int? Id { get; set; }
        public int AudioFileId { get; set; }
        public string PhotoFilename { get; set; }
        public double AudioPosition { get; set; }
        /// <summary>
        /// Latitude, Longitude and TimeStamp are nullable, so a photo may have none of them.
        /// </summary>
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public DateTime? TimeStamp { get; set; }
        public bool IsLandscape { get; set; }
    }
}
