/*
 * Supplies two fixed header action links and re-renders the page whenever GlobalState notifies its
 * observers. The callback is registered during initialisation and removed again in Dispose.
 */
using DortaLia.Services;
using Microsoft.AspNetCore.Components;
using AntDesign.ProLayout;
using DortaLia.Components;
using System.Net.Http.Json;

namespace DortaLia.Pages.Products.Comments;

public partial class Integration : ComponentBase, IDisposable
{
    /// <summary>
    /// Operate is static, so it is already assigned when this instance array is built, even though
    /// it is declared below.
    /// </summary>
    private readonly RenderFragment[] _actions =
    {
        Operate,
        builder => builder.AddMarkupContent(0, "<a key=\"option2\">Operation two</a>")
    };
    private static readonly RenderFragment Operate =
    builder => builder.AddMarkupContent(0, "<a key=\"option1\">Operation one</a>");

    [Inject]
    private ILogger<Integration> logger { get; set; }
    [Inject]
    private IProjectService projectService { get; set; }
    [Inject]
    private GlobalState state { get; set; }
    protected override async Task OnInitializedAsync()
    {
        // The callback only asks for a re-render; the markup reads GlobalState itself.
        state.Observe(observer = s => StateHasChanged());
    }

    private Action<GlobalState> observer;

    public void Dispose() => state.Unobserve(observer);

}
