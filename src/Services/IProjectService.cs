using DortaLia.Models;

namespace DortaLia.Services;

/// <summary>
/// The calls that GlobalState, the pages and the components make to the DortaLia API.
/// </summary>
public interface IProjectService
{
    Task<List<NoticeItem>> GetNoticesAsync();
    Task<NoticeResult> GetNoticesListAsync(int pageIndex, int pageSize, bool? read);
    Task<NoticeResult> GetMessageListAsync(int pageIndex, int pageSize, bool? read);
    Task SetRead(string[] ids);
    Task SetRead(string type);
    Task SetMessageRead(string[] ids);
    Task<List<Project>> GetProjects();
    Task<Project> GetProject(string id);
    Task<Project> AddProject(object data);
    Task UpdateProject(object data, string id);
    Task DeleteProject(string id);
    Task<ProjectIntegration> Integration(string id);
    Task<SubscriptionResult> GetSubscriptions(int pageIndex, int pageSize, string projectId);
    Task<List<string>> GetSubscriptionsDownload(string projectId);
    Task<ContactResult> GetContacts(int pageIndex, int pageSize, string projectId);
    Task<CommentResult> GetComments(string projectId, string page);
    Task<List<CommentPage>> GetPages(string projectId);
    Task<UsageStatsResult> GetStats(string projectId);
    Task DeleteComment(string projectId, string page, string id);
    Task DeleteSubscription(string projectId, string id);
    Task DeleteContact(string projectId, string id);
    Task AddSystemMessage(string text);
}
