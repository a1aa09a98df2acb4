/*
 * Looks up an adventure attribute by the name passed as the converter parameter and returns its
 * value, or 0 when the name, dictionary or entry is missing.
 */
using NortaTec.Adventures.Data.AdventureModels;
using System.Collections.Generic;

namespace Assets.Converters
{
    public class AttributeToValueConverter : SimpleBind.DataBinding.IValueConverter {
        public object ConvertToTarget(object value, System.Type targetType, object parameter) {
            var attName = parameter as string;
            var dictionary = value as IDictionary<string, AdventureAttribute>;
            if (string.IsNullOrEmpty(attName) || dictionary == null)
                return 0;

            AdventureAttribute result;
            if (dictionary.TryGetValue(attName, out result))
            {
                // Boolean-typed attributes come back as a bool that is true for any value above
                // zero, so 2 gives true and 0 gives false; other types return the raw value.
                if (result.AttributeDefinition.ValueType == NortaTec.Adventures.Data.AdventureEnums.AdventureAttributeValueType.Flag)
                    return result.Value > 0;
                return result.Value;
            }
            return 0;
        }

        public object ConvertToSource(object value, System.Type sourceType, object parameter) {
            return null;
        }
    }
}
