using Xamarin.Forms;

namespace Mobile3.Viewer.View
{
    /// <summary>
    /// Shows a customer's completed jobs, one ViewerPage each.
    /// </summary>
    public class DocumentViewPage : CarouselPage
    {
    }
}
