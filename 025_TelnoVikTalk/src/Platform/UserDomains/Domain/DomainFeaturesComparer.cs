/*
 * Compares two DomainFeatures and records which feature settings differ between them. Every
 * feature type except Routing and Calendars is looked up on both sides and compared as JSON text,
 * while Routing and Calendars go through field-by-field methods. Results pile up in two instance
 * fields: a list of names, and a map from each name to the two JSON strings. Compare and
 * CompareExpanded each build a fresh instance, so the collections start empty for every comparison
 * and nothing is shared between calls.
 */
using System.Text.Json;
using TelnoVik.Talk.Platform.UserDomains.Configuration.Calendar;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class DomainFeaturesComparer
{
    /// <summary>
    /// Names of differing settings in the order found; one calendar case can add two entries for a
    /// single difference.
    /// </summary>
    private readonly List<string>                              _differences         = new();
    /// <summary>
    /// Maps a name to [first JSON, second JSON]; Dictionary.Add throws if the same name is recorded
    /// twice in one run.
    /// </summary>
    private readonly Dictionary<string, string[]>              _expandedDifferences = new();

    public static List<string> Compare(DomainFeatures first, DomainFeatures second)
    {
        var instance = new DomainFeaturesComparer();
        return instance.CompareInternal(first, second);
    }

    /// <summary>
    /// Runs the same comparison but returns only the map, dropping the name list.
    /// </summary>
    public static Dictionary<string, string[]> CompareExpanded(DomainFeatures first, DomainFeatures second)
    {
        var instance = new DomainFeaturesComparer();
        instance.CompareInternal(first, second);
        return instance._expandedDifferences;
    }

    private List<string> CompareInternal(DomainFeatures first, DomainFeatures second)
    {
        // Routing and Calendars are left out here because CompareRouting and CompareCalendars
        // handle them below.
        var featureTypes = Enum.GetValues<FeatureType>().Except(CustomComparisonFeatureTypes);
        foreach (var featureType in featureTypes)
        {
            var firstFeatureSetting  = featureType.FindInFeatures(first);
            var secondFeatureSetting = featureType.FindInFeatures(second);
            // Both absent means no difference; if only one is absent, ComplexCompare sees "null"
            // against JSON and records it under the present side's type name.
            if (firstFeatureSetting == null && secondFeatureSetting == null)
                continue;
            ComplexCompare(firstFeatureSetting, secondFeatureSetting);
        }

        // Reads Routing and Calendars directly, so first and second must not be null here.
        CompareRouting(first.Routing, second.Routing);
        CompareCalendars(first.Calendars, second.Calendars);
        return _differences;
    }

    private void CompareCalendars(CalendarFeatureSettings firstCalendars, CalendarFeatureSettings secondCalendars)
    {
        // A null MaxAdditionalCalendarServices counts as 0, so null against 0 is no difference;
        // IntegrationSettings is checked separately below.
        if (firstCalendars.Available != secondCalendars.Available ||
            firstCalendars.Enabled != secondCalendars.Enabled ||
            firstCalendars.EnableExternalCalendars != secondCalendars.EnableExternalCalendars ||
            (firstCalendars.MaxAdditionalCalendarServices ?? 0) != (secondCalendars.MaxAdditionalCalendarServices ?? 0) ||
            firstCalendars.IsEditable != secondCalendars.IsEditable ||
            firstCalendars.OutlookPluginCreateRooms != secondCalendars.OutlookPluginCreateRooms ||
            firstCalendars.ExternalCalendarLoadingTimeoutSeconds != secondCalendars.ExternalCalendarLoadingTimeoutSeconds
        )
        {
            _differences.Add("CalendarFeatureSettings");
            // Serializing with the runtime type keeps properties of derived classes in the stored
            // JSON.
            _expandedDifferences.Add("CalendarFeatureSettings", [JsonSerializer.Serialize(firstCalendars, firstCalendars.GetType()), JsonSerializer.Serialize(secondCalendars, secondCalendars.GetType())]);
        }

        if (firstCalendars.IntegrationSettings is null && secondCalendars.IntegrationSettings is null)
            return;

        // When only one side has integration settings, this adds a generic name and ComplexCompare
        // then also adds the present side's type name.
        if (firstCalendars.IntegrationSettings is null || secondCalendars.IntegrationSettings is null)
            _differences.Add("CalendarIntegrationSettings");

        ComplexCompare(firstCalendars.IntegrationSettings, secondCalendars.IntegrationSettings);
    }

    private void CompareRouting(RoutingFeatureSettings firstRouting, RoutingFeatureSettings secondRouting)
    {
        // Cluster ids are compared through IsPrivateClusterIdsEquals rather than by reference.
        if (firstRouting.Available != secondRouting.Available ||
            firstRouting.Enabled != secondRouting.Enabled ||
            firstRouting.IsPremium != secondRouting.IsPremium ||
            firstRouting.UseRegions != secondRouting.UseRegions ||
            !IsPrivateClusterIdsEquals(firstRouting, secondRouting)
        )
        {
            _differences.Add("RoutingFeatureSettings");
            _expandedDifferences.Add("RoutingFeatureSettings", [JsonSerializer.Serialize(firstRouting, firstRouting.GetType()), JsonSerializer.Serialize(secondRouting, secondRouting.GetType())]);
        }
    }

    /// <summary>
    /// Cluster lists are compared as sets with equal length. For example, ["a","b"] matches
    /// ["b","a"]. Each side also merges in its single PrivateClusterId.
    /// </summary>
    private static bool IsPrivateClusterIdsEquals(RoutingFeatureSettings firstRouting, RoutingFeatureSettings secondRouting)
    {
        var oldClusterIds = GetRoutingClusterIds(firstRouting);
        var newClusterIds = GetRoutingClusterIds(secondRouting);

        // Null means the routing has no clusters at all, and two such routings match.
        if (oldClusterIds == null)
            return newClusterIds == null;

        if (newClusterIds == null)
            return false;

        // Containment is checked one way only, so ["a","a"] against ["a","b"] passes: equal
        // length, and every "a" is found.
        if (oldClusterIds.Length != newClusterIds.Length)
            return false;

        return oldClusterIds.All(oldId => newClusterIds.Contains(oldId));
    }

    /// <summary>
    /// An empty array and an empty single id both count as absent, giving null. PrivateClustersIds
    /// ["x"] with PrivateClusterId "y" gives ["x","y"]; duplicates are kept, so ["x"] with "x"
    /// gives ["x","x"].
    /// </summary>
    private static string[] GetRoutingClusterIds(RoutingFeatureSettings routing)
    {
        if ((routing.PrivateClustersIds == null || routing.PrivateClustersIds.Length == 0) &&
            string.IsNullOrEmpty(routing.PrivateClusterId))
            return null;

        var ids = new List<string>();
        if (routing.PrivateClustersIds != null && routing.PrivateClustersIds.Length != 0)
            ids.AddRange(routing.PrivateClustersIds);
        if (!string.IsNullOrEmpty(routing.PrivateClusterId))
            ids.Add(routing.PrivateClusterId);

        return ids.ToArray();
    }

    /// <summary>
    /// Falls back to typeof(T) when a value is null, which serializes as "null". Equality is exact
    /// string match of the two JSON texts.
    /// </summary>
    private void ComplexCompare<T>(T firstFeature, T secondFeature)
    {
        var jsonString1 = JsonSerializer.Serialize(firstFeature, firstFeature?.GetType() ?? typeof(T));
        var jsonString2 = JsonSerializer.Serialize(secondFeature, secondFeature?.GetType() ?? typeof(T));
        if (jsonString1.Equals(jsonString2))
            return;

        // The key is the runtime type name of the first value, else the second, else "no type".
        _differences.Add(firstFeature?.GetType().Name ?? secondFeature?.GetType().Name ?? "no type");
        _expandedDifferences.Add(firstFeature?.GetType().Name ?? secondFeature?.GetType().Name ?? "no type", [jsonString1, jsonString2]);
    }

    /// <summary>
    /// Feature types skipped by the generic loop in CompareInternal.
    /// </summary>
    static readonly FeatureType[] CustomComparisonFeatureTypes = [FeatureType.Routing, FeatureType.Calendars];
}
