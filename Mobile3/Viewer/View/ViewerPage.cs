using System;
using Mobile3.ViewModels;
using Xamarin.Forms;

namespace Mobile3.Viewer.View
{
    /// <summary>
    /// One completed job in the viewer: its name and identifier.
    /// </summary>
    public class ViewerPage : ContentPage
    {
        public ViewerPage(JobFullViewModel job)
        {
            Job = job;
            Title = job.CustomFilename;
            Content = new StackLayout
            {
                Children =
                {
                    new Label { Text = job.CustomFilename, FontSize = 20 },
                    new Label { Text = job.JobIdentifier }
                }
            };
        }

        public JobFullViewModel Job { get; }

        /// <summary>
        /// Raised for the viewer when the page needs to refresh what it shows.
        /// </summary>
        public event EventHandler<RendererEvents> RendererNotified;

        public void NotifyRenderer(RendererEvents rendererEvent)
        {
            RendererNotified?.Invoke(this, rendererEvent);
        }
    }
}
