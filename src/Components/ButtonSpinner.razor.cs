/*
 * Renders a button that runs the caller's async Delegate when clicked, and shows a spinner in the
 * button's place while it runs. Execute raises the isExecuting flag and re-renders before
 * awaiting, then clears the flag in finally. BuildRenderTree picks Spin or Button from that flag
 * alone.
 */
using Microsoft.AspNetCore.Components;

namespace DortaLia.Components;

public class ButtonSpinner : ComponentBase
{
    /// <summary>
    /// Shared by Execute and BuildRenderTree. While it is true no Button is rendered, so a second
    /// click cannot start another run.
    /// </summary>
    bool isExecuting = false;
    
    [Parameter]
    public Func<Task> Delegate { get; set; }
    
    [Parameter]
    public string Type { get; set; }

    [Parameter]
    public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        if (isExecuting)
        {
            __builder.OpenComponent<AntDesign.Spin>(0);
            __builder.CloseComponent();
            return;
        }
        __builder.OpenComponent<AntDesign.Button>(1);
        __builder.AddAttribute(2, "Type", Type);
        __builder.AddAttribute(3, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (async () => {
            await Execute();
        })));
        __builder.AddAttribute(4, "ChildContent", (RenderFragment)((__builder2) => {
            __builder2.AddContent(5, ChildContent);
        }));
        __builder.CloseComponent();
    }

    private async Task Execute()
    {
        isExecuting = true;
        // Renders before the await so the spinner appears while Delegate is still pending.
        StateHasChanged();
        try
        {
            await Delegate();
        }
        finally
        {
            // The button comes back even when Delegate throws.
            isExecuting = false;
            StateHasChanged();
        }
    }
}
