/*
 * Negates a boolean in both binding directions, so the same rule serves target and source.
 */
using System;

namespace SimpleBind.DataBinding.Converters
{
    /// <summary>
    /// Converts a boolean value to it's inverse value.
    /// </summary>
    public class BoolInverseConverter : IValueConverter
    {
        public BoolInverseConverter() { }

        #region IValueConverter Members

        public object ConvertToTarget(object value, Type targetType, object parameter)
        {
            // Only a boxed true maps to false; null, false or any non-boolean value yields true,
            // so a null property shows as true.
            if (value != null && value.Equals(true))
            {
                return false;
            }

            return true;
        }

        public object ConvertToSource(object value, Type sourceType, object parameter)
        {
            if (value != null && value.Equals(true))
            {
                return false;
            }

            return true;
        }

        #endregion
    }
}
