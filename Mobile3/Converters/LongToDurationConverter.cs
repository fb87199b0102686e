/*
 * Shows a millisecond count in bindings as an hours, minutes and seconds string.
 */
using System;
using Xamarin.Forms;

namespace Mobile3.Converters
{
    public class LongToDurationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            long val = (long)value;
            // The hh field shows only the hours within a day, so 90,000,000 ms (25 hours) shows as
            // 01:00:00, and fractions of a second are dropped.
            return TimeSpan.FromMilliseconds(val).ToString(@"hh\:mm\:ss");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return 0;
        }
    }
}
