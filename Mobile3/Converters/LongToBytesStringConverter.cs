/*
 * Shows a byte count in bindings as whole kilobytes or whole megabytes.
 */
using System;
using Xamarin.Forms;

namespace Mobile3.Converters
{
    public class LongToBytesStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            long val = (long)value;
            // Integer division truncates, so 1,500,000 bytes shows as 1MB, 1,048,575 as 1023KB,
            // and anything under 1024 as 0KB.
            if (val < 1048576) // 1024 *1024
            {
                return String.Format("{0}KB", val / 1024);
            }
            else
            {
                return String.Format("{0}MB", val / 1048576); // 1024 *1024
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return 0;
        }
    }
}
