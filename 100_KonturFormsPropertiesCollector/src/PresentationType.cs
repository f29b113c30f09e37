namespace Kontur.Forms.PropertiesCollector
{
    /// <summary>
    /// The presentation of a report file the properties are collected from: the file as sent
    /// (Fuf), its inner XML form (InnerFuf), or the presentation shown to the user.
    /// </summary>
    public enum PresentationType
    {
        Fuf,
        InnerFuf,
        Presentation
    }

    /// <summary>
    /// How the properties of a form are collected: by the legacy collectors, by the compiled
    /// rules (Flash), or in transition between them (served as Legacy).
    /// </summary>
    public enum PropertiesCollectionMode
    {
        Legacy,
        Flash,
        Transition
    }
}
