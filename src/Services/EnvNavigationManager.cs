/*
 * Wraps NavigationManager so that page, login and logout paths gain an "/app" prefix in
 * production. AppSettings.Env is compared exactly to "prod", and every other value leaves paths
 * unchanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;

namespace DortaLia.Services;

public class EnvNavigationManager
{
    private readonly NavigationManager navigationManager;
    private readonly AppSettings appSettings;

    public EnvNavigationManager(NavigationManager navigationManager, AppSettings appSettings)
    {
        this.navigationManager = navigationManager;
        this.appSettings = appSettings;
    }

    public void NavigateTo(string path)
    {
        // For example, "/projects" becomes "/app/projects" when Env is "prod", and stays
        // "/projects" otherwise.
        navigationManager.NavigateTo((appSettings.Env == "prod" ? "/app" : "") + path);
    }
    public void NavigateToLogout(string path)
    {
        navigationManager.NavigateToLogout((appSettings.Env == "prod" ? "/app" : "") + path);
    }
    public void NavigateToLogin(string path)
    {
        navigationManager.NavigateToLogin((appSettings.Env == "prod" ? "/app" : "") + path);
    }

}
