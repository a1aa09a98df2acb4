/*
 * Writes a Unity Quaternion as comma-separated x, y, z, w text and parses such text back into a
 * Quaternion, with null passing through both ways.
 */
using System;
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
                // Order is x, y, z, w, so the identity rotation gives "0,0,0,1".
                string[] values = new string[] { v.x.ToString(), v.y.ToString(), v.z.ToString(), v.w.ToString() };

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
                    x = float.Parse(strValues[0]),
                    y = float.Parse(strValues[1]),
                    z = float.Parse(strValues[2]),
                    w = float.Parse(strValues[3])
                };
                
                return vector;
            }
            return null;
        }
        #endregion
    }
}
