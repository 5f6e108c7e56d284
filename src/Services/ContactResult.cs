/*
 * Wraps a contact list together with a separately set total count.
 */
namespace DortaLia.Services;

public class ContactResult
{
    public int TotalCount { get; set; }
    public List<Contact> Data { get; set; }
}
