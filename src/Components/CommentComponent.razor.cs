/*
 * Renders one comment and, recursively, its replies as a thread. The parent supplies the comment
 * in context along with the full flat comments list. On each parameter update the component picks
 * out the entries whose Reply equals this comment's Id. The render pass then nests one
 * CommentComponent per reply and hands each the same flat list, so every level repeats the lookup.
 * Deleting goes through the injected project service and then calls the parent's Reload callback,
 * so the component that owns the data fetches it again.
 */
using AntDesign;
using DortaLia.Services;
using Comment = DortaLia.Services.Comment;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Collections.Generic;
using System.Net.Http;

namespace DortaLia.Components
{
    public partial class CommentComponent : ComponentBase
    {
        [Inject] IProjectService projectService { get; set; }
        [Parameter] public Func<Task> Reload { get; set; }
        [Parameter] public string ProjectId { get; set; }
        [Parameter] public string PageId { get; set; }
        /// <summary>
        /// The comment shown at this level; its Id is the key that child comments point to through
        /// their Reply value.
        /// </summary>
        [Parameter] public Comment context { get; set; }
        /// <summary>
        /// Flat list of every comment on the page, top-level and replies alike; it is passed down
        /// unchanged to each nested level.
        /// </summary>
        [Parameter] public List<Comment> comments { get; set; }
        /// <summary>
        /// Direct replies only, rebuilt from comments in OnParametersSetAsync; the render pass uses
        /// whatever was computed last.
        /// </summary>
        List<Comment> replies = new List<Comment>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "comment");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "commentinfo");
            builder.OpenComponent<Avatar>(4);
            builder.CloseComponent();
            builder.AddMarkupContent(5, "\n        ");
            builder.OpenElement(6, "span");
            builder.AddAttribute(7, "class", "authorname");
            builder.AddContent(8, context.From);
            builder.CloseElement();
            builder.AddMarkupContent(9, "\n        ");
            builder.OpenElement(10, "span");
            builder.AddAttribute(11, "class", "postedon");
            builder.AddContent(12, "Posted on ");
            builder.OpenElement(13, "em");
            // Fixed format: four-digit year, month and day joined by dashes, then a 24-hour time
            // with seconds.
            builder.AddContent(14, context.Date.ToString("yyyy-MM-dd HH:mm:ss"));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(15, "\n        ");
            builder.OpenComponent<Popconfirm>(16);
            builder.AddAttribute(17, "Placement", Placement.TopLeft);
            builder.AddAttribute(18, "Title", "Are you sure you want to delete comment from " + context.From + "?");
            // context.Id is read when the confirm fires, not when the tree is built.
            builder.AddAttribute(19, "OnConfirm", EventCallback.Factory.Create<MouseEventArgs>(this, () => Confirm(context.Id)));
            builder.AddAttribute(20, "ChildContent", (RenderFragment)(iconBuilder =>
            {
                iconBuilder.OpenComponent<Icon>(21);
                iconBuilder.AddAttribute(22, "Type", "delete");
                iconBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(23, "\n    ");
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "commenttext");
            builder.AddContent(26, context.Text);
            builder.CloseElement();

            builder.AddMarkupContent(27, "\n    ");
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "children");
            // Every child reuses sequence numbers 30 to 35 and gets no key, so between renders the
            // renderer pairs child components with replies by position.
            foreach (var reply in replies)
            {
                builder.OpenComponent<CommentComponent>(30);
                builder.AddAttribute(31, "context", reply);
                builder.AddAttribute(32, "comments", comments);
                builder.AddAttribute(33, "ProjectId", ProjectId);
                builder.AddAttribute(34, "PageId", PageId);
                builder.AddAttribute(35, "Reload", Reload);
                builder.CloseComponent();
            }
            builder.CloseElement();

            builder.CloseElement();
        }

        protected override async Task OnParametersSetAsync()
        {
            // Where keeps the order of the flat list, so replies appear in the order the service
            // returned them rather than sorted by date.
            replies = comments.Where(x => x.Reply == context.Id).ToList();
            this.StateHasChanged();
            
        }
        protected async Task Confirm(string id)
        {
            Console.WriteLine(id);
            await projectService.DeleteComment(ProjectId, PageId, id);
            // Reload belongs to the parent list; awaiting it lets the new data arrive before this
            // component asks to re-render.
            await Reload();
            StateHasChanged();


        }
    }

}
