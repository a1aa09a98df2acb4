/*
 * Maps a boxed int to true when it is nonzero and false when it is zero; any other type, including
 * null or a long, gives false.
 */
namespace Assets.Converters
{
    public class ZeroToFalseConverter : SimpleBind.DataBinding.IValueConverter {
        public object ConvertToTarget(object value, System.Type targetType, object parameter) {
            if (value is int)
                return ((int)value != 0);
            return false;
        }

        public object ConvertToSource(object value, System.Type sourceType, object parameter) {
            return null;
        }
    }
}
