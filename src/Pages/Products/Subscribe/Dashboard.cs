/*
 * Renders the subscription dashboard: a page container with a four-level breadcrumb, a static hint
 * about choosing a 7 or 30 day period, and a card holding a chart set to the subscription type.
 * OnInitialized copies the project id from the injected GlobalState. It then registers an observer
 * that copies each newly notified id and requests a re-render, so the chart always receives the
 * current project as its ProjectId parameter. Dispose hands that observer back to Unobserve.
 */
using AntDesign.ProLayout;
using DortaLia.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;

namespace DortaLia.Pages.Products.Subscribe
{
    [Route("/products/subscribe/dashboard")]
    public class Dashboard : ComponentBase, IDisposable
    {
        /// <summary>
        /// Local copy of the selected project, read on every render. Blazor runs OnInitialized
        /// before the first render, so the chart never sees the unset field.
        /// </summary>
        private string projectId;
        [Inject] private GlobalState state { get; set; }

        /// <summary>
        /// Sequence numbers are fixed literals per call site, and the nested lambdas are
        /// child-content fragments rendered by the ProLayout and Ant components.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<PageContainer>(0);
            __builder.AddAttribute(1, "Title", "Subscribe dashboard");
            __builder.AddAttribute(2, "Breadcrumb", (RenderFragment)((__builder2) => {
                __builder2.OpenComponent<AntDesign.Breadcrumb>(3);
                __builder2.AddAttribute(4, "ChildContent", (RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<AntDesign.BreadcrumbItem>(5);
                    __builder3.AddAttribute(6, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.AddContent(7, "Home");
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(8, "\n                        ");
                    __builder3.OpenComponent<AntDesign.BreadcrumbItem>(9);
                    __builder3.AddAttribute(10, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.AddContent(11, "Products");
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(12, "\n                        ");
                    __builder3.OpenComponent<AntDesign.BreadcrumbItem>(13);
                    __builder3.AddAttribute(14, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.AddContent(15, "Subscribe");
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(16, "\n                        ");
                    __builder3.OpenComponent<AntDesign.BreadcrumbItem>(17);
                    __builder3.AddAttribute(18, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.AddContent(19, "Dashboard");
                    }));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
            }));
            __builder.AddAttribute(20, "Content", (RenderFragment)((__builder2) => {
                __builder2.AddMarkupContent(21, "<div class=\"pageHeaderContent__b__1\"><p>\n                Select 7 days or 30 days buttons to visualize data for selected period.\n            </p></div>");
            }));
            __builder.AddAttribute(22, "ExtraContent", (RenderFragment)((__builder2) => {
                __builder2.AddMarkupContent(23, "<div class=\"extraImg\"><img alt=\"This is a title\" src=\"https://gw.alipayobjects.com/zos/rmsportal/RzwpdLnhmvDJToTdfDPe.png\"></div>");
            }));
            __builder.AddAttribute(24, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.OpenElement(25, "div");
                __builder2.OpenComponent<AntDesign.Card>(26);
                __builder2.AddAttribute(27, "ChildContent", (RenderFragment)((__builder3) => {
                    // Chart receives Types and ProjectId as parameters. Because projectId is read
                    // each time this fragment runs, a re-render after a notification passes the
                    // updated id down to the same Chart instance.
                    __builder3.OpenComponent<Components.Chart>(28);
                    __builder3.AddAttribute(29, "Types", "subscription");
                    __builder3.AddAttribute(30, "ProjectId", projectId);
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
                __builder2.CloseElement();
            }));
            __builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            projectId = state.ProjectId;
            // The field is updated first and the re-render requested second, so the render that
            // follows already passes the new id to Chart.
            state.Observe(observer = v => { projectId = v.ProjectId; StateHasChanged(); });
        }

        /// <summary>
        /// Keeps the exact delegate given to Observe, which Dispose needs to unregister it.
        /// </summary>
        private Action<GlobalState> observer;

        /// <summary>
        /// The framework calls this when the page is removed; it passes the stored delegate to
        /// Unobserve.
        /// </summary>
        public void Dispose() => state.Unobserve(observer);
    }
}
