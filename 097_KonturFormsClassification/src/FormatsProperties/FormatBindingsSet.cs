/*
 * Resolves, for a gfv number and an attributes object, which value each property name takes among
 * the bindings built from the XML children. Among the bindings whose Match passes, each name gets
 * the value from the last one that has a non-empty value for it. Results are cached per gfv under
 * a lock. ClearCache swaps in a new dictionary, while a resolve already running keeps writing to
 * the dictionary it started with.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace Kontur.FormsClassification.FormatsProperties
{
    public class FormatBindingsSet
    {
        private readonly List<FormatBinding> bindings;
        private readonly List<string> names;
        private Dictionary<int, FormatBindingResult> cachedBindings = new Dictionary<int, FormatBindingResult>();

        public FormatBindingsSet(XmlElement element)
            : this(ExtractChilds(element))
        {
        }

        private FormatBindingsSet(List<FormatBinding> bindings = null)
        {
            this.bindings = bindings;
            // The union of property keys across all bindings, each name once; ResolveBinding fills
            // only these names.
            names = this.bindings?.SelectMany(b => b.Properties.Keys).Distinct(StringComparer.InvariantCulture).ToList() ?? new List<string>();
        }

        internal void ClearCache()
        {
            cachedBindings = new Dictionary<int, FormatBindingResult>();
        }

        public FormatBindingResult ResolveBinding(int gfv, Attributes attributes)
        {
            // The cache key is gfv alone, so a later call with the same gfv gets the stored result
            // whatever its attributes, including a stored null.
            var cached = cachedBindings;
            lock (cached)
            {
                if (cached.TryGetValue(gfv, out var result))
                    return result;
            }
            
            if (attributes == null)
            {
                lock (cached)
                    cached[gfv] = null;
                return null;
            }

            var resultProperties = new Dictionary<string, string>();

            var gfvAsString = gfv.ToString(CultureInfo.InvariantCulture);
            // Reversed so that the first hit for each name is the last matching binding in
            // document order.
            var filteredBindings = bindings
                .Where(binding => binding.Match(attributes, gfvAsString))
                .Reverse()
                .ToList();

            foreach (var bindingName in names)
            {
                // If A then B match, and B has an empty properties-set while A has "x", the result
                // takes "x" from A. Names with no non-empty value are left out.
                var binding = filteredBindings.FirstOrDefault(
                    b => b.Properties.ContainsKey(bindingName) && !string.IsNullOrEmpty(b.Properties[bindingName])
                );
                if (binding != null)
                {
                    var setName = binding.Properties[bindingName];
                    resultProperties.Add(bindingName, setName);
                }
            }

            var xmlBindingResult = new FormatBindingResult(resultProperties);
            lock (cached)
                cached[gfv] = xmlBindingResult;
            return xmlBindingResult;

        }

        private static List<FormatBinding> ExtractChilds(XmlElement element)
        {
            var result = new List<FormatBinding>();
            foreach (XmlElement child in element.SelectNodes("*") ?? throw new Exception("Invalid XML"))
                result.Add(FormatBinding.Create(child));
            return result;
        }
    }
}
