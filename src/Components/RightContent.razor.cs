/*
 * Fills the right side of the header for authorized users with a project selector, a notifications
 * component and an avatar menu, and renders nothing for others. On initialization it subscribes to
 * GlobalState, keeping its project list in step with the state, and Dispose unsubscribes the same
 * delegate. Choosing a project writes its Id to State.ProjectId. The button shown when the list is
 * empty sets State.ShowDrawer. Avatar menu choices are turned into navigation calls.
 */
using AntDesign;
using AntDesign.ProLayout;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using DortaLia.Services;
using Project = DortaLia.Services.Project;

namespace DortaLia.Components
{
    public class RightContent: AntDomComponentBase
    {
        [Inject] protected EnvNavigationManager NavigationManager { get; set; }
        [Inject] protected IProjectService ProjectService { get; set; }

        [Inject]
        protected MessageService MessageService { get; set; }
        
        [Inject]
        protected GlobalState State { get; set; }

        [Inject] protected ILogger<RightContent> _logger { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // The lambda is stored in observer within the same expression, so Dispose can hand
            // Unobserve the same delegate instance. The callback replaces projects and re-renders,
            // but it only logs the new Gid; gid keeps the value read at initialization.
            State.Observe(observer = x =>
            {
                projects = x.Projects;
                Console.WriteLine($"current guid {gid},new guid {x.Gid}");

                StateHasChanged();
            });
            // Sets the "right" class that the Space in BuildRenderTree reads through
            // ClassMapper.Class.
            SetClassMap();
            

            gid = State.Gid;
            // Awaits the reload before copying State.Projects, so the first full render gets the
            // loaded list.
            await State.ReloadProjects();
            projects = State.Projects;
        }

        /// <summary>
        /// Kept so that Unobserve receives exactly the instance passed to Observe.
        /// </summary>
        private Action<GlobalState> observer;

        /// <summary>
        /// Unsubscribes before base disposal so that later state changes do not call
        /// StateHasChanged on a disposed component.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            State.Unobserve(observer);
            base.Dispose(disposing);
        }
        
        

        /// <summary>
        /// Starts as an empty list so the Select always gets a non-null DataSource.
        /// </summary>
        private List<Project> projects = new List<Project>();

        protected void SetClassMap()
        {
            ClassMapper.Clear()
                .Add("right");
        }

        /// <summary>
        /// The Key values are what HandleSelectUser switches on. The divider has no key, so it
        /// matches no case.
        /// </summary>
        public AvatarMenuItem[] AvatarMenuItems { get; set; } = new AvatarMenuItem[]
        {
            new AvatarMenuItem() { Key = "setting", IconType = "setting", Option = "setting" },
            new AvatarMenuItem() { IsDivider = true },
            new AvatarMenuItem() { Key = "logout", IconType = "logout", Option = "logout" }
        };


        /// <summary>
        /// Keys that match no case are ignored. Logout goes through NavigateToLogout rather than a
        /// plain navigation.
        /// </summary>
        public void HandleSelectUser(MenuItem item)
        {
            switch (item.Key)
            {
                case "center":
                    NavigationManager.NavigateTo("/account/center");
                    break;
                case "setting":
                    NavigationManager.NavigateTo($"/account/");
                    break;
                case "logout":
                    NavigationManager.NavigateToLogout("/authentication/logout");
                    break;
            }
        }

        public async Task handleProjectChange(Project value)
        {
            
            _logger.LogInformation($"project changed to {value}");
            // Other components observing GlobalState can react to this change. No local field
            // changes here.
            State.ProjectId = value.Id;
        }

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<Microsoft.AspNetCore.Components.Authorization.AuthorizeView>(0);
            __builder.AddAttribute(1, "Authorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) => (__builder2) => {
                __builder2.OpenComponent<AntDesign.Space>(2);
                __builder2.AddAttribute(3, "Class", ClassMapper.Class);
                __builder2.AddAttribute(4, "Size", (OneOf.OneOf<string, (string, string)>)"24");
                __builder2.AddAttribute(5, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<AntDesign.SpaceItem>(6);
                    __builder3.AddAttribute(7, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<AntDesign.Select<string, Project>>(8);
                        __builder4.AddAttribute(9, "DataSource", projects);
                        __builder4.AddAttribute(10, "LabelName", "Name");
                        __builder4.AddAttribute(11, "ValueName", "Id");
                        __builder4.AddAttribute(12, "DefaultActiveFirstOption", true);
                        __builder4.AddAttribute(13, "Style", "width:220px;");
                        // The dropdown's open state is controlled here. OnFocus is an
                        // EventCallback bound to this component, so Blazor re-renders afterwards.
                        // OnBlur is a plain Action, so its false value reaches the Select only on
                        // the next render.
                        __builder4.AddAttribute(14, "Open", visible);
                        __builder4.AddAttribute(15, "OnFocus", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => {
                            visible = true;
                        }));
                        __builder4.AddAttribute(16, "OnBlur", (Action)(() => {
                            visible = false;
                        }));
                        __builder4.AddAttribute(17, "Placeholder", "Select a project");
                        // Falls back to an empty string when the list is null or empty.
                        __builder4.AddAttribute(18, "DefaultValue", projects != null && projects.Any() ? projects.FirstOrDefault()?.Id : "");
                        __builder4.AddAttribute(19, "OnSelectedItemChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Project>(this, handleProjectChange));
                        __builder4.AddAttribute(20, "NotFoundContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddMarkupContent(21, "\n                        No project yet \n                            ");
                            __builder5.OpenComponent<AntDesign.Button>(22);
                            __builder5.AddAttribute(23, "Icon", "plus");
                            __builder5.AddAttribute(24, "Type", "primary");
                            // Runs open(), which closes the dropdown and asks for the drawer
                            // through shared state.
                            __builder5.AddAttribute(25, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (_) => {
                                open();
                            }));
                            __builder5.AddAttribute(26, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.AddContent(27, "New account");
                            }));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(28, "\n            ");
                    __builder3.OpenComponent<AntDesign.SpaceItem>(29);
                    __builder3.AddAttribute(30, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<DortaLia.Components.GlobalHeader.Notifications>(31);
                        // Passes the Gid captured once at initialization.
                        __builder4.AddAttribute(32, "Gid", gid);
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(33, "\n            ");
                    __builder3.OpenComponent<AntDesign.SpaceItem>(34);
                    __builder3.AddAttribute(35, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<AntDesign.ProLayout.AvatarDropdown>(36);
                        __builder4.AddAttribute(37, "Name", AuthenticationStateHelper.FormattedName(context));
                        __builder4.AddAttribute(38, "Avatar", "");
                        __builder4.AddAttribute(39, "MenuItems", AvatarMenuItems);
                        __builder4.AddAttribute(40, "OnItemSelected", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<MenuItem>(this, HandleSelectUser));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
            }));
            // Unauthorized users see nothing in this area.
            __builder.AddAttribute(41, "NotAuthorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) => (__builder2) => {
            }));
            __builder.CloseComponent();
        }

        /// <summary>
        /// Read once from State.Gid in OnInitializedAsync.
        /// </summary>
        private Guid gid;

        /// <summary>
        /// Bound to the Select's Open attribute. Focus sets it and blur clears it.
        /// </summary>
        private bool visible;

        /// <summary>
        /// Closes the dropdown first so it does not stay open over the drawer that State.ShowDrawer
        /// requests.
        /// </summary>
        private void open()
        {
            visible = false;
           State.ShowDrawer = true;
           _logger.LogInformation("Set state to visible");
        }

        private void close()
        {
            visible = false;
        }
    }
}
