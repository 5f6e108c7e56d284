/*
 * Holds an id and a name, with no behavior beyond the properties.
 */
namespace DortaLia.Services;

public class CommentPage{
    public string Id { get; set; }
    public string Name { get; set; }
}
