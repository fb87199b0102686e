/*
 * Maps a submission flag to a text colour and back for bindings. Convert casts the value to bool,
 * so a null or non-bool value throws.
 */
using System;
using Xamarin.Forms;

namespace Mobile3.Converters
{
    public class BoolToSubmissionColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Submitted audio shows in the accent colour, the rest in white.
            return (bool)value ? Color.FromHex("#FFFF8F1B") : Color.White;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any colour other than white reads back as true.
            return (Color)value != Color.White;
        }
    }
}
