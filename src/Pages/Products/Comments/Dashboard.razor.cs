/*
 * Keeps the page's project id in step with the shared GlobalState: it copies the current id on
 * initialisation, then registers a callback that updates the id and re-renders on each state
 * change.
 */
using AntDesign;
using AntDesign.Charts;
using DortaLia.Components;
using DortaLia.Services;
using Microsoft.AspNetCore.Components;

namespace DortaLia.Pages.Products.Comments;

public partial class Dashboard : ComponentBase, IDisposable
{
    private string projectId;

    [Inject]
    private GlobalState state { get; set; }

    protected override void OnInitialized()
    {
        projectId = state.ProjectId;
        // The callback is removed in Dispose, when the page is left.
        state.Observe(observer = v =>
        {
            projectId = v.ProjectId;
            StateHasChanged();
        });
    }

    /// <summary>
    /// Holds the exact delegate given to Observe, so Dispose can pass that same instance to
    /// Unobserve.
    /// </summary>
    private Action<GlobalState> observer;

    public void Dispose() => state.Unobserve(observer);

}
