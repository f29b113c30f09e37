using System.Collections.Generic;

namespace TelnoVik.Formats.Pfr.PropertiesGetters
{
    /// <summary>
    /// Reads the form-specific properties of a PFR report.
    /// </summary>
    internal interface IAdditionalPropertiesGetter
    {
        HashSet<PropEntry> GetAdditionalProperties();
    }
}
