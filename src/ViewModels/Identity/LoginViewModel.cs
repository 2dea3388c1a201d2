/*
 * Signs a user in from an email and password, and moves between the login, signup, forgot-password
 * and home screens through events the view subscribes to. Login validates both fields, sends a
 * login command, saves the returned token and an auth flag, and only then raises GoToHomePage.
 * Errors become alerts. Each navigation command does nothing when no handler is attached.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MediatR;
using LANBERO.Mobile.Application.UseCases.api.UserAuthentication.Commands;
using LANBERO.Mobile.Infrastructure.Common.Constants;
using LANBERO.Mobile.Infrastructure.Common.Exceptions;
using LANBERO.Mobile.Infrastructure.Common.Helpers;
using LANBERO.Mobile.Infrastructure.Common.Validation;
using LANBERO.Mobile.Infrastructure.Common.Validation.Rules;
using LANBERO.Shared.Models;

namespace LANBERO.Mobile.Infrastructure.ViewModels.Identity;

public partial class LoginViewModel : ObservableObject
{
    [ObservableProperty]
    private ValidatableObject<string> userName = new();

    [ObservableProperty]
    private ValidatableObject<string> password = new();
    private readonly ISender sender;

    public event Func<Task>? GoToRegisterPage;

    public event Func<Task>? GoToHomePage;

    public event Func<Task>? GoToForgotPasswordPage;

    public LoginViewModel(
        ISender sender
        )
    {
        this.sender = sender;

        AddValidations();
    }

    private void AddValidations()
    {
        // UserName carries both an emptiness rule and an email rule, so this field is expected to
        // hold an email address.
        UserName.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "Email is required." });
        UserName.Validations.Add(new EmailRule<string> { ValidationMessage = "Please check email format" });
        Password.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "Password is required." });
    }

    [RelayCommand]
    async Task NavigateToSignupPage()
    {
        if (GoToRegisterPage is not null)
            await GoToRegisterPage.Invoke();
    }

    [RelayCommand]
    async Task NavigateToForgotPasswordPage()
    {
        if (GoToForgotPasswordPage is not null)
            await GoToForgotPasswordPage.Invoke();
    }

    [RelayCommand]
    async Task Login()
    {
        try
        {
            // Both fields are validated before either result is checked, so a bad user name does
            // not hide the password's message.
            var isUserNameValid = UserName.Validate();
            var isPasswordValid = Password.Validate();

            if (!(isUserNameValid && isPasswordValid))
                return;

            // The returned context supplies the token saved on the next line.
            var context = await sender.Send(new LoginUserCommand(UserName.Value, Password.Value), CancellationToken.None);
            // The token and the flag are written in this order, and both are awaited before
            // navigation. If either write throws, the generic alert shows and the home page is not
            // reached.
            await Storage.UpdateToken(context.Token);
            await Storage.Store(AppUserConstants.AUTH_SET_KEY, "true");

            if (GoToHomePage is not null)
                await GoToHomePage.Invoke();
        }
        catch (InternetConnectionException)
        {
            await Microsoft.Maui.Controls.Application.Current?.MainPage?.DisplayAlert("Login", "There seems to be an internet issue, please try again.", "Close")!;
        }
        catch (Exception)
        {
            await Microsoft.Maui.Controls.Application.Current?.MainPage?.DisplayAlert("Login", "Unable to login please try again or ensure you have an existing account.", "Close")!;
        }
    }
}
