using System.Collections.Generic;
using System.Linq;
using Mobile3.Viewer.Model;
using Mobile3.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Mobile3.Viewer.View
{
    /// <summary>
    /// Shows a customer's completed jobs, one ViewerPage each, opened at the linked one; the native
    /// toolbar moves through them, shares and clips the current one.
    /// </summary>
    public class DocumentViewPage : CarouselPage
    {
        public DocumentViewPage(List<JobFullViewModel> jobs, int jobId)
        {
            foreach (var job in jobs)
            {
                var viewerPage = new ViewerPage(job);
                viewerPage.RendererNotified += (sender, rendererEvent) => NativeToolbarDocument?.updateButtonsState();
                viewerPage.Appearing += (sender, e) => NativeToolbarDocument?.updateButtonsState();
                Children.Add(viewerPage);
            }
            CurrentPage = Children.FirstOrDefault(page => ((ViewerPage)page).Job.Id == jobId) ?? Children.FirstOrDefault();
            CurrentPageChanged += (sender, e) => NativeToolbarDocument?.updateButtonsState();
        }

        /// <summary>
        /// The renderer's toolbar; it follows the page when a job is shown.
        /// </summary>
        public IToolbarDocument NativeToolbarDocument { get; set; }

        JobFullViewModel CurrentJob => (CurrentPage as ViewerPage)?.Job;

        int CurrentIndex => Children.IndexOf(CurrentPage);

        public Document Document => CurrentJob == null ? null : new Document { Id = CurrentJob.Id, TargetId = CurrentJob.CustomerId.ToString() };

        public bool IsPrevButtonEnabled() => CurrentIndex > 0;

        public bool IsNextButtonEnabled() => CurrentIndex < Children.Count - 1;

        public bool IsShareButtonEnabled() => CurrentJob != null;

        public bool IsClipButtonEnabled() => !string.IsNullOrEmpty(CurrentJob?.SourceFileUrl);

        public void OnPrevButtonClicked()
        {
            if (IsPrevButtonEnabled())
            {
                CurrentPage = Children[CurrentIndex - 1];
            }
        }

        public void OnNextButtonClicked()
        {
            if (IsNextButtonEnabled())
            {
                CurrentPage = Children[CurrentIndex + 1];
            }
        }

        /// <summary>
        /// Opens the job's source file in the browser.
        /// </summary>
        public async void OnClipButtonClicked()
        {
            if (IsClipButtonEnabled())
            {
                await Launcher.OpenAsync(CurrentJob.SourceFileUrl);
            }
        }
    }
}
