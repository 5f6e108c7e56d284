/*
 * Holds one subscription entry as an id plus its timestamp.
 */
namespace DortaLia.Services;

public class Subscription
{
    public string Id { get; set; }
    public DateTime Date { get; set; }
}
