/*
 * Defines the SQLite row for one audio recording, with its file location, length, size and
 * submission state.
 */
using SQLite;
using System;

namespace Mobile3.Models
{
    public class AudioMetadata
    {
        /// <summary>
        /// SQLite assigns Id when the row is inserted.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Filename { get; set; }
        public string Filepath { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public bool IsSubmitted { get; set; }
        public long DurationInMs { get; set; }
        public long SizeInBytes { get; set; }
        public bool WasImported { get; set; }
    }
}
