/*
 * Defines the user-authentication commands sent through MediatR and the handlers that carry them
 * to the web API. Every handler posts its command object unchanged as the JSON body, through the
 * same named client, to the path built from the action name. A record's parameter names therefore
 * become the camel-case fields of the request. Login and RefreshToken read a TokenContext from the
 * answer. The other handlers only wait for the status, and a failing status reaches the sender as
 * the HttpRequestException thrown by IHttpClientService.
 */
using LANBERO.Http;
using LANBERO.Shared.Models;
using MediatR;

namespace LANBERO.Mobile.Application.UseCases.api.UserAuthentication.Commands
{
    /// <summary>
    /// Each command is posted as JSON to api/UserAuthentication/&lt;Action&gt; through the "maui-client".
    /// </summary>
    internal static class UserAuthenticationApi
    {
        /// <summary>
        /// The name passed to IHttpClientFactory.CreateClient, so it selects the client set up
        /// under that name, along with its base address and handlers.
        /// </summary>
        public const string ClientName = "maui-client";

        /// <summary>
        /// Gives a relative URI, e.g. Action("VerifyOtp") is "api/UserAuthentication/VerifyOtp",
        /// which the named client resolves against its base address.
        /// </summary>
        public static string Action(string action) => $"api/UserAuthentication/{action}";
    }

    /// <summary>
    /// Serialized as {"userName": ..., "password": ...} by the camel-case settings.
    /// </summary>
    public record LoginUserCommand(string UserName, string Password) : IRequest<TokenContext>;

    public record RegisterUserCommand(string FirstName, string LastName, string Email) : IRequest;

    public record RefreshTokenCommand(string RefreshToken) : IRequest<TokenContext>;

    public record ForgotPasswordCommand(string Email) : IRequest;

    public record VerifyOtpCommand(string Email, string Code) : IRequest;

    /// <summary>
    /// ConfirmPassword is sent as given; nothing here compares it with Password.
    /// </summary>
    public record ResetPasswordCommand(string Email, string Code, string Password, string ConfirmPassword) : IRequest;

    public class LoginUserCommandHandler(IHttpClientService httpClientService) : IRequestHandler<LoginUserCommand, TokenContext>
    {
        public Task<TokenContext> Handle(LoginUserCommand request, CancellationToken cancellationToken) =>
            httpClientService.PostAsync<TokenContext>(UserAuthenticationApi.ClientName, UserAuthenticationApi.Action("Login"), request, cancellationToken: cancellationToken);
    }

    public class RefreshTokenCommandHandler(IHttpClientService httpClientService) : IRequestHandler<RefreshTokenCommand, TokenContext>
    {
        /// <summary>
        /// PreventRefresh makes the header handler send the stored token as it is, so the refresh does
        /// not start another refresh.
        /// </summary>
        private static readonly Dictionary<string, string> Headers = new() { ["PreventRefresh"] = "true" };

        /// <summary>
        /// The same static dictionary is passed on each call; the service only reads it.
        /// </summary>
        public Task<TokenContext> Handle(RefreshTokenCommand request, CancellationToken cancellationToken) =>
            httpClientService.PostAsync<TokenContext>(UserAuthenticationApi.ClientName, UserAuthenticationApi.Action("RefreshToken"), request, Headers, cancellationToken);
    }

    public class RegisterUserCommandHandler(IHttpClientService httpClientService) : IRequestHandler<RegisterUserCommand>
    {
        public Task Handle(RegisterUserCommand request, CancellationToken cancellationToken) =>
            httpClientService.PostAsync(UserAuthenticationApi.ClientName, UserAuthenticationApi.Action("Register"), request, cancellationToken: cancellationToken);
    }

    public class ForgotPasswordCommandHandler(IHttpClientService httpClientService) : IRequestHandler<ForgotPasswordCommand>
    {
        public Task Handle(ForgotPasswordCommand request, CancellationToken cancellationToken) =>
            httpClientService.PostAsync(UserAuthenticationApi.ClientName, UserAuthenticationApi.Action("ForgotPassword"), request, cancellationToken: cancellationToken);
    }

    public class VerifyOtpCommandHandler(IHttpClientService httpClientService) : IRequestHandler<VerifyOtpCommand>
    {
        public Task Handle(VerifyOtpCommand request, CancellationToken cancellationToken) =>
            httpClientService.PostAsync(UserAuthenticationApi.ClientName, UserAuthenticationApi.Action("VerifyOtp"), request, cancellationToken: cancellationToken);
    }

    public class ResetPasswordCommandHandler(IHttpClientService httpClientService) : IRequestHandler<ResetPasswordCommand>
    {
        public Task Handle(ResetPasswordCommand request, CancellationToken cancellationToken) =>
            httpClientService.PostAsync(UserAuthenticationApi.ClientName, UserAuthenticationApi.Action("ResetPassword"), request, cancellationToken: cancellationToken);
    }
}
