using System;
using Xamarin.Forms;

namespace Mobile3.Viewer.View
{
    /// <summary>
    /// One job's document in the viewer.
    /// </summary>
    public class ViewerPage : ContentPage
    {
        /// <summary>
        /// Raised for the renderer when the page needs to refresh what it shows.
        /// </summary>
        public event EventHandler<RendererEvents> RendererNotified;

        public void NotifyRenderer(RendererEvents rendererEvent)
        {
            RendererNotified?.Invoke(this, rendererEvent);
        }
    }
}
