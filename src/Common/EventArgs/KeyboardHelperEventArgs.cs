/*
 * Holds a visibility flag and a float height, both settable without any checks.
 */
namespace LANBERO.Mobile.Infrastructure.Common.EventArgs
{
    public class KeyboardHelperEventArgs
    {
        public bool Visible { get; set; }
        public float Height { get; set; }
    }
}
