/*
 * Declares a void callback that receives an integer index on double tap.
 */
namespace Mobile3.Droid.Views
{
    public delegate void OnDoubleTabHandler(int index);
}
