/*
 * Reads the xpath attributes of a schema element's direct depend-on and effect-to children into
 * two arrays, in document order, once at construction.
 */
using System.Collections;
using System.Xml;

namespace TelnoVik.LIT.DOM
{
    public class DependenciesCollection
    {
        readonly string[] dependsOn;
        readonly string[] effectsTo;

        public DependenciesCollection(XmlElement schemaXmlElement)
        {
            var dependsOn = new ArrayList();
            foreach (XmlElement dependOnElement in schemaXmlElement.SelectNodes("depend-on"))
                dependsOn.Add(dependOnElement.GetAttribute("xpath"));
            this.dependsOn = (string[])dependsOn.ToArray(typeof(string));

            var effectsTo = new ArrayList();
            foreach (XmlElement effectToElement in schemaXmlElement.SelectNodes("effect-to"))
                effectsTo.Add(effectToElement.GetAttribute("xpath"));
            this.effectsTo = (string[])effectsTo.ToArray(typeof(string));
        }

        /// <summary>
        /// Each read returns a copy, so callers cannot alter the stored lists.
        /// </summary>
        public string[] DependsOn => (string[])dependsOn.Clone();

        public string[] EffectsTo => (string[])effectsTo.Clone();
    }
}
