/*
 * Passes only strings that contain at least one non-whitespace character; null, non-strings and
 * whitespace-only strings fail.
 */
namespace LANBERO.Mobile.Infrastructure.Common.Validation.Rules
{
    public class IsNotNullOrEmptyRule<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; } = string.Empty;

        public bool Check(T value)
        {
            return value is string s && !string.IsNullOrWhiteSpace(s);
        }
    }
}
