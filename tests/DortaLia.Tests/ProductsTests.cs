using AntDesign;
using Bunit;
using DortaLia.Components;
using DortaLia.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using Comment = DortaLia.Services.Comment;

namespace DortaLia.Tests;

public class ProductsTests : TestBase
{
    /// <summary>
    /// Runs the confirm callback through the renderer's dispatcher, because the delete it starts
    /// re-renders the page and that must happen on the renderer's thread.
    /// </summary>
    private static Task Confirm(IRenderedComponent<Popconfirm> popconfirm) => popconfirm.InvokeAsync(() => popconfirm.Instance.OnConfirm.InvokeAsync(null));

    [Fact]
    public async Task Comments_list_shows_the_pages_and_a_selected_pages_threads_and_deletes_a_comment()
    {
        await LoadProjects();
        // The page name is a full URL, and the card title is expected to show it, so "/first.html"
        // is found in the title.
        Api.Answers["GET /comments/pages?projectId=p1"] = new[] { new CommentPage { Id = "pg1", Name = "https://blog.example/first.html" } };
        // The reply c2 comes before its parent c1 and the threads are out of date order, so the
        // list must nest by Reply and sort by itself. TotalCount counts the reply too.
        Api.Answers["GET /comments?projectId=p1&page=pg1"] = new CommentResult
        {
            TotalCount = 3,
            Data = new()
            {
                new Comment { Id = "c2", From = "Bob", Text = "Thanks Ann", Reply = "c1", Date = new DateTime(2026, 12, 11) },
                new Comment { Id = "c3", From = "Cid", Text = "Later", Date = new DateTime(2026, 12, 12) },
                new Comment { Id = "c1", From = "Ann", Text = "Great post", Date = new DateTime(2026, 12, 10) },
            },
        };
        var cut = Render<Pages.Products.Comments.List>();
        cut.WaitForAssertion(() => Assert.Contains("/first.html", cut.Find(".ant-card-meta-title").TextContent));

        cut.FindAll("button").First(b => b.TextContent.Trim() == "select").Click();
        // Three comments give two top-level items, because c2 sits under c1 and not in its own
        // item.
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll(".ant-list-items > .ant-list-item").Count(i => i.QuerySelector(".comment") != null)));
        var threads = cut.FindComponent<CommentsList>().FindAll(".ant-list-item > .comment");
        // Ann (10th) comes before Cid (12th) even though the server sent c3 first, so threads run
        // oldest first.
        Assert.Equal("Ann", threads[0].QuerySelector(".authorname")!.TextContent);
        Assert.Equal("Bob", threads[0].QuerySelector(".children .comment .authorname")!.TextContent);
        Assert.Equal("Cid", threads[1].QuerySelector(".authorname")!.TextContent);

        // Deletes the nested reply, found by its comment id rather than its position on the page.
        await Confirm(cut.FindComponents<CommentComponent>().Single(c => c.Instance.context.Id == "c2").FindComponent<Popconfirm>());
        cut.WaitForAssertion(() => Assert.Contains("DELETE /comments?projectId=p1&page=pg1&id=c2", Api.Requests));
        // After the delete the same page's comments are fetched again, and that must be the last
        // request.
        cut.WaitForAssertion(() => Assert.Equal("GET /comments?projectId=p1&page=pg1", Api.Requests.Last()));
    }

    [Fact]
    public async Task Comments_integration_gives_the_client_id_key_and_a_snippet_with_the_page_and_copies_it()
    {
        await LoadProjects();
        Api.Answers["GET /projects/p1/integration"] = new ProjectIntegration("p1", "k1");
        var cut = Render<Pages.Products.Comments.Integration>();
        // The integration loads asynchronously, so wait until the key shows in the snippet.
        cut.WaitForAssertion(() => Assert.Contains("clientKey=\"k1\"", cut.Find("textarea").GetAttribute("value")));
        var snippet = cut.Find("textarea").GetAttribute("value")!;
        Assert.Contains("id=\"just-comment\"", snippet);
        Assert.Contains("clientId=\"p1\"", snippet);
        // The page attribute uses single quotes around a placeholder the user replaces.
        Assert.Contains("page='link_to_page.html'", snippet);
        // With the "dev" environment from TestBase, the bundle comes from localhost. The "prod"
        // case is in the Protect test.
        Assert.EndsWith("<script src=\"http://localhost:8083/bundle.js\" defer async></script>", snippet);

        // The third button in the code box is the copy button.
        cut.FindAll(".code button")[2].Click();
        // The snippet goes to the clipboard exactly as it is shown.
        Assert.Contains(Js.Calls, c => c.Identifier == "navigator.clipboard.writeText" && (string)c.Args![0]! == snippet);
    }

    [Fact]
    public async Task Protect_integration_gives_the_protect_widget_without_a_page()
    {
        // This is the last AppSettings registered, so it is the one resolved, which switches this
        // test to "prod".
        Services.AddSingleton(new AppSettings { Env = "prod" });
        await LoadProjects();
        Api.Answers["GET /projects/p1/integration"] = new ProjectIntegration("p1", "k1");
        var cut = Render<Pages.Products.Protect.Integration>();
        cut.WaitForAssertion(() => Assert.Contains("just-protect", cut.Find("textarea").GetAttribute("value")));
        Assert.DoesNotContain("page=", cut.Find("textarea").GetAttribute("value"));
        Assert.Contains("https://cdn.widgets.example/protect-widget/bundle.js", cut.Find("textarea").GetAttribute("value"));
        // Changing the project after leaving must not reach the disposed page.
        await LeaveAndPickAnotherProject();
    }

    [Theory]
    [InlineData(typeof(Pages.Products.Comments.Dashboard), "comment")]
    [InlineData(typeof(Pages.Products.Contact.Dashboard), "contact")]
    [InlineData(typeof(Pages.Products.Subscribe.Dashboard), "subscription")]
    [InlineData(typeof(Pages.Products.Protect.Dashboard), "protect")]
    public async Task Product_dashboards_chart_their_own_series_of_the_selected_project(Type page, string series)
    {
        await LoadProjects();
        // Empty stats, so every chart row should show a zero.
        Api.Answers["GET /stats?projectId=p1"] = new UsageStatsResult();
        // The page type is a parameter, so the page is rendered through a builder and not the
        // generic Render.
        var cut = Render(builder => { builder.OpenComponent(0, page); builder.CloseComponent(); });
        cut.WaitForAssertion(() => Assert.Contains("GET /stats?projectId=p1", Api.Requests));
        Assert.Equal(series, cut.FindComponent<Chart>().Instance.Types);
        // Each row ends with its count, zero, followed by the series name.
        Assert.All(cut.FindAll(".line-chart tbody tr"), r => Assert.EndsWith("0" + series, r.TextContent));
        await LeaveAndPickAnotherProject();
    }

    [Fact]
    public async Task Contact_list_pages_through_the_server_shows_line_breaks_and_deletes()
    {
        await LoadProjects();
        // 12 contacts at 10 per page make two pages. Page 2 is answered separately.
        Api.Answers["GET /contacts?pageIndex=1&pageSize=10&projectId=p1"] = new ContactResult
        {
            TotalCount = 12,
            Data = new() { new Contact { Id = "m1", Text = "Hello<br />Second <b>line</b>" }, new Contact { Id = "m2", Text = "Prices" } },
        };
        Api.Answers["GET /contacts?pageIndex=2&pageSize=10&projectId=p1"] = new ContactResult { TotalCount = 12, Data = new() { new Contact { Id = "m11", Text = "Eleventh" } } };
        var cut = Render<Pages.Products.Contact.List>();
        cut.WaitForAssertion(() => Assert.Contains("Prices", cut.Markup));
        // The header shows only the text before the first line break.
        Assert.Equal("Hello", cut.Find(".ant-collapse-header").TextContent.Trim());
        // The body keeps <br /> as a line break but encodes any other markup.
        Assert.Contains("<p>Hello<br />Second &lt;b&gt;line&lt;/b&gt;</p>", cut.Markup);

        cut.Find(".ant-pagination-item-2").Click();
        cut.WaitForAssertion(() => Assert.Contains("Eleventh", cut.Markup));

        // On page 2 the first Popconfirm belongs to m11.
        await Confirm(cut.FindComponents<Popconfirm>()[0]);
        cut.WaitForAssertion(() => Assert.Contains("DELETE /contacts?projectId=p1&id=m11", Api.Requests));
        // After the delete the list reloads page 2, not page 1.
        cut.WaitForAssertion(() => Assert.Equal("GET /contacts?pageIndex=2&pageSize=10&projectId=p1", Api.Requests.Last()));
        await LeaveAndPickAnotherProject();
    }

    [Fact]
    public async Task Contact_list_deletes_the_selection_less_a_removed_tag()
    {
        await LoadProjects();
        Api.Answers["GET /contacts?pageIndex=1&pageSize=10&projectId=p1"] = new ContactResult
        {
            TotalCount = 3,
            Data = new() { new Contact { Id = "m1", Text = "One" }, new Contact { Id = "m2", Text = "Two" }, new Contact { Id = "m3", Text = "Three" } },
        };
        var cut = Render<ContactList>(p => p.Add(x => x.ProjectId, "p1"));
        cut.WaitForAssertion(() => Assert.Contains("Three", cut.Markup));
        // Ticks all three rows, which gives one tag per selected contact.
        foreach (var box in cut.FindAll("tbody input[type=checkbox]")) box.Change(true);
        // Closing the second tag (m2) takes it out of the selection.
        cut.FindAll(".ant-tag .anticon-close")[1].Click();
        Assert.Equal(new[] { "m1", "m3" }, cut.FindAll(".ant-tag").Select(t => t.TextContent.Trim()));

        await Confirm(cut.FindComponents<Popconfirm>().Last());
        // One DELETE per remaining id, in selection order. None is sent for m2.
        cut.WaitForAssertion(() => Assert.Equal(new[] { "DELETE /contacts?projectId=p1&id=m1", "DELETE /contacts?projectId=p1&id=m3" }, Api.Requests.Where(r => r.StartsWith("DELETE"))));
        // The selection is empty once the deletes finish.
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".ant-tag")));
    }

    [Fact]
    public async Task Subscribe_list_pages_deletes_one_and_the_selection_and_downloads_the_emails()
    {
        await LoadProjects();
        // A subscription's Id is its email address.
        Api.Answers["GET /subscriptions?pageIndex=1&pageSize=10&projectId=p1"] = new SubscriptionResult
        {
            TotalCount = 2,
            Data = new() { new Subscription { Id = "ann@mail.example" }, new Subscription { Id = "bob@mail.example" } },
        };
        Api.Answers["GET /subscriptions/download?projectId=p1"] = new[] { "ann@mail.example", "bob@mail.example" };
        var cut = Render<Pages.Products.Subscribe.List>();
        cut.WaitForAssertion(() => Assert.Contains("bob@mail.example", cut.Markup));

        // The second row's Popconfirm deletes bob.
        await Confirm(cut.FindComponents<Popconfirm>()[1]);
        cut.WaitForAssertion(() => Assert.Contains("DELETE /subscriptions?projectId=p1&id=bob@mail.example", Api.Requests));

        // The list is answered with both emails again, so the first checkbox is still ann.
        cut.FindAll("tbody input[type=checkbox]")[0].Change(true);
        // The last Popconfirm deletes the selection.
        await Confirm(cut.FindComponents<Popconfirm>().Last());
        cut.WaitForAssertion(() => Assert.Contains("DELETE /subscriptions?projectId=p1&id=ann@mail.example", Api.Requests));

        cut.FindAll("button").Last().Click();
        cut.WaitForAssertion(() => Assert.Contains(Js.Calls, c => c.Identifier == "blazorDownloadFileFast.download"));
        var download = Js.Calls.Single(c => c.Identifier == "blazorDownloadFileFast.download");
        Assert.Equal("example.txt", download.Args![0]);
        // The file is UTF-8, one email per line joined by CRLF, with no trailing line break.
        Assert.Equal("ann@mail.example\r\nbob@mail.example", System.Text.Encoding.UTF8.GetString((byte[])download.Args[1]!));
    }
}
