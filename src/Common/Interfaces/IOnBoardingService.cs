using LANBERO.Mobile.Infrastructure.Controls.Models;

namespace LANBERO.Mobile.Infrastructure.Common.Interfaces;
/// <summary>
/// This interface is used to facilitate onboarding items for <see cref="Views.OnBoardingPage"/>
/// </summary>
public interface IOnBoardingService
{
    /// <summary>
    /// This contains onboarding items to be displayed in <see cref="Views.OnBoardingPage"/>
    /// </summary>
    List<OnBoardingItem> GetOnBoardingItems { get; }
}
