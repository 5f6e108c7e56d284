/*
 * Renders the GlobalState project id next to the route id, and rerenders whenever GlobalState
 * notifies the observer registered in OnInitialized, which Dispose removes again.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using DortaLia.Services;

namespace DortaLia.Pages.Projects;

[Route("/projects/{id}")]
public class ProjectDetail : ComponentBase, IDisposable
{

    [Parameter]
    public string id { get; set; } = null!;

    [Inject] private GlobalState state { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddMarkupContent(1, "\n    project ");
        builder.AddContent(2, state.ProjectId);
        builder.AddContent(3, " ");
        builder.AddContent(4, id);
        builder.CloseElement();
    }
    
    protected override void OnInitialized()
    {
        base.OnInitialized();
        // The observer ignores the state passed to it and only rerenders, because BuildRenderTree
        // reads state.ProjectId directly.
        state.Observe(observer = v =>
        {
            StateHasChanged();
        });
    }

    private Action<GlobalState> observer;

    public void Dispose() => state.Unobserve(observer);
}
