/*
 * Shows a paged list of contacts for one project, loaded through the injected project service.
 * Reload is the only path that fetches rows. It runs when parameters are set, when the table
 * raises a change, and after each single or bulk delete, so the grid re-reads the server page
 * rather than patching the local array. Reload reads the page index and size fields, and _total
 * holds the server's overall count for the pager.
 */
using AntDesign;
using AntDesign.TableModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using DortaLia.Services;
using Microsoft.AspNetCore.Components.Web;

namespace DortaLia.Components
{
    public partial class ContactList
    {
        /// <summary>
        /// Holds only the current page's rows, replaced as a whole on each reload.
        /// </summary>
        private Contact[] contacts = new Contact[] { };
        private IEnumerable<Contact> selectedRows = new Contact[] { };
        private bool read = false;

        [Parameter]
        public bool IsLoading { get; set; }

        private int _pageIndex = 1;
        private int _pageSize = 10;
        bool isLoading = false;
        private ITable table;
        int _total;

        /// <summary>
        /// Reloads with the stored page index and size; the query model itself is not read here.
        /// </summary>
        public async Task OnChange(QueryModel<Contact> queryModel)
        {
            await Reload();
            StateHasChanged();
        }

        private async Task DeleteAll()
        {
            // Each delete is awaited in turn, and a single reload follows once all are done.
            foreach (var selected in selectedRows)
            {
                await projectService.DeleteContact(ProjectId, selected.Id);
            }

            selectedRows = null;
            await Reload();
        }

        public async Task RemoveSelection(string id)
        {
            selectedRows = selectedRows.Where(x => x.Id != id);
        }

        /// <summary>
        /// HTML-encodes the text, then turns encoded line-break tags back into real ones, so that
        /// tag is the only markup that renders. For example, text with a break and a less-than sign
        /// keeps the break but shows the sign literally. Null becomes empty.
        /// </summary>
        private static MarkupString FormatText(string text)
        {
            const string lineBreak = "<br />";
            var encoded = WebUtility.HtmlEncode(text ?? string.Empty);
            return (MarkupString)encoded.Replace(WebUtility.HtmlEncode(lineBreak), lineBreak);
        }

        private async Task Delete(string id)
        {
            await projectService.DeleteContact(ProjectId, id);
            await Reload();
        }

        private async Task Reload()
        {
            // With a blank project id nothing is fetched and the current rows stay.
            if (!string.IsNullOrWhiteSpace(ProjectId))
            {
                isLoading = true;
                // Renders the loading state before the await so it shows while the request is
                // pending.
                StateHasChanged();

                var list = await projectService.GetContacts(_pageIndex, _pageSize, ProjectId);
                contacts = list.Data.ToArray();
                _total = list.TotalCount;
                isLoading = false;
                StateHasChanged();
            }
        }

        [Parameter]
        public string ProjectId { get; set; }

        protected override async Task OnParametersSetAsync()
        {
            await Reload();
        }

        [Inject]
        private ILogger<ContactList> logger { get; set; }

        [Inject]
        private IProjectService projectService { get; set; }
    }
}
