using Android.Content;
using Android.Util;
using Android.Widget;

namespace Mobile3.Droid.Views
{
    /// <summary>
    /// The list of a preview's pages.
    /// </summary>
    public class ZoomableListView : ListView
    {
        public ZoomableListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
