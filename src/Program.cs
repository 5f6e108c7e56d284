using AntDesign;
using Blazor.DownloadFileFast;
using DortaLia;
using DortaLia.Services;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

var apiAddress = builder.Configuration["ApiAddress"];
builder.Services.AddAntDesign();
builder.Services.AddSingleton(builder.Configuration.Get<AppSettings>());
builder.Services.AddScoped<GlobalState>();
builder.Services.AddScoped<EnvNavigationManager>();
// ProjectService's requests carry the signed-in user's access token to the API.
builder.Services.AddScoped(services =>
{
    var handler = services.GetRequiredService<AuthorizationMessageHandler>().ConfigureHandler(new[] { apiAddress });
    handler.InnerHandler = new HttpClientHandler();
    return new HttpClient(handler) { BaseAddress = new Uri(apiAddress) };
});
builder.Services.AddScoped<IProjectService, ProjectService>();
builder.Services.AddBlazorDownloadFile();
builder.Services.AddOidcAuthentication(options => builder.Configuration.Bind("Oidc", options.ProviderOptions));

await builder.Build().RunAsync();
