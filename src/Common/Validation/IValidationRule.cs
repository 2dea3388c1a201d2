/*
 * A rule that checks a value of type T and carries a message.
 */
namespace LANBERO.Mobile.Infrastructure.Common.Validation;

public interface IValidationRule<T>
{
    string ValidationMessage { get; set; }

    bool Check(T value);
}
