/*
 * Renders the protect dashboard: a page container with a four-item breadcrumb, header text and
 * image, and a Card wrapping a Chart with the "protect" type. The chart's project id is cached
 * from the injected GlobalState at initialization. An observer callback updates the cached id and
 * re-renders when the state notifies. Dispose removes that callback again.
 */
using AntDesign;
using DortaLia.Components;
using DortaLia.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace DortaLia.Pages.Products.Protect;

[Route("/products/protect/dashboard")]
public class Dashboard : ComponentBase, IDisposable
{
    [Inject] private GlobalState state { get; set; } = default!;

    /// <summary>
    /// Cached project id read by the render tree. It stays unchanged until OnInitialized or the
    /// observer writes it.
    /// </summary>
    private string projectId;

    /// <summary>
    /// Hand-written render tree with fixed sequence numbers that Blazor uses to diff successive
    /// renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AntDesign.ProLayout.PageContainer>(0);
        builder.AddAttribute(1, "Title", "Protect dashboard");
        builder.AddAttribute(2, "Breadcrumb", (RenderFragment)(breadcrumb =>
        {
            breadcrumb.OpenComponent<Breadcrumb>(3);
            breadcrumb.AddAttribute(4, "ChildContent", (RenderFragment)(items =>
            {
                items.OpenComponent<BreadcrumbItem>(5);
                items.AddAttribute(6, "ChildContent", (RenderFragment)(item => item.AddContent(7, "Home")));
                items.CloseComponent();
                // Whitespace text nodes sit between the breadcrumb items, matching the layout of
                // the items in markup.
                items.AddMarkupContent(8, "\n                               ");
                items.OpenComponent<BreadcrumbItem>(9);
                items.AddAttribute(10, "ChildContent", (RenderFragment)(item => item.AddContent(11, "Products")));
                items.CloseComponent();
                items.AddMarkupContent(12, "\n                               ");
                items.OpenComponent<BreadcrumbItem>(13);
                items.AddAttribute(14, "ChildContent", (RenderFragment)(item => item.AddContent(15, "Protect")));
                items.CloseComponent();
                items.AddMarkupContent(16, "\n                               ");
                items.OpenComponent<BreadcrumbItem>(17);
                items.AddAttribute(18, "ChildContent", (RenderFragment)(item => item.AddContent(19, "Dashboard")));
                items.CloseComponent();
            }));
            breadcrumb.CloseComponent();
        }));
        builder.AddAttribute(20, "Content", (RenderFragment)(content =>
            content.AddMarkupContent(21, "<div class=\"pageHeaderContent__b__1\"><p>\n                Select 7 days or 30 days buttons to visualize data for selected period.\n            </p></div>")));
        builder.AddAttribute(22, "ExtraContent", (RenderFragment)(extra =>
            extra.AddMarkupContent(23, "<div class=\"extraImg\"><img alt=\"This is a title\" src=\"https://gw.alipayobjects.com/zos/rmsportal/RzwpdLnhmvDJToTdfDPe.png\"></div>")));
        builder.AddAttribute(24, "ChildContent", (RenderFragment)(body =>
        {
            body.OpenComponent<Card>(25);
            body.AddAttribute(26, "ChildContent", (RenderFragment)(card =>
            {
                // Unlike the contacts dashboard, the chart here sits inside a Card. It receives
                // the "protect" type and the cached project id.
                card.OpenComponent<Chart>(27);
                card.AddAttribute(28, "Types", "protect");
                card.AddAttribute(29, "ProjectId", projectId);
                card.CloseComponent();
            }));
            body.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override void OnInitialized()
    {
        // Copying the id before the first render lets the chart load the current project
        // immediately.
        projectId = state.ProjectId;

        // Assigning the lambda to the observer field within the call keeps a reference to the
        // registered delegate. Dispose needs that reference to remove it, and the callback
        // re-renders after updating projectId.
        state.Observe(observer = v =>
        {
            projectId = v.ProjectId;
            StateHasChanged();
        });
    }

    private Action<GlobalState> observer;

    /// <summary>
    /// Unregisters the callback stored by OnInitialized, so state changes stop reaching this
    /// component once it is disposed.
    /// </summary>
    public void Dispose() => state.Unobserve(observer);
}
