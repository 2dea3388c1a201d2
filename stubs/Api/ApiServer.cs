// Stand-in for the LANBERO web API (api/UserAuthentication): users in memory, codes "mailed" to the
// console and an outbox, and JWTs signed with a key made at start.
using System.Collections.Concurrent;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Cryptography;
using Microsoft.IdentityModel.Tokens;

namespace Api;

public record RegisterRequest(string FirstName, string LastName, string Email);
public record LoginRequest(string UserName, string Password);
public record RefreshTokenRequest(string RefreshToken);
public record ForgotPasswordRequest(string Email);
public record VerifyOtpRequest(string Email, string Code);
public record ResetPasswordRequest(string Email, string Code, string Password, string ConfirmPassword);

public static class ApiServer
{
    /// <summary>
    /// The API on the addresses that --urls gives. The setting TokenLifetime (a TimeSpan, one hour
    /// unless set) is read at each sign-in.
    /// </summary>
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Services.AddSingleton<Accounts>();
        var app = builder.Build();
        var api = app.MapGroup("api/UserAuthentication");
        TimeSpan Lifetime(IConfiguration configuration) => configuration.GetValue("TokenLifetime", TimeSpan.FromHours(1));

        api.MapPost("Register", (RegisterRequest request, Accounts accounts) =>
            accounts.Users.TryAdd(request.Email, new User()) ? Results.Ok() : Results.Conflict());

        api.MapPost("Login", (LoginRequest request, Accounts accounts, IConfiguration configuration) =>
            accounts.Users.TryGetValue(request.UserName ?? string.Empty, out var user) && user.Password is not null && user.Password == request.Password
                ? Results.Ok(new { token = accounts.IssueToken(request.UserName!, Lifetime(configuration)) })
                : Results.Unauthorized());

        api.MapPost("RefreshToken", (RefreshTokenRequest request, Accounts accounts, IConfiguration configuration) =>
            accounts.ReadOwnToken(request.RefreshToken) is { } email
                ? Results.Ok(new { token = accounts.IssueToken(email, Lifetime(configuration)) })
                : Results.Unauthorized());

        api.MapPost("ForgotPassword", (ForgotPasswordRequest request, Accounts accounts) =>
        {
            if (!accounts.Users.ContainsKey(request.Email ?? string.Empty))
            {
                return Results.NotFound();
            }

            var code = RandomNumberGenerator.GetInt32(10000).ToString("D4");
            accounts.Outbox.Enqueue((request.Email!, code));
            Console.WriteLine($"code for {request.Email}: {code}");
            return Results.Ok();
        });

        api.MapPost("VerifyOtp", (VerifyOtpRequest request, Accounts accounts) =>
            accounts.IsLastCode(request.Email, request.Code) ? Results.Ok() : Results.BadRequest());

        api.MapPost("ResetPassword", (ResetPasswordRequest request, Accounts accounts) =>
        {
            if (!accounts.IsLastCode(request.Email, request.Code) || string.IsNullOrEmpty(request.Password) || request.Password != request.ConfirmPassword)
            {
                return Results.BadRequest();
            }

            accounts.Users[request.Email].Password = request.Password;
            return Results.Ok();
        });

        return app;
    }
}

public class User
{
    public string? Password { get; set; }
}

/// <summary>The users by email, the codes mailed, and the token key.</summary>
public class Accounts
{
    private readonly SymmetricSecurityKey _key = new(RandomNumberGenerator.GetBytes(32));
    private readonly JwtSecurityTokenHandler _tokens = new();

    public ConcurrentDictionary<string, User> Users { get; } = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>Every code mailed, oldest first.</summary>
    public ConcurrentQueue<(string Email, string Code)> Outbox { get; } = new();

    public bool IsLastCode(string? email, string? code) =>
        code is not null && Outbox.LastOrDefault(mail => string.Equals(mail.Email, email, StringComparison.OrdinalIgnoreCase)).Code == code;

    /// <summary>A token for the email; a negative lifetime gives one that has already expired.</summary>
    public string IssueToken(string email, TimeSpan lifetime)
    {
        var now = DateTime.UtcNow;
        var expires = now + lifetime;
        var issued = lifetime > TimeSpan.Zero ? now : expires.AddMinutes(-1);
        return _tokens.CreateEncodedJwt(new SecurityTokenDescriptor
        {
            Subject = new ClaimsIdentity([new Claim("unique_name", email), new Claim("jti", Guid.NewGuid().ToString())]),
            NotBefore = issued,
            IssuedAt = issued,
            Expires = expires,
            SigningCredentials = new SigningCredentials(_key, SecurityAlgorithms.HmacSha256)
        });
    }

    /// <summary>The email of a token this server signed, expired or not; null for any other.</summary>
    public string? ReadOwnToken(string? token)
    {
        try
        {
            var principal = _tokens.ValidateToken(token, new TokenValidationParameters
            {
                IssuerSigningKey = _key,
                ValidateIssuer = false,
                ValidateAudience = false,
                ValidateLifetime = false
            }, out _);
            return principal.Identity?.Name;
        }
        catch (Exception)
        {
            return null;
        }
    }
}
