/*
 * Renders the home dashboard: a page container with a breadcrumb, a header note and image, and a
 * Chart whose ProjectId comes from the shared GlobalState. OnInitialized copies the current
 * project id and registers an observer. Each time GlobalState notifies it, the observer updates
 * the id and rerenders the page, so the Chart receives the new ProjectId. Dispose removes that
 * same observer.
 */
using AntDesign;
using AntDesign.ProLayout;
using DortaLia.Components;
using DortaLia.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace DortaLia.Pages.Home;

[Route("/")]
[Route("/home/dashboard")]
public class Dashboard : ComponentBase, IDisposable
{

    /// <summary>
    /// Null until OnInitialized runs, and passed to the Chart unchanged, so it stays null whenever
    /// GlobalState holds no project id.
    /// </summary>
    private string? projectId;

    [Inject] private GlobalState state { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers restart at 0 inside each RenderFragment lambda and are fixed literals,
        // which the renderer relies on to match frames between renders.
        builder.OpenComponent<PageContainer>(0);
        builder.AddAttribute(1, "Title", "Dashboard");
        builder.AddAttribute(2, "Breadcrumb", (RenderFragment)(crumbs =>
        {
            crumbs.OpenComponent<Breadcrumb>(0);
            crumbs.AddAttribute(1, "ChildContent", (RenderFragment)(items =>
            {
                items.OpenComponent<BreadcrumbItem>(0);
                items.AddAttribute(1, "ChildContent", (RenderFragment)(t => t.AddContent(0, "Home")));
                items.CloseComponent();
                items.AddMarkupContent(2, "\n");
                items.OpenComponent<BreadcrumbItem>(3);
                items.AddAttribute(4, "ChildContent", (RenderFragment)(t => t.AddContent(0, "Dashboard")));
                items.CloseComponent();
            }));
            crumbs.CloseComponent();
        }));
        builder.AddAttribute(3, "Content", (RenderFragment)(content =>
        {
            content.AddMarkupContent(0, "<div class=\"pageHeaderContent__b__1\"><p>\n                Graph shows your performance in selected project\n            </p></div>");
        }));
        builder.AddAttribute(4, "ExtraContent", (RenderFragment)(extra =>
        {
            extra.AddMarkupContent(0, "<div class=\"extraImg\"><img alt=\"This is a title\" src=\"https://gw.alipayobjects.com/zos/rmsportal/RzwpdLnhmvDJToTdfDPe.png\"></div>");
        }));
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(body =>
        {
            body.OpenComponent<Chart>(0);
            body.AddAttribute(1, "Types", "comment,contact,subscription");
            body.AddAttribute(2, "ProjectId", projectId);
            body.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override void OnInitialized()
    {
        projectId = state.ProjectId;
        state.Observe(observer = v =>
        {
            projectId = v.ProjectId;
            StateHasChanged();
        });
    }

    /// <summary>
    /// Kept so that Dispose can pass Unobserve the exact delegate instance registered in
    /// OnInitialized.
    /// </summary>
    private Action<GlobalState> observer;

    public void Dispose() => state.Unobserve(observer);

}
