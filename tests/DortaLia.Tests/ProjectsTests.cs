/*
 * Tests the project pages by rendering them over TestBase's fake API, driving them with clicks or
 * by setting parameters and instance fields directly, then checking the recorded request strings
 * and the navigation URI. The fake answers only keys present when a request arrives: an unanswered
 * GET gets 404 and any other method an empty 200. Saves and reloads finish after the click
 * returns, so those checks use WaitForAssertion.
 */
using AntDesign;
using Bunit;
using DortaLia.Components;
using DortaLia.Pages.Projects;
using Xunit;

namespace DortaLia.Tests;

public class ProjectsTests : TestBase
{
    [Fact]
    public void ProjectAdd_refuses_an_empty_field_then_saves_reloads_and_opens_success()
    {
        Api.Answers["POST /projects"] = new { Id = "p3", Name = "News" };
        var cut = Render<ProjectAdd>();
        cut.Find("button.ant-btn-primary").Click();
        // The first click, with every field empty, must send no POST at all.
        Assert.DoesNotContain(Api.Requests, r => r.StartsWith("POST"));

        cut.Instance.Project = new ProjectAdd.NewProject { Name = "News", Url = "news.example", Description = "A news site" };
        cut.Find("button.ant-btn-primary").Click();

        cut.WaitForAssertion(() => Assert.EndsWith("/projects/p3/success", Uri));
        cut.WaitForAssertion(() => Assert.Contains("POST /projects {\"name\":\"News\",\"url\":\"https://news.example\",\"description\":\"A news site\"}", Api.Requests));
        cut.WaitForAssertion(() => Assert.Equal("GET /projects", Api.Requests.Last()));
    }

    [Fact]
    public async Task ProjectAdd_gives_the_button_back_after_a_failed_save_and_keeps_a_typed_scheme_once()
    {
        var cut = Render<ProjectAdd>(p => p.Add(x => x.Project, new ProjectAdd.NewProject { Name = "News", Url = "https://news.example", Description = "A news site" }));
        // No POST answer is set yet, so the empty 200 body fails to parse as JSON, and that
        // JsonException comes out of ClickAsync.
        await Assert.ThrowsAnyAsync<System.Text.Json.JsonException>(() => cut.Find("button.ant-btn-primary").ClickAsync(new()));
        // No spinner is left after the failure, so the button can be used again.
        Assert.Empty(cut.FindAll(".ant-spin"));

        Api.Answers["POST /projects"] = new { Id = "p3" };
        cut.Find("button.ant-btn-primary").Click();
        cut.WaitForAssertion(() => Assert.EndsWith("/projects/p3/success", Uri));
        Assert.All(Api.Requests.Where(r => r.StartsWith("POST")), r => Assert.Contains("\"url\":\"https://news.example\"", r));
    }

    [Fact]
    public void ProjectAdd_in_the_drawer_lowers_the_drawer_flag_instead_of_navigating()
    {
        Api.Answers["POST /projects"] = new { Id = "p3" };
        State.ShowDrawer = true;
        var start = Uri;
        // The values are arbitrary; only FromDrawer decides whether the page navigates or clears
        // State.ShowDrawer.
        var cut = Render<ProjectAdd>(p => p.Add(x => x.FromDrawer, true).Add(x => x.Project, new ProjectAdd.NewProject { Name = "a", Url = "b", Description = "c" }));
        cut.Find("button.ant-btn-primary").Click();
        cut.WaitForAssertion(() => Assert.False(State.ShowDrawer));
        Assert.Equal(start, Uri);
    }

    [Fact]
    public async Task List_shows_a_card_per_project_deletes_after_confirmation_and_edits()
    {
        await LoadProjects();
        var cut = Render<List>();
        Assert.Contains("Blog", cut.Markup);
        Assert.Contains("https://shop.example", cut.Markup);

        // Index 1 is Shop (p2), the second card in the default GET /projects answer; confirming
        // goes through the renderer's dispatcher.
        await cut.InvokeAsync(() => cut.FindComponents<Popconfirm>()[1].Instance.OnConfirm.InvokeAsync(null));
        cut.WaitForAssertion(() => Assert.Contains("DELETE /projects/p2", Api.Requests));
        cut.WaitForAssertion(() => Assert.Equal("GET /projects", Api.Requests.Last()));

        cut.FindAll(".anticon-edit")[0].Click();
        Assert.EndsWith("/projects/p1/edit", Uri);
    }

    [Theory]
    [InlineData("https://blog.example", "blog.example")]
    [InlineData("http://blog.example", "http://blog.example")]
    public void ProjectEdit_loads_the_project_without_its_https_scheme_and_saves_it_back(string url, string shown)
    {
        Api.Answers["GET /projects/p1"] = new { Id = "p1", Name = "Blog", Url = url, Description = "My blog" };
        var cut = Render<ProjectEdit>(p => p.Add(x => x.ProjectId, "p1"));
        cut.WaitForAssertion(() => Assert.Equal(shown, cut.FindAll("input")[1].GetAttribute("value")));

        cut.Instance.Project.Description = "Edited";
        cut.Find("button.ant-btn-primary").Click();

        cut.WaitForAssertion(() => Assert.EndsWith("/projects/list", Uri));
        cut.WaitForAssertion(() => Assert.Contains("PATCH /projects/p1 {\"name\":\"Blog\",\"url\":\"" + url + "\",\"description\":\"Edited\"}", Api.Requests));
    }

    [Fact]
    public async Task ProjectDetail_shows_the_selected_and_the_routed_project()
    {
        await LoadProjects();
        // LoadProjects selects p1, so the markup names both the selected project (p1) and the
        // routed one (p2).
        var cut = Render<ProjectDetail>(p => p.Add(x => x.id, "p2"));
        Assert.Contains("project p1 p2", cut.Markup);
        // Changing the project after the pages are disposed must not throw.
        await LeaveAndPickAnotherProject();
    }

    [Fact]
    public void Success_shows_the_created_project()
    {
        Api.Answers["GET /projects/p3"] = new { Id = "p3", Name = "News", Url = "https://news.example", Description = "A news site" };
        var cut = Render<Success>(p => p.Add(x => x.id, "p3"));
        cut.WaitForAssertion(() => Assert.Contains("https://news.example", cut.Markup));
        cut.Find("button.ant-btn-primary").Click();
        Assert.EndsWith("/projects/list", Uri);
    }
}
