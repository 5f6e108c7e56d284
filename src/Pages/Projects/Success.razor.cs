/*
 * Shows a success result after a project is created, with a button back to the projects list and
 * the project's name, URL and description. OnInitializedAsync fetches the project for the route id
 * through IProjectService. Blazor renders once before that fetch completes and again after it, so
 * the description items are empty at first and filled on the second render.
 */
using System.Threading.Tasks;
using AntDesign;
using AntDesign.ProLayout;
using DortaLia.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace DortaLia.Pages.Projects;

[Route("/projects/{id}/success")]
public class Success : ComponentBase
{
    [Inject]
    private EnvNavigationManager nav { get; set; } = null!;
    
    [Inject] private IProjectService projectService { get; set; } = null!;

    [Parameter] public string id { get; set; } = null!;

    
    /// <summary>
    /// Null until GetProject completes. Every read of it in BuildRenderTree uses ?., so the first
    /// render shows blank values instead of throwing.
    /// </summary>
    private Project detail { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridContent>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(grid =>
        {
            grid.OpenComponent<Card>(0);
            grid.AddAttribute(1, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<Result>(0);
                card.AddAttribute(1, "Status", "success");
                card.AddAttribute(2, "Title", "Submission Success");
                card.AddAttribute(3, "SubTitle", "You created a new project and can use it now. Please select this project in the list of active projects (upper right corner of the screen) ");
                card.AddAttribute(4, "Style", "margin-bottom: 16px");
                card.AddAttribute(5, "Extra", (RenderFragment)(extra =>
                {
                    extra.OpenElement(0, "span");
                    extra.OpenComponent<Button>(1);
                    extra.AddAttribute(2, "Type", "primary");
                    // Navigates through EnvNavigationManager to the fixed list route, whatever id
                    // this page's route holds.
                    extra.AddAttribute(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => nav.NavigateTo("/projects/list")));
                    extra.AddAttribute(4, "ChildContent", (RenderFragment)(t => t.AddContent(0, "Back List")));
                    extra.CloseComponent();
                    extra.CloseElement();
                }));
                card.AddAttribute(6, "ChildContent", (RenderFragment)(result =>
                {
                    result.OpenComponent<Descriptions>(0);
                    result.AddAttribute(1, "Title", "Project");
                    result.AddAttribute(2, "ChildContent", (RenderFragment)(items =>
                    {
                        items.OpenComponent<DescriptionsItem>(0);
                        items.AddAttribute(1, "Title", "Name: ");
                        // A null detail or a null field yields empty content rather than an error,
                        // so until the project arrives the items render with only their labels.
                        items.AddAttribute(2, "ChildContent", (RenderFragment)(t => t.AddContent(0, detail?.Name)));
                        items.CloseComponent();
                        items.AddMarkupContent(3, "\n");
                        items.OpenComponent<DescriptionsItem>(4);
                        items.AddAttribute(5, "Title", "Url: ");
                        items.AddAttribute(6, "ChildContent", (RenderFragment)(t => t.AddContent(0, detail?.Url)));
                        items.CloseComponent();
                        items.AddMarkupContent(7, "\n");
                        items.OpenComponent<DescriptionsItem>(8);
                        items.AddAttribute(9, "Title", "Description: ");
                        items.AddAttribute(10, "ChildContent", (RenderFragment)(t => t.AddContent(0, detail?.Description)));
                        items.CloseComponent();
                    }));
                    result.CloseComponent();
                }));
                card.CloseComponent();
            }));
            grid.CloseComponent();
        }));
        builder.CloseComponent();
    }


    /// <summary>
    /// Runs once per component instance, so a change of id on the same instance does not fetch
    /// again. If GetProject throws, detail stays null.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        detail = await projectService.GetProject(id);
    }
}
