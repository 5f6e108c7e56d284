namespace DortaLia.Services;

/// <summary>
/// Holds a contact entry as an id, its text and a timestamp.
/// </summary>
public class Contact
{
    public string Id { get; set; }
    public string Text { get; set; }
    public DateTime Date { get; set; }
}
