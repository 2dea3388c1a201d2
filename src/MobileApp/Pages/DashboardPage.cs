/*
 * A home tab page that only shows a centred "Your quizzes" label.
 */
namespace LANBERO.Mobile.App.Pages;

public class DashboardPage : ContentPage
{
    public DashboardPage()
    {
        Content = new Label { Text = "Your quizzes", HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
    }
}
