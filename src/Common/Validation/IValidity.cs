/*
 * Exposes a read-only flag reporting whether the implementer is currently valid.
 */
namespace LANBERO.Mobile.Infrastructure.Common.Validation;

public interface IValidity
{
    bool IsValid { get; }
}
