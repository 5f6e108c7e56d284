// Stand-in for the Blazor.DownloadFileFast package, which is not served here: saves bytes in the
// browser as a file through wwwroot/download.js.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;

namespace Blazor.DownloadFileFast;

public interface IBlazorDownloadFileService
{
    Task DownloadFileAsync(string fileName, byte[] bytes);
}

public class BlazorDownloadFileService : IBlazorDownloadFileService
{
    private readonly IJSRuntime _jsRuntime;

    public BlazorDownloadFileService(IJSRuntime jsRuntime)
    {
        _jsRuntime = jsRuntime;
    }

    public async Task DownloadFileAsync(string fileName, byte[] bytes) =>
        await _jsRuntime.InvokeVoidAsync("blazorDownloadFileFast.download", fileName, bytes);
}

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddBlazorDownloadFile(this IServiceCollection services) =>
        services.AddScoped<IBlazorDownloadFileService, BlazorDownloadFileService>();
}
