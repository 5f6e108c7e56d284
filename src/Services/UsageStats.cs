/*
 * Daily count entry. Chart matches Date by month and day and plots Count. Date defaults to the UTC
 * creation time.
 */
namespace DortaLia.Services;

public class UsageStats{
    public string Id { get; set; }
    public int Count { get; set; }
    public int Count2 { get; set; }
    public DateTime Date { get; set; } = DateTime.UtcNow;
}
