// Stands in for the DortaLia API server: every path the app's ProjectService calls, answered from
// an in-memory store that a JSON file named on the command line fills at start.
using Backend;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddCors(options => options.AddDefaultPolicy(policy =>
    policy.WithOrigins(builder.Configuration["AppOrigin"]!).AllowAnyHeader().AllowAnyMethod()));
var app = builder.Build();
var store = Store.Load(args.FirstOrDefault(arg => arg.EndsWith(".json")));
var signIn = new SignIn(app.Configuration.GetSection("User"));

app.UseCors();
// The API answers only requests that carry an access token that the sign-in stand-in gave out.
app.UseWhen(context => !signIn.IsSignInPath(context.Request.Path), api => api.Use(async (context, next) =>
{
    if (signIn.UserOf(context.Request) == null)
    {
        context.Response.StatusCode = StatusCodes.Status401Unauthorized;
        return;
    }
    await next();
}));
signIn.Map(app);

object Paged<T>(IEnumerable<T> items, int pageIndex, int pageSize)
{
    var list = items.ToList();
    return new { TotalCount = list.Count, Data = list.Skip((pageIndex - 1) * pageSize).Take(pageSize) };
}

IEnumerable<Notice> Filter(List<Notice> notices, bool? read) => notices.Where(x => read == null || x.Read == read);

void MarkRead(List<Notice> notices, Func<Notice, bool> which)
{
    foreach (var notice in notices.Where(which)) notice.Read = true;
}

object Counts(IEnumerable<Item> items) => items.GroupBy(x => x.Date.Date).OrderBy(x => x.Key)
    .Select(x => new { Date = x.Key, Count = x.Count() });

app.MapGet("/projects", () => store.Projects);
app.MapGet("/projects/{id}", (string id) => store.Projects.FirstOrDefault(x => x.Id == id) is { } project ? Results.Ok(project) : Results.NotFound());
app.MapPost("/projects", (Project data, HttpRequest request) =>
{
    var project = new Project { Id = Guid.NewGuid().ToString("N"), Key = Guid.NewGuid().ToString("N"), Owner = signIn.UserOf(request), Name = data.Name, Url = data.Url, Description = data.Description };
    store.Projects.Add(project);
    return project;
});
app.MapMethods("/projects/{id}", new[] { "PATCH" }, (string id, Project data) =>
{
    if (store.Projects.FirstOrDefault(x => x.Id == id) is not { } project) return Results.NotFound();
    project.Name = data.Name;
    project.Url = data.Url;
    project.Description = data.Description;
    return Results.Ok(project);
});
app.MapDelete("/projects/{id}", (string id) => store.Projects.RemoveAll(x => x.Id == id));
app.MapGet("/projects/{id}/integration", (string id) =>
    store.Projects.FirstOrDefault(x => x.Id == id) is { } project ? Results.Ok(new { id = project.Id, key = project.Key }) : Results.NotFound());

app.MapGet("/comments", (string projectId, string page) =>
{
    var comments = store.Comments.Where(x => x.ProjectId == projectId && x.Page == page).ToList();
    return new { TotalCount = comments.Count, Data = comments };
});
app.MapGet("/comments/pages", (string projectId) => store.Pages.Where(x => x.ProjectId == projectId).Select(x => new { id = x.Id, name = x.Name }));
app.MapDelete("/comments", (string projectId, string page, string id) => store.Comments.RemoveAll(x => x.ProjectId == projectId && x.Page == page && x.Id == id));

app.MapGet("/contacts", (int pageIndex, int pageSize, string projectId) => Paged(store.Contacts.Where(x => x.ProjectId == projectId), pageIndex, pageSize));
app.MapDelete("/contacts", (string projectId, string id) => store.Contacts.RemoveAll(x => x.ProjectId == projectId && x.Id == id));
app.MapGet("/subscriptions", (int pageIndex, int pageSize, string projectId) => Paged(store.Subscriptions.Where(x => x.ProjectId == projectId), pageIndex, pageSize));
app.MapGet("/subscriptions/download", (string projectId) => store.Subscriptions.Where(x => x.ProjectId == projectId).Select(x => x.Id));
app.MapDelete("/subscriptions", (string projectId, string id) => store.Subscriptions.RemoveAll(x => x.ProjectId == projectId && x.Id == id));

app.MapGet("/stats", (string projectId) => new
{
    Comments = Counts(store.Comments.Where(x => x.ProjectId == projectId)),
    Contacts = Counts(store.Contacts.Where(x => x.ProjectId == projectId)),
    Subscription = Counts(store.Subscriptions.Where(x => x.ProjectId == projectId)),
});

app.MapGet("/notification", () => store.Notifications);
app.MapGet("/notification/list", (int pageIndex, int pageSize, bool? read) => Paged(Filter(store.Notifications, read), pageIndex, pageSize));
app.MapPost("/notification/read", (ReadRequest request) => MarkRead(store.Notifications, x => request.Ids.Contains(x.Id)));
app.MapMethods("/notification/all/{type}", new[] { "PATCH" }, (string type) => MarkRead(store.Notifications, x => x.Type == type));
app.MapGet("/messages/list", (int pageIndex, int pageSize, bool? read) => Paged(Filter(store.Messages, read), pageIndex, pageSize));
app.MapPost("/messages/read", (ReadRequest request) => MarkRead(store.Messages, x => request.Ids.Contains(x.Id)));
app.MapMethods("/messages/all/{type}", new[] { "PATCH" }, (string type) => MarkRead(store.Messages, x => x.Type == type));
app.MapPost("/message", (MessageRequest request) =>
    store.Messages.Insert(0, new Notice { Id = Guid.NewGuid().ToString("N"), Title = "To system", Description = request.Text, Type = "message" }));

app.Run();

record ReadRequest(string[] Ids);
record MessageRequest(string Text);
