/*
 * Builds the MAUI app: registers App and the LANBERO services with this app's API address and home
 * tabs. Once the service provider exists, it initializes AppInit and starts the background
 * service.
 */
using LANBERO.Mobile.Infrastructure;
using LANBERO.Mobile.Infrastructure.Common.Services;

namespace LANBERO.Mobile.App;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .UseLANBEROMaui(new HttpClientContext(), typeof(HomePageTabService));

        var app = builder.Build();
        AppInit.Initialize(app.Services);
        // Schedules the background token refresh.
        app.Services.GetRequiredService<IBackgroundService>().Start();
        return app;
    }
}
