namespace LANBERO.Mobile.Infrastructure.Views.Identity;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using LANBERO.Mobile.Infrastructure.ViewModels.Identity;
using LANBERO.Mobile.Infrastructure.Common.Helpers;
using LANBERO.Mobile.Infrastructure.Common.EventArgs;
using LANBERO.Mobile.Infrastructure.Common.Interfaces;

public partial class RegisterPage : ContentPage
{
    private readonly IServiceProvider serviceProvider;
    private readonly INavigationService navigationService;

    public RegisterPage(RegisterViewModel viewModel, IKeyboardHelper keyboardHelper, IServiceProvider serviceProvider, INavigationService navigationService)
    {
        this.serviceProvider = serviceProvider;
        this.navigationService = navigationService;

        InitializeComponent();
        BindingContext = viewModel;
        HideSoftInputOnTapped = true;

        viewModel.GoToLoginPage += ViewModelOnGoToLoginPage;
        keyboardHelper.KeyboardShown += OnKeyboardShown;
        keyboardHelper.KeyboardHidden += OnKeyboardHidden;
    }

    /// <summary>
    /// Handles UI navigation behavior when the user clicks on the "Sign In" hyperlink.
    /// </summary>
    private async Task ViewModelOnGoToLoginPage()
    {
        if (Application.Current is not null)
        {
            Page page = navigationService.CurrentNavigation.NavigationStack.OfType<LoginPage>().FirstOrDefault();
            // First() throws on an empty stack; here the stack always holds at least this page.
            bool isRoot = navigationService.CurrentNavigation.NavigationStack.First() is LoginPage;

            if (page is not null)
            {
                // PopToRootAsync discards every page above the root, the LoginPage included when
                // it is not the root, so it is pushed back afterwards to sit directly on the root.
                await navigationService.CurrentNavigation.PopToRootAsync();
                if (!isRoot)
                {
                    await navigationService.CurrentNavigation.PushAsync(page);
                }
            }
            else
            {
                // GetService returns null when LoginPage is not registered, and PushAsync is then
                // given null.
                await navigationService.CurrentNavigation.PushAsync(serviceProvider.GetService<LoginPage>());
            }
        }
    }

    /// <summary>
    /// We want to be able to move the UI above the volume of the on-screen keyboard so that all components are visible.
    /// </summary>
    private void OnKeyboardShown(object sender, KeyboardHelperEventArgs args)
    {
        // The keyboard's height, less a 75 margin, becomes the content height, e.g. 300 gives 225,
        // and Start pins the content to the top so the fields stay above the keyboard.
        PageContent.HeightRequest = args.Height - 75;
        PageContent.VerticalOptions = LayoutOptions.Start;
    }

    /// <summary>
    /// Once the on-screen keyboard is hidden from the UI, we restore the layout height and position.
    /// </summary>
    private void OnKeyboardHidden(object sender, KeyboardHelperEventArgs args)
    {
        // -1 clears the height request so the layout sizes itself again.
        PageContent.HeightRequest = -1;
        PageContent.VerticalOptions = LayoutOptions.Fill;
    }
}
