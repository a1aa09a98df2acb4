/*
 * Reads one integer from a string-keyed dictionary, using the converter parameter as the key. A
 * missing key, an empty key or a value that is not such a dictionary all give 0.
 */
namespace Assets.Converters
{
    using System.Collections.Generic;

    public class ArrayKeyToValueConverter : SimpleBind.DataBinding.IValueConverter {
        public object ConvertToTarget(object value, System.Type targetType, object parameter) {
            var key = parameter as string;
            var dictionary = value as IDictionary<string,int>;
            if (string.IsNullOrEmpty(key) || dictionary == null)
                return 0;

            int result;
            if (dictionary.TryGetValue(key, out result))
                return result;
            return 0;
        }

        /// <summary>
        /// Binding is one-way, so converting back always returns null.
        /// </summary>
        public object ConvertToSource(object value, System.Type sourceType, object parameter) {
            return null;
        }
    }
}
