/*
 * Extension methods on FeatureType that find a feature's settings in a domain for a given product.
 * FindInFeatures returns null when there are no features or FeaturePipeline finds nothing.
 * IsEnabledInDomain checks the Vcs, Webinar and Broadcast variants and reports true if any one of
 * them is active.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public static class FeatureIdentifier
{
    /// <summary>
    /// Reads userDomain.Features directly, so userDomain must not be null; null Features gives
    /// null.
    /// </summary>
    public static FeatureSettings FindInDomain(this FeatureType featureType, UserDomain userDomain, ProductType productType = ProductType.Vcs)
    {
        return FindInFeatures(featureType, userDomain.Features, productType);
    }

    public static FeatureSettings FindInFeatures(this FeatureType featureType, DomainFeatures features, ProductType productType = ProductType.Vcs)
    {
        if (features == null)
            return null;

        var featuresContainer = FeaturePipeline.TryGetByFeatureType(featureType, productType, features, out var f) ? f : null;

        return featuresContainer;
    }

    public static bool IsEnabledInDomain(this FeatureType featureType, UserDomain userDomain)
    {
        var federalFeature = FindInDomain(featureType, userDomain, ProductType.Vcs);
        var webinarFeature = FindInDomain(featureType, userDomain, ProductType.Webinar);
        var broadcastCall = FindInDomain(featureType, userDomain, ProductType.Broadcast);

        // A missing setting fails the pattern, so it counts as inactive; one active product is
        // enough.
        return federalFeature is { IsActive: true } || webinarFeature is { IsActive: true } || broadcastCall is { IsActive: true };
    }
}
