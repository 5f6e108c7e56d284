/*
 * Renders the protect integration page: a page container with a three-item breadcrumb, header text
 * and image, and a Card with an IntegrationComponent of the Protect type. The project id is read
 * from the injected GlobalState at each render. The observer registered during initialization only
 * triggers a re-render. Dispose unregisters that observer.
 */
using AntDesign;
using DortaLia.Components;
using DortaLia.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Logging;

namespace DortaLia.Pages.Products.Protect;

[Route("/products/protect/integration")]
public class Integration : ComponentBase, IDisposable
{
    [Inject] private ILogger<Integration> logger { get; set; }
    [Inject] private IProjectService projectService { get; set; }
    [Inject] private GlobalState state { get; set; } = default!;

    /// <summary>
    /// Static, so a single fragment instance is shared across all instances of this page. It emits
    /// one markup link.
    /// </summary>
    private static readonly RenderFragment Operate = __builder =>
    {
        __builder.AddMarkupContent(26, "<a key=\"option1\">Operation one</a>");
    };

    /// <summary>
    /// Per-instance array pairing the shared Operate fragment with an inline fragment that emits a
    /// second link.
    /// </summary>
    private readonly RenderFragment[] _actions = new RenderFragment[]
    {
        Operate,
        __builder2 =>
        {
            __builder2.AddMarkupContent(27, "<a key=\"option2\">Operation two</a>");
        }
    };

    /// <summary>
    /// Sequence numbers here run from 0 to 25 and are fixed constants, which Blazor relies on to
    /// diff renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AntDesign.ProLayout.PageContainer>(0);
        builder.AddAttribute(1, "Title", "Card List");
        // The breadcrumb has three items (Home, List, Card List) separated by whitespace text
        // nodes.
        builder.AddAttribute(2, "Breadcrumb", (RenderFragment)(breadcrumb =>
        {
            breadcrumb.OpenComponent<Breadcrumb>(3);
            breadcrumb.AddAttribute(4, "ChildContent", (RenderFragment)(items =>
            {
                items.OpenComponent<BreadcrumbItem>(5);
                items.AddAttribute(6, "ChildContent", (RenderFragment)(item => item.AddContent(7, "Home")));
                items.CloseComponent();
                items.AddMarkupContent(8, "\n            ");
                items.OpenComponent<BreadcrumbItem>(9);
                items.AddAttribute(10, "ChildContent", (RenderFragment)(item => item.AddContent(11, "List")));
                items.CloseComponent();
                items.AddMarkupContent(12, "\n            ");
                items.OpenComponent<BreadcrumbItem>(13);
                items.AddAttribute(14, "ChildContent", (RenderFragment)(item => item.AddContent(15, "Card List")));
                items.CloseComponent();
            }));
            breadcrumb.CloseComponent();
        }));
        builder.AddAttribute(16, "Content", (RenderFragment)(content =>
            content.AddMarkupContent(17, "<div class=\"pageHeaderContent__b__1\"><p>\n                In order to integrate please add following code snippet\n            </p></div>")));
        builder.AddAttribute(18, "ExtraContent", (RenderFragment)(extra =>
            extra.AddMarkupContent(19, "<div class=\"extraImg\"><img alt=\"This is a title\" src=\"https://gw.alipayobjects.com/zos/rmsportal/RzwpdLnhmvDJToTdfDPe.png\"></div>")));
        builder.AddAttribute(20, "ChildContent", (RenderFragment)(body =>
        {
            body.OpenComponent<Card>(21);
            body.AddAttribute(22, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<IntegrationComponent>(23);
                card.AddAttribute(24, "Type", IntegrationComponent.IntegrationType.Protect);
                // Reads the id from state during rendering. After the observer calls
                // StateHasChanged, the integration component receives whatever project the state
                // now holds.
                card.AddAttribute(25, "ProjectId", state.ProjectId);
                card.CloseComponent();
            }));
            body.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        // The callback discards its argument and requests a render. Storing it in the observer
        // field lets Dispose pass the same delegate to Unobserve.
        state.Observe(observer = s =>
        {
            StateHasChanged();
        });
    }

    private Action<GlobalState> observer;

    /// <summary>
    /// Removes the callback stored in OnInitializedAsync, so the state no longer re-renders this
    /// disposed component.
    /// </summary>
    public void Dispose() => state.Unobserve(observer);
}
