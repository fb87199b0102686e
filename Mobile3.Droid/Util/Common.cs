using System;

namespace Mobile3.Droid.Util
{
    /// <summary>
    /// The screen size in pixels, kept current by the preview, and the size that fits a page on it.
    /// </summary>
    public static class Common
    {
        public static int ScreenWidth { get; set; }
        public static int ScreenHeight { get; set; }

        /// <summary>
        /// Width and height of an image with the given height-to-width ratio that fills the given
        /// share of the screen's width, e.g. ratio 1.5 and area 1 on a 1080 pixel screen give 1080 x 1620.
        /// </summary>
        public static int[] GetMaxScaledSizeForScreen(float ratio, float screenArea)
        {
            var width = (int)(ScreenWidth * screenArea);
            return new[] { width, (int)Math.Round(width * ratio) };
        }
    }
}
