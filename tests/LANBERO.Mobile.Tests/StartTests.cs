using LANBERO.Mobile.Infrastructure.Common.Helpers;
using LANBERO.Mobile.Infrastructure.Views;
using LANBERO.Mobile.Infrastructure.Views.Identity;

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
        var phone = fixture.StartApp(() => Storage.Store("hasAuth", "true"));

        Assert.IsType<HomePage>(phone.Page);
    }
}
