/*
 * Maps one SQLite table row that stores login details and recorder settings, with silence
 * detection and recording mode kept alongside the saved credentials.
 */
using SQLite;

namespace Mobile3.Models
{
    /// <summary>
    /// The single stored login and recorder settings row.
    /// </summary>
    public class UserMetadata
    {
        /// <summary>
        /// SQLite assigns Id on insert, so a new object holds 0 until it is stored.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public bool RememberMe { get; set; }
        public bool SilenceDetectionEnabled { get; set; }
        public double SilenceDetectionThreshold { get; set; }
        public RecordingMode RecordingMode { get; set; }
    }
}
