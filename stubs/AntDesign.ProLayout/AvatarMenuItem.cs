// Stand-in for AntDesign.ProLayout's AvatarMenuItem: one entry of AvatarDropdown's menu.
namespace AntDesign.ProLayout;

public class AvatarMenuItem
{
    public string Key { get; set; }
    public string IconType { get; set; }
    public string Option { get; set; }
    public bool IsDivider { get; set; }
}
