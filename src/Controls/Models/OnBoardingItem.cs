/*
 * Plain data that pairs a title with an image source name.
 */
namespace LANBERO.Mobile.Infrastructure.Controls.Models
{
    public class OnBoardingItem
    {
        public string Title { get; set; }
        public string ImageSource { get; set; }
    }
}
