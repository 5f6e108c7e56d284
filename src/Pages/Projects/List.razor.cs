/*
 * Renders the projects page as a responsive grid of cards built from GlobalState.Projects, with a
 * header button that navigates to the new-project path. OnParametersSetAsync fills the list, and
 * the GlobalState observer replaces it, each replacement followed by a rerender. An item with an
 * empty Id becomes an add button. Any other item becomes a card whose edit icon opens that item's
 * edit page and whose delete icon asks for confirmation, deletes through IProjectService, shows a
 * message and reloads the projects in GlobalState. Dispose removes the observer registered in
 * OnInitialized.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AntDesign;
using AntDesign.ProLayout;
using DortaLia.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;

namespace DortaLia.Pages.Projects;

[Route("/projects/list")]
public class List : ComponentBase, IDisposable
{
    [Inject] private IMessageService _message { get; set; }
    [Inject] private IProjectService _projectService { get; set; }
    [Inject] private ILogger<List> _logger { get; set; }
    [Inject] private GlobalState _state { get; set; }
    [Inject] private EnvNavigationManager _nav { get; set; }

    /// <summary>
    /// Column counts per screen-size breakpoint, with a gutter of 16: one column on extra-small
    /// screens, two on small, three on medium and large, and four on extra-large and wider.
    /// </summary>
    private readonly ListGridType _listGridType = new()
    {
        Gutter = 16,
        Xs = 1,
        Sm = 2,
        Md = 3,
        Lg = 3,
        Xl = 4,
        Xxl = 4
    };
    
    /// <summary>
    /// Replaced rather than mutated, both by OnParametersSetAsync and by the observer; AntList
    /// receives whichever list is current when the page renders.
    /// </summary>
    private List<Project> _data = new();

    private string path = "/projects/new";

    /// <summary>
    /// Passed to every card's Actions parameter, so all cards share these two fragments. The
    /// instance initializer can reference Operate because static fields are initialized before any
    /// instance exists.
    /// </summary>
    private readonly RenderFragment[] _actions =
    {
        Operate,
        b =>
        {
            b.OpenElement(0, "a");
            b.AddAttribute(1, "href", "/projects/delete/!23");
            b.AddAttribute(2, "key", "option1");
            b.AddContent(3, "Delete");
            b.CloseElement();
            b.AddMarkupContent(4, "\n");
        }
    };
    
    private string _title = "Are you sure to delete this project?";

    private static readonly RenderFragment Operate = b =>
    {
        b.OpenElement(0, "a");
        b.AddAttribute(1, "key", "option1");
        b.AddAttribute(2, "href", "/projects/!23");
        b.AddContent(3, "Edit");
        b.CloseElement();
    };

    /// <summary>
    /// Builds the page container. The card grid's item template hands each Project to
    /// BuildProjectCard, so the per-item markup lives there.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainer>(0);
        builder.AddAttribute(1, "Title", "Projects list");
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
                items.AddAttribute(4, "ChildContent", (RenderFragment)(t => t.AddContent(0, "Projects")));
                items.CloseComponent();
                items.AddMarkupContent(5, "\n");
                items.OpenComponent<BreadcrumbItem>(6);
                items.AddAttribute(7, "ChildContent", (RenderFragment)(t => t.AddContent(0, "List")));
                items.CloseComponent();
            }));
            crumbs.CloseComponent();
        }));
        builder.AddAttribute(3, "Content", (RenderFragment)(content =>
        {
            content.OpenElement(0, "div");
            content.AddAttribute(1, "class", "pageHeaderContent__b__1");
            content.AddMarkupContent(2, "<p>\n                Here you can see your projects\n            </p>\n            ");
            content.OpenElement(3, "div");
            content.OpenComponent<Button>(4);
            content.AddAttribute(5, "Type", "primary");
            // The lambda reads path at click time, not at render time.
            content.AddAttribute(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _nav.NavigateTo(path)));
            content.AddAttribute(7, "ChildContent", (RenderFragment)(t => t.AddContent(0, "Add new project")));
            content.CloseComponent();
            content.CloseElement();
            content.CloseElement();
        }));
        builder.AddAttribute(4, "ExtraContent", (RenderFragment)(extra =>
        {
            extra.AddMarkupContent(0, "<div class=\"extraImg\"><img alt=\"This is a title\" src=\"https://gw.alipayobjects.com/zos/rmsportal/RzwpdLnhmvDJToTdfDPe.png\"></div>");
        }));
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(body =>
        {
            body.OpenComponent<Card>(0);
            body.AddAttribute(1, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenElement(0, "div");
                card.AddAttribute(1, "class", "cardList");
                card.OpenComponent<AntList<Project>>(2);
                card.AddAttribute(3, "DataSource", _data);
                card.AddAttribute(4, "ItemLayout", ListItemLayout.Horizontal);
                card.AddAttribute(5, "Grid", _listGridType);
                // AntList calls this RenderFragment<Project> once per item in _data. Each closure
                // captures its own context, which BuildProjectCard and the click handlers use
                // later.
                card.AddAttribute(6, "ChildContent", (RenderFragment<Project>)(context => item =>
                {
                    item.OpenComponent<ListItem>(0);
                    item.AddAttribute(1, "NoFlex", true);
                    item.AddAttribute(2, "ChildContent", (RenderFragment)(cell => BuildProjectCard(cell, context)));
                    item.CloseComponent();
                }));
                card.CloseComponent();
                card.CloseElement();
            }));
            body.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// An item whose Id is null or empty renders as the dashed add button and returns early; every
    /// other item renders a full card.
    /// </summary>
    private void BuildProjectCard(RenderTreeBuilder cell, Project context)
    {
        if (string.IsNullOrEmpty(context.Id))
        {
            cell.OpenComponent<Button>(0);
            cell.AddAttribute(1, "Type", "dashed");
            cell.AddAttribute(2, "class", "newButton");
            cell.AddAttribute(3, "ChildContent", (RenderFragment)(b =>
            {
                b.OpenComponent<Icon>(0);
                b.AddAttribute(1, "Type", "plus");
                b.AddAttribute(2, "Theme", "outline");
                b.CloseComponent();
                b.AddMarkupContent(3, " Add Product\n                        ");
            }));
            cell.CloseComponent();
            return;
        }

        // Sequence numbers start at 10 here, apart from the 0 to 3 used by the button branch, so a
        // cell that switches branches is not diffed as the same frames.
        cell.OpenComponent<Card>(10);
        cell.AddAttribute(11, "Hoverable", true);
        cell.AddAttribute(12, "Bordered", true);
        cell.AddAttribute(13, "Class", "card");
        cell.AddAttribute(14, "Actions", _actions);
        cell.AddAttribute(15, "ChildContent", (RenderFragment)(b =>
        {
            b.OpenComponent<CardMeta>(0);
            b.AddAttribute(1, "TitleTemplate", (RenderFragment)(t => t.AddContent(0, context.Name)));
            b.AddAttribute(2, "DescriptionTemplate", (RenderFragment)(d =>
            {
                d.OpenElement(0, "a");
                d.AddContent(1, context.Url);
                d.CloseElement();
                d.AddMarkupContent(2, "\n");
                d.OpenComponent<Paragraph>(3);
                d.AddAttribute(4, "class", "item");
                d.AddAttribute(5, "Ellipsis", true);
                d.AddAttribute(6, "ChildContent", (RenderFragment)(p => p.AddContent(0, context.Description)));
                d.CloseComponent();
            }));
            b.CloseComponent();
        }));
        cell.AddAttribute(16, "ActionTemplate", (RenderFragment)(a =>
        {
            a.OpenComponent<CardAction>(0);
            a.AddAttribute(1, "ChildContent", (RenderFragment)(e =>
            {
                e.OpenComponent<Icon>(0);
                e.AddAttribute(1, "Type", "edit");
                // Each handler closes over this item's context, so clicking edit on the card for
                // Id abc navigates to /projects/abc/edit.
                e.AddAttribute(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnClick(context.Id)));
                e.CloseComponent();
            }));
            a.CloseComponent();
            a.AddMarkupContent(2, "\n");
            a.OpenComponent<CardAction>(3);
            a.AddAttribute(4, "ChildContent", (RenderFragment)(c =>
            {
                c.OpenComponent<Popconfirm>(0);
                c.AddAttribute(1, "Placement", Placement.TopLeft);
                c.AddAttribute(2, "Title", _title);
                // Confirm runs only after the user accepts the Popconfirm, which shows the shared
                // _title text.
                c.AddAttribute(3, "OnConfirm", EventCallback.Factory.Create<MouseEventArgs>(this, () => Confirm(context.Id)));
                c.AddAttribute(4, "ChildContent", (RenderFragment)(i =>
                {
                    i.OpenComponent<Icon>(0);
                    i.AddAttribute(1, "Type", "delete");
                    i.CloseComponent();
                }));
                c.CloseComponent();
            }));
            a.CloseComponent();
        }));
        cell.CloseComponent();
    }

    void OnClick(string id)
    {
        Console.WriteLine($"icon {id} is clicked");
        _nav.NavigateTo($"/projects/{id}/edit");
    }

    /// <summary>
    /// Registers the observer. It replaces _data with the latest projects and calls
    /// StateHasChanged, because a change in GlobalState alone does not rerender this component.
    /// </summary>
    protected override void OnInitialized()
    {
        _logger.LogInformation("OnInitialized");
        base.OnInitialized();
        _state.Observe(observer = v =>
        {
            _data = v.Projects;
            StateHasChanged();
        });
    }

    private Action<GlobalState> observer;

    public void Dispose() => _state.Unobserve(observer);


    /// <summary>
    /// Runs after OnInitialized and again whenever parameters are set, each time reloading _data
    /// from GlobalState.Projects, so the page shows the current list even before any notification
    /// arrives.
    /// </summary>
    protected override Task OnParametersSetAsync()
    {
        _logger.LogInformation("OnParametersSetAsync");
        _data = _state.Projects;
        return base.OnParametersSetAsync();
    }

    /// <summary>
    /// The steps run in order: the message appears only after DeleteProject completes, and an
    /// exception from DeleteProject skips both the message and the reload. Reloading the
    /// GlobalState projects is awaited last.
    /// </summary>
    private async Task Confirm(string id)
    {
        _logger.LogInformation("confirmed operation" + id);
        await _projectService.DeleteProject(id);
        _message.Success("Project is deleted");
        
        await _state.ReloadProjects();
    }
    
}
