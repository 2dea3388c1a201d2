/*
 * Tests for the app's infrastructure pieces, most of them after starting the app through the
 * fixture and tapping to a first page so that AppInit.ServiceProvider and the app's resources
 * exist. The cases cover how AppInit picks the home and landing pages, idiom-dependent converters
 * and size extensions, the index behaviour, the custom entry and icon controls, style lookup, the
 * keyboard helper, the entry handler's border removal, and assembly-scanning registration.
 * AppInit's pages and the device idiom are static state shared by every test in the collection.
 * Tests that change them put the defaults back in a finally block.
 */
using System.Globalization;
using System.Reflection;
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Mvvm.Input;
using LANBERO.Mobile.Infrastructure;
using LANBERO.Mobile.Infrastructure.Common.Behaviors;
using LANBERO.Mobile.Infrastructure.Common.Converters;
using LANBERO.Mobile.Infrastructure.Common.Enums;
using LANBERO.Mobile.Infrastructure.Common.Extensions;
using LANBERO.Mobile.Infrastructure.Common.Helpers;
using LANBERO.Mobile.Infrastructure.Controls;
using LANBERO.Mobile.Infrastructure.ViewModels.Identity;
using LANBERO.Mobile.Infrastructure.Views;
using LANBERO.Mobile.Infrastructure.Views.Identity;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Handlers;
using Phone;

namespace LANBERO.Mobile.Tests;

[Collection(AppCollection.Name)]
public class ControlTests(ApiFixture fixture)
{
    [Fact]
    public async Task OnLoadPagePrefersTheCallbackThenTheHomePageSetThenTheContainer()
    {
        // The app starts with "hasAuth" stored as "true" and goes to "Home", so AppInit has a
        // service provider before the next line reads it.
        await fixture.StartApp(() => Storage.Store("hasAuth", "true")).Tap("Home");
        var services = AppInit.ServiceProvider;
        var fromCallback = new ContentPage();
        var homeSet = new ContentPage();
        var landing = new ContentPage();
        try
        {
            // With a home page set, a callback's page still wins. A callback returning null falls
            // back to the page set here. With neither, the container's HomePage is used.
            AppInit.SetHomePage(homeSet);
            Assert.Same(fromCallback, await AppInit.OnLoadPage(services, () => fromCallback));
            Assert.Same(homeSet, await AppInit.OnLoadPage(services, () => null));
            AppInit.SetHomePage(null);
            Assert.IsType<HomePage>(await AppInit.OnLoadPage(services));

            // After SignOut, OnLoadPage gives OnBoardingPage even though the callback returns a
            // page, so the signed-out case is decided before the callback is asked.
            await AppInit.SignOut();
            Assert.IsType<OnBoardingPage>(await AppInit.OnLoadPage(services, () => fromCallback));

            // The landing page comes from the container (LoginPage) until SetLandingPage sets one.
            Assert.IsType<LoginPage>(AppInit.GetLandingPage(services));
            AppInit.SetLandingPage(landing);
            Assert.Same(landing, AppInit.GetLandingPage(services));
        }
        finally
        {
            // Reset to null so later tests in the shared collection get the container's pages
            // again.
            AppInit.SetHomePage(null);
            AppInit.SetLandingPage(null);
        }
    }

    [Theory]
    [InlineData("Phone", 10d, 10d, "#000000")]
    [InlineData("Tablet", 20d, 10d, "#FF0000")]
    [InlineData("Desktop", 30d, 10d, "#00FF00")]
    public async Task ConvertersAndSizeExtensionsFollowTheIdiom(string idiom, double size, double sizeWithoutOverride, string colour)
    {
        await fixture.StartApp().Tap("Get Started");
        // Sets the idiom that the converters and extensions read. The finally block restores
        // Phone.
        HeadlessPhone.Idiom = DeviceIdiom.Create(idiom);
        try
        {
            // The converter parameter is the current idiom's override. For Tablet it is 20, so
            // Convert(10) gives 20. Phone is given 30 but still yields 10, its own value.
            var tabletOrDesktop = idiom == "Tablet" ? 20d : 30d;
            var colourOverride = Color.FromArgb(idiom == "Tablet" ? "#FF0000" : "#00FF00");
            Assert.Equal(size, new DeviceSizeConverter().Convert(10d, typeof(double), tabletOrDesktop, CultureInfo.InvariantCulture));
            Assert.Equal(size, new DeviceFontSizeConverter().Convert(10d, typeof(double), tabletOrDesktop, CultureInfo.InvariantCulture));
            Assert.Equal(Color.FromArgb(colour), new DeviceColorConverter().Convert(Colors.Black, typeof(Color), colourOverride, CultureInfo.InvariantCulture));
            // A string value is returned unchanged rather than converted to a number.
            Assert.Equal("20", new DeviceSizeConverter().Convert("20", typeof(double), tabletOrDesktop, CultureInfo.InvariantCulture));

            // The extensions take the tablet and desktop values together: 10 on Phone, 20 on
            // Tablet, 30 on Desktop.
            Assert.Equal(size, 10d.DeviceSize(20d, 30d));
            Assert.Equal(size, 10d.DeviceFontSize(20d, 30d));
            // Without overrides the value stays 10 on every idiom.
            Assert.Equal(sizeWithoutOverride, 10d.DeviceSize());
            // Black stays black on Phone, becomes red on Tablet and green on Desktop.
            Assert.Equal(Color.FromArgb(colour), Colors.Black.DeviceColor(Color.FromArgb("#FF0000"), Color.FromArgb("#00FF00")));
            Assert.Equal(new Thickness(size), new Thickness(10).DevicePadding(new Thickness(20), new Thickness(30)));
        }
        finally
        {
            HeadlessPhone.Idiom = DeviceIdiom.Phone;
        }
    }

