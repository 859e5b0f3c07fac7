namespace BrineNex.Common.TimeProg
{
    /// <summary>
    /// Values start at 1, so a default (zero) mode matches no named member.
    /// </summary>
    public enum eTimeProgMode
    {
        TempRange = 1,
        ComfortOrReduced = 2
    }

    /// <summary>
    /// Numbering starts at 1; zero is never a defined scenario.
    /// </summary>
    public enum eScenarioId
    {
        Family = 1,
        NoLunch = 2,
        Midday = 3,
        AlwaysOn = 4
    }

    public enum eSlpScenarioId
    {
        Daily = 1,
        Night = 2
    }
}
