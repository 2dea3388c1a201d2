/*
 * Lets XAML insert the application name from AppInfoHelper; the service provider argument is
 * ignored.
 */
using Microsoft.Maui.Controls.Xaml;
using LANBERO.Mobile.Infrastructure.Common.Helpers;

namespace LANBERO.Mobile.Infrastructure.Common.MarkupExtensions;

[ContentProperty("AppName")]
public class AppNameExtension : IMarkupExtension
{
    public object ProvideValue(IServiceProvider serviceProvider)
    {
        return AppInfoHelper.GetAppName();
    }
}
