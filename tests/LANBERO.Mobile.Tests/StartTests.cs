/*
 * Checks which page the app opens on, the onboarding carousel's timer and how errors reach the
 * console. The first page depends on the hasAuth value in storage, which StartApp lets a test seed
 * before launch.
 */
using LANBERO.Mobile.Infrastructure;
using LANBERO.Mobile.Infrastructure.Common.Helpers;
using LANBERO.Mobile.Infrastructure.ViewModels;
using LANBERO.Mobile.Infrastructure.Views;
using LANBERO.Mobile.Infrastructure.Views.Identity;
using Microsoft.Maui.Graphics;

namespace LANBERO.Mobile.Tests;

[Collection(AppCollection.Name)]
public class StartTests(ApiFixture fixture)
{
    [Fact]
    public async Task SignedOutStartsOnOnboardingAndGetStartedOpensLogin()
    {
        var phone = fixture.StartApp();
        Assert.IsType<OnBoardingPage>(phone.Page);

        await phone.Tap("Get Started");

        Assert.IsType<LoginPage>(phone.Page);
    }

    [Fact]
    public void SignedInStartsOnHome()
    {
        // The prepare callback runs after storage is cleared and before launch.
        var phone = fixture.StartApp(() => Storage.Store("hasAuth", "true"));

        Assert.IsType<HomePage>(phone.Page);
    }

    [Fact]
    public async Task OnboardingAdvancesEveryFiveSecondsAndItsDotsFollow()
    {
        // Timing starts before launch, so startup time is included in the measurement.
        var started = System.Diagnostics.Stopwatch.StartNew();
        var phone = fixture.StartApp();
        var viewModel = (OnBoardingViewModel)phone.Page.BindingContext;
        var dots = phone.Page.GetVisualTreeDescendants().OfType<BoxView>().ToList();
        Assert.Contains("Create, share and play quizzes", phone.Screen());
        Assert.Equal(3, dots.Count);
        Assert.Equal(Color.FromArgb("#512BD4"), dots[0].Color);
        Assert.Equal(24d, dots[0].WidthRequest);
        Assert.Equal(10d, dots[1].WidthRequest);

        // Polls every 50 ms and gives up after 15 s, so a stalled timer fails the test instead of
        // hanging it.
        while (viewModel.Position == 0 && started.Elapsed < TimeSpan.FromSeconds(15))
        {
            await Task.Delay(50);
        }

        Assert.InRange(started.Elapsed, TimeSpan.FromSeconds(4.9), TimeSpan.FromSeconds(15));
        Assert.Equal(1, viewModel.Position);
        Assert.Contains("Find fun and interesting quizzes", phone.Screen());
        Assert.Equal(Colors.Gray, dots[0].Color);
        Assert.Equal(Color.FromArgb("#512BD4"), dots[1].Color);
        Assert.Equal(24d, dots[1].WidthRequest);
    }

    [Fact]
    public async Task SignOutClearsTheTokenAndTheNextStartIsOnboarding()
    {
        fixture.StartApp(async () =>
        {
            await Storage.UpdateToken("a-token");
            await Storage.Store("hasAuth", "true");
        });

        Assert.True(await AppInit.SignOut());

        Assert.Null(await Storage.GetToken());
        // This phone starts outside the fixture, so storage is not cleared, and it shows
        // onboarding only because sign-out changed hasAuth.
        Assert.IsType<OnBoardingPage>(HeadlessPhone().Page);

        // The type is qualified because this local function's name hides it.
        Phone.HeadlessPhone HeadlessPhone() => Phone.HeadlessPhone.Start(App.MauiProgram.CreateMauiApp, TextWriter.Null);
    }

    [Fact]
    public async Task ErrorsAreLoggedToTheConsoleAsTheyAreThrown()
    {
        await fixture.StartApp().Tap("Get Started");
        using var console = new ConsoleCapture();

        // The exception is caught at once, so the header can reach the console only when the
        // exception is thrown.
        try
        {
            throw new InvalidOperationException("boom in a handler");
        }
        catch (InvalidOperationException)
        {
        }

        Assert.Contains("***** Handling Unhandled Exception *****: boom in a handler", console.Text);
    }
}
