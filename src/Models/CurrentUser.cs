namespace DortaLia.Models;

/// <summary>
/// Two settable strings, Name and Avatar, both null until assigned.
/// </summary>
public class CurrentUser
{
    /// <summary>
    /// 名称
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// 头像
    /// </summary>
    public string Avatar { get; set; }

}
