/*
 * Login screen code-behind that turns view model navigation events into page navigation and
 * adjusts the page content while the soft keyboard is open. The constructor binds the injected
 * view model, hides the navigation bar, and subscribes to both the view model's events and the
 * keyboard helper's events. Forgot-password and register pages are resolved from the service
 * provider and pushed onto the current navigation stack, while reaching home replaces the
 * application's main page. Keyboard events resize and realign the content, and hiding the keyboard
 * undoes that change.
 */
using System.Runtime.CompilerServices;
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Layouts;
using LANBERO.Mobile.Infrastructure.Common;
using LANBERO.Mobile.Infrastructure.Common.Enums;
using LANBERO.Mobile.Infrastructure.Common.Helpers;
using LANBERO.Mobile.Infrastructure.Common.Interfaces;
using LANBERO.Mobile.Infrastructure.ViewModels.Identity;
using KeyboardHelperEventArgs = LANBERO.Mobile.Infrastructure.Common.EventArgs.KeyboardHelperEventArgs;
using Thickness = Microsoft.Maui.Thickness;

namespace LANBERO.Mobile.Infrastructure.Views.Identity;

public partial class LoginPage : ContentPage
{
    private readonly IServiceProvider serviceProvider;
    private readonly INavigationService navigationService;
    private double _originalHeight;

    public LoginPage(LoginViewModel viewModel,
        IServiceProvider serviceProvider,
        IKeyboardHelper keyboardHelper,
        INavigationService navigationService)
    {
        this.serviceProvider = serviceProvider;
        this.navigationService = navigationService;
        InitializeComponent();
        BindingContext = viewModel;
        NavigationPage.SetHasNavigationBar(this, false);
        HideSoftInputOnTapped = true;
        viewModel.GoToRegisterPage += ViewModelOnGoToRegisterPage;
        viewModel.GoToHomePage += ViewModelOnGoToHomePage;
        viewModel.GoToForgotPasswordPage += ViewModelOnGoToForgotPasswordPage;
        // NOTE: This is used for pages where a long scroll is required,
        // where elements are placed towards the bottom of the screen
        // It prevents the first tap from being ignored after scrolling
        Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.ScrollView.SetShouldDelayContentTouches(ScrollView, false);
        keyboardHelper.KeyboardShown += OnKeyboardShown;
        keyboardHelper.KeyboardHidden += OnKeyboardHidden;
    }

    private async void OnBackButtonClicked(object sender, EventArgs e)
    {
        // Pops only when more than one page is on the stack, so the root page is never removed;
        // with a single page a back tap does nothing.
        if (navigationService.CurrentNavigation.NavigationStack.Count > 1)
        {
            await navigationService.CurrentNavigation.PopAsync();
        }
    }

    private async Task ViewModelOnGoToForgotPasswordPage()
    {
        // A new instance is resolved from the service provider on each request rather than reusing
        // a stored page.
        await navigationService.CurrentNavigation.PushAsync(serviceProvider.GetService<ForgotPasswordPage>());
    }

    private async Task ViewModelOnGoToHomePage()
    {
        // Replaces the whole main page with a fresh NavigationPage, so the login page is dropped
        // and back navigation cannot return to it.
        Microsoft.Maui.Controls.Application.Current.MainPage = new NavigationPage(await AppInit.OnLoadPage(serviceProvider));
    }

    private void OnKeyboardShown(object sender, KeyboardHelperEventArgs args)
    {
        // The content takes the reported keyboard height and anchors to the top, keeping fields
        // toward the top visible.
        PageContent.HeightRequest = args.Height;
        PageContent.VerticalOptions = LayoutOptions.Start;
    }
    
    private void OnKeyboardHidden(object sender, KeyboardHelperEventArgs args)
    {
        // -1 clears the explicit height request so layout sizes the content automatically again.
        PageContent.HeightRequest = -1;
        PageContent.VerticalOptions = LayoutOptions.Fill;
    }
    
    private async Task ViewModelOnGoToRegisterPage()
    {
        // Uses the same resolve-and-push pattern as the forgot-password navigation.
        await navigationService.CurrentNavigation.PushAsync(serviceProvider.GetService<RegisterPage>());
    }
}
