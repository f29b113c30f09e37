/*
 * Flattens a tree of Diff nodes into a map from dotted property paths to the string form of each
 * new value. Object properties and collection indexes each add one path segment, and only
 * ValueDiff leaves produce entries. Any other node kind throws.
 */
using TelnoVik.Talk.Common.Compare.Model;

namespace TelnoVik.Talk.Platform.UserDomains.Extensions;

public static class DiffExtensions
{
    public static Dictionary<string, string>? GetChangedProperties(this Diff? diff)
    {
        if (diff == null)
            return null;
        var changedProperties = new Dictionary<string, string>();
        // The walk starts with a null parent path, so top-level names get no leading dot.
        GetChangedProperties(diff, null, changedProperties);
        return changedProperties;
    }

    private static void GetChangedProperties(Diff? diff, string? parentPropertyName, Dictionary<string, string> changedProperties)
    {
        if (diff == null)
            return;

        switch (diff)
        {
            case ObjectDiff objectDiff:
            {
                foreach (var propertyDiff in objectDiff.Properties)
                {
                    // Example: property City under parent Address gives the key Address.City,
                    // while at the top level it is just City.
                    var propertyName = string.IsNullOrEmpty(parentPropertyName) ? propertyDiff.Name : parentPropertyName + "." + propertyDiff.Name;
                    GetChangedProperties(propertyDiff.Diff, propertyName, changedProperties);
                }

                break;
            }
            case CollectionDiff collectionDiff:
            {
                foreach (var collectionItemDiff in collectionDiff.Items)
                {
                    // Example: item index 2 under parent Users gives the key Users.2, while at the
                    // top level it is just 2.
                    var propertyName = string.IsNullOrEmpty(parentPropertyName) ? collectionItemDiff.Index.ToString() : $"{parentPropertyName}.{collectionItemDiff.Index}";
                    GetChangedProperties(collectionItemDiff.Diff, propertyName, changedProperties);
                }

                break;
            }
            case ValueDiff valueDiff:
            {
                // A null After is stored as a null value, and Dictionary.Add throws if the same
                // path is produced twice.
                changedProperties.Add(parentPropertyName, valueDiff.After?.ToString());
                break;
            }
            default:
                // Any Diff subtype other than the three handled above stops the whole walk with
                // this exception.
                throw new ArgumentOutOfRangeException(nameof(diff), "Неизвестный тип");
        }
    }
}
