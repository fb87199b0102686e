/*
 * Names three image resolution levels: placeholder, thumbnail and preview.
 */
namespace Mobile3.Droid.Services
{
    public enum ImageResolution { Placeholder, Thumbnail, Preview }
}
