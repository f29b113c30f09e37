/*
 * Turns a feature name into a FeatureType, matching enum names case-insensitively; for example,
 * "kiosk" gives FeatureType.Kiosk. A null or empty name throws ArgumentException, and so does a
 * name that does not parse.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public static class FeatureTypeHelper
    {
        public static FeatureType EnsureFeatureType(string featureName)
        {
            if (string.IsNullOrEmpty(featureName))
                throw new ArgumentException("Feature name empty");

            if (!Enum.TryParse(featureName, ignoreCase: true, out FeatureType featureType))
                throw new ArgumentException($"Invalid feature name = {featureName}");

            return featureType;
        }
    }
}
