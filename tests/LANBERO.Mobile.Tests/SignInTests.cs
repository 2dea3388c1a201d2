/*
 * Drives the sign-in screens through a headless phone against the shared API fixture. Each test
 * starts with empty storage and reaches login via Get Started, then types into named fields and
 * taps labels, checking the page, the screen text, the alerts and storage. Network access is
 * static on HeadlessPhone, so any test that goes offline must switch it back for the tests after
 * it.
 */
using LANBERO.Mobile.Infrastructure;
using LANBERO.Mobile.Infrastructure.Common.Helpers;
using LANBERO.Mobile.Infrastructure.Controls;
using LANBERO.Mobile.Infrastructure.ViewModels.Identity;
using LANBERO.Mobile.Infrastructure.Views;
using LANBERO.Mobile.Infrastructure.Views.Identity;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Networking;
using Phone;

namespace LANBERO.Mobile.Tests;

[Collection(AppCollection.Name)]
public class SignInTests(ApiFixture fixture)
{
    private async Task<HeadlessPhone> OpenLogin()
    {
        var phone = fixture.StartApp();
        await phone.Tap("Get Started");
        return phone;
    }

    [Fact]
    public async Task LoginValidatesThenSignsInOrAlerts()
    {
        var email = fixture.AddUser("Secret1");
        var phone = await OpenLogin();
        // The heading can wrap, so line endings become spaces and doubled spaces are halved once
        // before matching.
        Assert.Contains("Welcome to LANBERO", phone.Screen().ReplaceLineEndings(" ").Replace("  ", " "));

        // Offline, so anything sent would alert: the empty fields stop the request first.
        HeadlessPhone.NetworkAccess = NetworkAccess.None;
        await phone.Tap("Login to app");
        HeadlessPhone.NetworkAccess = NetworkAccess.Internet;
        Assert.Contains("Email is required.", phone.Screen());
        Assert.Contains("Password is required.", phone.Screen());
        Assert.Empty(phone.Alerts);
        // The entry contains several Borders; the second is the one whose stroke turns red on a
        // validation error and silver once the field has text.
        var userNameBorder = phone.Page.FindByName<LANBEROEntry>("UserName").GetVisualTreeDescendants().OfType<Border>().Skip(1).First();
        Assert.Equal(Colors.Red, ((SolidColorBrush)userNameBorder.Stroke).Color);

        phone.Type("UserName", email);
        phone.Type("Password", "Wrong1");
        Assert.DoesNotContain("Email is required.", phone.Screen());
        Assert.Equal(Colors.Silver, ((SolidColorBrush)userNameBorder.Stroke).Color);
        await phone.Tap("Login to app");
        Assert.Equal(["Login: Unable to login please try again or ensure you have an existing account."], phone.Alerts);
        Assert.IsType<LoginPage>(phone.Page);
        Assert.Null(await Storage.GetToken());

        phone.Type("Password", "Secret1");
        await phone.Tap("Login to app");
        Assert.IsType<HomePage>(phone.Page);
        // Success stores the user name and sets hasAuth, the flag that makes a later start open on
        // Home.
        Assert.Equal(email, await AppInit.GetUserName());
        Assert.Equal("true", await Storage.Get("hasAuth"));
    }

    [Fact]
    public async Task LoginOfflineAlertsTheInternetMessage()
    {
        var phone = await OpenLogin();
        phone.Type("UserName", fixture.AddUser());
        phone.Type("Password", "Secret1");

        HeadlessPhone.NetworkAccess = NetworkAccess.None;
        // The finally restores network access even if Tap throws, so later tests are not left
        // offline.
        try
        {
            await phone.Tap("Login to app");
        }
        finally
        {
            HeadlessPhone.NetworkAccess = NetworkAccess.Internet;
        }

        Assert.Equal(["Login: There seems to be an internet issue, please try again."], phone.Alerts);
        Assert.IsType<LoginPage>(phone.Page);
    }

    [Fact]
    public async Task RegisterForgetVerifyResetThenLogInWithTheNewPassword()
    {
        // A new address the API has never seen, so Sign Up succeeds; AddUser below supplies one
        // that already exists.
        var email = $"{Guid.NewGuid():N}@example.com";
        var phone = await OpenLogin();
        using var console = new ConsoleCapture();

        await phone.Tap("Create Account");
        await phone.Tap("Sign In");
        Assert.IsType<LoginPage>(phone.Page);
        await phone.Tap("Create Account");
        await phone.Tap("Sign Up");
        Assert.Contains("First name is required.", phone.Screen());
        phone.Type("Email", fixture.AddUser());
        phone.Type("FirstName", "Ada");
        phone.Type("LastName", "Lovelace");
        await phone.Tap("Sign Up");
        Assert.Equal(["Sign Up: Unable to sign up, please try again or ensure you do not already have an account."], phone.Alerts);
        phone.Type("Email", email);
        await phone.Tap("Sign Up");
        Assert.IsType<LoginPage>(phone.Page);
        // Sign Up creates the account with no password; only the reset flow below sets one.
        Assert.Null(fixture.Accounts.Users[email].Password);

        // The first tap opens the forgotten-password page from login, and the second is that
        // page's submit button, which has the same label.
        await phone.Tap("Reset Password");
        phone.Type("Email", email);
        await phone.Tap("Reset Password");
        Assert.IsType<VerifyOtpPage>(phone.Page);
        Assert.Contains("[toast] Reset code sent", console.Text);

        await phone.Tap("Verify Now");
        Assert.Equal("Verify Code: Enter verification code", phone.Alerts[^1]);

        await phone.Tap("Resend Code");
        // Resend adds a second code to the outbox, and the test enters the latest one, codes[1].
        var codes = fixture.Accounts.Outbox.Where(m => m.Email == email).Select(m => m.Code).ToList();
        Assert.Equal(2, codes.Count);
        var code = codes[1];
        foreach (var digit in code)
        {
            await phone.Tap(digit.ToString());
        }

        var keypad = (VerifyOtpViewModel)phone.Page.BindingContext;
        // A fifth digit is ignored: with code 1234, tapping 9 leaves PinCode at 1234. The extra
        // digit is picked to differ from the code's first digit.
        await phone.Tap(code[0] == '9' ? "8" : "9");
        Assert.Equal(code, keypad.PinCode);
        // The back arrow drops the last digit, so 1234 becomes 123 and the fourth position goes
        // empty.
        await phone.Tap("arrow_back.png");
        Assert.Equal(code[..3], keypad.PinCode);
        Assert.Equal([code[..1], code[1..2], code[2..3], ""], new[] { keypad.PinCodeFirstPosition, keypad.PinCodeSecondPosition, keypad.PinCodeThirdPosition, keypad.PinCodeFourthPosition });
        await phone.Tap(code[3].ToString());
        await phone.Tap("Verify Now");
        Assert.IsType<ResetPasswordPage>(phone.Page);

        phone.Type("Password", "NewSecret1");
        phone.Type("ConfirmPassword", "Other");
        await phone.Tap("Reset Password");
        Assert.IsType<ResetPasswordPage>(phone.Page);
        Assert.Contains("Enter password again.", phone.Screen());

        phone.Type("ConfirmPassword", "NewSecret1");
        await phone.Tap("Reset Password");
        Assert.IsType<LoginPage>(phone.Page);
        Assert.Contains("[toast] Password updated", console.Text);

        phone.Type("UserName", email);
        phone.Type("Password", "NewSecret1");
        await phone.Tap("Login to app");
        Assert.IsType<HomePage>(phone.Page);
    }
}
