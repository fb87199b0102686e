/*
 * Turns a submission flag into a status text and back for bindings. Both directions cast the
 * value, so null or another type throws.
 */
using System;
using Xamarin.Forms;

namespace Mobile3.Converters
{
    public class BoolToSubmissionStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (bool)value ? "Submitted" : "Not Submitted";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any other text, "Not Submitted" included, reads back as false.
            return (string)value == "Submitted";
        }
    }
}
