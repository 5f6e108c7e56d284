/*
 * Project data; the header selector shows Name and selects by Id.
 */
namespace DortaLia.Services;

public class Project
{
    public string Id { get; set; } 
    public string Owner { get; set; } 
    public string Description { get; set; }
    public string? Url { get; set; }
    
    public string Name { get; set; }
}
