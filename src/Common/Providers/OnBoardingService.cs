/*
 * Supplies a fixed list of three onboarding items, each with its own title and the same image. The
 * list is built once per service instance and the same object is returned on each read, so changes
 * made by callers persist.
 */
using LANBERO.Mobile.Infrastructure.Controls.Models;

namespace LANBERO.Mobile.Infrastructure.Common.Providers
{
    public class OnBoardingService : Interfaces.IOnBoardingService
    {
        public List<OnBoardingItem> GetOnBoardingItems { get;}
         = [new ()
            {
                Title = "Create, share and play quizzes whenever and wherever you want to",
                ImageSource="dotnet_bot.png"
            },
            new ()
            {
                Title = "Find fun and interesting quizzes to boost up your knowledge",
                ImageSource="dotnet_bot.png"
            },
            new ()
            {
                Title = "Play and take quiz challenge together with your friends",
                ImageSource="dotnet_bot.png"
            }];
    }
}
