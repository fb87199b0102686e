using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using Mobile3.Droid.Services;

namespace Mobile3.Droid.Views
{
    /// <summary>
    /// One page or picture of a preview: its bitmap is shown at the width of the list and the given
    /// height-to-width ratio.
    /// </summary>
    public class PageImageView : ImageView
    {
        public PageImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int Index { get; set; } = -1;

        public ImageResolution Resolution { get; set; }

        /// <summary>
        /// The share of the screen's width the page may take.
        /// </summary>
        public float ScreenArea { get; set; } = 1f;

        public float Ratio { get; private set; }

        public void Load(Bitmap bitmap, float ratio)
        {
            Ratio = ratio;
            SetImageBitmap(bitmap);
            if (bitmap != null)
            {
                Resolution = ImageResolution.Preview;
            }
        }
    }
}
