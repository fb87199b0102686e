/*
 * Declares a parameterless void callback type for single-tap events.
 */
namespace Mobile3.Droid.Views
{
    public delegate void OnSingleTap();
}
