/*
 * Converts a boxed int to text and reads text back to an int, with no exception on bad input when
 * reading back.
 */
using System;

namespace SimpleBind.DataBinding.Converters
{
    public class IntToStringConverter : IValueConverter
    {
        #region IValueConverter Members

        public object ConvertToTarget(object value, Type targetType, object parameter)
        {
            if (value != null)
            {
                // The unboxing cast needs an exact int; a boxed long or short throws.
                return ((int)value).ToString();
            }

            return null;
        }

        public object ConvertToSource(object value, Type sourceType, object parameter)
        {
            int result = 0;

            if (value != null)
            {
                // Null or unparsable text such as "12.5" leaves result at 0.
                int.TryParse(value.ToString(), out result);
            }
            return result;
        }

        #endregion
    }
}
