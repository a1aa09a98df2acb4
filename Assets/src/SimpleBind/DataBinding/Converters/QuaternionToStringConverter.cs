/*
 * Writes a Unity Quaternion as comma-separated x, y, z, w text and parses such text back into a
 * Quaternion, with null passing through both ways.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace SimpleBind.DataBinding.Converters
{
    public class QuaternionToStringConverter : IValueConverter
    {
        #region IValueConverter Members

        public object ConvertToTarget(object value, Type sourceType, object parameter)
        {
            if (value != null)
            {
                Quaternion v = (Quaternion)value;
                // Order is x, y, z, w, so the identity rotation gives "0,0,0,1". Numbers use the
                // invariant culture, so a decimal comma never mixes with the separator.
                string[] values = new string[] { v.x.ToString(CultureInfo.InvariantCulture), v.y.ToString(CultureInfo.InvariantCulture), v.z.ToString(CultureInfo.InvariantCulture), v.w.ToString(CultureInfo.InvariantCulture) };

                string returnString = string.Join(",", values);

                return returnString;
            }
            
            return null;
        }

        public object ConvertToSource(object value, Type targetType, object parameter)
        {
            if (value != null)
            {
                // The value must be a string with at least four comma-separated parts; fewer
                // throws IndexOutOfRangeException, non-numeric parts throw FormatException, and
                // parts past the fourth are ignored.
                string[] strValues = ((string)value).Split(',');

                // Fields are set directly, so the parsed quaternion is not normalised.
                Quaternion vector = new Quaternion()
                {
                    x = float.Parse(strValues[0], CultureInfo.InvariantCulture),
                    y = float.Parse(strValues[1], CultureInfo.InvariantCulture),
                    z = float.Parse(strValues[2], CultureInfo.InvariantCulture),
                    w = float.Parse(strValues[3], CultureInfo.InvariantCulture)
                };
                
                return vector;
            }
            return null;
        }
        #endregion
    }
}
