using System.Linq.Expressions;
using DortaLia.Models;
using DortaLia.Services;
using AntDesign;
using AntDesign.ProLayout;
using AntDesign.TableModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace DortaLia.Pages.Home;

/// <summary>
/// Renders the notification list by hand-written render tree calls. Sequence numbers are fixed
/// literals, so Blazor can match frames between renders; a new frame needs its own unused number
/// rather than a computed one.
/// </summary>
[Route("/home/notifications")]
public class Notifications : ComponentBase, IDisposable
{    NoticeItem[] notices = Array.Empty<NoticeItem>();
    IEnumerable<NoticeItem> selectedRows = new List<NoticeItem>();
    ITable table;
    int _total;
    int _pageIndex = 1;
    int _pageSize = 10;
    bool isLoading;

    bool read;
    bool all;

    /// <summary>
    /// The page frame holds a title, breadcrumbs, a header text and image, and a card with the
    /// filter buttons, the table and the selection summary.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainer>(0);
        builder.AddAttribute(1, "Title", "Notifications");
        builder.AddAttribute(2, "Breadcrumb", (RenderFragment)(crumbs =>
        {
            crumbs.OpenComponent<Breadcrumb>(3);
            crumbs.AddAttribute(4, "ChildContent", (RenderFragment)(items =>
            {
                items.OpenComponent<BreadcrumbItem>(5);
                items.AddAttribute(6, "ChildContent", (RenderFragment)(text => text.AddContent(7, "Home")));
                items.CloseComponent();
                items.AddMarkupContent(8, "\n            ");
                items.OpenComponent<BreadcrumbItem>(9);
                items.AddAttribute(10, "ChildContent", (RenderFragment)(text => text.AddContent(11, "Notifications")));
                items.CloseComponent();
            }));
            crumbs.CloseComponent();
        }));
        builder.AddAttribute(12, "Content", (RenderFragment)(content =>
        {
            content.AddMarkupContent(13, "<div class=\"pageHeaderContent__b__1\"><p>\n                Here we show notification about events that happened when using our software on your projects\n            </p></div>");
        }));
        builder.AddAttribute(14, "ExtraContent", (RenderFragment)(extra =>
        {
            extra.AddMarkupContent(15, "<div class=\"extraImg\"><img alt=\"This is a title\" src=\"https://gw.alipayobjects.com/zos/rmsportal/RzwpdLnhmvDJToTdfDPe.png\"></div>");
        }));
        builder.AddAttribute(16, "ChildContent", (RenderFragment)(page =>
        {
            page.OpenComponent<Card>(17);
            page.AddAttribute(18, "ChildContent", (RenderFragment)BuildCardContent);
            page.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Each filter button gets the "activeBtn" class from the same two flags that Reload turns into
    /// the service filter, so the highlighted button matches the listed data.
    /// </summary>
    void BuildCardContent(RenderTreeBuilder card)
    {
        card.OpenComponent<Button>(19);
        card.AddAttribute(20, "Class", all ? "activeBtn" : "");
        // Setting all makes Reload pass null as the filter, so read is kept but ignored until
        // another filter button is pressed.
        card.AddAttribute(21, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => { all = true; await Reload(); }));
        card.AddAttribute(22, "ChildContent", (RenderFragment)(text => text.AddContent(23, "All")));
        card.CloseComponent();
        card.AddMarkupContent(24, "\n        ");
        card.OpenComponent<Button>(25);
        card.AddAttribute(26, "Class", all ? "" : read ? "activeBtn" : "");
        card.AddAttribute(27, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => { all = false; read = true; await Reload(); }));
        card.AddAttribute(28, "ChildContent", (RenderFragment)(text => text.AddContent(29, "Read")));
        card.CloseComponent();
        card.AddMarkupContent(30, "\n        ");
        card.OpenComponent<Button>(31);
        card.AddAttribute(32, "Class", all ? "" : read ? "" : "activeBtn");
        card.AddAttribute(33, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => { all = false; read = false; await Reload(); }));
        card.AddAttribute(34, "ChildContent", (RenderFragment)(text => text.AddContent(35, "Unread")));
        card.CloseComponent();
        card.AddMarkupContent(36, "\n        ");

        // The table is paged by the server. It only receives the current page and _total, and any
        // page or size change comes back through OnChange, which reloads.
        card.OpenComponent<Table<NoticeItem>>(37);
        card.AddAttribute(38, "DataSource", notices);
        card.AddAttribute(39, "Total", _total);
        card.AddAttribute(40, "OnChange", EventCallback.Factory.Create<QueryModel<NoticeItem>>(this, OnChange));
        card.AddAttribute(41, "Loading", isLoading);
        card.AddAttribute(42, "Size", TableSize.Small);
        card.AddAttribute(43, "PageIndex", _pageIndex);
        // These callbacks must store the new page index and size before OnChange runs Reload,
        // because Reload reads the fields rather than the query model.
        card.AddAttribute(44, "PageIndexChanged", EventCallback.Factory.Create<int>(this, value => _pageIndex = value));
        card.AddAttribute(45, "PageSize", _pageSize);
        card.AddAttribute(46, "PageSizeChanged", EventCallback.Factory.Create<int>(this, value => _pageSize = value));
        card.AddAttribute(47, "SelectedRows", selectedRows);
        card.AddAttribute(48, "SelectedRowsChanged", EventCallback.Factory.Create<IEnumerable<NoticeItem>>(this, value => selectedRows = value));
        card.AddAttribute(49, "ChildContent", (RenderFragment<NoticeItem>)(context => row =>
        {
            row.OpenComponent<Selection>(50);
            row.AddAttribute(51, "Key", context.Id);
            row.CloseComponent();
            row.AddMarkupContent(52, "\n            ");
            row.OpenComponent<PropertyColumn<NoticeItem, string>>(53);
            row.AddAttribute(54, "Property", (Expression<Func<NoticeItem, string>>)(c => c.Title));
            row.CloseComponent();
            row.AddMarkupContent(55, "\n            ");
            row.OpenComponent<PropertyColumn<NoticeItem, string>>(56);
            row.AddAttribute(57, "Property", (Expression<Func<NoticeItem, string>>)(c => c.Description));
            row.CloseComponent();
            row.AddMarkupContent(58, "\n            ");
            row.OpenComponent<ActionColumn>(59);
            row.AddAttribute(60, "Title", "Action");
            row.AddAttribute(61, "ChildContent", (RenderFragment)(action =>
            {
                action.OpenComponent<Space>(62);
                action.AddAttribute(63, "ChildContent", (RenderFragment)(space =>
                {
                    space.OpenComponent<SpaceItem>(64);
                    space.AddAttribute(65, "ChildContent", (RenderFragment)(item =>
                    {
                        // The per-row button only appears for items whose Read flag is false.
                        if (!context.Read)
                        {
                            item.OpenComponent<Button>(66);
                            item.AddAttribute(67, "Danger", true);
                            item.AddAttribute(68, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => MarkAsRead(context.Id)));
                            item.AddAttribute(69, "ChildContent", (RenderFragment)(text => text.AddContent(70, "Mark as read")));
                            item.CloseComponent();
                        }
                    }));
                    space.CloseComponent();
                }));
                action.CloseComponent();
            }));
            row.CloseComponent();
        }));
        // Keeps a handle to the rendered table. It is set on each render, and table is null before
        // the first render.
        card.AddComponentReferenceCapture(71, value => table = (ITable)value);
        card.CloseComponent();

