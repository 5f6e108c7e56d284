/*
 * Wraps a subscription list together with a separately set total count.
 */
namespace DortaLia.Services;

public class SubscriptionResult
{
    public int TotalCount { get; set; }
    public List<Subscription> Data { get; set; }
}