    [Fact]
    public void IndexProviderGivesThePositionInTheParentLayoutElseZero()
    {
        var first = new Label();
        var view = new Label();
        var behavior = new IndexProviderBehavior();
        view.Behaviors.Add(behavior);
        // Outside any layout, Index is 0.
        Assert.Equal(0, behavior.Index);

        var layout = new VerticalStackLayout { first, view };
        // Added second to the stack, the view's Index becomes 1.
        Assert.Equal(1, behavior.Index);

        layout.Remove(first);
        new Grid().Add(first);
        // After first is moved out and view is removed, the view has no parent layout, and Index
        // falls back to 0.
        layout.Remove(view);
        Assert.Equal(0, behavior.Index);
    }

    [Fact]
    public async Task LanberoEntryPlacesItsIconAtStartOrEndAndHidesIt()
    {
        await fixture.StartApp().Tap("Get Started");
        var lanberoEntry = new LANBEROEntry();
        var grid = lanberoEntry.GetVisualTreeDescendants().OfType<Grid>().First();
        var icon = grid.Children.OfType<Image>().Single();
        var entry = grid.Children.OfType<Entry>().Single();
        // By default the icon sits at the end: icon in column 1, text entry in column 0.
        Assert.Equal((1, 0), (Grid.GetColumn(icon), Grid.GetColumn(entry)));

        lanberoEntry.IconHorizontalPosition = IconHorizontalPosition.Start;
        // Start swaps the columns and makes column 0 auto-sized for the icon.
        Assert.Equal((0, 1), (Grid.GetColumn(icon), Grid.GetColumn(entry)));
        Assert.Equal(GridLength.Auto, grid.ColumnDefinitions[0].Width);

        var secondEntry = new LANBEROEntry();
        // Creating another entry leaves the first one's column widths alone, so the grids do not
        // share column definitions.
        Assert.Equal(GridLength.Auto, grid.ColumnDefinitions[0].Width);
        // Each instance gets its own EntryText object.
        Assert.NotSame(lanberoEntry.EntryText, secondEntry.EntryText);

        lanberoEntry.ShowIcon = false;
        Assert.False(icon.IsVisible);
        // Hiding the icon also puts the columns back to the end arrangement.
        Assert.Equal((1, 0), (Grid.GetColumn(icon), Grid.GetColumn(entry)));
    }

    [Fact]
    public async Task TheOtherEntryTakesThePagesBindingAndTypedTextAndShowsItsError()
    {
        await fixture.StartApp().Tap("Get Started");
        var viewModel = AppInit.ServiceProvider.GetRequiredService<LoginViewModel>();
        var bound = new LANBEROEntry234();
        // The binding path is resolved against the BindingContext the page below gives the
        // control.
        bound.SetBinding(LANBEROEntry234.EntryTextProperty, nameof(LoginViewModel.UserName));
        _ = new ContentPage { BindingContext = viewModel, Content = new VerticalStackLayout { bound } };
        // The control receives the very same validatable object the view model holds.
        Assert.Same(viewModel.UserName, bound.EntryText);
        Assert.NotSame(new LANBEROEntry234().EntryText, new LANBEROEntry234().EntryText);

        var label = bound.GetVisualTreeDescendants().OfType<Label>().Single();
        Assert.False(label.IsVisible);
        // Typing into the inner Entry writes through to UserName.Value. Validation then runs, and
        // "ada" fails the email rule and shows the error label.
        bound.GetVisualTreeDescendants().OfType<Entry>().Single().Text = "ada";

        Assert.Equal("ada", viewModel.UserName.Value);
        Assert.False(bound.IsValid);
        Assert.True(label.IsVisible);
        Assert.Equal("Please check email format", label.Text);
    }

    [Fact]
    public async Task GetStyleFindsAnAppStyleAndGivesNullForAMissingKey()
    {
        await fixture.StartApp().Tap("Get Started");
        // Styles come from the started app's resources. An unknown key gives null rather than
        // throwing.
        Assert.NotNull(ResourceHelper.GetStyle(StyleKeys.CaptionStyle));
        Assert.Null(ResourceHelper.GetStyle("NoSuchStyle"));
    }

