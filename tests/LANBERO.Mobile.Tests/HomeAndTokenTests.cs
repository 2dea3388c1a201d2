/*
 * Tests of the home page tabs and of TokenService's expiry and refresh rules, each on a freshly
 * started app. Tokens come from the fixture's accounts with lifetimes chosen around a five-minute
 * allowance, and are put into the phone's storage before the service reads them.
 */
using System.IdentityModel.Tokens.Jwt;
using AndroidX.Work;
using LANBERO.Mobile.Infrastructure;
using LANBERO.Mobile.Infrastructure.Common.Helpers;
using LANBERO.Mobile.Infrastructure.Common.Interfaces;
using LANBERO.Mobile.Infrastructure.Common.Services;
using LANBERO.Mobile.Infrastructure.Controls.Models;
using LANBERO.Shared.Utility;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;
using Microsoft.Maui.Graphics;

namespace LANBERO.Mobile.Tests;

[Collection(AppCollection.Name)]
public class HomeAndTokenTests(ApiFixture fixture)
{
    /// <summary>
    /// Resolved on each use from the current app's provider, since every test starts a new app.
    /// </summary>
    private static TokenService Tokens => AppInit.ServiceProvider.GetRequiredService<TokenService>();

    [Fact]
    public async Task TappingATabSelectsItAndShowsItsContent()
    {
        // With "hasAuth" stored, the app opens on the page with the tabs.
        var phone = fixture.StartApp(() => Storage.Store("hasAuth", "true"));
        var tabs = AppInit.ServiceProvider.GetRequiredService<IHomePageTabService>().GetTabs;
        var tabBorders = phone.Page.GetVisualTreeDescendants().OfType<Border>().Where(b => b.BindingContext is TabItem);
        // The two tabs lie in grid columns 0 and 1.
        Assert.Equal([0, 1], tabBorders.Select(Grid.GetColumn));
        Assert.Contains("Your quizzes", phone.Screen());
        Assert.DoesNotContain("Your profile", phone.Screen());

        await phone.Tap("Profile");

        Assert.True(tabs[1].IsSelected);
        // The selected tab's icon takes this colour. Deselected, it goes back to black and its
        // content is hidden.
        Assert.Equal(Color.FromArgb("#512BD4"), tabs[1].IconColor);
        Assert.Contains("Your profile", phone.Screen());

        await phone.Tap("Home");

        Assert.True(tabs[0].IsSelected);
        Assert.False(tabs[1].IsSelected);
        Assert.Equal(Colors.Black, tabs[1].IconColor);
        Assert.False(tabs[1].Content.IsVisible);
        Assert.DoesNotContain("Your profile", phone.Screen());
    }

    [Fact]
    public async Task OnlyATokenExpiredOverFiveMinutesIsRefreshedAndStored()
    {
        var email = fixture.AddUser();
        await fixture.StartApp().Tap("Get Started");

        var fresh = fixture.Accounts.IssueToken(email, TimeSpan.FromHours(1));
        await Storage.UpdateToken(fresh);
        Assert.Equal(fresh, await Tokens.GetTokenAsync());

        var lately = fixture.Accounts.IssueToken(email, TimeSpan.FromMinutes(-2));
        await Storage.UpdateToken(lately);
        // Expired 2 minutes ago is inside the allowance, so it is returned unchanged.
        Assert.Equal(lately, await Tokens.GetTokenAsync());

        var expired = fixture.Accounts.IssueToken(email, TimeSpan.FromMinutes(-10));
        await Storage.UpdateToken(expired);
        // Expired 10 minutes ago is past the allowance, so a new token is fetched and stored.
        var refreshed = await Tokens.GetTokenAsync();
        Assert.NotEqual(expired, refreshed);
        Assert.Equal(email, DecodeTokenUtility.GetClaimValue(refreshed, "unique_name"));
        Assert.Equal(refreshed, await Storage.GetToken());
        // A successful refresh also stores "hasAuth" as "true".
        Assert.Equal("true", await Storage.Get("hasAuth"));
    }

    [Fact]
    public async Task NoTokenSignsOutAndARefusedRefreshGivesNone()
    {
        await fixture.StartApp(() => Storage.Store("hasAuth", "true")).Tap("Profile");

        // With no token stored, the service gives an empty string and removes "hasAuth".
        Assert.Equal(string.Empty, await Tokens.GetTokenAsync());
        Assert.Null(await Storage.Get("hasAuth"));

        // This token expired an hour ago, so a refresh is attempted. The refresh is refused, so
        // the result is empty and the stored token is left as it was.
        var foreign = new JwtSecurityTokenHandler().CreateEncodedJwt(new SecurityTokenDescriptor
        {
            Claims = new Dictionary<string, object> { ["unique_name"] = "someone@example.com" },
            NotBefore = DateTime.UtcNow.AddHours(-2),
            Expires = DateTime.UtcNow.AddHours(-1),
            SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(new byte[32]), SecurityAlgorithms.HmacSha256)
        });
        await Storage.UpdateToken(foreign);
        Assert.Equal(string.Empty, await Tokens.GetTokenAsync());
        Assert.Equal(foreign, await Storage.GetToken());
    }

    [Fact]
    public async Task TheAndroidWorkerRefreshesAnExpiredStoredToken()
    {
        var email = fixture.AddUser();
        await fixture.StartApp().Tap("Get Started");
        var expired = fixture.Accounts.IssueToken(email, TimeSpan.FromMinutes(-10));
        await Storage.UpdateToken(expired);
        // The worker is built with the Android context and empty parameters.
        var worker = new TokenRefreshWorker(Android.App.Application.Context, new WorkerParameters());

        // WorkManager runs workers on a background thread.
        await Task.Run(worker.DoWork);

        Assert.NotEqual(expired, await Storage.GetToken());
        // The user name read back after the refresh is the user's email.
        Assert.Equal(email, await AppInit.GetUserName());
    }
}
