/*
 * Hosts the password-reset form bound to ResetPasswordViewModel and, when that view model raises
 * GoToLoginPage, navigates back to a LoginPage. It reuses a LoginPage already on the navigation
 * stack, or resolves a new one from the service provider.
 */
using LANBERO.Mobile.Infrastructure.ViewModels.Identity;
using Microsoft.Maui.Graphics;
using LANBERO.Mobile.Infrastructure.Common.Interfaces;

namespace LANBERO.Mobile.Infrastructure.Views.Identity;

public partial class ResetPasswordPage : ContentPage
{
    private readonly IServiceProvider _serviceProvider;
    private readonly INavigationService navigationService;

    public ResetPasswordPage(ResetPasswordViewModel viewModel, IServiceProvider serviceProvider, INavigationService navigationService)
	{
        _serviceProvider = serviceProvider;
        this.navigationService = navigationService;
        InitializeComponent();
        BindingContext = viewModel;
        HideSoftInputOnTapped = true;
        viewModel.GoToLoginPage += ViewModelOnGoToLoginPage;
    }

    private async Task ViewModelOnGoToLoginPage()
    {
        if (global::Microsoft.Maui.Controls.Application.Current is not null)
        {
            var existingPage = navigationService.CurrentNavigation.NavigationStack
                .OfType<LoginPage>()
                .FirstOrDefault();

            // Captures whether LoginPage sits at the stack's bottom before popping changes the
            // stack.
            var isRoot = navigationService.CurrentNavigation.NavigationStack.First() as LoginPage != null;

            if (existingPage is not null)
            {
                await navigationService.CurrentNavigation.PopToRootAsync();

                // PopToRootAsync also removes a non-root LoginPage, so that same instance is
                // pushed back; when it was root, popping already shows it.
                if (!isRoot)
                {
                    await navigationService.CurrentNavigation.PushAsync(existingPage);
                }
            }
            else
            {
                await navigationService.CurrentNavigation.PushAsync(_serviceProvider.GetService<LoginPage>());
            }
        }
    }

    /// <summary>
    /// Relies on BindingContext still holding the ResetPasswordViewModel set in the constructor.
    /// </summary>
    public void SetEmailAndCode(string email, string code)
    {
        (BindingContext as ResetPasswordViewModel).SetValues(email, code);
    }
}
