/*
 * Builds an embed snippet that can be pasted into a page for one of four widget kinds. When a
 * project id is set, it fetches the project's integration id and key. It fills the div template
 * with them, the widget's id suffix and, for comments only, a page attribute, then appends the
 * script line chosen by TypeToUrl. The environment setting decides whether that script points at a
 * local development server or the published bundle.
 */
using AntDesign;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;
using DortaLia.Services;
using Microsoft.AspNetCore.Components.Web;

namespace DortaLia.Components
{
    public partial class IntegrationComponent
    {
        /// <summary>
        /// Two fixed action links; the first comes from the static Operate fragment.
        /// </summary>
        private readonly RenderFragment[] _actions = new RenderFragment[] { Operate, builder => builder.AddMarkupContent(0, "<a key=\"option2\">Operation two</a>") };
        private static readonly RenderFragment Operate = (builder) =>
        {
            builder.AddMarkupContent(1, "<a key=\"option1\">Operation one</a>");
        };

        public enum IntegrationType
        {
            Comments,
            Protect,
            Subscribe,
            Contact
        }

        [Parameter]
        public IntegrationType Type { get; set; }

        [Parameter]
        public string? ProjectId { get; set; }

        protected override async Task OnParametersSetAsync()
        {
            logger.LogInformation("OnParametersSetAsync");
            if (!string.IsNullOrWhiteSpace(ProjectId))
            {
                var integration = await projectService.Integration(ProjectId);
                clientId = integration.id;
                clientKey = integration.key;
                // Template slots are filled in order: 0 is the client id, 1 the key, 2 the suffix
                // from TypeToId, and 3 the optional page attribute. For Contact the result is a
                // div with id just-contact and an empty slot 3, then a newline, then the contact
                // script line.
                integrationText = string.Format(divTemplate, integration.id, integration.key, TypeToId(), Type == IntegrationType.Comments ? "page='link_to_page.html'" : "") + "\n" + TypeToUrl();
            }
        }

        static string divTemplate = @"<div
                id=""just-{2}""
                clientId=""{0}""
                clientKey=""{1}""
                {3}></div>";

        /// <summary>
        /// Comments, and any value not listed, fall to the default comment suffix.
        /// </summary>
        private string TypeToId()
        {
            return Type switch
            {
                IntegrationType.Contact => "contact",
                IntegrationType.Subscribe => "subscribe",
                IntegrationType.Protect => "protect",
                _ => "comment",
            };
        }

        private string TypeToUrl()
        {
            // Only the exact value dev selects the local servers, and each widget kind has its own
            // local port.
            var isLocal = settings.Env == "dev";
            return Type switch
            {
                IntegrationType.Contact => isLocal ? "<script src=\"http://localhost:8084/bundle.js\" defer async></script>" : "<script src=\"https://cdn.widgets.example/contact-widget/bundle.js\" defer async></script>",
                IntegrationType.Subscribe => isLocal ? "<script src=\"http://localhost:8082/bundle.js\" defer async></script>" : "<script src=\"https://cdn.widgets.example/subscribe-widget/bundle.js\" defer async></script>",
                IntegrationType.Protect => isLocal ? "<script src=\"http://localhost:8081/bundle.js\" defer async></script>" : "<script src=\"https://cdn.widgets.example/protect-widget/bundle.js\" defer async></script>",
                _ => isLocal ? "<script src=\"http://localhost:8083/bundle.js\" defer async></script>" : "<script src=\"https://cdn.widgets.example/comment-widget/bundle.js\" defer async></script>",
            };
        }


        [Inject]
        IJSRuntime? JSRuntime { get; set; }

        [Inject]
        private ILogger<IntegrationComponent> logger { get; set; }

        [Inject]
        private IProjectService projectService { get; set; }

        [Inject]
        AppSettings settings { get; set; }

        /// <summary>
        /// Kept from the last fetched integration alongside the rendered snippet.
        /// </summary>
        private string clientId;
        private string clientKey;
        private string integrationText = "";
    }
}
