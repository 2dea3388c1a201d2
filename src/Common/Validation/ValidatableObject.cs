/*
 * Observable wrapper that holds a value, its validation rules and their results for MVVM binding.
 * Validate runs every rule against the current value, then publishes the failing messages and a
 * validity flag. Setting Value does not revalidate.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.Generic;
using System.Linq;

namespace LANBERO.Mobile.Infrastructure.Common.Validation
{
    // https://devblogs.microsoft.com/ifdef-windows/xamarin-forms-validation-for-mvvm/
    public class ValidatableObject<T> : ObservableObject, IValidity
    {
        private IEnumerable<string> _errors;
        private bool _isValid;
        private T _value;

        public ValidatableObject()
        {
            _value = default;
            // Starts valid with no errors, so no messages appear until Validate is first called.
            _isValid = true;
            _errors = Enumerable.Empty<string>();
        }

        public IEnumerable<string> Errors
        {
            get => _errors;
            private set => SetProperty(ref _errors, value);
        }

        public bool IsValid
        {
            get => _isValid;
            private set => SetProperty(ref _isValid, value);
        }

        public T Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        public List<IValidationRule<T>> Validations { get; } = new List<IValidationRule<T>>();

        public bool Validate()
        {
            // ToArray fixes the messages at call time. Because each call builds a new array,
            // Errors raises a change notification every time.
            Errors = Validations.Where(v => !v.Check(Value))
                                .Select(v => v.ValidationMessage)
                                .ToArray();
            IsValid = !Errors.Any();
            return IsValid;
        }
    }
}
