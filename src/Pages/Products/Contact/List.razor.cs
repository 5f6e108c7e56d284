/*
 * Renders the contacts list page: a page container with breadcrumb, header text and image, and a
 * Card containing a ContactList. Two values are mirrored from the injected GlobalState into local
 * fields: the project id and the loading flag. Both are set once during initialization and again
 * inside an observer callback, which then re-renders so ContactList receives the new values.
 * Dispose removes the callback.
 */
using AntDesign;
using DortaLia.Components;
using DortaLia.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace DortaLia.Pages.Products.Contact;

[Route("/products/contact/list")]
public class List : ComponentBase, IDisposable
{
    /// <summary>
    /// Local mirror of state.IsLoading, passed to ContactList on each render.
    /// </summary>
    private bool isLoading;

    [Inject] private GlobalState state { get; set; } = default!;
    /// <summary>
    /// Local mirror of state.ProjectId, updated together with isLoading.
    /// </summary>
    private string projectId;

    /// <summary>
    /// Sequence numbers are constants so Blazor can match frames between renders. Each attribute or
    /// component call keeps its own number.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AntDesign.ProLayout.PageContainer>(0);
        builder.AddAttribute(1, "Title", "Contacts list");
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
                items.AddAttribute(18, "ChildContent", (RenderFragment)(item => item.AddContent(19, "List")));
                items.CloseComponent();
            }));
            breadcrumb.CloseComponent();
        }));
        builder.AddAttribute(20, "Content", (RenderFragment)(content =>
            content.AddMarkupContent(21, "<div class=\"pageHeaderContent__b__1\"><p>\n                Here you can see all the contact for selected project\n            </p></div>")));
        builder.AddAttribute(22, "ExtraContent", (RenderFragment)(extra =>
            extra.AddMarkupContent(23, "<div class=\"extraImg\"><img alt=\"This is a title\" src=\"https://gw.alipayobjects.com/zos/rmsportal/RzwpdLnhmvDJToTdfDPe.png\"></div>")));
        builder.AddAttribute(24, "ChildContent", (RenderFragment)(body =>
        {
            body.OpenComponent<Card>(25);
            body.AddAttribute(26, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<ContactList>(27);
                // Both values come from the fields, not from state directly. They change for
                // ContactList only after the observer has copied them and requested a render.
                card.AddAttribute(28, "IsLoading", isLoading);
                card.AddAttribute(29, "ProjectId", projectId);
                card.CloseComponent();
            }));
            body.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override void OnInitialized()
    {
        // Both fields are seeded before the first render, so ContactList starts with the state's
        // current loading flag and project.
        isLoading = state.IsLoading;

        base.OnInitialized();

        projectId = state.ProjectId;

        // The observer copies both values before calling StateHasChanged, so a single re-render
        // carries the new project id and loading flag together. The field assignment inside the
        // call keeps the delegate for Dispose.
        state.Observe(observer = v =>
        {
            projectId = v.ProjectId;
            isLoading = v.IsLoading;
            StateHasChanged();
        });
    }

    private Action<GlobalState> observer;

    /// <summary>
    /// Passes the delegate stored during initialization back to Unobserve, ending re-renders after
    /// disposal.
    /// </summary>
    public void Dispose() => state.Unobserve(observer);
}
