/*
 * Validates a form of name, url and description, adds a scheme to the url when it has none, and
 * saves the project through the project service. It then reloads the shared state's projects and
 * either hides the drawer or goes to the new project's success page. On init it subscribes to the
 * global state so any state change re-renders the component, and Dispose removes that
 * subscription.
 */
using AntDesign;
using DortaLia.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;

namespace DortaLia.Components;
public partial class ProjectAdd : IDisposable
{
    [Inject]
    public ILogger<ProjectAdd> logger { get; set; }
    private async Task SaveProject()
    {
        // Values holding only whitespace count as empty; the error is shown and nothing is logged
        // or saved.
        if (string.IsNullOrWhiteSpace(Project.Name) || string.IsNullOrWhiteSpace(Project.Description) || string.IsNullOrWhiteSpace(Project.Url))
        {
            _message.Error("Please fill in all fields");
            return;
        }
        logger.LogInformation(Project.Name);
        logger.LogInformation(Project.Url);
        logger.LogInformation(Project.Description);
        // A url that holds its scheme already, or one prefixed by a failed save, is kept as it is.
        Project.Url = Project.Url.Contains("://") ? Project.Url : ("https://" + Project.Url);
        var result = await service.AddProject(Project);
        await State.ReloadProjects();
        if (FromDrawer)
        {
            State.ShowDrawer = false;
        }
        else nav.NavigateTo($"/projects/{result.Id}/success");
    }

    [Parameter]
    public bool FromDrawer { get; set; }

    public class NewProject
    {
        public string Name { get; set; }
        public string Url { get; set; }
        public string Description { get; set; }
    }

    [Parameter]
    public NewProject Project { get; set; } = new NewProject();

    private async Task GoBack()
    {
        // Only the full-page form moves the browser back; the drawer flag is cleared in both
        // cases.
        if (!FromDrawer)
        {
            await JSRuntime.InvokeVoidAsync("history.back");
        }
        State.ShowDrawer = false;
    }

    [Inject]
    public GlobalState State { get; set; }

    protected override Task OnInitializedAsync()
    {
       
        // The lambda is kept in observer so that Dispose passes the same delegate to Unobserve.
        State.Observe(observer = (a) =>
        {
            StateHasChanged();
        });
        return base.OnInitializedAsync();
    }

    private Action<GlobalState> observer;

    public void Dispose() => State.Unobserve(observer);

    [Inject]
    private IMessageService _message { get; set; }

    [Inject]
    private EnvNavigationManager nav { get; set; }

    [Inject]
    private IProjectService service { get; set; }

    [Inject]
    private IJSRuntime JSRuntime { get; set; }
}
