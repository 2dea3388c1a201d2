using LANBERO.Mobile.Infrastructure;

namespace LANBERO.Mobile.App;

public partial class App : Microsoft.Maui.Controls.Application
{
    private readonly IServiceProvider _services;

    public App(IServiceProvider services)
    {
        _services = services;
        InitializeComponent();
        this.SetupAppErrorHandling();
    }

    /// <summary>
    /// The start page depends on the stored sign-in, which is read asynchronously once the window exists.
    /// </summary>
    protected override Window CreateWindow(IActivationState? activationState)
    {
        var window = new Window();
        window.Created += async (_, _) => window.Page = new NavigationPage(await AppInit.OnLoadPage(_services));
        return window;
    }
}
