/*
 * Flattens the public properties of T into a dictionary from property path to a list of string
 * values. The caller passes the same dictionary across calls, so each call appends one value per
 * key. Properties whose runtime type is in the reveal list are expanded recursively into
 * "TypeName.Prop" keys. Nested properties whose type is in the ignore list are skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace TelnoVik.Talk.Common.Reflection
{
    public class ClassTree<T>
    {
        private readonly List<Type> _typesToReveal = new List<Type>();
        private readonly List<Type> _typesToIgnore = new List<Type>();

        /// <summary>
        /// DeclaredOnly leaves out inherited properties at every level.
        /// </summary>
        private readonly BindingFlags _bindingFlags = BindingFlags.Public
                                                      | BindingFlags.Instance
                                                      | BindingFlags.DeclaredOnly;

        public ClassTree()
        {
        }

        public void AddTypeToReveal(params Type[] types)
        {
            _typesToReveal.AddRange(types);
        }

        public void AddTypeToIgnore(params Type[] types)
        {
            _typesToIgnore.AddRange(types);
        }

        /// <summary>
        /// At this top level, ignored types are not checked, and plain values are stored through
        /// ToString. A null value is stored as a null entry.
        /// </summary>
        public void FillSourceProperties(T features, ref Dictionary<string, List<string?>> result)
        {
            foreach (var prop in typeof(T).GetProperties(_bindingFlags))
            {
                var featureValue = prop.GetValue(features);
                if (NeedRevealType(featureValue))
                {
                    // The prefix is the value's runtime type name, not the property name. Two
                    // properties of the same revealed type therefore add to the same keys. For
                    // example, a revealed Addr value with City "X" adds "X" to key "Addr.City".
                    var props = FillRevealedProperties(featureValue.GetType().Name, featureValue);
                    foreach (var kvp in props)
                        AddResult(ref result, kvp);
                    continue;
                }

                if (!result.ContainsKey(prop.Name))
                    result.Add(prop.Name, new List<string?>());
                result[prop.Name].Add(featureValue?.ToString());
            }
        }

        private Dictionary<string, List<string>> FillRevealedProperties(string keyPrefix, object features)
        {
            var result = new Dictionary<string, List<string>>();
            foreach (var prop in features.GetType().GetProperties(_bindingFlags))
            {
                var featureValue = prop.GetValue(features);
                if (TypeIsIgnored(featureValue))
                    continue;

                // Nested reveals extend the path, so a revealed Geo inside Addr gives keys like
                // "Addr.Geo.Lat".
                var key = keyPrefix + '.' + prop.Name;
                if (NeedRevealType(featureValue))
                {
                    var props = FillRevealedProperties(key, featureValue!);
                    foreach (var kvp in props)
                        AddResult(ref result, kvp);
                    continue;
                }

                if (!result.ContainsKey(key))
                    result.Add(key, new List<string>());

                string? value = null;
                if (featureValue != null)
                {
                    // Primitives, strings and DateTime values use ToString. Any other object is
                    // stored as a JSON string.
                    if (featureValue.GetType().IsPrimitive || featureValue is string || featureValue is int || featureValue is long || featureValue is DateTime)
                        value = featureValue.ToString();
                    else
                        value = JsonSerializer.Serialize(featureValue);
                }

                result[key].Add(value);
            }

            return result;
        }

        private bool NeedRevealType(object? featureValue)
        {
            return featureValue != null && _typesToReveal.Any(x => x.IsAssignableFrom(featureValue.GetType()));
        }

        private bool TypeIsIgnored(object? featureValue)
        {
            return featureValue != null && _typesToIgnore.Any(x => x.IsAssignableFrom(featureValue.GetType()));
        }

        /// <summary>
        /// A new key takes the incoming list itself. An existing key has the incoming values
        /// appended.
        /// </summary>
        private void AddResult(ref Dictionary<string, List<string>> result, KeyValuePair<string, List<string>> kvp)
        {
            if (!result.ContainsKey(kvp.Key))
            {
                result.Add(kvp.Key, kvp.Value);
                return;
            }

            result[kvp.Key].AddRange(kvp.Value);
        }
    }
}
