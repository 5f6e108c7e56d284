/*
 * Lists the comment threads of one page of one project. Reload fetches every comment for ProjectId
 * and SelectedPage from the project service. It keeps the top-level comments as the list's data
 * source and the whole set for the nested components. Each top-level comment renders through
 * CommentComponent, which builds its reply tree from the full set. After a delete,
 * CommentComponent calls back into Reload so the list fetches its data again.
 */
using AntDesign;
using Microsoft.AspNetCore.Components;
using Blazor.DownloadFileFast;
using AntDesign.Charts;
using DortaLia.Services;
using Comment = DortaLia.Services.Comment;
using DortaLia.Shared;
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.Components.Rendering;
using OneOf.Types;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection.Metadata;
namespace DortaLia.Components
{
    public partial class CommentsList : ComponentBase
    {
        [Inject] ILogger<CommentsList> logger { get; set; }
        [Inject] IProjectService projectService { get; set; }

        /// <summary>
        /// Top-level comments only, meaning those whose Reply is null, empty or whitespace, sorted
        /// oldest first by Date.
        /// </summary>
        List<Comment> _comments = new();
        /// <summary>
        /// Every comment returned for the page, replies included; each CommentComponent searches it
        /// for its own children.
        /// </summary>
        List<Comment> allcomments = new();
        bool isLoading = false;

        
        [Parameter] public bool IsLoading { get; set; } = false;
        [Parameter] public EventCallback<string> SelectedPageChanged { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AntList<Comment>>(0);
            builder.AddAttribute(1, "DataSource", _comments);
            builder.AddAttribute(2, "ItemLayout", ListItemLayout.Vertical);
            builder.AddAttribute(3, "Loading", IsLoading || isLoading);
            builder.AddAttribute(4, "NoResult", "No data");
            builder.AddAttribute(5, "ChildContent", (RenderFragment<Comment>)(comment => itemBuilder =>
            {
                itemBuilder.OpenComponent<ListItem>(6);
                itemBuilder.AddAttribute(7, "NoFlex", true);
                itemBuilder.AddAttribute(8, "ChildContent", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenComponent<CommentComponent>(9);
                    contentBuilder.AddAttribute(10, "context", comment);
                    contentBuilder.AddAttribute(11, "comments", allcomments);
                    contentBuilder.AddAttribute(12, "ProjectId", ProjectId);
                    contentBuilder.AddAttribute(13, "PageId", SelectedPage);
                    // Wraps this component's Reload, so a delete inside any nested comment
                    // refreshes the whole list from the service.
                    contentBuilder.AddAttribute(14, "Reload", new Func<Task>(async () => await Reload()));
                    contentBuilder.CloseComponent();
                }));
                itemBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            // When no top-level comments are loaded, the Ant Design empty-state markup is added
            // after the list.
            if (_comments.Count == 0)
            {
                builder.AddMarkupContent(15,
                    "<div class=\"ant-empty ant-empty-normal\">" +
                    "<div class=\"ant-empty-image\">" +
                    "<svg class=\"ant-empty-img-simple\" width=\"64\" height=\"41\" viewBox=\"0 0 64 41\" xmlns=\"http://www.w3.org/2000/svg\">" +
                    "<g transform=\"translate(0 1)\" fill=\"none\" fillRule=\"evenodd\">" +
                    "<ellipse class=\"ant-empty-img-simple-ellipse\" cx=\"32\" cy=\"33\" rx=\"32\" ry=\"7\"></ellipse>\n" +
                    "<g class=\"ant-empty-img-simple-g\" fillRule=\"nonzero\">" +
                    "<path d=\"M55 12.76L44.854 1.258C44.367.474 43.656 0 42.907 0H21.093c-.749 0-1.46.474-1.947 1.257L9 12.761V22h46v-9.24z\"></path>\n" +
                    "<path d=\"M41.613 15.931c0-1.605.994-2.93 2.227-2.931H55v18.137C55 33.26 53.68 35 52.05 35h-40.1C10.32 35 9 33.259 9 31.137V13h11.16c1.233 0 2.227 1.323 2.227 2.928v.022c0 1.605 1.005 2.901 2.237 2.901h14.752c1.232 0 2.237-1.308 2.237-2.913v-.007z\" class=\"ant-empty-img-simple-path\"></path>" +
                    "</g></g></svg></div>\n\n" +
                    "<p class=\"ant-empty-description\">No Data</p>\n" +
                    "<div class=\"ant-empty-footer\"></div></div>");
            }
        }

        private async Task Reload()
        {
            Console.WriteLine("ProjectId " + ProjectId + ",SelectedPage " + SelectedPage);
            // Both ids must be non-blank; otherwise nothing is fetched and the previous comments
            // stay on screen.
            if (!string.IsNullOrWhiteSpace(ProjectId) && !string.IsNullOrWhiteSpace(SelectedPage))
            {
                isLoading = true;
                this.StateHasChanged();
                var data = await projectService.GetComments(ProjectId, SelectedPage);
                // Example: comments A (no Reply), B (Reply set to A's Id) and C (no Reply) give
                // _comments [A, C] ordered by Date, while allcomments keeps all three for the
                // thread lookup.
                _comments = data.Data.Where(x => string.IsNullOrWhiteSpace(x.Reply)).OrderBy(x => x.Date).ToList();
                allcomments = data.Data;
                isLoading = false;
                StateHasChanged();
            }
        }
        [Parameter] public string ProjectId { get; set; }

        [Parameter] public string SelectedPage { get; set; }
        /// <summary>
        /// Runs on every parameter set, so a change of SelectedPage from the parent loads that
        /// page's comments.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await Reload();
        }

        /// <summary>
        /// On first display this hook and OnParametersSetAsync both run, so the comments are
        /// requested twice.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await Reload();
        }
    }
}
