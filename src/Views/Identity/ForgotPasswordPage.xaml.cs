/*
 * Shows the forgot-password form bound to its view model; when the view model raises
 * GoToVerifyOtpPage with an email, the page resolves a VerifyOtpPage from the service provider,
 * passes it the email and pushes it onto the current navigation stack.
 */
using LANBERO.Mobile.Infrastructure.Common.Interfaces;
using LANBERO.Mobile.Infrastructure.ViewModels.Identity;

namespace LANBERO.Mobile.Infrastructure.Views.Identity;

public partial class ForgotPasswordPage : ContentPage
{
    private readonly IServiceProvider serviceProvider;
    private readonly INavigationService navigationService;
    
    public ForgotPasswordPage(ForgotPasswordViewModel viewModel, IServiceProvider serviceProvider, INavigationService navigationService)
    {
        this.serviceProvider = serviceProvider;
        this.navigationService = navigationService;
        
        InitializeComponent();
        
        HideSoftInputOnTapped = true;

        BindingContext = viewModel;

        viewModel.GoToVerifyOtpPage += ViewModelOnGoToVerifyOtpPage;
    }

    private async Task ViewModelOnGoToVerifyOtpPage(string email)
    {
        var verifyPage = serviceProvider.GetService<VerifyOtpPage>()!;
        // The email is set before PushAsync, so the page already holds it when it appears.
        verifyPage.SetEmail(email);

        await navigationService.CurrentNavigation.PushAsync(verifyPage);
    }
}
