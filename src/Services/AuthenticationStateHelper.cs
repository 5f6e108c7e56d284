/*
 * Builds a display name from the user's given_name and family_name claims.
 */
using Microsoft.AspNetCore.Components.Authorization;

namespace DortaLia.Services;

public static class AuthenticationStateHelper
{
    /// <summary>
    /// A missing claim adds nothing, but the space is always included, so a user with neither claim
    /// gets " ".
    /// </summary>
    public static string FormattedName(this AuthenticationState state) =>
    state.User.Claims.FirstOrDefault(x => x.Type == "given_name")?.Value + " " + state.User.Claims.FirstOrDefault(x => x.Type == "family_name")?.Value;
}
