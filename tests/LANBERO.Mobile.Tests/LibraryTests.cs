using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using LANBERO.Http;
using LANBERO.Http.Common.Models;
using LANBERO.Mobile.Infrastructure;
using LANBERO.Mobile.Infrastructure.Common.Exceptions;
using LANBERO.Mobile.Infrastructure.Common.Helpers;
using LANBERO.Mobile.Infrastructure.Common.Http.Handlers;
using LANBERO.Mobile.Infrastructure.Common.Interfaces;
using LANBERO.Mobile.Infrastructure.Common.Services;
using LANBERO.Mobile.Infrastructure.Common.Validation;
using LANBERO.Mobile.Infrastructure.Common.Validation.Rules;
using LANBERO.Shared.Converters;
using LANBERO.Shared.Utility;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Maui.Networking;
using Newtonsoft.Json;
using Phone;

namespace LANBERO.Mobile.Tests;

public class LibraryTests
{
    [Fact]
    public void DecodeTokenUtilityReadsAClaimWithoutValidating()
    {
        var token = new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(claims: [new("unique_name", "ada@example.com")]));

        Assert.Equal("ada@example.com", DecodeTokenUtility.GetClaimValue(token, "unique_name"));
        Assert.Null(DecodeTokenUtility.GetClaimValue(token, "role"));
        Assert.Null(DecodeTokenUtility.GetClaimValue(null, "unique_name"));
    }

    [Fact]
    public void FeaturesConverterReadsAndWritesACommaSeparatedString()
    {
        var settings = new JsonSerializerSettings { Converters = [new FeaturesConverter()] };

        Assert.Equal(["quiz", "chat"], JsonConvert.DeserializeObject<string[]>("\"quiz, chat\"", settings));
        Assert.Equal("\"quiz,chat\"", JsonConvert.SerializeObject(new[] { "quiz", "chat" }, settings));
    }

    [Fact]
    public async Task HttpClientServiceThrowsTheStatusOfAFailedRequest()
    {
        var service = new HttpClientService(new OneClientFactory(new Answer(HttpStatusCode.Conflict)), NullLogger<HttpClientService>.Instance, new HttpClientServiceConverters(), []);

        var error = await Assert.ThrowsAsync<HttpRequestException>(() => service.PostAsync("maui-client", "api/UserAuthentication/Register", new { email = "a@b.c" }));

        Assert.Equal(HttpStatusCode.Conflict, error.StatusCode);
    }

    [Fact]
    public void ValidationRulesGiveTheMessagesOfTheRulesThatFail()
    {
        var password = new ValidatableObject<string> { Value = "Secret1" };
        var confirm = new ValidatableObject<string>();
        confirm.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "required" });
        confirm.Validations.Add(new EmailRule<string> { ValidationMessage = "email" });
        confirm.Validations.Add(new IsSameAsRule<string> { ValidationMessage = "same", Principal = password });
        Assert.True(confirm.IsValid);

        confirm.Value = "   ";
        Assert.False(confirm.Validate());
        Assert.Equal(["required", "email", "same"], confirm.Errors);

        confirm.Value = "a@b.co";
        Assert.False(confirm.Validate());
        Assert.Equal(["same"], confirm.Errors);

        password.Value = "a@b.co";
        Assert.True(confirm.Validate());
        Assert.Empty(confirm.Errors);
    }

    private sealed class OneClientFactory(HttpMessageHandler handler) : IHttpClientFactory
    {
        public HttpClient CreateClient(string name) => new(handler) { BaseAddress = new Uri("http://api.test/") };
    }

    /// <summary>Answers every request with the status, keeping the request it saw.</summary>
    internal sealed class Answer(HttpStatusCode status) : HttpMessageHandler
    {
        public HttpRequestMessage? Request { get; private set; }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Request = request;
            return Task.FromResult(new HttpResponseMessage(status));
        }
    }
}

/// <summary>The pipeline reads the phone's stored token and device, so it shares the app tests' collection.</summary>
[Collection(AppCollection.Name)]
public class HttpPipelineTests
{
    private readonly LibraryTests.Answer _answer = new(HttpStatusCode.OK);

