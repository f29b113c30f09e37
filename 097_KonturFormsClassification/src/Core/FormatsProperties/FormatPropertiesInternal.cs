/*
 * Reads every format property from an XML document once, at construction, and keeps the result as
 * a container. Property lookups for a gfv and its attributes are passed to the injected binding
 * resolver, which runs against that container.
 */
using System.Collections.Generic;
using System.Xml;
using Kontur.FormsClassification.FormatsProperties;

namespace Kontur.FormsClassification.Core.FormatsProperties
{
    public class FormatPropertiesInternal : IFormatPropertiesInternal
    {
        private readonly IBindingResolver bindingResolver;

        public FormatPropertiesInternal(XmlDocument formatsPropertiesXmlDocument, IBindingResolver bindingResolver)
        {
            this.bindingResolver = bindingResolver;
            FormatPropertiesContainer = FormatsPropertiesReader
                .ReadAll(formatsPropertiesXmlDocument);
        }

        public Dictionary<string, string> GetBindedProperties(int gfv, Attributes attributes)
        {
            var bindingResult = bindingResolver.TryResolveBinding(gfv, attributes, FormatPropertiesContainer);
            // A null binding result gives null rather than an empty dictionary, so callers must
            // check for it.
            return bindingResult?.Properties;
        }
        public FormatPropertiesContainer FormatPropertiesContainer { get; }
    }
}
