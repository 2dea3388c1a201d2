using System.Text.RegularExpressions;

namespace LANBERO.Mobile.Infrastructure.Common.Validation.Rules
{
    public partial class EmailRule<T> : IValidationRule<T>
    {
        [GeneratedRegex("^\\S+@\\S+\\.\\S+$")]
        private static partial Regex GetRegex();

        private readonly Regex _regex = GetRegex();
        public string ValidationMessage { get; set; } = string.Empty;

        public bool Check(T value)
        {
            // Any non-string value, including null, fails the rule.
            return value is string s && _regex.IsMatch(s);
        }
    }
}
