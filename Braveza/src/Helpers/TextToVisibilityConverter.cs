using System;
using System.Globalization;
using Xamarin.Forms;

namespace Braveza.Helpers
{
    /// <summary>
    /// Shows a view only when its text is not blank.
    /// </summary>
    public class TextToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !string.IsNullOrWhiteSpace(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