        card.AddMarkupContent(72, "\n\n\n        <br>\n        ");
        card.AddMarkupContent(73, "<h5>selections:</h5>");
        // The bulk button sets selectedRows to null, so this null check keeps the next render from
        // failing.
        if (selectedRows is not null && selectedRows.Any())
        {
            card.OpenComponent<Button>(74);
            card.AddAttribute(75, "Danger", true);
            card.AddAttribute(76, "Size", "small");
            card.AddAttribute(77, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async (MouseEventArgs e) =>
            {
                // The ids are copied to an array before the selection is cleared, so the service
                // call does not depend on the cleared sequence.
                var ids = selectedRows.Select(x => x.Id).ToArray();
                selectedRows = null;
                await projectService.SetRead(ids);
                await Reload();
            }));
            card.AddAttribute(78, "ChildContent", (RenderFragment)(text => text.AddContent(79, "Mark as read")));
            card.CloseComponent();
            foreach (var selected in selectedRows)
            {
                card.OpenComponent<Tag>(80);
                card.AddAttribute(81, "Closable", true);
                card.AddAttribute(82, "OnClose", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => RemoveSelection(selected.Id)));
                card.AddAttribute(83, "ChildContent", (RenderFragment)(text => text.AddContent(84, selected.Title)));
                // Keying each tag by Id lets Blazor keep the right tag when one selection is
                // removed from the middle.
                card.SetKey(selected.Id);
                card.CloseComponent();
            }
        }
    }

    /// <summary>
    /// Loads one page for the current filter: null means all items, otherwise the read flag is
    /// passed as it stands. For example, page 2 with size 10 asks for the second block of ten.
    /// </summary>
    async Task Reload()
    {
        isLoading = true;
        var res = await projectService.GetNoticesListAsync(_pageIndex, _pageSize, 
            all ? null : read);
        isLoading = false;
        StateHasChanged();
        notices = res.Data.ToArray(); 
        _total = res.TotalCount;
    }

    [Inject]
    GlobalState state { get; set; }
    [Inject]
    IProjectService projectService { get; set; }
    /// <summary>
    /// Re-renders whenever the global state changes, then loads the first page.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        state.Observe(observer = v => StateHasChanged());
        await Reload();
    }

    private Action<GlobalState> observer;

    public void Dispose() => state.Unobserve(observer);

    /// <summary>
    /// The query model is ignored; paging comes from the fields that the table's two-way bindings
    /// updated.
    /// </summary>
    public async Task OnChange(QueryModel<NoticeItem> queryModel)
    {
        await Reload();
    }

    /// <summary>
    /// Where is lazy, so the result is filtered again each time it is enumerated. Each removal
    /// wraps the earlier sequence in another filter.
    /// </summary>
    public void RemoveSelection(string id)
    {
        selectedRows = selectedRows.Where(x => x.Id != id);
    }

    /// <summary>
    /// Marks a single notification as read, then reloads so its button disappears.
    /// </summary>
    private async Task MarkAsRead(string id)
    {
        await projectService.SetRead(new[] { id });
        await Reload();
    }
}
