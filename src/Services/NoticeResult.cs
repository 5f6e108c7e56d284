/*
 * Wraps a list of notice items with a separately set total count.
 */
using DortaLia.Models;

namespace DortaLia.Services;

public class NoticeResult
{
    public int TotalCount { get; set; }
    public List<NoticeItem> Data { get; set; }
}
