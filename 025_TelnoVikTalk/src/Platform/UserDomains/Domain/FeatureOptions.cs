/*
 * Base options holding a settable Enabled flag; the parameterless constructor leaves it false.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class FeatureOptions
{
    public FeatureOptions()
    {
    }

    public FeatureOptions(bool enabled)
    {
        Enabled = enabled;
    }

    public bool Enabled { get; set; }
}
