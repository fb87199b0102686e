/*
 * Declares a sender-plus-arguments callback carrying OrientationChangeEventArgs for orientation
 * changes.
 */
using Mobile3.ScanConnection.Model;
using Xamarin.Forms;

namespace Mobile3.Droid.Services
{
    public delegate void OrientationChangeEventHandler(object sender, OrientationChangeEventArgs e);
}
