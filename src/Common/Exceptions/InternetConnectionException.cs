/*
 * Exception with the usual three constructors; HeaderPropagationMessageHandler throws it when the
 * device has no internet access.
 */
namespace LANBERO.Mobile.Infrastructure.Common.Exceptions
{
    public class InternetConnectionException : Exception
    {
        public InternetConnectionException() { }
        public InternetConnectionException(string message) : base(message) { }
        public InternetConnectionException(string message, Exception inner) : base(message, inner) { }
    }
}
