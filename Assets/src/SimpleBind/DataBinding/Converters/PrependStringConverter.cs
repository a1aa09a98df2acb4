/*
 * Builds display text by putting the converter parameter in front of the value, in one direction
 * only.
 */
using System;

namespace SimpleBind.DataBinding.Converters
{
    public class PrependStringConverter : IValueConverter
    {
        public object ConvertToTarget(object value, Type targetType, object parameter)
        {
            if (value == null)
                return string.Empty;

            // A null parameter adds nothing; "Score: " with 42 gives "Score: 42".
            return (parameter != null ? parameter.ToString() : string.Empty) + value;
        }
        public object ConvertToSource(object value, Type sourceType, object parameter)
        {
            return null;
        }
    }
}
