/*
 * Chooses a font size by device idiom: phones keep the bound double, and tablets and desktops
 * replace it with a double converter parameter, so one parameter serves both larger idioms.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using System.Globalization;

namespace LANBERO.Mobile.Infrastructure.Common.Converters
{
    public class DeviceFontSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is double baseFontSize)
            {
                if (DeviceInfo.Idiom == DeviceIdiom.Phone)
                {
                    return baseFontSize;
                }
                else if (DeviceInfo.Idiom == DeviceIdiom.Tablet && parameter is double tabletFontSize)
                {
                    return tabletFontSize;
                }
                else if (DeviceInfo.Idiom == DeviceIdiom.Desktop && parameter is double desktopFontSize)
                {
                    return desktopFontSize;
                }
            }
            // Example: a bound 14 with parameter 20 gives 20 on a tablet, but a string parameter
            // such as "20" is not a double, so 14 is returned.
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
