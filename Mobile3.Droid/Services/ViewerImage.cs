/*
 * Pairs a bitmap with an optional exception from producing it; HasException checks only the
 * exception, not whether Image is null.
 */
using System;
namespace Mobile3.Droid.Services
{
    public class ViewerImage
    {
        public ViewerImage(Android.Graphics.Bitmap image, Exception e = null)
        {
            this.Image = image;
            this.Exception = e;
        }
        public Boolean HasException
        {
            get => this.Exception != null;
        }

        public Android.Graphics.Bitmap Image { get; set; }

        public Exception Exception { get; set; }
    }
}
