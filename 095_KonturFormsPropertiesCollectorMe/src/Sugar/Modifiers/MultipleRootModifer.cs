using System;
using System.Xml.Linq;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Sugar.Modifiers
{
    internal class MultipleRootModifer : IModifier
    {
        private const string singleRootMarker = "/@";
        protected internal const string MultipleRootMarker = "/@/*";

        public void Modify(XElement root, XElement element)
        {
            var matchAttribute = element.Attribute("match");
            if (matchAttribute == null)
            {
                element.SetAttributeValue("match", MultipleRootMarker);
                return;
            }

            var matchMulti = ReplaceRootOnMultipleRoot(matchAttribute.Value);

            matchAttribute.SetValue(matchMulti);
        }

        public bool IsSuitable(XElement element)
        {
            return element.Attribute("match") != null || element.Name.LocalName == "property";
        }

        private static string ReplaceRootOnMultipleRoot(string match)
        {
            // Runs only on paths already starting with "/@", so it must follow the inner path
            // rewrite.
            if (!match.StartsWith(singleRootMarker))
                throw new InvalidOperationException(
                    $"Match for unmapping should starts with '/@' but was match: '{match}'");

            return MultipleRootMarker + match.Substring(singleRootMarker.Length);
        }
    }
}
