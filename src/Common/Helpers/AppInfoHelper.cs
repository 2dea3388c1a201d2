/*
 * Returns the application name reported by the MAUI AppInfo API.
 */
using Microsoft.Maui.ApplicationModel;

namespace LANBERO.Mobile.Infrastructure.Common.Helpers
{
    public static class AppInfoHelper
    {
        public static string GetAppName()
        {
            return AppInfo.Name;
        }
    }
}
