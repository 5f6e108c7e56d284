/*
 * Renders the subscription list page: a page container with a four-level breadcrumb, a static
 * header, and a card holding the subscription list component for the selected project.
 * OnInitialized copies the project id from the injected GlobalState. It also registers an observer
 * that refreshes that copy and re-renders, so SubscribeList always gets the current project as its
 * ProjectId parameter. Dispose unregisters the observer.
 */
using AntDesign.ProLayout;
using DortaLia.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Collections.Generic;

namespace DortaLia.Pages.Products.Subscribe
{
    [Route("/products/subscribe/list")]
    public class List : ComponentBase, IDisposable
    {
        [Inject] private GlobalState state { get; set; }
        /// <summary>
        /// Copy of the selected project id. It is set in OnInitialized before the first render and
        /// replaced on every state notification.
        /// </summary>
        private string projectId;
        /// <summary>
        /// Sequence numbers are constant literals per call site, and every Open call is paired with
        /// a Close call in the same fragment.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<PageContainer>(0);
            __builder.AddAttribute(1, "Title", "Subscribe list");
            __builder.AddAttribute(2, "Breadcrumb", (RenderFragment)((__builder2) => {
                __builder2.OpenComponent<AntDesign.Breadcrumb>(3);
                __builder2.AddAttribute(4, "ChildContent", (RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<AntDesign.BreadcrumbItem>(5);
                    __builder3.AddAttribute(6, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.AddContent(7, "Home");
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(8, "\n        ");
                    __builder3.OpenComponent<AntDesign.BreadcrumbItem>(9);
                    __builder3.AddAttribute(10, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.AddContent(11, "Products");
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(12, "\n        ");
                    __builder3.OpenComponent<AntDesign.BreadcrumbItem>(13);
                    __builder3.AddAttribute(14, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.AddContent(15, "Subscribe");
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(16, "\n        ");
                    __builder3.OpenComponent<AntDesign.BreadcrumbItem>(17);
                    __builder3.AddAttribute(18, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.AddContent(19, "List");
                    }));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
            }));
            __builder.AddAttribute(20, "Content", (RenderFragment)((__builder2) => {
                __builder2.AddMarkupContent(21, "<div class=\"pageHeaderContent__b__1\"><p>\n                Here you can see all the subscriptions for selected project\n            </p></div>");
            }));
            __builder.AddAttribute(22, "ExtraContent", (RenderFragment)((__builder2) => {
                __builder2.AddMarkupContent(23, "<div class=\"extraImg\"><img alt=\"This is a title\" src=\"https://gw.alipayobjects.com/zos/rmsportal/RzwpdLnhmvDJToTdfDPe.png\"></div>");
            }));
            __builder.AddAttribute(24, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.OpenComponent<AntDesign.Card>(25);
                __builder2.AddAttribute(26, "ChildContent", (RenderFragment)((__builder3) => {
                    // SubscribeList receives only ProjectId. The component type and sequence
                    // number stay the same across renders, so a changed id reaches the existing
                    // instance as a new parameter value.
                    __builder3.OpenComponent<Components.SubscribeList>(27);
                    __builder3.AddAttribute(28, "ProjectId", projectId);
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }

        /// <summary>
        /// The initial value is taken from state before the observer is registered, so the first
        /// render already has a project id.
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();
            projectId = state.ProjectId;
            // The id is stored before StateHasChanged so the re-render passes the new project to
            // SubscribeList; the callback is unregistered in Dispose.
            state.Observe(observer = v => { projectId = v.ProjectId; StateHasChanged(); });
        }

        /// <summary>
        /// Keeps the exact delegate given to Observe, which Dispose must pass to Unobserve.
        /// </summary>
        private Action<GlobalState> observer;

        /// <summary>
        /// The framework calls this when the page is removed.
        /// </summary>
        public void Dispose() => state.Unobserve(observer);
    }
}
