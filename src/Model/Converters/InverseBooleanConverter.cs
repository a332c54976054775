/*
 * Binding converter that negates a bool from source to target only; ConvertBack throws, so it fits
 * only one-way bindings.
 */
using System;
using System.Windows.Data;

namespace DalteNo.Model.Converters
{
    [ValueConversion(typeof(bool), typeof(bool))]
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // Any target type other than bool is rejected before the cast; the cast itself throws
            // on a null or non-bool value.
            if (targetType != typeof(bool))
                throw new InvalidOperationException("The target must be a boolean");

            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
