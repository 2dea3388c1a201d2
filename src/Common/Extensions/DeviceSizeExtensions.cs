/*
 * Extension methods choose a value for the running device idiom. The receiver is the phone value,
 * and the optional arguments override it on tablets and desktops. Any other idiom, or an override
 * that was not passed, falls back to the receiver, so the phone value is also the default. Unlike
 * the converters, these methods take separate tablet and desktop values.
 */
using Microsoft.Maui;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;

namespace LANBERO.Mobile.Infrastructure.Common.Extensions
{
    public static class DeviceSizeExtensions
    {
        /// <summary>
        /// Example: 14.0.DeviceSize(18) gives 18 on a tablet and 14 on a desktop, because no
        /// desktop value was passed.
        /// </summary>
        public static double DeviceSize(this double phoneSize, double? tabletSize = null, double? desktopSize = null)
        {
            if (DeviceInfo.Idiom == DeviceIdiom.Phone)
                return phoneSize;
            if (DeviceInfo.Idiom == DeviceIdiom.Tablet && tabletSize.HasValue)
                return tabletSize.Value;
            if (DeviceInfo.Idiom == DeviceIdiom.Desktop && desktopSize.HasValue)
                return desktopSize.Value;
            return phoneSize; // Fallback to other device sizes or default phone size if tablet size is not specified
        }

        /// <summary>
        /// Selects the value exactly as DeviceSize does, so both methods give the same result for
        /// the same arguments.
        /// </summary>
        public static double DeviceFontSize(this double phoneSize, double? tabletSize = null, double? desktopSize = null)
        {
            if (DeviceInfo.Idiom == DeviceIdiom.Phone)
            {
                return phoneSize;
            }
            if (DeviceInfo.Idiom == DeviceIdiom.Tablet && tabletSize.HasValue)
            {
                return tabletSize.Value;
            }
            if (DeviceInfo.Idiom == DeviceIdiom.Desktop && desktopSize.HasValue)
            {
                return desktopSize.Value;
            }
            return phoneSize;
        }

        /// <summary>
        /// Color is a reference type, so a null argument, rather than HasValue, marks an override
        /// that was not passed.
        /// </summary>
        public static Color DeviceColor(this Color phoneColor, Color? tabletColor = null, Color? desktopColor = null)
        {
            if (DeviceInfo.Idiom == DeviceIdiom.Phone)
                return phoneColor;
            if (DeviceInfo.Idiom == DeviceIdiom.Tablet && tabletColor != null)
                return tabletColor;
            if (DeviceInfo.Idiom == DeviceIdiom.Desktop && desktopColor != null)
                return desktopColor;
            return phoneColor; // Fallback to other device sizes or default phone size if tablet size is not specified
        }

        /// <summary>
        /// Thickness is a struct, so overrides arrive as nullable Thickness; an explicit zero
        /// Thickness still counts as set and is returned.
        /// </summary>
        public static Thickness DevicePadding(this Thickness phonePadding, Thickness? tabletPadding = null, Thickness? desktopPadding = null)
        {
            if (DeviceInfo.Idiom == DeviceIdiom.Phone)
                return phonePadding;
            if (DeviceInfo.Idiom == DeviceIdiom.Tablet && tabletPadding.HasValue)
                return tabletPadding.Value;
            if (DeviceInfo.Idiom == DeviceIdiom.Desktop && desktopPadding.HasValue)
                return desktopPadding.Value;
            return phonePadding; // Fallback to other device sizes or default phone size if tablet size is not specified
        }
    }
}
