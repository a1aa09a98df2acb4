/*
 * Passes values through unchanged in both directions while writing each value and its converter
 * parameter to the Unity console, so it can sit in a binding to watch the traffic without altering
 * it.
 */
using System;
using UnityEngine;

namespace SimpleBind.DataBinding.Converters
{
    /// <summary>
    /// Displays converted value in the console
    /// for debugging purposes, no actual conversion
    /// is performed, original value is always returned.
    /// </summary>
    public class DebugConverter : IValueConverter
    {
        public DebugConverter()
        {
        }

        #region IValueConverter Members

        public object ConvertToTarget(object value, Type targetType, object parameter)
        {
            // string.Format renders a null value or parameter as empty text, so a null shows as
            // nothing beside the dash.
            Debug.Log(string.Format("DebugConverter - ConvertToTarget: {0} - {1}", value, parameter));
            return value;
        }

        public object ConvertToSource(object value, Type sourceType, object parameter)
        {
            Debug.Log(string.Format("DebugConverter - ConvertToSource: {0} - {1}", value, parameter));
            return value;
        }

        #endregion
    }
}
