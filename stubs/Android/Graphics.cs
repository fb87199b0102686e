// Stand-in for Android.Graphics: bitmaps carry the size of the image they were made from; nothing is drawn.
namespace Android.Graphics
{
    public partial class Bitmap
    {
        public enum Config { Argb8888 }

        Bitmap(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }
        public int Height { get; }

        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height);
    }
}
