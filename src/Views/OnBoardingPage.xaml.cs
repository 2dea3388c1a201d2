/*
 * Builds the XAML content, binds it to the injected view model and hides the navigation bar.
 */
using LANBERO.Mobile.Infrastructure.ViewModels;

namespace LANBERO.Mobile.Infrastructure.Views;

public partial class OnBoardingPage : ContentPage
{
    public OnBoardingPage(OnBoardingViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        NavigationPage.SetHasNavigationBar(this, false);
    }
}
