/*
 * Names the two horizontal placements for an icon: Start and End.
 */
namespace LANBERO.Mobile.Infrastructure.Common.Enums;
public enum IconHorizontalPosition
{
    Start,
    End
}
