/*
 * A profile tab page that only shows a centred "Your profile" label.
 */
namespace LANBERO.Mobile.App.Pages;

public class ProfilePage : ContentPage
{
    public ProfilePage()
    {
        Content = new Label { Text = "Your profile", HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
    }
}
