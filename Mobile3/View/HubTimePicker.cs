using System;
using Xamarin.Forms;

namespace Mobile3.View
{
    /// <summary>
    /// A label that shows a time of day; the platform opens a time picker when it is tapped.
    /// </summary>
    public class HubTimePicker : Label
    {
        public TimeSpan? Time { get; set; }

        /// <summary>
        /// Shows the time, e.g. "07:05", or nothing when none is set.
        /// </summary>
        public void Update()
        {
            Text = Time?.ToString(@"hh\:mm") ?? "";
        }
    }
}
