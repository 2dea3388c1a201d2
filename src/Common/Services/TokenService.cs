/*
 * Hands out the stored access token and, once the token is well past its expiry, refreshes it
 * through a MediatR RefreshTokenCommand. GetTokenAsync reads the token from Storage and checks its
 * JWT expiry. If a refresh is due, it sends the command, saves the new token and sets the
 * signed-in flag. Both the HTTP handler and the Android worker call it.
 */
using MediatR;
using System.IdentityModel.Tokens.Jwt;
using LANBERO.Mobile.Application.UseCases.api.UserAuthentication.Commands;
using LANBERO.Mobile.Infrastructure.Common.Constants;
using LANBERO.Mobile.Infrastructure.Common.Helpers;
using LANBERO.Shared.Models;

namespace LANBERO.Mobile.Infrastructure.Common.Services
{
    public class TokenService
    {
        private readonly ISender _sender;
        public TokenService(ISender sender, IPublisher publisher) 
        {
            _sender = sender;
        }
        public async Task<string> RefreshAccessTokenAsync(string refreshToken)
        {
            // Sends the given token unchanged and keeps only the Token field of the returned
            // TokenContext.
            TokenContext tokenCtx = await _sender.Send(new RefreshTokenCommand(refreshToken));
            // Return a new access token
            return tokenCtx.Token;
        }
        private bool RequiresRefresh(string accessToken)
        {
            if (string.IsNullOrEmpty(accessToken))
            {
                return false;
            }

            // Check the refresh status of the access token
            JwtSecurityTokenHandler handler = new();
            JwtSecurityToken jwtToken = handler.ReadJwtToken(accessToken);
            // True only when the token expired more than five minutes ago: with ValidTo at 10:00,
            // a check at 10:04 gives false and a check at 10:06 gives true.
            return jwtToken.ValidTo < DateTime.UtcNow.AddMinutes(-5);
        }

        public async Task<string> GetTokenAsync(bool forceRefresh = true)
        {
            string storedToken = await Storage.GetToken();

            // A missing or empty token calls AppInit.SignOut and returns an empty string without
            // trying a refresh.
            if (string.IsNullOrEmpty(storedToken))
            {
                await AppInit.SignOut();
                return string.Empty;
            }

            try
            {
                // Check if the token requires refreshing
                if (forceRefresh && RequiresRefresh(storedToken))
                {
                    // Execute the refresh logic if the access token requires a refresh
                    storedToken = await RefreshAccessTokenAsync(storedToken);

                    // Store the refreshed access token and set a flag
                    await Storage.UpdateToken(storedToken);
                    await Storage.Store(AppUserConstants.AUTH_SET_KEY, "true");
                }
            }
            catch (Exception)
            {
                // Any failure, such as a malformed token or a failed refresh command, returns an
                // empty string, so the HTTP handler adds no Authorization header.
                return string.Empty;
            }
            return storedToken;
        }
    }
}
