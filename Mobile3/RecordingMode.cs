/*
 * Two recording modes with fixed integer values; Insert, being 0, is the default.
 */
namespace Mobile3
{
    public enum RecordingMode
    {
        Insert = 0,
        Overwrite = 1
    }
}
