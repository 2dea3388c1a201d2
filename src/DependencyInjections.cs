/*
 * Fills the MAUI service collection for the shared mobile layer: application services, borderless
 * Entry and Picker mappings, a keyboard helper, fonts and a named HTTP client. The "maui-client"
 * client takes its base address from the supplied context according to the platform. Its primary
 * handler comes from IPlatformHttpMessageHandler, which is registered here as
 * AndroidHttpMessageHandler. A HeaderPropagationMessageHandler that receives TokenService is added
 * to its pipeline. Reflection helpers register classes as singletons, matched by namespace prefix
 * and name suffix.
 */
using CommunityToolkit.Maui;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using LANBERO.Mobile.Application;
using LANBERO.Mobile.Infrastructure.Common.Http;
using LANBERO.Mobile.Infrastructure.Common.Http.Handlers;
using LANBERO.Mobile.Infrastructure.Common.Interfaces;
using LANBERO.Mobile.Infrastructure.Common.Services;
using LANBERO.Mobile.Infrastructure.ViewModels;
using LANBERO.Mobile.Infrastructure.Views;
using LANBERO.Shared.Converters;
using LANBERO.Http;
using LANBERO.Http.Common.Models;
using LANBERO.Mobile.Infrastructure.Common.Helpers;

namespace LANBERO.Mobile.Infrastructure
{
    public static class DependencyInjections
    {
        public static void Register(MauiAppBuilder builder, IHttpClientContext httpClientContext)
        {
             builder.Services.RegisterApplication();
             // Appends to the global handler mappers while services are being registered, so the
             // change applies to every Entry and Picker created afterward.
             FormHandler.RemoveBorders();

             builder.Services.AddSingleton<IKeyboardHelper, KeyboardHelper>();

             RegisterFonts(builder);

             // Because the registration is a singleton, the factory runs once and ignores the
             // provider.
             builder.Services.AddSingleton<IPlatformHttpMessageHandler>((_) =>
             {
                 return new AndroidHttpMessageHandler();
             });

             builder.Services.AddScoped<IHttpClientServiceConverters, HttpClientServiceConverters>();
             // A factory is used because the constructor takes an array of extra JsonConverters,
             // which the container cannot supply; FeaturesConverter is the only converter passed.
             builder.Services.AddScoped<IHttpClientService, HttpClientService>(c =>
             {
                 var clientFactory = c.GetRequiredService<IHttpClientFactory>();
                 var logger = c.GetRequiredService<ILogger<HttpClientService>>();
                 var converters = c.GetRequiredService<IHttpClientServiceConverters>();

                 return new HttpClientService(clientFactory, logger, converters, new JsonConverter[] { new FeaturesConverter() });
             });

             builder.Services.AddHttpClient("maui-client", httpClient =>
             {
                 // The 20-second limit covers each whole request sent through this named client.
                 httpClient.Timeout = TimeSpan.FromSeconds(20);
                 // Every platform other than Android gets the iOS URL; new Uri throws
                 // UriFormatException if the chosen string is not an absolute URI.
                 var baseUrl = Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.Android
                     ? httpClientContext.GetAndroidBaseUrl
                     : httpClientContext.GetIOSBaseUrl;
                 httpClient.BaseAddress = new Uri(baseUrl);
             }).ConfigurePrimaryHttpMessageHandler(x => x.GetRequiredService<IPlatformHttpMessageHandler>().GetHttpMessageHandler())
             .ConfigureAdditionalHttpMessageHandlers(
                 (x, b) =>
                 {
                     // GetService returns null if TokenService is not registered. UseLANBEROMaui
                     // registers it as a singleton.
                     var tokenService = b.GetService<TokenService>();
                     // IHttpClientFactory builds a new instance each time it creates this client's
                     // handler chain; the TokenService it receives may be null.
                     x.Add(new HeaderPropagationMessageHandler(new ApiHttpClientConfig() { InsertJwtToken = true, ClientName = "Additional Client" }, Connectivity.Current, tokenService));
                 });
        }

        private static void RegisterFonts(MauiAppBuilder builder)
        {
            builder.ConfigureFonts((IFontCollection fonts) =>
            {
                // The second argument is the alias that FontFamily refers to, and the file name
                // must match a bundled font asset.
                fonts.AddFont("fa-brands-400.ttf", "FontAwesomeBrands");
                fonts.AddFont("fa-regular-400.ttf", "FontAwesomeRegular");
                fonts.AddFont("fa-solid-900.ttf", "FontAwesomeSolid");
                fonts.AddFont("Lato-Black.ttf", "LatoBlack");
                fonts.AddFont("Lato-BlackItalic.ttf", "LatoBlackItalic");
                fonts.AddFont("Lato-Bold.ttf", "LatoBold");
                fonts.AddFont("Lato-BoldItalic.ttf", "LatoBoldItalic");
                fonts.AddFont("Lato-Italic.ttf", "LatoItalic");
                fonts.AddFont("Lato-Light.ttf", "LatoLight");
                fonts.AddFont("Lato-LightItalic.ttf", "LatoLightItalic");
                fonts.AddFont("Lato-Regular.ttf", "LatoRegular");
                fonts.AddFont("Lato-Thin.ttf", "LatoThin");
                fonts.AddFont("Lato-ThinItalic.ttf", "LatoThinItalic");

                // FiraSans files are exposed under the generic aliases RegularFont and MediumFont,
                // so styles can use them without naming the font family.
                fonts.AddFont("FiraSans-Light.ttf", "RegularFont");
                fonts.AddFont("FiraSans-Medium.ttf", "MediumFont");
            });
        }

        /// <summary>
        /// Matching uses a namespace prefix and a case-insensitive name suffix. For example, prefix
        /// "A.Views" with suffix "Page" matches A.Views.Identity.LoginPage, and it also matches a
        /// class in an "A.ViewsExtra" namespace. GetTypes throws ReflectionTypeLoadException if any
        /// type fails to load.
        /// </summary>
        private static List<Type> GetViewModelTypes(string nameSpacePrefix, string classNamePostfix)
        {
            return System.Reflection.Assembly.GetExecutingAssembly()
                .GetTypes()
                .Where(t => t != null && t.IsClass && t.Namespace != null && t.Namespace.StartsWith(nameSpacePrefix))
                .Where(t => t.Name.EndsWith(classNamePostfix, StringComparison.OrdinalIgnoreCase))
                .ToList();
        }

        /// <summary>
        /// Each match is a singleton, so resolving the same page twice returns one instance; if a
        /// type was registered earlier, GetService uses the later registration.
        /// </summary>
        public static void RegisterViews(MauiAppBuilder builder, string namespacePrefix, string classNamePostfix)
        {
            var viewTypes = GetViewModelTypes(namespacePrefix, classNamePostfix);

            foreach (var viewType in viewTypes)
            {
                builder.Services.AddSingleton(viewType);
            }
        }

        /// <summary>
        /// Registers view models the same way RegisterViews registers views, using singleton
        /// lifetime.
        /// </summary>
        private static void RegisterViewModels(MauiAppBuilder builder, string namespacePrefix, string classNamePostfix)
        {
            var viewModelTypes = GetViewModelTypes(namespacePrefix, classNamePostfix);

            foreach (var viewModelType in viewModelTypes)
            {
                builder.Services.AddSingleton(viewModelType);
            }
        }
    }
}
