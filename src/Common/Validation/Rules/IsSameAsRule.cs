/*
 * Passes only when both the checked value and Principal's value are equal strings. Principal must
 * be set before Check is called; two nulls fail.
 */
namespace LANBERO.Mobile.Infrastructure.Common.Validation.Rules
{
    public class IsSameAsRule<T> : IValidationRule<T>
    {
        public ValidatableObject<T> Principal { get; set; }
        public string ValidationMessage { get; set; } = string.Empty;

        public bool Check(T value)
        {
            if (value is string stringValue && Principal.Value is string principal)
            {
                return stringValue == principal;
            }
            return false;
        }
    }
}
