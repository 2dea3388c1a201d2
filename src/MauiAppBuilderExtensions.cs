/*
 * Wires the shared mobile layer into a MauiAppBuilder. It registers view models found by
 * reflection, an optional home-tab service, background and token services, identity pages,
 * navigation and onboarding, and then calls DependencyInjections.Register for HTTP, fonts and UI
 * mappings. Pages and view models are transient, so every resolve creates a new instance, while
 * the services are singletons. The same builder is returned for chaining.
 */
using Microsoft.Maui.Hosting;
using System.Reflection;
using LANBERO.Mobile.Infrastructure.Common.Interfaces;
using LANBERO.Mobile.Infrastructure.Common.Services;
using LANBERO.Mobile.Infrastructure.ViewModels;
using LANBERO.Mobile.Infrastructure.Views;
using LANBERO.Mobile.Infrastructure.Common.Providers;
using LANBERO.Mobile.Infrastructure.Views.Identity;


namespace LANBERO.Mobile.Infrastructure
{
    public static class MauiAppBuilderExtensions
    {
        public static MauiAppBuilder UseLANBEROMaui(this MauiAppBuilder builder, IHttpClientContext httpClientContext, Type homePageTabService = null)
        {
            // Binds to the private overload below rather than the params one, because C# prefers a
            // method that applies without params expansion.
            RegisterViewModels(builder);
            // A type that does not implement IHomePageTabService is skipped without an error.
            if (homePageTabService != null && homePageTabService.IsAssignableTo(typeof(IHomePageTabService)))
            {
                builder.Services.AddSingleton(typeof(IHomePageTabService), homePageTabService);
            }

            builder.Services.AddSingleton<IBackgroundService>(serviceProvider => new AndroidBackgroundService());
            // Registered here so the GetService<TokenService> call in DependencyInjections' header
            // handler setup can find it.
            builder.Services.AddSingleton<TokenService>();

            builder.Services.AddTransient<OnBoardingPage>();
            builder.Services.AddTransient<HomePage>();
            builder.Services.AddTransient<LoginPage>();
            builder.Services.AddTransient<RegisterPage>();
            builder.Services.AddTransient<ForgotPasswordPage>();
            builder.Services.AddTransient<ResetPasswordPage>();
            builder.Services.AddTransient<VerifyOtpPage>();

            builder.Services.AddSingleton<INavigationService, NavigationService>();
            builder.Services.AddSingleton<IOnBoardingService, OnBoardingService>();

            DependencyInjections.Register(builder, httpClientContext);
            return builder;
        }

        private static void RegisterViewModels(this MauiAppBuilder builder)
        {

            // Searches only this assembly, keeping classes whose namespace starts with the
            // ViewModels prefix and whose name ends in "ViewModel", ignoring case.
            var viewModelTypes = Assembly.GetExecutingAssembly()
                .GetTypes()
                .Where(t => t.IsClass && t.Namespace != null && t.Namespace.StartsWith("LANBERO.Mobile.Infrastructure.ViewModels"))
                .Where(t => t.Name.EndsWith("ViewModel", StringComparison.OrdinalIgnoreCase))
                .ToList();

            foreach (var viewModelType in viewModelTypes)
            {
                builder.Services.AddTransient(viewModelType);
            }
        }

        /// <summary>
        /// Searches every class in the given assemblies with no namespace filter; a type that was
        /// already added by the private overload gets a second transient registration.
        /// </summary>
        public static MauiAppBuilder RegisterViewModels(this MauiAppBuilder builder, params Assembly[] assemblies)
        {
            var viewModelTypes = assemblies
                .SelectMany(a => a.GetTypes())
                .Where(t => t.IsClass && t.Name.EndsWith("ViewModel", StringComparison.OrdinalIgnoreCase));

            foreach (var viewModelType in viewModelTypes)
            {
                builder.Services.AddTransient(viewModelType);
            }

            return builder;
        }
    }
}
