/*
 * Extends ProLayout notice data with optional id, type and status strings.
 */
using AntDesign.ProLayout;

namespace DortaLia.Models;

public class NoticeItem : NoticeIconData
{
    public string? Id { get; set; }
    public string? Type { get; set; }
    public string? Status { get; set; }
}
