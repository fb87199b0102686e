using System.Threading;

namespace Mobile3.Droid.Views
{
    public static class DocumentListAdapter
    {
        /// <summary>
        /// What a list row keeps to be reused: its page image and the rendering it may cancel.
        /// </summary>
        public class ViewHolder : Java.Lang.Object
        {
            public PageImageView Image { get; set; }
            public CancellationTokenSource CancellationTokenSource { get; set; }
        }
    }
}
