/*
 * Marks a class or property with a feature type and a product type, which defaults to Vcs.
 * NoFeatureIdentityAttribute is an empty marker for the same targets.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
public sealed class FeatureIdentityAttribute : Attribute
{
    public FeatureIdentityAttribute(FeatureType featureType, ProductType productType = ProductType.Vcs)
    {
        FeatureType = featureType;
        ProductType = productType;
    }

    public FeatureType  FeatureType { get; }
    public ProductType  ProductType { get; }
}

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
public sealed class NoFeatureIdentityAttribute : Attribute
{
}
