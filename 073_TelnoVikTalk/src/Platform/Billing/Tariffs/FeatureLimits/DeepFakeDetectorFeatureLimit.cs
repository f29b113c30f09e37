/*
 * Deepfake detection limit with an availability flag and a cap on detections; CreateDefault is
 * unavailable yet carries an unlimited detection count.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;

namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class DeepFakeDetectorFeatureLimit : FeatureLimit, IFeatureLimit<DeepFakeDetectorFeatureLimit>
{
    /// <summary>
    /// Leaves MaxDetectionsCount at its type's default.
    /// </summary>
    public DeepFakeDetectorFeatureLimit()
    {
    }

    public DeepFakeDetectorFeatureLimit(bool available, NumberLimit maxDetectionsCount) : base(available)
    {
        MaxDetectionsCount = maxDetectionsCount;
    }

    public NumberLimit MaxDetectionsCount { get; set; }

    public static DeepFakeDetectorFeatureLimit CreateDefault()
    {
        return new DeepFakeDetectorFeatureLimit(false, NumberLimit.Unlimited);
    }
}
