/*
 * Flattens a tree of Diff nodes into a dictionary that maps dotted property paths to the string
 * form of each new value. The public overload creates the dictionary and hands it to a private
 * recursive walker. The walker descends through object properties and collection items, extends
 * the path at each step, and writes an entry only when it reaches a value leaf.
 */
using TelnoVik.Talk.Common.Compare.Model;

namespace TelnoVik.Talk.UserDomains.Extensions
{
    public static class DiffExtensions
    {
        public static Dictionary<string, string>? GetChangedProperties(this Diff diff)
        {
            // A null diff returns null, whereas a diff without any value leaves returns an empty
            // dictionary.
            if (diff is null)
            {
                return null;
            }
            
            var changedProperties = new Dictionary<string, string>();
            
            GetChangedProperties(diff, null, changedProperties);
            
            return changedProperties;
        }

        private static void GetChangedProperties(Diff diff, string? parentPropertyName, Dictionary<string, string> changedProperties)
        {
            if (diff is null)
            {
                return;
            }
            
            switch (diff)
            {
                case ObjectDiff objectDiff:
                {
                    foreach (var propertyDiff in objectDiff.Properties)
                    {
                        // At the root a property name stands alone; deeper names join with a dot,
                        // so Features then Chat gives the key Features.Chat.
                        var propertyName = string.IsNullOrEmpty(parentPropertyName) 
                            ? propertyDiff.Name 
                            : $"{parentPropertyName}.{propertyDiff.Name}";
                        
                        GetChangedProperties(propertyDiff.Diff, propertyName, changedProperties);
                    }
                    break;
                }
                case CollectionDiff collectionDiff:
                {
                    foreach (var itemDiff in collectionDiff.Items)
                    {
                        // Collection items use their Index as the path segment, so a changed Url
                        // in item 2 of Addresses gives the key Addresses.2.Url.
                        var itemName = string.IsNullOrEmpty(parentPropertyName) 
                            ? itemDiff.Index.ToString()
                            : $"{parentPropertyName}.{itemDiff.Index}";
                        
                        GetChangedProperties(itemDiff.Diff, itemName, changedProperties);
                    }
                    break;
                }
                case ValueDiff valueDiff:
                {
                    // Stores After through ToString, or null when After is null; the Before value
                    // is not recorded. Dictionary.Add throws if the same path arrives twice.
                    changedProperties.Add(parentPropertyName!, valueDiff.After?.ToString());

                    break;
                }
                default:
                    // Any Diff subtype other than object, collection and value diffs stops the
                    // walk with this exception.
                    throw new ArgumentOutOfRangeException(nameof(diff), "Неизвестный тип");
            }
        }
    }
}
