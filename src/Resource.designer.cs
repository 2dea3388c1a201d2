using Microsoft.Maui.Graphics;
using Colors = Microsoft.Maui.Graphics.Colors;

namespace LANBERO.Mobile.Infrastructure
{
    public class PlatformClass1
    {
        
    }

    public class Resource : global::_Microsoft.Android.Resource.Designer.Resource
    {
        
    }
}
