namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties
{
    /// <summary>
    /// The presentation of a report file a legacy collector reads: the file as sent (Fuf) or its
    /// inner XML form (InnerFuf).
    /// </summary>
    public enum LegacyPresentationType
    {
        Fuf,
        InnerFuf
    }
}
