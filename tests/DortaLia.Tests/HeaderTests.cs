using AntDesign;
using Bunit;
using DortaLia.Components;
using DortaLia.Models;
using DortaLia.Services;
using DortaLia.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using HeaderNotifications = DortaLia.Components.GlobalHeader.Notifications;

namespace DortaLia.Tests;

public class HeaderTests : TestBase
{
    public HeaderTests()
    {
        Api.Answers["GET /notification"] = new[]
        {
            new NoticeItem { Id = "n1", Title = "New comment", Description = "Ann wrote", Type = "comments" },
            new NoticeItem { Id = "n2", Title = "Old", Description = "Seen", Type = "comments", Read = true },
            new NoticeItem { Id = "n3", Title = "New subscriber", Description = "Bob", Type = "subscribe" },
        };
    }

    [Fact]
    public void A_signed_out_visitor_is_sent_to_sign_in()
    {
        User.SetNotAuthorized();
        var signIn = new SignInService();
        Services.AddOidcAuthentication(options => { });
        Services.AddSingleton<IRemoteAuthenticationService<RemoteAuthenticationState>>(signIn);
        Render<App>();
        Assert.EndsWith("/authentication/login", Uri);
        Assert.True(signIn.Started);
    }

    [Fact]
    public void EnvNavigationManager_serves_the_app_under_app_in_prod_only()
    {
        Services.AddSingleton(new AppSettings { Env = "prod" });
        Services.GetRequiredService<EnvNavigationManager>().NavigateTo("/home/dashboard");
        Assert.Equal("http://localhost/app/home/dashboard", Uri);
    }

    [Fact]
    public async Task Header_shows_the_user_and_the_projects_and_its_menu_opens_settings_and_signs_out()
    {
        var cut = Render<RightContent>();
        Assert.Contains("Ada Lovelace", cut.Markup);
        cut.WaitForAssertion(() => Assert.Equal("p1", State.ProjectId));

        await cut.InvokeAsync(() => cut.Instance.handleProjectChange(new Project { Id = "p2" }));
        Assert.Equal("p2", State.ProjectId);

        await cut.InvokeAsync(() => cut.Instance.HandleSelectUser(new MenuItem { Key = "setting" }));
        Assert.EndsWith("/account/", Uri);
        await cut.InvokeAsync(() => cut.Instance.HandleSelectUser(new MenuItem { Key = "logout" }));
        Assert.EndsWith("/authentication/logout", Uri);
    }

    [Fact]
    public void Picking_a_project_does_not_wait_on_an_observer_that_is_still_busy()
    {
        var busy = new TaskCompletionSource();
        State.Observe(async (GlobalState _) => await busy.Task);
        var pick = Task.Run(() => State.ProjectId = "p2");
        var picked = pick.Wait(TimeSpan.FromSeconds(5));
        busy.SetResult();
        Assert.True(picked);
    }

    [Fact]
    public async Task Layout_shows_ProjectAdd_in_the_drawer_while_the_state_asks_for_it()
    {
        var cut = Render<MainLayout>(p => p.Add(x => x.Body, "page"));
        var drawer = cut.FindComponent<Drawer>();
        Assert.False(drawer.Instance.Visible);
        Assert.True(drawer.FindComponent<ProjectAdd>().Instance.FromDrawer);
        await cut.InvokeAsync(() => State.ShowDrawer = true);
        Assert.True(drawer.Instance.Visible);
    }

    [Fact]
    public void Notifications_count_the_unread_group_by_type_and_mark_read()
    {
        var cut = Render<HeaderNotifications>(p => p.Add(x => x.Gid, Guid.NewGuid()));
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindComponent<Badge>().Instance.Count));
        cut.Find("div").Click();
        cut.WaitForAssertion(() => Assert.Contains("comments (1)", cut.Markup));
        Assert.Contains("subscribe (1)", cut.Markup);

        cut.Find(".ant-list-item").Click();
        cut.WaitForAssertion(() => Assert.Contains("POST /notification/read {\"ids\":[\"n1\"]}", Api.Requests));
        cut.FindAll("button").First(b => b.TextContent.Contains("Clear comments")).Click();
        cut.WaitForAssertion(() => Assert.Contains("PATCH /notification/all/comments", Api.Requests));
        cut.FindAll("button").First(b => b.TextContent.Contains("View more")).Click();
        Assert.EndsWith("/home/notifications", Uri);
    }

    [Fact]
    public void Notifications_load_again_only_when_the_gid_changes()
    {
        var gid = Guid.NewGuid();
        var cut = Render<HeaderNotifications>(p => p.Add(x => x.Gid, gid));
        cut.Render(p => p.Add(x => x.Gid, gid));
        cut.WaitForAssertion(() => Assert.Single(Api.Requests, "GET /notification"));
        cut.Render(p => p.Add(x => x.Gid, Guid.NewGuid()));
        cut.WaitForAssertion(() => Assert.Equal(2, Api.Requests.Count(r => r == "GET /notification")));
    }

    /// <summary>
    /// Takes the place of the browser's sign-in script.
    /// </summary>
    private class SignInService : IRemoteAuthenticationService<RemoteAuthenticationState>
    {
        public bool Started { get; private set; }

        public Task<RemoteAuthenticationResult<RemoteAuthenticationState>> SignInAsync(RemoteAuthenticationContext<RemoteAuthenticationState> context)
        {
            Started = true;
            return Task.FromResult(new RemoteAuthenticationResult<RemoteAuthenticationState> { Status = RemoteAuthenticationStatus.Redirect });
        }

        public Task<RemoteAuthenticationResult<RemoteAuthenticationState>> CompleteSignInAsync(RemoteAuthenticationContext<RemoteAuthenticationState> context) => throw new NotImplementedException();
        public Task<RemoteAuthenticationResult<RemoteAuthenticationState>> SignOutAsync(RemoteAuthenticationContext<RemoteAuthenticationState> context) => throw new NotImplementedException();
        public Task<RemoteAuthenticationResult<RemoteAuthenticationState>> CompleteSignOutAsync(RemoteAuthenticationContext<RemoteAuthenticationState> context) => throw new NotImplementedException();
    }
}
