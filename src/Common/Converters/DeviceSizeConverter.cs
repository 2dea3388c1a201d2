/*
 * Applies the same idiom rule to any double size: phones keep the bound value, and tablets and
 * desktops take the converter parameter when it is a double.
 */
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
            // Any value that is not a double skips every branch and is returned as given; this
            // includes null and boxed integers.
            if (value is double baseSize)
            {
                if (DeviceInfo.Idiom == DeviceIdiom.Phone)
                {
                    return baseSize;
                }
                else if (DeviceInfo.Idiom == DeviceIdiom.Tablet && parameter is double tabletSize)
                {
                    return tabletSize;
                }
                else if (DeviceInfo.Idiom == DeviceIdiom.Desktop && parameter is double desktopSize)
                {
                    return desktopSize;
                }
            }
            return value;
        }

        /// <summary>
        /// Throws, so any binding that uses this converter must be one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
