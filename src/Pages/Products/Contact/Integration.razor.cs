/*
 * Renders the contacts integration page: a page container with breadcrumb, header text and image,
 * and a Card holding an IntegrationComponent of the Contact type. The project id is read straight
 * from the injected GlobalState on every render, not cached. The observer registered at
 * initialization only has to request a re-render so the integration component receives the current
 * id. Dispose unregisters that observer.
 */
using AntDesign;
using DortaLia.Components;
using DortaLia.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Logging;

namespace DortaLia.Pages.Products.Contact;

[Route("/products/contact/integration")]
public class Integration : ComponentBase, IDisposable
{
    [Inject] private ILogger<Integration> logger { get; set; }
    [Inject] private IProjectService projectService { get; set; }
    [Inject] private GlobalState state { get; set; } = default!;

    /// <summary>
    /// Static fragment, so one instance is shared by every instance of this page. Its markup link
    /// carries its own sequence number inside the fragment.
    /// </summary>
    private static readonly RenderFragment Operate = __builder =>
    {
        __builder.AddMarkupContent(32, "<a key=\"option1\">Operation one</a>");
    };

    /// <summary>
    /// Per-instance array of two link fragments. The first is the shared Operate fragment and the
    /// second is an inline fragment with a second link.
    /// </summary>
    private readonly RenderFragment[] _actions = new RenderFragment[]
    {
        Operate,
        __builder2 =>
        {
            __builder2.AddMarkupContent(33, "<a key=\"option2\">Operation two</a>");
        }
    };

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AntDesign.ProLayout.PageContainer>(0);
        builder.AddAttribute(1, "Title", "Contacts integration assistant");
        // The breadcrumb slot holds an outer Breadcrumb whose child content is an inner
        // Breadcrumb. The inner one contains the four items separated by whitespace text nodes.
        builder.AddAttribute(2, "Breadcrumb", (RenderFragment)(outer =>
        {
            outer.OpenComponent<Breadcrumb>(3);
            outer.AddAttribute(4, "ChildContent", (RenderFragment)(breadcrumb =>
            {
                breadcrumb.OpenComponent<Breadcrumb>(5);
                breadcrumb.AddAttribute(6, "ChildContent", (RenderFragment)(items =>
                {
                    items.OpenComponent<BreadcrumbItem>(7);
                    items.AddAttribute(8, "ChildContent", (RenderFragment)(item => item.AddContent(9, "Home")));
                    items.CloseComponent();
                    items.AddMarkupContent(10, "\n                                   ");
                    items.OpenComponent<BreadcrumbItem>(11);
                    items.AddAttribute(12, "ChildContent", (RenderFragment)(item => item.AddContent(13, "Products")));
                    items.CloseComponent();
                    items.AddMarkupContent(14, "\n                                   ");
                    items.OpenComponent<BreadcrumbItem>(15);
                    items.AddAttribute(16, "ChildContent", (RenderFragment)(item => item.AddContent(17, "Contacts")));
                    items.CloseComponent();
                    items.AddMarkupContent(18, "\n                                   ");
                    items.OpenComponent<BreadcrumbItem>(19);
                    items.AddAttribute(20, "ChildContent", (RenderFragment)(item => item.AddContent(21, "Integration assistant")));
                    items.CloseComponent();
                }));
                breadcrumb.CloseComponent();
            }));
            outer.CloseComponent();
        }));
        builder.AddAttribute(22, "Content", (RenderFragment)(content =>
            content.AddMarkupContent(23, "<div class=\"pageHeaderContent__b__1\"><p>\n                In order to integrate please add following code snippet\n            </p></div>")));
        builder.AddAttribute(24, "ExtraContent", (RenderFragment)(extra =>
            extra.AddMarkupContent(25, "<div class=\"extraImg\"><img alt=\"This is a title\" src=\"https://gw.alipayobjects.com/zos/rmsportal/RzwpdLnhmvDJToTdfDPe.png\"></div>")));
        // The body is a Card wrapping the IntegrationComponent. That component receives the
        // Contact integration type and the project id.
        builder.AddAttribute(26, "ChildContent", (RenderFragment)(body =>
        {
            body.OpenComponent<Card>(27);
            body.AddAttribute(28, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<IntegrationComponent>(29);
                card.AddAttribute(30, "Type", IntegrationComponent.IntegrationType.Contact);
                // Reads state.ProjectId at render time. A re-render triggered by the observer
                // therefore picks up a new project without a local copy.
                card.AddAttribute(31, "ProjectId", state.ProjectId);
                card.CloseComponent();
            }));
            body.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        // The callback ignores its argument and only calls StateHasChanged. It is kept in the
        // observer field so Dispose can remove the same delegate.
        state.Observe(observer = s =>
        {
            StateHasChanged();
        });
    }

    private Action<GlobalState> observer;

    /// <summary>
    /// Unregisters the callback that OnInitializedAsync stored, so state changes no longer
    /// re-render this disposed component.
    /// </summary>
    public void Dispose() => state.Unobserve(observer);
}
