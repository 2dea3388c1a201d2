/*
 * Backs a password-reset screen. A caller passes the email and reset code through SetValues, and
 * the user enters the new password twice. The ResetPassword command checks both password fields,
 * sends a ResetPasswordCommand through the MediatR sender, raises GoToLoginPage and shows a toast.
 * Errors show an alert, with its own message for InternetConnectionException.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MediatR;
using Microsoft.Maui.Graphics;
using LANBERO.Mobile.Application.UseCases.api.UserAuthentication.Commands;
using LANBERO.Mobile.Infrastructure.Common.Exceptions;
using LANBERO.Mobile.Infrastructure.Common.Validation;
using LANBERO.Mobile.Infrastructure.Common.Validation.Rules;

namespace LANBERO.Mobile.Infrastructure.ViewModels.Identity
{
    public partial class ResetPasswordViewModel : ObservableObject
    {
        private readonly ISender _sender;

        public ResetPasswordViewModel(ISender sender)
        {
            _sender = sender;
            // The rules are registered here so that the first Validate call already has them.
            AddValidations();
        }
        private void AddValidations()
        {
            ConfirmPassword.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "Enter password again." });
            Password.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "Password is required." });
            // Principal holds the Password object that exists now, so assigning a new
            // ValidatableObject to Password later would leave this rule comparing against the old
            // one.
            ConfirmPassword.Validations.Add(new IsSameAsRule<string>() { ValidationMessage = "Enter password again.", Principal = Password });
        }

        public event Func<Task>? GoToLoginPage;

        [ObservableProperty]
        private ValidatableObject<string> password = new();

        [ObservableProperty]
        private ValidatableObject<string> confirmPassword = new();

        [ObservableProperty]
        private ValidatableObject<string> resetCode = new();

        [ObservableProperty]
        private ValidatableObject<string> email = new();

        /// <summary>
        /// Call this before ResetPassword runs, because email and code are sent as they are and
        /// have no validation rules.
        /// </summary>
        public void SetValues(string email, string resetCode)
        {
            Email.Value = email;
            ResetCode.Value = resetCode;
        }
        [RelayCommand]
        private async Task NavigateToLoginPage()
        {
            if (GoToLoginPage != null)
            {
                await GoToLoginPage();
            }
        }

        [RelayCommand]
        private async Task ResetPassword()
        {
            try
            {
                // The single & evaluates both sides, so both fields show their messages even when
                // the first check fails.
                var validated = Password.Validate() & ConfirmPassword.Validate();

                if (!validated)
                {
                    return;
                }
                var command = new ResetPasswordCommand(
                    Email.Value,
                    ResetCode.Value,
                    Password.Value,
                    ConfirmPassword.Value);
                await _sender.Send(command);

                // Navigation runs before the toast, and the toast still shows when nothing
                // subscribes to the event.
                if (GoToLoginPage != null)
                {
                    await GoToLoginPage();
                }
                var toast = Toast.Make("Password updated");
                await toast.Show();
            }
            catch (InternetConnectionException)
            {
                await Microsoft.Maui.Controls.Application.Current?.MainPage?.DisplayAlert("Reset Password", "There seems to be an internet issue, please try again.", "Close");
            }
            catch (Exception)
            {
                // This also catches exceptions from navigation or the toast after a successful
                // send.
                await Microsoft.Maui.Controls.Application.Current?.MainPage?.DisplayAlert("Reset Password", "Unable to reset password, please try again or ensure you have an existing account.", "Close");
            }
        }
    }
}
