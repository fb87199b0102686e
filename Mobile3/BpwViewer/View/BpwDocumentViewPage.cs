using System.Collections.Generic;
using Mobile3.Viewer.View;
using Mobile3.ViewModels;

namespace Mobile3.BpwViewer.View
{
    /// <summary>
    /// The viewer for links from the group-link host; its renderer draws the other toolbar.
    /// </summary>
    public class BpwDocumentViewPage : DocumentViewPage
    {
        public BpwDocumentViewPage(List<JobFullViewModel> jobs, int jobId) : base(jobs, jobId)
        {
        }
    }
}
