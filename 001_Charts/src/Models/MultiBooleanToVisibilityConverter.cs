/*
 * AND-combines several bound values into one visibility for a multi-binding; converting back is
 * unsupported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Valrolor.Cyvelin.Models
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class MultiBooleanToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool allTrue = true;
            foreach (var value in values)
            {
                // Values that are not bools are skipped rather than counted as false, so an empty
                // array or all non-bool values yields Visible.
                if (value is bool b)
                    allTrue = allTrue && b;
            }
            // Hidden keeps the element's layout space, unlike Collapsed in the single-value
            // converter.
            return allTrue ? Visibility.Visible : Visibility.Hidden;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}
