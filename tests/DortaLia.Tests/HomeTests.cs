using AntDesign;
using Bunit;
using DortaLia.Components;
using DortaLia.Models;
using DortaLia.Pages.Home;
using DortaLia.Services;
using Xunit;
using Account = DortaLia.Pages.Account.Index;

namespace DortaLia.Tests;

public class HomeTests : TestBase
{
    private static readonly string Today = DateTime.UtcNow.ToString("MM/dd");

    private void AnswerStats() => Api.Answers["GET /stats?projectId=p1"] = new UsageStatsResult
    {
        Comments = new() { new UsageStats { Date = DateTime.UtcNow, Count = 3 } },
        Contacts = new() { new UsageStats { Date = DateTime.UtcNow.AddDays(-1), Count = 2 } },
        Subscription = new() { new UsageStats { Date = DateTime.UtcNow.AddDays(-40), Count = 9 } },
    };

    [Fact]
    public async Task Dashboard_charts_a_point_a_day_for_each_series_of_the_selected_project()
    {
        AnswerStats();
        await LoadProjects();
        var cut = Render<Dashboard>();
        cut.WaitForAssertion(() => Assert.Equal(21, cut.FindAll(".line-chart tbody tr").Count));
        var rows = cut.FindAll(".line-chart tbody tr").Select(r => r.TextContent).ToList();
        Assert.Equal(Today + "3comment", rows[6]);
        Assert.Equal(DateTime.UtcNow.AddDays(-1).ToString("MM/dd") + "2contact", rows[12]);
        Assert.All(rows.Skip(14), r => Assert.EndsWith("0subscription", r));

        cut.FindAll("button").First(b => b.TextContent.Trim() == "30 days").Click();
        cut.WaitForAssertion(() => Assert.Equal(90, cut.FindAll(".line-chart tbody tr").Count));
    }

    [Fact]
    public async Task Dashboard_follows_the_project_picked_in_the_header()
    {
        AnswerStats();
        Api.Answers["GET /stats?projectId=p2"] = new UsageStatsResult();
        await LoadProjects();
        var cut = Render<Dashboard>();
        await cut.InvokeAsync(() => State.ProjectId = "p2");
        cut.WaitForAssertion(() => Assert.Contains("GET /stats?projectId=p2", Api.Requests));
    }

    [Fact]
    public void Chart_without_types_draws_no_series_instead_of_failing()
    {
        AnswerStats();
        var cut = Render<Chart>(p => p.Add(x => x.ProjectId, "p1"));
        cut.WaitForAssertion(() => Assert.Single(cut.FindAll(".line-chart")));
        Assert.Empty(cut.FindAll(".line-chart tbody tr"));
    }

    private static NoticeResult Notices(params NoticeItem[] items) => new() { TotalCount = 12, Data = items.ToList() };

    [Fact]
    public void Notifications_filter_mark_one_and_mark_the_selection_as_read()
    {
        Api.Answers["GET /notification/list?pageIndex=1&pageSize=10&read=False"] = Notices(
            new NoticeItem { Id = "n1", Title = "First" }, new NoticeItem { Id = "n2", Title = "Second" }, new NoticeItem { Id = "n3", Title = "Third" });
        Api.Answers["GET /notification/list?pageIndex=1&pageSize=10&read=True"] = Notices(new NoticeItem { Id = "n4", Title = "Seen", Read = true });
        Api.Answers["GET /notification/list?pageIndex=1&pageSize=10"] = Notices();
        var cut = Render<Notifications>();
        cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll("tbody tr").Count));

        cut.FindAll("tbody button")[0].Click();
        cut.WaitForAssertion(() => Assert.Contains("POST /notification/read {\"ids\":[\"n1\"]}", Api.Requests));

        foreach (var box in cut.FindAll("tbody input[type=checkbox]")) box.Change(true);
        cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll(".ant-tag").Count));
        cut.Find(".ant-tag .anticon-close").Click();
        cut.FindAll("button").Last(b => b.TextContent.Trim() == "Mark as read").Click();
        cut.WaitForAssertion(() => Assert.Contains("POST /notification/read {\"ids\":[\"n2\",\"n3\"]}", Api.Requests));

        cut.FindAll("button").First(b => b.TextContent.Trim() == "Read").Click();
        cut.WaitForAssertion(() => Assert.Contains("Seen", cut.Markup));
        Assert.Empty(cut.FindAll("tbody button"));
        cut.FindAll("button").First(b => b.TextContent.Trim() == "All").Click();
        cut.WaitForAssertion(() => Assert.Equal("GET /notification/list?pageIndex=1&pageSize=10", Api.Requests.Last()));
    }

    [Fact]
    public void Messages_filter_and_mark_one_and_the_selection_as_read()
    {
        Api.Answers["GET /messages/list?pageIndex=1&pageSize=10&read=False"] = Notices(new NoticeItem { Id = "s1", Title = "Welcome" }, new NoticeItem { Id = "s2", Title = "Plan" });
        Api.Answers["GET /messages/list?pageIndex=1&pageSize=10&read=True"] = Notices(new NoticeItem { Id = "s3", Title = "Old", Read = true });
        var cut = Render<Messages>();
        cut.WaitForAssertion(() => Assert.Contains("Welcome", cut.Markup));

        cut.FindAll("tbody button")[1].Click();
        cut.WaitForAssertion(() => Assert.Contains("POST /messages/read {\"ids\":[\"s2\"]}", Api.Requests));
        foreach (var box in cut.FindAll("tbody input[type=checkbox]")) box.Change(true);
        cut.FindAll("button").Last(b => b.TextContent.Trim() == "Mark as read").Click();
        cut.WaitForAssertion(() => Assert.Contains("POST /messages/read {\"ids\":[\"s1\",\"s2\"]}", Api.Requests));

        cut.FindAll("button").First(b => b.TextContent.Trim() == "Read").Click();
        cut.WaitForAssertion(() => Assert.Contains("Old", cut.Markup));
    }

    [Fact]
    public void NewMessage_sends_the_text_to_the_system()
    {
        var cut = Render<NewMessage>();
        cut.Find("button").Click();
        cut.Find("textarea").Input("Please add a feature");
        cut.Find("textarea").Change("Please add a feature");
        cut.FindAll("button").First(b => b.TextContent.Trim() == "Send").Click();
        cut.WaitForAssertion(() => Assert.Contains("POST /message {\"text\":\"Please add a feature\"}", Api.Requests));
    }

    [Fact]
    public void Account_shows_the_three_plans_with_basic_current()
    {
        var cut = Render<Account>();
        Assert.Equal(new[] { "Basic", "Standard", "Premium" }, cut.FindAll(".ant-card-meta-title b").Select(b => b.TextContent));
        Assert.Equal(new[] { "Current", "unavailable", "unavailable" }, cut.FindAll(".actionDiv").Select(d => d.TextContent));
    }
}
