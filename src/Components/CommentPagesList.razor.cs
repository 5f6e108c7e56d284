/*
 * Shows the pages of one project as a responsive card grid and lets the user pick one. Reload
 * looks up the project in the shared GlobalState to get its Url. It then fetches the page list
 * from the project service and sets a local loading flag around the call, so the list shows a
 * spinner. Each card has a select button that writes the chosen page Id into SelectedPage and
 * raises SelectedPageChanged, the usual pair for two-way binding from a parent. Entries without an
 * Id render as an add button instead of a card.
 */
using AntDesign;
using Microsoft.AspNetCore.Components;
using Blazor.DownloadFileFast;
using AntDesign.Charts;
using DortaLia.Services;
using DortaLia.Shared;
using Microsoft.Extensions.Logging;
using OneOf.Types;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Threading.Tasks;
namespace DortaLia.Components
{
    public partial class CommentPagesList : ComponentBase
    {
        [Inject] ILogger<CommentPagesList> logger { get; set; }
        [Inject] IProjectService projectService { get; set; }
        [Inject] GlobalState state { get; set; }

        List<CommentPage> _pages = new();
        /// <summary>
        /// Columns per row by screen width: one on extra-small, two on small, three on medium and
        /// large, and four on extra-large and wider, with a gutter of 16.
        /// </summary>
        ListGridType _listGridType = new ListGridType
        {
            Gutter = 16,
            Xs = 1,
            Sm = 2,
            Md = 3,
            Lg = 3,
            Xl = 4,
            Xxl = 4,
        };

        /// <summary>
        /// Set only by Reload while the fetch is in flight; the list shows loading if either this
        /// flag or the IsLoading parameter is true.
        /// </summary>
        private bool isLoading = false;

        [Parameter] public bool IsLoading { get; set; } = false;
        [Parameter] public string SelectedPage { get; set; }
        [Parameter] public EventCallback<string> SelectedPageChanged { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AntList<CommentPage>>(0);
            builder.AddAttribute(1, "DataSource", _pages);
            builder.AddAttribute(2, "ItemLayout", ListItemLayout.Horizontal);
            builder.AddAttribute(3, "Loading", isLoading || IsLoading);
            builder.AddAttribute(4, "Grid", _listGridType);
            builder.AddAttribute(5, "ChildContent", (RenderFragment<CommentPage>)(page => itemBuilder =>
            {
                itemBuilder.OpenComponent<ListItem>(6);
                itemBuilder.AddAttribute(7, "NoFlex", true);
                itemBuilder.AddAttribute(8, "ChildContent", (RenderFragment)(contentBuilder =>
                {
                    // A page with a null or empty Id is treated as a placeholder slot and gets the
                    // dashed add button; return skips the card markup for it.
                    if (string.IsNullOrEmpty(page.Id))
                    {
                        contentBuilder.OpenComponent<Button>(9);
                        contentBuilder.AddAttribute(10, "Type", "dashed");
                        contentBuilder.AddAttribute(11, "class", "newButton");
                        contentBuilder.AddAttribute(12, "ChildContent", (RenderFragment)(buttonBuilder =>
                        {
                            buttonBuilder.OpenComponent<Icon>(13);
                            buttonBuilder.AddAttribute(14, "Type", "plus");
                            buttonBuilder.AddAttribute(15, "Theme", "outline");
                            buttonBuilder.CloseComponent();
                            buttonBuilder.AddMarkupContent(16, " Add Product\n                        ");
                        }));
                        contentBuilder.CloseComponent();
                        return;
                    }

                    contentBuilder.OpenComponent<Card>(17);
                    contentBuilder.AddAttribute(18, "Hoverable", true);
                    contentBuilder.AddAttribute(19, "Bordered", true);
                    contentBuilder.AddAttribute(20, "Class", "card");
                    contentBuilder.AddAttribute(21, "ChildContent", (RenderFragment)(cardBuilder =>
                    {
                        cardBuilder.OpenComponent<CardMeta>(22);
                        cardBuilder.AddAttribute(23, "TitleTemplate", (RenderFragment)(titleBuilder =>
                        {
                            titleBuilder.OpenElement(24, "a");
                            // Replace removes every occurrence of the project Url from the name,
                            // so with Url "abc" a page named "abc/docs" shows as "/docs".
                            titleBuilder.AddContent(25, page.Name.Replace(project.Url, ""));
                            titleBuilder.CloseElement();
                        }));
                        cardBuilder.AddAttribute(26, "DescriptionTemplate", (RenderFragment)(descriptionBuilder =>
                        {
                            descriptionBuilder.OpenComponent<Paragraph>(27);
                            descriptionBuilder.AddAttribute(28, "class", "item");
                            descriptionBuilder.AddAttribute(29, "Ellipsis", true);
                            // The description repeats the trimmed name, and Ellipsis truncates it
                            // when it is too long for the card.
                            descriptionBuilder.AddAttribute(30, "ChildContent", (RenderFragment)(textBuilder =>
                            {
                                textBuilder.AddContent(31, page.Name.Replace(project.Url, ""));
                            }));
                            descriptionBuilder.CloseComponent();
                            descriptionBuilder.AddMarkupContent(32, "\n                                    ");
                            descriptionBuilder.OpenComponent<Button>(33);
                            // page is the item for this template call, so each button carries its
                            // own page Id.
                            descriptionBuilder.AddAttribute(34, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => handlePageChange(page.Id)));
                            descriptionBuilder.AddAttribute(35, "ChildContent", (RenderFragment)(labelBuilder =>
                            {
                                labelBuilder.AddContent(36, "select");
                            }));
                            descriptionBuilder.CloseComponent();
                        }));
                        cardBuilder.CloseComponent();
                    }));
                    contentBuilder.CloseComponent();
                }));
                itemBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Runs only when ProjectId has non-blank text; otherwise _pages and project keep whatever
        /// the last completed call left.
        /// </summary>
        private async Task Reload()
        {
            Console.WriteLine("ProjectId " + ProjectId);
            if (!string.IsNullOrWhiteSpace(ProjectId))
            {
                // project feeds the Url trimming in the card titles, so it is set before the pages
                // arrive and the following render can use it.
                project = state.Projects.FirstOrDefault(x => x.Id == ProjectId);
                Console.WriteLine(project.Url);
                isLoading = true;
                // The first StateHasChanged puts the spinner on screen before the service call is
                // awaited; the second one shows the fetched pages.
                StateHasChanged();
                _pages = await projectService.GetPages(ProjectId);
                isLoading = false;
                StateHasChanged();
            }
        }
        [Parameter] public string ProjectId { get; set; }

        /// <summary>
        /// Runs whenever the component receives parameters, so a parent render that supplies them
        /// again triggers another fetch.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await Reload();
        }
        private DortaLia.Services.Project project;
        /// <summary>
        /// Assigns the local copy first, so this component's own state matches before the parent is
        /// notified.
        /// </summary>
        public async Task handlePageChange(string value)
        {
            Console.WriteLine(value);
            SelectedPage = value;
            await SelectedPageChanged.InvokeAsync(SelectedPage);
        }

        /// <summary>
        /// Blazor runs OnInitializedAsync before the first OnParametersSetAsync, so on first
        /// display Reload executes twice.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await Reload();
        }
    }
}
