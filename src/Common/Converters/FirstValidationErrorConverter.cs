/*
 * Reduces a list of validation messages to the first one for display, and gives an empty string
 * when the list is null or has no items.
 */
using CommunityToolkit.Maui.Converters;
using System.Globalization;

namespace LANBERO.Mobile.Infrastructure.Common.Converters
{
    public class FirstValidationErrorConverter : BaseConverterOneWay<IEnumerable<string>, string>
    {
        public override string DefaultConvertReturnValue { get; set; } = string.Empty;
        public override string ConvertFrom(IEnumerable<string> value, CultureInfo? culture)
        {
            return value?.FirstOrDefault() ?? DefaultConvertReturnValue;
        }
    }
}
