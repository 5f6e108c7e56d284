// Stand-in for AntDesign.Charts' LineConfig and Legend: the settings that the app's Chart sets.
namespace AntDesign.Charts;

public class LineConfig
{
    public string XField { get; set; }
    public string YField { get; set; }
    public string SeriesField { get; set; }
    public string Name { get; set; }
    public string Theme { get; set; }
    public Legend Legend { get; set; }
}

public class Legend
{
    public bool Visible { get; set; }
    public string Position { get; set; }
}
