/*
 * Shows a tab bar whose tabs and pages come from a tab service, swapping the chosen page's view
 * and binding context into this page whenever the service signals navigation; signing out replaces
 * the app's main page.
 */
using CommunityToolkit.Maui.Behaviors;
using LANBERO.Mobile.Infrastructure.Common.Interfaces;
using LANBERO.Mobile.Infrastructure.Controls;
using LANBERO.Mobile.Infrastructure.Controls.Models;

namespace LANBERO.Mobile.Infrastructure.Views;

public partial class HomePage : ContentPage
{
    private readonly IServiceProvider serviceProvider;

    public HomePage(
        IServiceProvider serviceProvider,
        IHomePageTabService homePageTabService)
    {
        this.serviceProvider = serviceProvider;
        InitializeComponent();
        NavigationPage.SetHasNavigationBar(this, false);

        tabBar!.TabItems = homePageTabService.GetTabs;

        foreach (TabItem tabItem in tabBar.TabItems)
        {
            Container!.Children.Add(tabItem.Content);
        }

        // Subscribe before requesting the default page so that navigation event is handled;
        // otherwise PageContent starts empty.
        homePageTabService.OnNavigate += HomePageTabServiceOnOnNavigate;
        homePageTabService.NavigateToDefaultPage();
    }


    private void HomePageTabServiceOnOnNavigate(ContentPage page)
    {
        // The page's view is reused in place rather than navigated to.
        PageContent!.Content = page.Content;
        BindingContext = page.BindingContext;
    }

    private async void OnSignOutClicked(object? sender, EventArgs e)
    {
        await AppInit.SignOut();
        var currentApp = Microsoft.Maui.Controls.Application.Current;
        var page = await AppInit.OnLoadPage(serviceProvider, null);
        // Wrapping in a new NavigationPage discards the current navigation stack.
        currentApp.MainPage = new NavigationPage(page);
    }
}
