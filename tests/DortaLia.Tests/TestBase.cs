using System.Net;
using System.Reflection;
using System.Net.Http.Json;
using AntDesign;
using Blazor.DownloadFileFast;
using Bunit;
using Bunit.TestDoubles;
using DortaLia.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;

namespace DortaLia.Tests;

/// <summary>
/// Answers ProjectService's requests from a table keyed by method and path with query, and
/// records every request with its body.
/// </summary>
public class FakeApi : HttpMessageHandler
{
    public Dictionary<string, object> Answers { get; } = new();
    public List<string> Requests { get; } = new();

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        var key = request.Method + " " + request.RequestUri!.PathAndQuery;
        Requests.Add(request.Content == null ? key : key + " " + await request.Content.ReadAsStringAsync(cancellationToken));
        if (Answers.TryGetValue(key, out var answer))
        {
            return new HttpResponseMessage(HttpStatusCode.OK) { Content = JsonContent.Create(answer) };
        }
        return new HttpResponseMessage(request.Method == HttpMethod.Get ? HttpStatusCode.NotFound : HttpStatusCode.OK);
    }
}

/// <summary>
/// Records the script calls and answers each with an empty object of the asked type, as
/// AntDesign's components measure the page through them.
/// </summary>
public class FakeJs : IJSRuntime
{
    public List<(string Identifier, object?[]? Args)> Calls { get; } = new();

    public ValueTask<TValue> InvokeAsync<TValue>(string identifier, object?[]? args) => InvokeAsync<TValue>(identifier, default, args);

    public ValueTask<TValue> InvokeAsync<TValue>(string identifier, CancellationToken cancellationToken, object?[]? args)
    {
        Calls.Add((identifier, args));
        var type = typeof(TValue);
        var empty = type.IsClass && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null;
        return ValueTask.FromResult(empty ? (TValue)Activator.CreateInstance(type, true)! : default!);
    }
}

/// <summary>
/// The services that Program.cs registers, with the API answered by FakeApi and a signed-in user.
/// </summary>
public abstract class TestBase : BunitContext
{
    protected FakeApi Api { get; } = new();
    protected FakeJs Js { get; } = new();
    protected BunitAuthorizationContext User { get; }

    protected TestBase()
    {
        Services.AddSingleton<IJSRuntime>(Js);
        User = AddAuthorization();
        User.SetAuthorized("owner");
        User.SetClaims(new System.Security.Claims.Claim("given_name", "Ada"), new System.Security.Claims.Claim("family_name", "Lovelace"));
        Services.AddAntDesign();
        Services.AddSingleton(new AppSettings { Env = "dev" });
        Services.AddScoped<GlobalState>();
        Services.AddScoped<EnvNavigationManager>();
        Services.AddScoped(_ => new HttpClient(Api) { BaseAddress = new Uri("http://api.test/") });
        Services.AddScoped<IProjectService, ProjectService>();
        Services.AddBlazorDownloadFile();
        Api.Answers["GET /projects"] = new[]
        {
            new Project { Id = "p1", Name = "Blog", Url = "https://blog.example", Description = "My blog" },
            new Project { Id = "p2", Name = "Shop", Url = "https://shop.example", Description = "My shop" },
        };
    }

    protected GlobalState State => Services.GetRequiredService<GlobalState>();

    protected string Uri => Services.GetRequiredService<NavigationManager>().Uri;

    /// <summary>
    /// Loads the projects as the header does at start, which selects the first one.
    /// </summary>
    protected async Task LoadProjects() => await State.ReloadProjects();

    /// <summary>
    /// Leaves the rendered pages, then changes the project off the renderer's thread: a left page
    /// that still observes the state would be asked to render there, which throws.
    /// </summary>
    protected async Task LeaveAndPickAnotherProject()
    {
        await DisposeComponentsAsync();
        State.ProjectId = "p2";
    }
}
