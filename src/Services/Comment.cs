/*
 * A single comment: id, text, sender, timestamp and an optional reply.
 */
namespace DortaLia.Services;

public class Comment
{
    public string Id { get; set; }
    public string Text { get; set; }
    public string From { get; set; }
    public DateTime Date { get; set; }
    public string? Reply { get; set; }
}
