/*
 * Deepfake detector flags with no extra data. The default is unavailable and disabled, and Create
 * sets both flags as given.
 */
namespace TelnoVik.Talk.UserDomains.Domain;

public class DeepFakeDetectorFeatureSettings : FeatureSettings
{
    public DeepFakeDetectorFeatureSettings()
    {
    }

    private DeepFakeDetectorFeatureSettings(bool available, bool enabled)
        : base(available, enabled)
    {
    }

    public static DeepFakeDetectorFeatureSettings CreateDefault()
        => new(false, false);

    public static DeepFakeDetectorFeatureSettings Create(bool available, bool enabled)
        => new(available, enabled);
}
