/*
 * Runs before each outgoing HTTP request. It refuses to send when the device lacks internet
 * access. It adds a bearer token from TokenService when the client config asks for one, and it
 * adds the configured API key header. Any header the caller has already set is left untouched.
 */
using LANBERO.Http.Common.Models;
using LANBERO.Mobile.Infrastructure.Common.Exceptions;
using LANBERO.Mobile.Infrastructure.Common.Helpers;
using LANBERO.Mobile.Infrastructure.Common.Services;

namespace LANBERO.Mobile.Infrastructure.Common.Http.Handlers
{
    public class HeaderPropagationMessageHandler : DelegatingHandler
    {
        private readonly ApiHttpClientConfig _clientConfig;
        private readonly TokenService _tokenService;

        public HeaderPropagationMessageHandler(ApiHttpClientConfig clientConfig,
            IConnectivity connectivity,
            TokenService tokenService)
        {
            _clientConfig = clientConfig;
            _tokenService = tokenService;
            Connectivity = connectivity;
        }
        private IConnectivity Connectivity { get; }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // Runs first, so an offline request throws InternetConnectionException before the
            // token is read or refreshed.
            EnsureNetworkConnection();
            if (!request.Headers.Contains("Authorization") && _clientConfig.InsertJwtToken)
            {
                // Check if this request should not refresh the token
                bool forceRefresh = !request.Headers.Contains("PreventRefresh");

                // If the request carries a PreventRefresh header, the stored token is used without
                // the expiry check. An empty result means no Authorization header is added.
                string? authToken = await _tokenService.GetTokenAsync(forceRefresh);
                if (!string.IsNullOrWhiteSpace(authToken))
                {
                    _ = request.Headers.TryAddWithoutValidation("Authorization", $"Bearer {authToken}");
                }
            }

            // The API key is added only when both the key and the header name are non-blank; for
            // example, a key with no header name adds nothing.
            if (!string.IsNullOrWhiteSpace(_clientConfig.ApiKey)
                && !string.IsNullOrWhiteSpace(_clientConfig.ApiKeyHeader)
                && !request.Headers.Contains(_clientConfig.ApiKeyHeader))
            {
                _ = request.Headers.TryAddWithoutValidation(_clientConfig.ApiKeyHeader, _clientConfig.ApiKey);
            }
            return await base.SendAsync(request, cancellationToken);
        }

        private void EnsureNetworkConnection()
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                throw new InternetConnectionException();
            }
        }
    }
}