    private async Task<HttpRequestMessage?> Send(ApiHttpClientConfig config, NetworkAccess network, Action<HttpRequestMessage>? prepare = null)
    {
        HeadlessPhone.Install();
        HeadlessPhone.NetworkAccess = network;
        try
        {
            var handler = new HeaderPropagationMessageHandler(config, Connectivity.Current, new TokenService(null!, null!)) { InnerHandler = _answer };
            var request = new HttpRequestMessage(HttpMethod.Post, "http://api.test/");
            prepare?.Invoke(request);
            await new HttpMessageInvoker(handler).SendAsync(request, CancellationToken.None);
            return _answer.Request;
        }
        finally
        {
            HeadlessPhone.NetworkAccess = NetworkAccess.Internet;
        }
    }

    [Fact]
    public async Task OfflineRequestsAreRefusedBeforeAnythingIsSent()
    {
        await Assert.ThrowsAsync<InternetConnectionException>(() => Send(new ApiHttpClientConfig { InsertJwtToken = true }, NetworkAccess.ConstrainedInternet));
        Assert.Null(_answer.Request);
    }

    [Fact]
    public async Task TheStoredTokenIsTheBearerUnlessTheCallerSetOne()
    {
        HeadlessPhone.Install();
        var token = new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(expires: DateTime.UtcNow.AddHours(1)));
        await Storage.UpdateToken(token);

        var request = await Send(new ApiHttpClientConfig { InsertJwtToken = true }, NetworkAccess.Internet);
        Assert.Equal($"Bearer {token}", request!.Headers.Authorization!.ToString());

        request = await Send(new ApiHttpClientConfig { InsertJwtToken = true }, NetworkAccess.Internet, r => r.Headers.Add("Authorization", "Basic abc"));
        Assert.Equal("Basic abc", request!.Headers.Authorization!.ToString());
    }

    [Fact]
    public async Task TheApiKeyIsAddedOnlyWhenItsHeaderAndValueAreSet()
    {
        var request = await Send(new ApiHttpClientConfig { ApiKeyHeader = "X-Api-Key", ApiKey = "k1" }, NetworkAccess.Internet);
        Assert.Equal("k1", request!.Headers.GetValues("X-Api-Key").Single());

        request = await Send(new ApiHttpClientConfig { ApiKeyHeader = "X-Api-Key" }, NetworkAccess.Internet);
        Assert.False(request!.Headers.Contains("X-Api-Key"));

        request = await Send(new ApiHttpClientConfig { ApiKey = "k1" }, NetworkAccess.Internet);
        Assert.Empty(request!.Headers);
    }

    [Fact]
    public void TheAndroidHandlerTrustsALocalhostCertificateInDebugOnly()
    {
        var handler = (HttpClientHandler)new AndroidHttpMessageHandler().GetHttpMessageHandler();
        using var localhost = Certificate("CN=localhost");
        using var other = Certificate("CN=other");

        Assert.True(handler.ServerCertificateCustomValidationCallback!(new HttpRequestMessage(), other, null, SslPolicyErrors.None));
        Assert.False(handler.ServerCertificateCustomValidationCallback(new HttpRequestMessage(), other, null, SslPolicyErrors.RemoteCertificateChainErrors));
#if DEBUG
        Assert.True(handler.ServerCertificateCustomValidationCallback(new HttpRequestMessage(), localhost, null, SslPolicyErrors.RemoteCertificateChainErrors));
#endif
    }

    [Fact]
    public void TheMauiClientUsesThePlatformsBaseUrl()
    {
        HeadlessPhone.Install();
        var builder = MauiApp.CreateBuilder().UseLANBEROMaui(new UrlContext("http://android.test/", "http://ios.test/"));

        var client = builder.Build().Services.GetRequiredService<IHttpClientFactory>().CreateClient("maui-client");

        Assert.Equal(new Uri("http://android.test/"), client.BaseAddress);
    }

    private static X509Certificate2 Certificate(string subject)
    {
        using var key = RSA.Create(2048);
        return new CertificateRequest(subject, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1).CreateSelfSigned(DateTimeOffset.Now, DateTimeOffset.Now.AddDays(1));
    }

    private sealed record UrlContext(string GetAndroidBaseUrl, string GetIOSBaseUrl) : IHttpClientContext;
}
