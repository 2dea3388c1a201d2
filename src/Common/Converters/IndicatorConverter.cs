/*
 * Two converters style page indicators by comparing a bound int position with the integer written
 * in the converter parameter. The matching indicator gets the primary color and the FontSizeH3
 * value. Every other indicator gets gray and the FontSizeVerySmall value.
 */
using Microsoft.Maui.Controls;
using System.Globalization;
using LANBERO.Mobile.Infrastructure.Common.Helpers;

namespace LANBERO.Mobile.Infrastructure.Common.Converters
{
    public class IndicatorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed int and the parameter must be non-null with integer text,
            // otherwise the cast or the parse throws.
            int currentPosition = (int)value;
            int parameterAsInt = int.Parse(parameter.ToString());

            return currentPosition == parameterAsInt
                ? ResourceHelper.GetColor(StyleKeys.PrimaryColor)
                : Colors.Gray;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class IndicatorWidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int currentPosition = (int)value;
            int parameterAsInt = int.Parse(parameter.ToString());

            // Example: position 2 with parameter "2" returns the FontSizeH3 value. A style
            // resource that is missing is read as 0.
            return currentPosition == parameterAsInt
                ? ResourceHelper.GetDouble(StyleKeys.FontSizeH3)
                : ResourceHelper.GetDouble(StyleKeys.FontSizeVerySmall);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
