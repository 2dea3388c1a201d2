using LANBERO.Mobile.App.Pages;
using LANBERO.Mobile.Infrastructure.Common.Interfaces;
using LANBERO.Mobile.Infrastructure.Controls.Models;

namespace LANBERO.Mobile.App;

/// <summary>
/// The home page's tabs. Each TabItem takes over its page's content, so every tab and every
/// navigation gets a page of its own.
/// </summary>
public class HomePageTabService : IHomePageTabService
{
    public event Action<ContentPage>? OnNavigate;

    public IList<TabItem> GetTabs { get; } =
    [
        new TabItem(new DashboardPage()) { Title = "Home", Icon = "home.png", IsDefault = true },
        new TabItem(new ProfilePage()) { Title = "Profile", Icon = "person.png" }
    ];

    public void NavigateToDefaultPage() => OnNavigate?.Invoke(new DashboardPage());
}
