/*
 * Client for the backend's REST endpoints, built on an injected HttpClient whose base address
 * resolves the relative paths. Read methods use GetFromJsonAsync, which throws on a non-success
 * status and deserialises the body. Write methods send POST, PATCH or DELETE, and their responses
 * are not inspected, so an error status does not throw here. Query strings are built by
 * concatenation with the arguments inserted as given.
 */
using DortaLia.Models;
using System.Security.Cryptography;

namespace DortaLia.Services;

public class ProjectService : IProjectService
{
    private readonly HttpClient _client;

    public ProjectService(HttpClient client)
    {
        this._client = client;
    }

    public async Task<List<NoticeItem>> GetNoticesAsync() => await _client.GetFromJsonAsync<List<NoticeItem>>("notification");
    /// <summary>
    /// The read filter is added only when read has a value; true gives "&amp;read=True" because
    /// bool formats with a capital letter.
    /// </summary>
    public async Task<NoticeResult> GetNoticesListAsync(int pageIndex, int pageSize, bool? read) => await _client.GetFromJsonAsync<NoticeResult>($"notification/list?pageIndex={pageIndex}&pageSize={pageSize}" + (read != null ? $"&read={read}" : ""));
    /// <summary>
    /// Uses the same optional read filter as the notification list, but against messages/list.
    /// </summary>
    public async Task<NoticeResult> GetMessageListAsync(int pageIndex, int pageSize, bool? read) => await _client.GetFromJsonAsync<NoticeResult>($"messages/list?pageIndex={pageIndex}&pageSize={pageSize}" + (read != null ? $"&read={read}" : ""));
    /// <summary>
    /// The ids are posted as a JSON body of the form {"ids":[...]}; the overload below instead
    /// PATCHes notification/all/{type} with no body.
    /// </summary>
    public async Task SetRead(string[] ids) => await _client.PostAsJsonAsync("notification/read", new { ids = ids });
    public async Task SetRead(string type) => await _client.PatchAsync($"notification/all/{type}", null);
    public async Task SetMessageRead(string[] ids) => await _client.PostAsJsonAsync("messages/read", new { ids = ids });
    public async Task SetMessageRead(string type) => await _client.PatchAsync($"messages/all/{type}", null);
    public async Task<List<Project>> GetProjects() => await _client.GetFromJsonAsync<List<Project>>("projects");
    public async Task<Project> GetProject(string id) => await _client.GetFromJsonAsync<Project>("projects/" + id);
    /// <summary>
    /// The response body is read as a Project whatever the status code, so a failed request may
    /// yield null or throw during deserialisation.
    /// </summary>
    public async Task<Project> AddProject(object data) => await (await _client.PostAsJsonAsync("projects", data)).Content.ReadFromJsonAsync<Project>();
    public async Task UpdateProject(object data, string id) => await _client.PatchAsJsonAsync("projects/" + id, data);
    public async Task DeleteProject(string id) => await _client.DeleteAsync("projects/" + id);
    public async Task<ProjectIntegration> Integration(string id) => await _client.GetFromJsonAsync<ProjectIntegration>("projects/" + id + "/integration");
    /// <summary>
    /// For example, (2, 20, "p1") requests
    /// "subscriptions?pageIndex=2&amp;pageSize=20&amp;projectId=p1".
    /// </summary>
    public async Task<SubscriptionResult> GetSubscriptions(int pageIndex, int pageSize, string projectId) => await _client.GetFromJsonAsync<SubscriptionResult>($"subscriptions?pageIndex={pageIndex}&pageSize={pageSize}&projectId={projectId}");
    public async Task<List<string>> GetSubscriptionsDownload(string projectId) => await _client.GetFromJsonAsync<List<string>>("subscriptions/download?projectId=" + projectId);
    public async Task<ContactResult> GetContacts(int pageIndex, int pageSize, string projectId) => await _client.GetFromJsonAsync<ContactResult>($"contacts?pageIndex={pageIndex}&pageSize={pageSize}&projectId={projectId}");
    /// <summary>
    /// Comments are addressed by project and page; DeleteComment below adds the comment id to the
    /// same pair.
    /// </summary>
    public async Task<CommentResult> GetComments(string projectId, string page) => await _client.GetFromJsonAsync<CommentResult>("comments?projectId=" + projectId + "&page=" + page);
    public async Task<List<CommentPage>> GetPages(string projectId) => await _client.GetFromJsonAsync<List<CommentPage>>("comments/pages?projectId=" + projectId);
    public async Task<UsageStatsResult> GetStats(string projectId) => await _client.GetFromJsonAsync<UsageStatsResult>("stats?projectId=" + projectId);
    public async Task DeleteComment(string projectId, string page, string id) => await _client.DeleteAsync($"comments?projectId={projectId}&page={page}&id={id}");
    public async Task DeleteSubscription(string projectId, string id) => await _client.DeleteAsync("subscriptions?projectId=" + projectId + "&id=" + id);
    public async Task DeleteContact(string projectId, string id) => await _client.DeleteAsync("contacts?projectId=" + projectId + "&id=" + id);
    public async Task AddSystemMessage(string text) => await _client.PostAsJsonAsync("message" , new { text = text});
}

/// <summary>
/// Deserialised from the stats endpoint; GetFromJsonAsync uses web defaults, so JSON property names
/// match these case-insensitively.
/// </summary>
public class UsageStatsResult
{
    public List<UsageStats> Comments { get; set; }
    public List<UsageStats> Subscription { get; set; }
    public List<UsageStats> Contacts { get; set; }
}
