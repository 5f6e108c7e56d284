/*
 * Renders the subscription integration page: a page container with a four-level breadcrumb, a
 * header asking the user to add a code snippet, and a card holding the integration component set
 * to the Subscribe type. Unlike the dashboard and list pages, this one keeps no copy of the
 * project id, because BuildRenderTree reads state.ProjectId directly on every render.
 * OnInitializedAsync therefore only registers an observer that requests a re-render, and Dispose
 * passes that observer to Unobserve.
 */
using AntDesign.ProLayout;
using DortaLia.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace DortaLia.Pages.Products.Subscribe
{
    [Route("/products/subscribe/integration")]
    public class Integration : ComponentBase, IDisposable
    {
        /// <summary>
        /// Static fragment with fixed markup shared by all instances. Its sequence number 30 lies
        /// after the numbers BuildRenderTree uses.
        /// </summary>
        private static readonly RenderFragment Operate = (builder) =>
        {
            builder.AddMarkupContent(30, "<a key=\"option1\">Operation one</a>");
        };

        [Inject] private ILogger<Integration> logger { get; set; }
        [Inject] private IProjectService projectService { get; set; }
        [Inject] private GlobalState state { get; set; }


        /// <summary>
        /// Per-instance array holding the shared Operate fragment plus an inline fragment with
        /// sequence number 31.
        /// </summary>
        private readonly RenderFragment[] _actions = new RenderFragment[] { Operate, (builder) =>
        {
            builder.AddMarkupContent(31, "<a key=\"option2\">Operation two</a>");
        }};
        /// <summary>
        /// Each numeric argument is a sequence number tied to its call site. Keep them constant and
        /// unique within a fragment so successive renders diff correctly.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<PageContainer>(0);
            __builder.AddAttribute(1, "Title", "Subscribe integration assistant");
            __builder.AddAttribute(2, "Breadcrumb", (RenderFragment)((__builder2) => {
                __builder2.OpenComponent<AntDesign.Breadcrumb>(3);
                __builder2.AddAttribute(4, "ChildContent", (RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<AntDesign.BreadcrumbItem>(5);
                    __builder3.AddAttribute(6, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.AddContent(7, "Home");
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(8, "\n                                ");
                    __builder3.OpenComponent<AntDesign.BreadcrumbItem>(9);
                    __builder3.AddAttribute(10, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.AddContent(11, "Products");
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(12, "\n                                ");
                    __builder3.OpenComponent<AntDesign.BreadcrumbItem>(13);
                    __builder3.AddAttribute(14, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.AddContent(15, "Subscribe");
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(16, "\n                                ");
                    __builder3.OpenComponent<AntDesign.BreadcrumbItem>(17);
                    __builder3.AddAttribute(18, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.AddContent(19, "Integration assistant");
                    }));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
            }));
            __builder.AddAttribute(20, "Content", (RenderFragment)((__builder2) => {
                __builder2.AddMarkupContent(21, "<div class=\"pageHeaderContent__b__1\"><p>\n                In order to integrate please add following code snippet\n            </p></div>");
            }));
            __builder.AddAttribute(22, "ExtraContent", (RenderFragment)((__builder2) => {
                __builder2.AddMarkupContent(23, "<div class=\"extraImg\"><img alt=\"This is a title\" src=\"https://gw.alipayobjects.com/zos/rmsportal/RzwpdLnhmvDJToTdfDPe.png\"></div>");
            }));
            __builder.AddAttribute(24, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.OpenComponent<AntDesign.Card>(25);
                __builder2.AddAttribute(26, "ChildContent", (RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<Components.IntegrationComponent>(27);
                    // ProjectId is read from GlobalState while this fragment runs, so the
                    // component receives the value current at the latest render, not a value
                    // captured at initialization.
                    __builder3.AddAttribute(28, "Type", Components.IntegrationComponent.IntegrationType.Subscribe);
                    __builder3.AddAttribute(29, "ProjectId", state.ProjectId);
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }

        /// <summary>
        /// The observer ignores its argument because the render reads state directly. Requesting a
        /// re-render is therefore enough to pass a changed project to IntegrationComponent.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            state.Observe(observer = (s) =>
            {
                StateHasChanged();
            });
        }

        /// <summary>
        /// Keeps the exact delegate given to Observe so Dispose can hand the same instance back.
        /// </summary>
        private Action<GlobalState> observer;

        /// <summary>
        /// The framework calls this when the page leaves the render tree; it unregisters the stored
        /// observer.
        /// </summary>
        public void Dispose() => state.Unobserve(observer);
    }
}
