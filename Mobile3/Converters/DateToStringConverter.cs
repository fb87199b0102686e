/*
 * Formats a DateTime for display in bindings and parses display text back into a DateTime.
 */
using System;
using Xamarin.Forms;

namespace Mobile3.Converters
{
    public class DateToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The "G" pattern uses the thread's current culture, not the culture argument passed
            // in.
            return ((DateTime)value).ToString("G");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return DateTime.Parse((string)value);
        }
    }
}
