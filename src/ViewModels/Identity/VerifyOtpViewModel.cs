/*
 * View model for a four-character verification code screen, driven by keypad button presses and
 * two server commands. Each PinClicked key goes through FormatText, which appends to or removes
 * from PinCode. ProcessCodeEntry then rebuilds the four per-position display properties from
 * PinCode. ResendCode and VerifyOtp send MediatR commands built from Email.Value, which must be
 * set beforehand. Failures in either command are shown as alerts instead of being thrown.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MediatR;
using Microsoft.Maui.Controls;
using LANBERO.Mobile.Application.UseCases.api.UserAuthentication.Commands;
using LANBERO.Mobile.Infrastructure.Common.Exceptions;
using LANBERO.Mobile.Infrastructure.Common.Validation;

namespace LANBERO.Mobile.Infrastructure.ViewModels.Identity
{
    public partial class VerifyOtpViewModel : ObservableObject
    {
        private readonly ISender sender;

        /// <summary>
        /// Raised with the email and the accepted code; anything the handler throws is caught in
        /// VerifyOtp and shown as the generic failure alert.
        /// </summary>
        public event Func<string, string, Task> GoToResetPasswordPage;

        /// <summary>
        /// Any key containing one of these characters acts as backspace.
        /// </summary>
        private readonly char[] _specialChars = new char[] { '-', '<' };

        [ObservableProperty]
        private string pinCode = "";

        [ObservableProperty]
        private string pinCodeFirstPosition = "";

        [ObservableProperty]
        private string pinCodeSecondPosition = "";

        [ObservableProperty]
        private string pinCodeThirdPosition = "";

        [ObservableProperty]
        private string pinCodeFourthPosition = "";

        [ObservableProperty]
        private ValidatableObject<string> email = new ValidatableObject<string>();

        public VerifyOtpViewModel(ISender sender)
        {
            this.sender = sender;
        }

        /// <summary>
        /// Email is left as it is.
        /// </summary>
        public void Reset()
        {
            PinCode = "";
            PinCodeFirstPosition = "";
            PinCodeSecondPosition = "";
            PinCodeThirdPosition = "";
            PinCodeFourthPosition = "";
        }

        [RelayCommand]
        private async Task ResendCode()
        {
            try
            {

                // A failed validation returns without sending a request or showing an alert here.
                if (!Email.Validate())
                {
                    return;
                }

                await sender.Send(new ForgotPasswordCommand(Email.Value));
            }
            catch (InternetConnectionException)
            {
                // This catch comes before the general Exception catch so that connection failures
                // get their own message.
                await Microsoft.Maui.Controls.Application.Current?.MainPage?.DisplayAlert("Forgot Password", "There seems to be an internet issue, please try again.", "Close");
            }
            catch (Exception)
            {
                await Microsoft.Maui.Controls.Application.Current?.MainPage?.DisplayAlert("Forgot Password", "Unable to reset password, please try again or ensure you have an existing account.", "Close");

            }
        }

        [RelayCommand]
        private async Task VerifyOtp()
        {
            try
            {
                // Only emptiness is checked, so a code shorter than four characters is still sent.
                if (string.IsNullOrWhiteSpace(PinCode))
                {
                    await Microsoft.Maui.Controls.Application.Current?.MainPage?.DisplayAlert("Verify Code", "Enter verification code", "Ok.");
                    return;
                }

                await sender.Send(new VerifyOtpCommand(Email.Value, PinCode));

                // This is reached only when Send returned without throwing.
                if (GoToResetPasswordPage != null)
                {
                    await GoToResetPasswordPage(Email.Value, PinCode);
                }
            }
            catch (InternetConnectionException)
            {
                await Microsoft.Maui.Controls.Application.Current?.MainPage?.DisplayAlert("Verify Code", "There seems to be an internet issue, please try again.", "Close");
            }
            catch (Exception)
            {
                await Microsoft.Maui.Controls.Application.Current?.MainPage?.DisplayAlert("Verify Code", "Unable to verify code, please try again or ensure you have an existing account.", "Close");

            }
        }

        [RelayCommand]
        private void PinClicked(string btnKey)
        {
            FormatText(btnKey);
        }

        private void FormatText(string key)
        {
            // A blank key is ignored and the display fields are not refreshed.
            if (string.IsNullOrWhiteSpace(key)) return;

            var removeCode = key.IndexOfAny(_specialChars) != -1;

            // Backspace on an empty code changes nothing. Otherwise a single-character key is
            // appended only while the length is at most 3. For example, "123" plus "4" gives
            // "1234", and a further "5" is ignored.
            if (removeCode && PinCode.Length > 0)
            {
                PinCode = PinCode.Remove(PinCode.Length - 1);
            }
            else if (key.Length <= 1 && !removeCode && PinCode.Length <= 3)
            {
                PinCode += key;
            }

            ProcessCodeEntry();
        }

        private string GetNumber(int position, int length)
        {
            // A position past the end of the code, or one holding a non-digit character, returns
            // an empty string. For example, "12" yields "1", "2", "", "".
            if (position < length)
            {
                if (int.TryParse(PinCode[position].ToString(), out int result))
                {
                    return $"{result}";
                }
            }

            return "";
        }

        private void ProcessCodeEntry()
        {
            var length = PinCode.Length;

            // The switch maps each index to its own property, so all four fields are rewritten on
            // every call.
            for (int x = 0; x < 4; x++)
            {
                switch (x)
                {
                    case 0:
                        PinCodeFirstPosition = GetNumber(x, length);
                        break;
                    case 1:
                        PinCodeSecondPosition = GetNumber(x, length);
                        break;
                    case 2:
                        PinCodeThirdPosition = GetNumber(x, length);
                        break;
                    case 3:
                        PinCodeFourthPosition = GetNumber(x, length);
                        break;
                }
            }
        }
    }
}
