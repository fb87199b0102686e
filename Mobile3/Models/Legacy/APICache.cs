/*
 * Stores cached JSON with its ETag, one SQLite row per Key.
 */
using SQLite;

namespace Mobile3.Models.Legacy
{
    public class APICache
    {
        [PrimaryKey]
        public string Key { get; set; }
        public string Json { get; set; }
        public string ETag { get; set; }
    }
}
