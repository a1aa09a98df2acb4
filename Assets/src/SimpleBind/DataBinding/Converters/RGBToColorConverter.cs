/*
 * Combines bound values into a Unity Color: the first three elements become red, green and blue,
 * and further elements are ignored. Converting back always returns 0f.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SimpleBind.DataBinding.Converters
{
    public class RGBToColorConverter : IMultiValueConverter
    {
        public RGBToColorConverter()
        { }

        #region IValueConverter Members
        public object ConvertToTarget(IEnumerable<object> value, Type targetType, object parameter)
        {
            // Alpha starts at 1 (opaque) and is never changed; r, g and b start at 0, so two elements
            // leave blue at 0.
            Color rgba = new Color() { a = 1f };
            
            int index = 0;
            foreach (var e in value)
            {
                switch (index)
                {
                    case 0:
                        // Each element must be a boxed float; null becomes 0, but a boxed int or
                        // double throws InvalidCastException.
                        rgba.r = (float)(e ?? 0f);
                        break;
                    case 1:
                        rgba.g = (float)(e ?? 0f);
                        break;
                    case 2:
                        rgba.b = (float)(e ?? 0f);
                        break;
                }

                index++;
            }

            return rgba;
        }

        public object ConvertToSource(IEnumerable<object> value, Type sourceType, object parameter)
        {
            return 0f;
        }
        #endregion
    }
}
