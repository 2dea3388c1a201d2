/*
 * Picks a color by device idiom for one-way bindings: phones use the bound Color, and tablets and
 * desktops use the converter parameter instead when that parameter is itself a Color.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using System.Globalization;

namespace LANBERO.Mobile.Infrastructure.Common.Converters
{
    public class DeviceColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Color phoneColor)
            {
                if (DeviceInfo.Idiom == DeviceIdiom.Phone)
                    return phoneColor;
                if (DeviceInfo.Idiom == DeviceIdiom.Tablet && parameter is Color tabletColor)
                    return tabletColor;
                if (DeviceInfo.Idiom == DeviceIdiom.Desktop && parameter is Color desktopColor)
                    return desktopColor;
            }
            // Any other case passes the bound value through unchanged: a non-Color value, any
            // other idiom, or a parameter that is missing or not a Color.
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Throws, so any binding that uses this converter must be one-way.
            throw new NotImplementedException();
        }
    }
}
