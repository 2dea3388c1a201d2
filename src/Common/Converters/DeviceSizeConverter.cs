using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using System.Globalization;

namespace LANBERO.Mobile.Infrastructure.Common.Converters
{
    public class DeviceSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Same rule as the font converter: one double parameter overrides tablet and desktop
            // alike.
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
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
