/*
 * Renders the account page: a page container with a three-level breadcrumb, a header saying the
 * current plan is Basic, and a responsive card grid with one card per entry of the fixed plan
 * list. Each card shows the plan name as its title and the plan's HTML list as its description,
 * inserted as raw markup. The card footer reads Current for the plan named Basic and unavailable
 * for every other plan. BuildRenderTree builds the tree by hand, OnInitialized hands a re-render
 * callback to the injected GlobalState, and Dispose passes that same callback back to Unobserve.
 */
using AntDesign.ProLayout;
using DortaLia.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DortaLia.Pages.Account
{
    [Route("/account/")]
    public class Index : ComponentBase, IDisposable
    {
        /// <summary>
        /// Static fragment that writes one fixed anchor as raw markup, so every page instance
        /// shares a single delegate. Its sequence number 56 lies beyond the 0 to 55 range that
        /// BuildRenderTree uses.
        /// </summary>
        private static readonly RenderFragment Operate = (builder) =>
        {
            builder.AddMarkupContent(56, "<a key=\"option1\">Select</a>");
        };

        /// <summary>
        /// The framework fills injected properties before OnInitialized runs, so state can be used
        /// there but not in a constructor or a field initializer.
        /// </summary>
        [Inject]
        private GlobalState state { get; set; }

        /// <summary>
        /// Fixed catalogue shown by the grid, in display order Basic, Standard, Premium. Each
        /// Description is HTML that BuildRenderTree inserts without escaping, so it must stay
        /// well-formed. Price is stored but not rendered by this component. The name Basic is also
        /// compared literally in the card footer, so renaming it changes which card is marked
        /// Current.
        /// </summary>
        private List<AccountPlan> _data = new List<AccountPlan>
        {
            new AccountPlan{ Price = 0.0f, Name = "Basic", Description = @"<ul>
                              <li>Number of projects: <br><b>5</b></li>
                              <li>Infrastructure: <br><b>Shared</b></li>
                              <li>Number of subscribers: <br><b>200</b></li>
                              <li>Number of comments: <br><b>UNLIMITED</b></li>
                              <li>Download list of subscribers: <br><b>YES</b></li>
                              <li>Contact messages per month: <br><b>100</b></li>
                              <li>Send email campaign from the system: <br><b>No</b></li>
                              <li>Custom domain for email campaign: <br><b>No</b></li>
                              <li>Remove link to us: <br><b>No</b></li>
                            </ul>" },
            new AccountPlan{ Price = 5.0f, Name = "Standard", Description = @"<ul>
                              <li>Number of projects: <br><b>UNLIMITED</b></li>
                              <li>Infrastructure: <br><b>Dedicated</b></li>
                              <li>Number of subscribers: <br><b>500</b></li>
                              <li>Number of comments: <br><b>UNLIMITED</b></li>
                              <li>Download list of subscribers: <br><b>YES</b></li>
                              <li>Contact messages per month: <br><b>500</b></li>
                              <li>Send email campaign from the system: <br><b>Up to 500 emails a day</b></li>
                              <li>Custom domain for email campaign: <br><b>No</b></li>
                              <li>Remove link to us: <br><b>No</b></li>
                            </ul>" },
            new AccountPlan{ Price = 10.0f, Name = "Premium", Description = @"<ul>
                              <li>Number of projects: <br><b>UNLIMITED</b></li>
                              <li>Infrastructure: <br><b>Dedicated</b></li>
                              <li>Number of subscribers: <br><b>UNLIMITED</b></li>
                              <li>Number of comments: <br><b>UNLIMITED</b></li>
                              <li>Download list of subscribers: <br><b>YES</b></li>
                              <li>Contact messages per month: <br><b>UNLIMITED</b></li>
                              <li>Send email campaign from the system: <br><b>Up to 10,000 emails a day</b></li>
                              <li>Custom domain for email campaign: <br><b>Yes</b></li>
                              <li>Remove link to us: <br><b>Yes</b></li>
                            </ul>" }
        };

        private readonly RenderFragment[] _actions = new RenderFragment[] { Operate };

        /// <summary>
        /// Columns per row at each breakpoint, with a gutter of 16 between cards: one column on
        /// extra-small screens, two on small, three on medium and large, and four from extra-large
        /// up. With three plans, a medium screen shows exactly one full row, while an extra-large
        /// screen leaves one of its four slots empty.
        /// </summary>
        private AntDesign.ListGridType _listGridType = new AntDesign.ListGridType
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
        /// The integer in each builder call is a sequence number that identifies that call site to
        /// Blazor's diffing, so the numbers stay constant literals that rise through the source.
        /// Each Open call must be matched by its Close call inside the same fragment, or the tree
        /// is malformed.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<PageContainer>(0);
            __builder.AddAttribute(1, "Title", "Account settings");
            // The breadcrumb holds three plain-text items with no links, separated by whitespace
            // text nodes.
            __builder.AddAttribute(2, "Breadcrumb", (RenderFragment)((__builder2) => {
                __builder2.OpenComponent<AntDesign.Breadcrumb>(3);
                __builder2.AddAttribute(4, "ChildContent", (RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<AntDesign.BreadcrumbItem>(5);
                    __builder3.AddAttribute(6, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.AddContent(7, "Home");
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(8, "\n            ");
                    __builder3.OpenComponent<AntDesign.BreadcrumbItem>(9);
                    __builder3.AddAttribute(10, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.AddContent(11, "Account");
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(12, "\n            ");
                    __builder3.OpenComponent<AntDesign.BreadcrumbItem>(13);
                    __builder3.AddAttribute(14, "ChildContent", (RenderFragment)((__builder4) => {
                        __builder4.AddContent(15, "Settings");
                    }));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
            }));
            __builder.AddAttribute(16, "Content", (RenderFragment)((__builder2) => {
                // This header text is static markup, so the plan named here does not follow _data
                // or any other state.
                __builder2.AddMarkupContent(17, "<div class=\"pageHeaderContent__b__1\"><p>\n                Your current plan is <b>Basic</b>, you can change your desired plan\n            </p></div>");
            }));
            __builder.AddAttribute(18, "ExtraContent", (RenderFragment)((__builder2) => {
                __builder2.AddMarkupContent(19, "<div class=\"extraImg\"><img alt=\"This is a title\" src=\"https://gw.alipayobjects.com/zos/rmsportal/RzwpdLnhmvDJToTdfDPe.png\"></div>");
            }));
            __builder.AddAttribute(20, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.OpenElement(21, "div");
                __builder2.AddAttribute(22, "class", "cardList");
                // AntList is generic over AccountPlan: it walks DataSource and invokes the
                // ChildContent template once per plan.
                __builder2.OpenComponent<AntDesign.AntList<AccountPlan>>(23);
                __builder2.AddAttribute(24, "DataSource", _data);
                __builder2.AddAttribute(25, "ItemLayout", AntDesign.ListItemLayout.Horizontal);
                __builder2.AddAttribute(26, "Grid", _listGridType);
                // The template maps each plan to its own fragment. The nested lambdas capture
                // context, so each card reads the fields of its own plan when it renders.
                __builder2.AddAttribute(27, "ChildContent", (RenderFragment<AccountPlan>)((context) => {
                    return (RenderFragment)((__builder3) => {
                        __builder3.OpenComponent<AntDesign.ListItem>(28);
                        __builder3.AddAttribute(29, "NoFlex", true);
                        __builder3.AddAttribute(30, "ChildContent", (RenderFragment)((__builder4) => {
                            __builder4.OpenComponent<AntDesign.Card>(31);
                            __builder4.AddAttribute(32, "Hoverable", true);
                            __builder4.AddAttribute(33, "Bordered", true);
                            __builder4.AddAttribute(34, "Class", "card");
                            __builder4.AddAttribute(35, "ActionTemplate", (RenderFragment)((__builder5) => {
                                __builder5.OpenElement(36, "div");
                                __builder5.AddAttribute(37, "class", "actionDiv");

                                // Only the exact, case-sensitive name Basic gets the Current
                                // label, so Standard and Premium take the else branch. The two
                                // branches use distinct sequence numbers, 38 and 39, so the diff
                                // can tell the alternatives apart when the result changes.
                                if (context.Name == "Basic")
                                {
                                    __builder5.AddMarkupContent(38, "<b>Current</b>");
                                }
                                else
                                {
                                    __builder5.AddMarkupContent(39, "<i>unavailable</i>");
                                }

                                __builder5.CloseElement();
                            }));
                            __builder4.AddAttribute(40, "ChildContent", (RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<AntDesign.CardMeta>(41);
                                __builder5.AddAttribute(42, "AvatarTemplate", (RenderFragment)((__builder6) => {
                                    __builder6.OpenElement(43, "img");
                                    __builder6.AddAttribute(44, "alt");
                                    __builder6.AddAttribute(45, "class", "cardAvatar");
                                    __builder6.AddAttribute(46, "src", context.Name);
                                    __builder6.CloseElement();
                                }));
                                __builder5.AddAttribute(47, "TitleTemplate", (RenderFragment)((__builder6) => {
                                    __builder6.OpenElement(48, "b");
                                    __builder6.AddContent(49, context.Name);
                                    __builder6.CloseElement();
                                }));
                                // The description sits in a Paragraph with Ellipsis set, so the
                                // Paragraph component truncates long plan lists.
                                __builder5.AddAttribute(50, "DescriptionTemplate", (RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<AntDesign.Paragraph>(51);
                                    __builder6.AddAttribute(52, "class", "item");
                                    __builder6.AddAttribute(53, "Ellipsis", true);
                                    __builder6.AddAttribute(54, "ChildContent", (RenderFragment)((__builder7) => {
                                        // The cast to MarkupString makes Blazor insert Description
                                        // as HTML instead of escaping it. That is what turns the
                                        // stored ul and li text into a rendered list.
                                        __builder7.AddContent(55, (Microsoft.AspNetCore.Components.MarkupString)context.Description);
                                    }));
                                    __builder6.CloseComponent();
                                }));
                                __builder5.CloseComponent();
                            }));
                            __builder4.CloseComponent();
                        }));
                        __builder3.CloseComponent();
                    });
                }));
                __builder2.CloseComponent();
                __builder2.CloseElement();
            }));
            __builder.CloseComponent();
        }

        /// <summary>
        /// The callback ignores its GlobalState argument because everything on this page comes from
        /// _data and fixed markup. A notification only needs to trigger a re-render.
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();
            // The callback is registered on every initialization and removed again in Dispose.
            state.Observe(observer = v => { StateHasChanged(); });
        }

        /// <summary>
        /// Holds the exact delegate that was passed to Observe. A freshly written lambda would be a
        /// different delegate instance, so Dispose needs this reference.
        /// </summary>
        private Action<GlobalState> observer;

        /// <summary>
        /// The framework calls this when the page leaves the render tree. It passes the same
        /// delegate that OnInitialized gave to Observe.
        /// </summary>
        public void Dispose() => state.Unobserve(observer);

        /// <summary>
        /// Plain data holder for one plan. Name is the card title and the key for the Current
        /// label, and Description holds raw HTML.
        /// </summary>
        public class AccountPlan
        {
            public string Name { get; set; }
            public string Description { get; set; }
            public float Price { get; set; }
        }
    }
}
