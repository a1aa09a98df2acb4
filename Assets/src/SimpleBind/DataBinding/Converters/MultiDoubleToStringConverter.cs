/*
 * Multiplies two or more bound doubles and hands the product to the target as a boxed double, not
 * as text; the reverse direction gives nothing back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SimpleBind.DataBinding.Converters
{
    public class MultiDoubleToStringConverter : IMultiValueConverter
    {
        #region IValueConverter Members
        public object ConvertToTarget(IEnumerable<object> value, Type targetType, object parameter)
        {
            // A null sequence or one with fewer than two elements yields null, so a single value
            // of 3.0 is not passed through.
            if (value != null && value.Count() > 1)
            {
                object firstValue = value.ElementAt(0);
                object secondValue = value.ElementAt(1);
                
                // Every element must be a boxed double, or unboxing throws; for 2.0, 3.0 and 0.5
                // the product is 6.0, then 3.0.
                double returnValue = (double)firstValue * (double)secondValue;
                for(int i = 2; i < value.Count(); i++)
                    returnValue *= (double)value.ElementAt(i);
                return returnValue;
            }

            return null;
        }

        public object ConvertToSource(IEnumerable<object> value, Type sourceType, object parameter)
        {
            // The source always receives null.
            return null;
        }
        #endregion
    }
}
