/*
 * Reports whether a bound value is present as true or false; converting back always throws
 * NotSupportedException.
 */
using System;

namespace SimpleBind.DataBinding.Converters
{
    public class NullToBoolConverter : IValueConverter
    {
        public object ConvertToTarget(object value, Type targetType, object parameter)
        {
            return value != null;
        }
        public object ConvertToSource(object value, Type sourceType, object parameter)
        {
            throw new NotSupportedException();
        }
    }
}
