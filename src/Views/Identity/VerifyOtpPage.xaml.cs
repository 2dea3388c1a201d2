/*
 * Hosts the OTP verification view model and moves on to password reset: when the view model raises
 * its reset event, the handler resolves a ResetPasswordPage, hands it the email and code, and
 * pushes it onto the current navigation stack. SetEmail writes into the bound view model.
 */
using LANBERO.Mobile.Infrastructure.Common.Interfaces;
using LANBERO.Mobile.Infrastructure.ViewModels.Identity;

namespace LANBERO.Mobile.Infrastructure.Views.Identity;

public partial class VerifyOtpPage : ContentPage
{

	private readonly IServiceProvider _serviceProvider;
	private readonly INavigationService _navigationService;

	public VerifyOtpPage(VerifyOtpViewModel viewModel ,IServiceProvider serviceProvider , INavigationService navigationService)
	{
		_serviceProvider = serviceProvider;
		_navigationService = navigationService;
		InitializeComponent();

		BindingContext = viewModel;

		viewModel.GoToResetPasswordPage += ViewModelOnGoToResetPasswordPage;
	}

	private async Task ViewModelOnGoToResetPasswordPage(string email, string code)
	{
		var page = _serviceProvider.GetService<ResetPasswordPage>();
		page.SetEmailAndCode(email, code);

        await _navigationService.CurrentNavigation.PushAsync(page);
    }

	public void SetEmail(string email)
	{
		((VerifyOtpViewModel)BindingContext).Email.Value = email;
	}

	/// <summary>
	/// Reset runs on every appearance, including a return from the reset-password page.
	/// </summary>
	protected override void OnAppearing()
	{
		base.OnAppearing();
		((VerifyOtpViewModel)BindingContext).Reset();
	}
}
