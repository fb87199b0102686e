/*
 * Declares a parameterless, void callback type for page-close notifications.
 */
using Xamarin.Forms;

namespace Mobile3.Droid.Services
{
    public delegate void ClosePageEventHandler();
}
