/*
 * Creates an account from a first name, last name and email, then sends the user back to login.
 * Signup validates all three fields and sends a register command. On success it raises
 * GoToLoginPage, the same event the login link uses. A connection failure and any other error each
 * get their own alert, and nothing is sent when a field fails.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MediatR;
using LANBERO.Mobile.Application.UseCases.api.UserAuthentication.Commands;
using LANBERO.Mobile.Infrastructure.Common.Exceptions;
using LANBERO.Mobile.Infrastructure.Common.Validation;
using LANBERO.Mobile.Infrastructure.Common.Validation.Rules;

namespace LANBERO.Mobile.Infrastructure.ViewModels.Identity;

public partial class RegisterViewModel : ObservableObject
{
    [ObservableProperty]
    private ValidatableObject<string> firstName = new();

    [ObservableProperty]
    private ValidatableObject<string> lastName = new();

    [ObservableProperty]
    private ValidatableObject<string> email = new();
    private readonly ISender sender;

    public event Func<Task>? GoToLoginPage;

    public RegisterViewModel(
        ISender sender
        )
    {
        this.sender = sender;

        AddValidations();
    }

    private void AddValidations()
    {
        // Each name needs only a non-empty value, while Email also gets a format rule, added after
        // its emptiness rule.
        FirstName.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "First name is required." });
        LastName.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "Last name is required." });
        Email.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "Email is required." });
        Email.Validations.Add(new EmailRule<string> { ValidationMessage = "Please check email format" });
    }

    [RelayCommand]
    async Task NavigateToLoginPage()
    {
        if (GoToLoginPage is not null)
            await GoToLoginPage.Invoke();
    }

    [RelayCommand]
    async Task Signup()
    {
        try
        {
            // All three fields are validated first, so each shows its own message.
            var isFirstNameValid = FirstName.Validate();
            var isLastNameValid = LastName.Validate();
            var isEmailValid = Email.Validate();

            if (!(isFirstNameValid && isLastNameValid && isEmailValid))
                return;

            // No password is sent here, since the command carries only the two names and the
            // email.
            await sender.Send(new RegisterUserCommand(FirstName.Value, LastName.Value, Email.Value), CancellationToken.None);

            // This is reached only if the command completes without throwing. With no subscriber,
            // a successful signup ends with no feedback.
            if (GoToLoginPage is not null)
                await GoToLoginPage.Invoke();
        }
        catch (InternetConnectionException)
        {
            await Microsoft.Maui.Controls.Application.Current?.MainPage?.DisplayAlert("Sign Up", "There seems to be an internet issue, please try again.", "Close")!;
        }
        catch (Exception)
        {
            // Any exception other than InternetConnectionException lands here, including failures
            // inside the GoToLoginPage handler.
            await Microsoft.Maui.Controls.Application.Current?.MainPage?.DisplayAlert("Sign Up", "Unable to sign up, please try again or ensure you do not already have an account.", "Close")!;
        }
    }
}
