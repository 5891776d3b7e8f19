/*
 * One-way WPF converter that shows an element for true and collapses it, freeing its layout space,
 * for false; binding back throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Valrolor.Cyvelin.Models
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class BoolVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// The cast requires a boxed bool, so a null or non-bool value throws instead of producing
        /// a visibility.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => (bool)value ? Visibility.Visible : Visibility.Collapsed;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}
