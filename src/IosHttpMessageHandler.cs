/*
 * Builds the iOS HTTP handler with looser certificate checks for local hosts. HTTPS requests to
 * localhost or one fixed host name skip trust evaluation, and other URLs use the system's
 * evaluation. The managed callback accepts a CN=localhost certificate only for localhost requests
 * and otherwise requires no SSL policy errors.
 */
using System;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using LANBERO.Mobile.Infrastructure.Common.Http;
using Security;

namespace LANBERO.Mobile.Infrastructure;

public class IosHttpMessageHandler : IPlatformHttpMessageHandler
{
    // https://github.com/xamarin/Xamarin.Forms/issues/12014#issuecomment-677344330
    public static bool IsSafeUrl(NSUrlSessionHandler sender, string url, SecTrust trust)
    {
        if (Uri.TryCreate(url, UriKind.Absolute, out var uri) &&
            uri.Scheme == Uri.UriSchemeHttps &&
            (IsLocalhost(uri) ||
             string.Equals(uri.Host, "fabrikat", StringComparison.OrdinalIgnoreCase)))
            return true;

        return trust.Evaluate(out _);
    }

    /// <summary>
    /// Case is ignored, so LOCALHOST matches too, and a null URI counts as not local.
    /// </summary>
    private static bool IsLocalhost(Uri? uri)
    {
        return uri is not null &&
               string.Equals(uri.Host, "localhost", StringComparison.OrdinalIgnoreCase);
    }

    public HttpMessageHandler GetHttpMessageHandler()
    {
        return new NSUrlSessionHandler
        {
            TrustOverrideForUrl = IsSafeUrl,
            ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                cert is not null && cert.Issuer.Equals("CN=localhost") && IsLocalhost(message?.RequestUri)
                    ? true
                    : errors == SslPolicyErrors.None
        };
    }
}
