using LANBERO.Mobile.App;
using LANBERO.Mobile.Infrastructure.Common.Helpers;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Phone;

namespace LANBERO.Mobile.Tests;

/// <summary>
/// Tests that start the app return a Task: a void test would wait for the onboarding carousel's
/// endless async void loop. They share the process's static state (AppInit, the phone's storage), so they
/// run one at a time, against one API stand-in on a free loopback port.
/// </summary>
[CollectionDefinition(Name, DisableParallelization = true)]
public class AppCollection : ICollectionFixture<ApiFixture>
{
    public const string Name = "app";
}

public sealed class ApiFixture : IAsyncLifetime
{
    public WebApplication Api { get; } = global::Api.ApiServer.Build(["--urls", "http://127.0.0.1:0"]);

    public global::Api.Accounts Accounts => Api.Services.GetRequiredService<global::Api.Accounts>();

    public async Task InitializeAsync()
    {
        await Api.StartAsync();
        Environment.SetEnvironmentVariable("LANBERO_API_URL", Api.Urls.First() + "/");
    }

    public Task DisposeAsync() => Api.StopAsync();

    /// <summary>A user the API knows, with a password.</summary>
    public string AddUser(string password = "Secret1")
    {
        var email = $"{Guid.NewGuid():N}@example.com";
        Accounts.Users[email] = new global::Api.User { Password = password };
        return email;
    }

    /// <summary>Starts the app on a phone whose storage is empty, or holds what <paramref name="prepare"/> stores.</summary>
    public HeadlessPhone StartApp(Func<Task>? prepare = null)
    {
        HeadlessPhone.Install();
        Storage.Clear();
        prepare?.Invoke().GetAwaiter().GetResult();
        return HeadlessPhone.Start(MauiProgram.CreateMauiApp, TextWriter.Null);
    }
}

/// <summary>What the phone's console shows (toasts, the API's mail) while it lives.</summary>
public sealed class ConsoleCapture : IDisposable
{
    private readonly TextWriter _original = Console.Out;
    private readonly StringWriter _writer = new();

    public ConsoleCapture() => Console.SetOut(TextWriter.Synchronized(_writer));

    public string Text => _writer.ToString();

    public void Dispose() => Console.SetOut(_original);
}
