/*
 * Legacy SQLite row for one audio recording and its submission state.
 */
using System;
using SQLite;

namespace Mobile3.Models.Legacy
{
    public class AudioFile
    {
        /// <summary>
        /// The nullable Id stays null until SQLite assigns it on insert.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int? Id { get; set; }
        public string AudioFilename { get; set; }
        public string AudioDisplayName { get; set; }
        public DateTime TimeStampUTC { get; set; }
        public bool IsSubmitted { get; set; }
    }
}
