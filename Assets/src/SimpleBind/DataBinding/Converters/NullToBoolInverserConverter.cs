/*
 * Yields true when the bound value is null and false otherwise, the negation of the null-to-bool
 * check; converting back always throws NotSupportedException.
 */
using System;

namespace SimpleBind.DataBinding.Converters
{
    public class NullToBoolInverserConverter : IValueConverter
    {
        public object ConvertToTarget(object value, Type targetType, object parameter)
        {
            return value == null;
        }
        public object ConvertToSource(object value, Type sourceType, object parameter)
        {
            throw new NotSupportedException();
        }
    }
}
