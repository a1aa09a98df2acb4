/*
 * Turns a boxed double into text and parses text back to a double, passing null through both ways.
 */
using System;

namespace SimpleBind.DataBinding.Converters
{
    public class DoubleToStringConverter : IValueConverter
    {
        #region IValueConverter Members

        public object ConvertToTarget(object value, Type targetType, object parameter)
        {
            if (value != null)
            {
                // The unboxing cast needs an exact double; a boxed float or int throws
                // InvalidCastException.
                return ((double)value).ToString();
            }

            return null;
        }

        public object ConvertToSource(object value, Type sourceType, object parameter)
        {
            if (value != null)
            {
                // Non-numeric text throws FormatException here.
                return double.Parse(value.ToString());
            }

            return null;
        }

        #endregion
    }
}
