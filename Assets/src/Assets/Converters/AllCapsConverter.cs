/*
 * Upper-cases a bound string for display; null, non-string or empty input becomes an empty string,
 * and converting back always yields null.
 */
namespace Assets.Converters
{
    public class AllCapsConverter : SimpleBind.DataBinding.IValueConverter {
        public object ConvertToTarget(object value, System.Type targetType, object parameter) {
            var str = value as string;
            if (string.IsNullOrEmpty(str))
                return string.Empty;
            return str.ToUpper();
        }

        public object ConvertToSource(object value, System.Type sourceType, object parameter) {
            return null;
        }
    }
}
