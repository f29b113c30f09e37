namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers
{
    /// <summary>
    /// Which value of a payment element is single (the key) while the others are lists paired by
    /// index; Auto streams the element; None (the default) reads each value once per element.
    /// </summary>
    public enum GeneralKey
    {
        None,
        Auto,
        Kbk,
        Oktmo
    }
}
