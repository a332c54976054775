/*
 * Maps a bound value to true when its text matches the converter parameter, and maps true back to
 * the enum member that the parameter names.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace DalteNo.Model.Converters
{
    public class EnumMatchToBooleanConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null)
                return false;

            string checkValue = value.ToString();
            string targetValue = parameter.ToString();
            // The comparison ignores case, so the value Fast and the parameter fast give true.
            return checkValue.Equals(targetValue,
                     StringComparison.InvariantCultureIgnoreCase);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null)
                return null;

            bool useValue = (bool)value;
            string targetValue = parameter.ToString();
            if (useValue)
                return Enum.Parse(targetType, targetValue);

            return null;
        }

        #endregion
    }
}
