namespace DortaLia.Services;

/// <summary>
/// Settings read from wwwroot/appsettings.json.
/// </summary>
public class AppSettings
{
    /// <summary>
    /// "dev" gives the localhost widget scripts, "prod" serves the app under "/app".
    /// </summary>
    public string Env { get; set; }
}
