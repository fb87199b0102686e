/*
 * Output document formats with fixed integer values; WordDoc, being 0, is the default.
 */
namespace Mobile3
{
    public enum JobWordFormat
    {
        WordDoc = 0,
        WordPerfect = 1,
        Text = 2,
        WordDocx = 3
    }
}
