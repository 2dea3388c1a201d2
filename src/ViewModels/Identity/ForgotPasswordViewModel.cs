/*
 * Sends a password-reset request for the entered email and passes that address to whoever handles
 * the next step. Once the email passes validation, a request command is sent, then
 * GoToVerifyOtpPage is raised with the same address, then a short toast appears. A failure at any
 * point ends in an alert instead.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MediatR;
using LANBERO.Mobile.Application.UseCases.api.UserAuthentication.Commands;
using LANBERO.Mobile.Infrastructure.Common.Exceptions;
using LANBERO.Mobile.Infrastructure.Common.Validation;
using LANBERO.Mobile.Infrastructure.Common.Validation.Rules;

namespace LANBERO.Mobile.Infrastructure.ViewModels.Identity;

public partial class ForgotPasswordViewModel : ObservableObject
{
    [ObservableProperty]
    private ValidatableObject<string> email = new();
    private readonly ISender sender;

    public event Func<string, Task>? GoToVerifyOtpPage;

    public ForgotPasswordViewModel(
        ISender sender
        )
    {
        this.sender = sender;

        AddValidations();
    }

    private void AddValidations() =>
        Email.Validations.Add(new EmailRule<string> { ValidationMessage = "Please check email format" });

    [RelayCommand]
    async Task RequestResetCode()
    {
        try
        {
            // An invalid email stops here with no request, navigation or alert.
            if (!Email.Validate())
                return;

            await sender.Send(new ForgotPasswordCommand(Email.Value), CancellationToken.None);
            
            // Raised before the toast, so the handler's navigation is awaited first. With no
            // subscriber, the toast still shows.
            if (GoToVerifyOtpPage is not null)
                await GoToVerifyOtpPage.Invoke(Email.Value);

            await Toast.Make("Reset code sent", CommunityToolkit.Maui.Core.ToastDuration.Short).Show();
        }
        catch (InternetConnectionException)
        {
            // Connection failures get their own message. Anything else, including exceptions from
            // the handler or the toast, falls to the general alert below.
            await Microsoft.Maui.Controls.Application.Current?.MainPage?.DisplayAlert("Forgot Password", "There seems to be an internet issue, please try again.", "Close")!;
        }
        catch (Exception)
        {
            await Microsoft.Maui.Controls.Application.Current?.MainPage?.DisplayAlert("Forgot Password", "Unable to reset password, please try again or ensure you have an existing account.", "Close")!;
        }
    }
}
