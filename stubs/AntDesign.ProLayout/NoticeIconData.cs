// Stand-in for AntDesign.ProLayout's NoticeIconData: the notice fields the app reads.
namespace AntDesign.ProLayout;

public class NoticeIconData
{
    public string Title { get; set; }
    public string Description { get; set; }
    public bool Read { get; set; }
}