    [Fact]
    public void LanberoIconRunsItsCommandOnlyWhenEnabledAndStrokesItsColour()
    {
        object? received = null;
        // CanExecute needs a non-null parameter. "profile" meets it, so only IsEnabled decides
        // whether the command runs.
        var icon = new LANBEROIcon { Command = new RelayCommand<object>(p => received = p, p => p is not null), CommandParameter = "profile", Color = Colors.Red };
        var tap = icon.GestureRecognizers.OfType<TapGestureRecognizer>().Single();
        // SendTapped is non-public, so the tap is raised by reflection, as HeadlessPhone does.
        var sendTapped = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic)!;
        Assert.Equal(Colors.Red, ((SolidColorBrush)icon.Stroke).Color);

        icon.IsEnabled = false;
        sendTapped.Invoke(tap, [icon, null]);
        // A disabled icon ignores the tap.
        Assert.Null(received);

        icon.IsEnabled = true;
        sendTapped.Invoke(tap, [icon, null]);
        Assert.Equal("profile", received);

        icon.TintColor = Colors.Black;
        icon.TintColor = Colors.Blue;
        // Setting TintColor twice leaves a single IconTintColorBehavior holding the latest colour,
        // not one behaviour per change.
        Assert.Equal(Colors.Blue, ((IconTintColorBehavior)Assert.Single(icon.Icon.Behaviors)).TintColor);
    }

    [Fact]
    public async Task KeyboardHelperResizesLoginAndRegisterPages()
    {
        var phone = fixture.StartApp();
        await phone.Tap("Get Started");
        var login = phone.Page;
        await phone.Tap("Create Account");
        // Both pages are kept so that one keyboard change can be checked on each.
        var register = phone.Page;
        var keyboard = (KeyboardHelper)AppInit.ServiceProvider.GetRequiredService<IKeyboardHelper>();
        var inputMethod = (Android.Views.InputMethods.InputMethodManager)Microsoft.Maui.ApplicationModel.Platform.CurrentActivity.GetSystemService(Android.Content.Context.InputMethodService)!;

        keyboard.ShowKeyboard(true);

        // Showing the keyboard gives login's PageContent a height request of 0 and Start
        // alignment, and register's a height request of -75.
        Assert.True(inputMethod.IsAcceptingText);
        Assert.Equal(0, login.FindByName<Grid>("PageContent").HeightRequest);
        Assert.Equal(LayoutOptions.Start, login.FindByName<Grid>("PageContent").VerticalOptions);
        Assert.Equal(-75, register.FindByName<Grid>("PageContent").HeightRequest);

        keyboard.ShowKeyboard(false);

        Assert.False(inputMethod.IsAcceptingText);
        // Hiding it gives login back -1, MAUI's unset height request, and register Fill.
        Assert.Equal(-1, login.FindByName<Grid>("PageContent").HeightRequest);
        Assert.Equal(LayoutOptions.Fill, register.FindByName<Grid>("PageContent").VerticalOptions);
    }

    [Fact]
    public async Task EntriesLoseTheirAndroidBorder()
    {
        await fixture.StartApp().Tap("Get Started");
        var handler = new AndroidEntryHandler();
        // The handler needs a MauiContext holding the app's services before it is given a view.
        handler.SetMauiContext(new MauiContext(AppInit.ServiceProvider));

        // Setting the virtual view creates the platform view and runs the property mappings,
        // including the app's border removal.
        handler.SetVirtualView(new Entry());

        var view = (Android.Views.View)handler.PlatformView;
        // The background becomes a transparent ColorDrawable and the tint list is transparent too.
        Assert.Equal(Android.Graphics.Color.Transparent, ((Android.Graphics.Drawables.ColorDrawable)view.Background!).Color);
        Assert.Equal(Android.Graphics.Color.Transparent, view.BackgroundTintList!.DefaultColor);
    }

    [Fact]
    public void RegisterViewModelsAndRegisterViewsAddTheAssemblysClasses()
    {
        var builder = MauiApp.CreateBuilder();

        builder.RegisterViewModels(typeof(LoginViewModel).Assembly);
        DependencyInjections.RegisterViews(builder, "LANBERO.Mobile.Infrastructure.Views.Identity", "Page");

        // View models are registered transient. Pages matching the namespace and "Page" suffix are
        // registered as singletons.
        Assert.Equal(ServiceLifetime.Transient, builder.Services.Single(d => d.ServiceType == typeof(RegisterViewModel)).Lifetime);
        Assert.Equal(ServiceLifetime.Singleton, builder.Services.Single(d => d.ServiceType == typeof(LoginPage)).Lifetime);
        // HomePage lies outside the given namespace, so it is not registered.
        Assert.DoesNotContain(builder.Services, d => d.ServiceType == typeof(HomePage));
    }

    /// <summary>
    /// Gives EntryHandler a plain Android view, so the test sees only what the entry mapping does
    /// to the view's background.
    /// </summary>
    private sealed class AndroidEntryHandler : EntryHandler
    {
        protected override object CreatePlatformView() => new Android.Views.View();
    }
}
