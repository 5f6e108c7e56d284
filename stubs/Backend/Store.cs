// Stands in for the DortaLia API server's data: the in-memory store, loaded from a JSON file.
using System.Text.Json;

namespace Backend;

public class Store
{
    public List<Project> Projects { get; set; } = new();
    public List<Page> Pages { get; set; } = new();
    public List<Item> Comments { get; set; } = new();
    public List<Item> Contacts { get; set; } = new();
    public List<Item> Subscriptions { get; set; } = new();
    public List<Notice> Notifications { get; set; } = new();
    public List<Notice> Messages { get; set; } = new();

    public static Store Load(string? path) => path == null
        ? new Store()
        : JsonSerializer.Deserialize<Store>(File.ReadAllText(path), new JsonSerializerOptions(JsonSerializerDefaults.Web))!;
}

public class Project
{
    public string Id { get; set; } = "";
    public string Key { get; set; } = "";
    public string? Owner { get; set; }
    public string? Name { get; set; }
    public string? Url { get; set; }
    public string? Description { get; set; }
}

public class Page
{
    public string Id { get; set; } = "";
    public string ProjectId { get; set; } = "";
    public string Name { get; set; } = "";
}

/// <summary>
/// A comment (Page, From, Reply), a contact (Text) or a subscription (its Id is the email).
/// </summary>
public class Item
{
    public string Id { get; set; } = "";
    public string ProjectId { get; set; } = "";
    public string? Page { get; set; }
    public string? Text { get; set; }
    public string? From { get; set; }
    public string? Reply { get; set; }
    public DateTime Date { get; set; }
}

public class Notice
{
    public string Id { get; set; } = "";
    public string? Title { get; set; }
    public string? Description { get; set; }
    public string? Type { get; set; }
    public string? Status { get; set; }
    public bool Read { get; set; }
}
