/*
 * Wraps a comment list together with a separately set total count.
 */
namespace DortaLia.Services;

public class CommentResult
{
    public int TotalCount { get; set; }
    public List<Comment> Data { get; set; }
}
