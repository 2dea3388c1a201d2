using System.Net.Http;
using LANBERO.Mobile.Infrastructure.Common.Http;
using Xamarin.Android.Net;

namespace LANBERO.Mobile.Infrastructure
{
    public class AndroidHttpMessageHandler : IPlatformHttpMessageHandler
    {
        public HttpMessageHandler GetHttpMessageHandler()
        {
            return new AndroidMessageHandler
            {
                ServerCertificateCustomValidationCallback = (httpRequestMessage, certificate, chain, sslPolicyErrors) =>
                {
#if DEBUG
                    return certificate?.Issuer == "CN=localhost" || sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
#else
                    return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
#endif
                }
            };
        }
    }
}
