/*
 * Mirrors GlobalState's project id and loading flag into local fields, copying them at start-up
 * and again on every notification. Dispose removes the callback.
 */
using DortaLia.Services;
using Microsoft.AspNetCore.Components;
using AntDesign.ProLayout;
using DortaLia.Components;

namespace DortaLia.Pages.Products.Comments;

public partial class List : ComponentBase, IDisposable
{
    private string projectId;
    private string selectedPage;
    private bool isLoading;

    [Inject]
    private GlobalState state { get; set; }
    [Inject]
    private IProjectService projectService { get; set; }
    protected override async Task OnInitializedAsync()
    {
        isLoading = state.IsLoading;
        projectId = state.ProjectId;
        state.Observe(observer = v =>
        {
            projectId = v.ProjectId;
            isLoading = v.IsLoading;
            // Every notification, whichever GlobalState property raised it, gives selectedPage a
            // fresh random value, so it differs after each change.
            selectedPage = Guid.NewGuid().ToString();
            StateHasChanged();
        });
    }

    private Action<GlobalState> observer;

    public void Dispose() => state.Unobserve(observer);

}
