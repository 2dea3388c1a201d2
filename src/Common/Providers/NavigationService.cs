/*
 * Exposes the navigation of the application's current main page, read again on each access.
 */
namespace LANBERO.Mobile.Infrastructure.Common.Providers
{
    public class NavigationService : Interfaces.INavigationService
    {
        public INavigation CurrentNavigation
        {
            get
            {
                return Microsoft.Maui.Controls.Application.Current.MainPage.Navigation;
            }
        }
    }
}
