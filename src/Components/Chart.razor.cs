/*
 * Draws a card with "30 days" and "7 days" buttons and a line chart of daily comment, contact and
 * subscription counts for ProjectId, fetched through IProjectService. Reload does the work: it
 * fetches the stats, turns each series into one point per day, keeps the series named in Types,
 * and hands the array to the chart. Reload runs on initialization, on every parameter set and
 * after each button click. The isLoading flag shows a spinner in place of the chart during the
 * fetch.
 */
using AntDesign.Charts;
using DortaLia.Services;
using Microsoft.AspNetCore.Components;

namespace DortaLia.Components;

public class Chart : ComponentBase
{
    private bool isLoading;

    DortaLia.Services.UsageStatsResult data;
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        
        __builder.OpenComponent<AntDesign.Card>(0);
        __builder.AddAttribute(1, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<AntDesign.Button>(2);
            __builder2.AddAttribute(3, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (async () => {
// Days is set before Reload because FillIn reads it to decide how many points to build.
Days = 30;
StateHasChanged();
                        await Reload();
            } )));
            __builder2.AddAttribute(4, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.AddContent(5, "30 days");
            }));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(6, "\n            ");
            __builder2.OpenComponent<AntDesign.Button>(7);
            __builder2.AddAttribute(8, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (async () => {
Days = 7;
StateHasChanged();
                        await Reload();
            } )));
            __builder2.AddAttribute(9, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.AddContent(10, "7 days");
            }));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(11, "\n    ");
            __builder2.OpenComponent<AntDesign.Divider>(12);
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(13, "\n    \n    ");
            __builder2.OpenElement(14, "div");
            // When loading ends, the re-created Line gets the current chartdata through its Data
            // attribute.
            if(!isLoading){
            __builder2.OpenComponent<AntDesign.Charts.Line>(15);
            __builder2.AddAttribute(16, "Data", chartdata);
            __builder2.AddAttribute(17, "Config", chartconfig);
            __builder2.AddComponentReferenceCapture(18, (__value) => {
chart = (AntDesign.Charts.Line)__value;
            } );
            __builder2.CloseComponent();
} else {
            __builder2.OpenComponent<AntDesign.Spin>(19);
            __builder2.CloseComponent();
}
            __builder2.CloseElement();
        }));
        __builder.CloseComponent();
    }

    [Parameter]
    public bool IsLoading { get; set; }

    /// <summary>
    /// Builds Days points, oldest first: with Days = 3, x runs 2, 1, 0, giving two days ago,
    /// yesterday and today. Each day takes the first entry whose Date formats to the same "MM/dd",
    /// so the year is ignored. Days with no entry, or a null list, get value 0. The property names
    /// date, value and type must match the XField, YField and SeriesField in chartconfig.
    /// </summary>
    private object[] FillIn(List<UsageStats>? data, string type){
        return Enumerable.Range(0,Days).OrderByDescending(x => x).Select(x => {
                var date = DateTime.UtcNow.AddDays(x*-1);
                var stats = data?.FirstOrDefault(y => y.Date.ToString("MM/dd") == date.ToString("MM/dd"));
                if (stats!=null)
                {
                    return new { date = stats.Date.ToString("MM/dd"), value = stats.Count, type = type };
                }
                return new { date = date.ToString("MM/dd"), value = 0, type = type };

            })
            .ToArray();
        }
        private async Task Reload()
        {
            Console.WriteLine($"reload {ProjectId} {Days}");
            // A blank ProjectId leaves the chart and the loading flag untouched.
            if (!String.IsNullOrWhiteSpace(ProjectId))
            {
                isLoading = true;
                StateHasChanged();
                data = await projectService.GetStats(ProjectId);
                // Entries are compared exactly, without trimming, so "comment, contact" does not
                // select contact; without Types no series is selected.
                var types = (Types ?? "").Split(",");

                var comments = FillIn(data.Comments, "comment");
                Console.WriteLine(System.Text.Json.JsonSerializer.Serialize(comments));

                var contacts = FillIn(data.Contacts, "contact");
                Console.WriteLine(System.Text.Json.JsonSerializer.Serialize(contacts));


                var subscriptions = FillIn(data.Subscription, "subscription");
                Console.WriteLine(System.Text.Json.JsonSerializer.Serialize(subscriptions));

                // Union compares the anonymous points by value. Points from different series
                // differ in type, so all of them are kept.
                chartdata = new object[]{};
                if (types.Contains("comment"))
                {
                    chartdata = chartdata.Union(comments).ToArray();
                }

                if (types.Contains("contact"))
                {
                    chartdata = chartdata.Union(contacts).ToArray();
                }

                if (types.Contains("subscription"))
                {
                    chartdata = chartdata.Union(subscriptions).ToArray();
                }
                
                Console.WriteLine(System.Text.Json.JsonSerializer.Serialize(chartdata));
                // chart is null until the Line's reference capture has run at least once.
                if (chart != null)
                {
                    await chart.ChangeData(chartdata,false);

                }
                isLoading = false;
                StateHasChanged();
            }
        }
    
    [Parameter]
    public string? ProjectId { get; set; }
    
    [Parameter]
    public string? Types { get; set; }

    [Parameter]
    public int Days { get; set; } = 7;
    /// <summary>
    /// Starts empty, so the first render draws a Line with no points.
    /// </summary>
    private object[] chartdata = new object[] {};


    private Line chart;

    /// <summary>
    /// The field names here refer to the properties of the objects built in FillIn, so renaming one
    /// breaks the chart.
    /// </summary>
    private LineConfig chartconfig = new LineConfig {
    YField = "value",
    XField = "date",
    Name = "Line graph",
    SeriesField = "type",
    Theme = "dark",
    Legend = new AntDesign.Charts.Legend { Visible = true, Position = "right-center" },
};
/// <summary>
/// On first render Blazor calls OnInitializedAsync and then this method, so stats are fetched
/// twice.
/// </summary>
protected override async Task OnParametersSetAsync()
    {
        await Reload();
    }
    
    protected override async Task OnInitializedAsync()
    {
        await Reload();
    }
    
    [Inject]
    private IProjectService projectService { get; set; }
}
