/*
 * Renders the contacts dashboard: a page container with a four-item breadcrumb, a short header
 * text, a header image and a Chart set to the "contact" type. The chart's project id is copied
 * from the injected GlobalState when the component initializes. An observer callback refreshes
 * that copy and re-renders whenever the state notifies. Dispose removes that same callback.
 */
using AntDesign;
using DortaLia.Components;
using DortaLia.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace DortaLia.Pages.Products.Contact;

[Route("/products/contact/dashboard")]
public class Dashboard : ComponentBase, IDisposable
{
    [Inject]
    private GlobalState state { get; set; }

    /// <summary>
    /// Cached project id. The render tree reads only this field, so the chart sees a new id only
    /// after OnInitialized or the observer writes it and a render follows.
    /// </summary>
    private string projectId;

    /// <summary>
    /// Builds the tree by hand with constant sequence numbers. Blazor diffs renders by these
    /// numbers, so any new frame needs a number not already used in this method.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AntDesign.ProLayout.PageContainer>(0);
        builder.AddAttribute(1, "Title", "Contacts dashboard");
        builder.AddAttribute(2, "Breadcrumb", (RenderFragment)(breadcrumb =>
        {
            breadcrumb.OpenComponent<Breadcrumb>(3);
            breadcrumb.AddAttribute(4, "ChildContent", (RenderFragment)(items =>
            {
                items.OpenComponent<BreadcrumbItem>(5);
                items.AddAttribute(6, "ChildContent", (RenderFragment)(item => item.AddContent(7, "Home")));
                items.CloseComponent();
                items.AddMarkupContent(8, "\n                               ");
                items.OpenComponent<BreadcrumbItem>(9);
                items.AddAttribute(10, "ChildContent", (RenderFragment)(item => item.AddContent(11, "Products")));
                items.CloseComponent();
                items.AddMarkupContent(12, "\n                               ");
                items.OpenComponent<BreadcrumbItem>(13);
                items.AddAttribute(14, "ChildContent", (RenderFragment)(item => item.AddContent(15, "Contacts")));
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
            body.OpenComponent<Chart>(25);
            body.AddAttribute(26, "Types", "contact");
            // Passes the cached projectId, so the chart gets a changed id on the render that the
            // observer requests.
            body.AddAttribute(27, "ProjectId", projectId);
            body.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override void OnInitialized()
    {
        // Seeding the field before the first render gives the chart the current project on its
        // first render.
        projectId = state.ProjectId;

        // The lambda is stored in the observer field by the same expression that registers it, so
        // Dispose can pass that exact delegate to Unobserve.
        state.Observe(observer = v =>
        {
            projectId = v.ProjectId;
            StateHasChanged();
        });
    }

    private Action<GlobalState> observer;

    /// <summary>
    /// Removes the callback registered in OnInitialized, so the state stops calling StateHasChanged
    /// on this component after it is disposed.
    /// </summary>
    public void Dispose() => state.Unobserve(observer);
}
