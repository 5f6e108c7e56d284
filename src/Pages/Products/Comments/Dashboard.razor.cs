using AntDesign;
using AntDesign.Charts;
using DortaLia.Components;
using DortaLia.Services;
using Microsoft.AspNetCore.Components;

namespace DortaLia.Pages.Products.Comments;

public partial class Dashboard : ComponentBase
{
    private string projectId;

    [Inject]
    private GlobalState state { get; set; }

    protected override void OnInitialized()
    {
        // Start from the current selection so the chart has a project before any change is
        // published.
        projectId = state.ProjectId;
        // The callback is never removed, so it keeps firing for the lifetime of the state object.
        state.Observe(v =>
        {
            projectId = v.ProjectId;
            StateHasChanged();
        });
    }

}
