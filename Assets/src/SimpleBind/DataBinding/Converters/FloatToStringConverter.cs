/*
 * Renders any value as text and reads text back as a float, mapping null to an empty string or 0f.
 */
using System;

namespace SimpleBind.DataBinding.Converters
{
    public class FloatToStringConverter : IValueConverter
    {
        #region IValueConverter Members

        public object ConvertToTarget(object value, Type targetType, object parameter)
        {
            // ToString is called on whatever type arrives, so no cast can fail in this direction.
            if (value != null)
                return value.ToString();
            else
                return string.Empty;
        }

        public object ConvertToSource(object value, Type sourceType, object parameter)
        {
            if (value != null)
            {
                float result = 0f;
                // On unreadable text such as "abc", TryParse sets result to 0, so 0f is returned
                // instead of an exception.
                if(!float.TryParse(value.ToString(), out result))
                {
                }
                return result;
            }
            return 0f;
        }

        #endregion
    }
}
