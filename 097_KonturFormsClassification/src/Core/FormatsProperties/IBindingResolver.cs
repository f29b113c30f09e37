using System.Collections.Generic;
using Kontur.FormsClassification.FormatsProperties;

namespace Kontur.FormsClassification.Core.FormatsProperties
{
    public interface IBindingResolver
    {
        FormatBindingResult TryResolveBinding(int gfv, Attributes attributes, FormatPropertiesContainer container);
    }

    /// <summary>
    /// Unlike IFormatProperties.GetBindedProperties, this version also takes the attributes.
    /// </summary>
    public interface IFormatPropertiesInternal
    {
        Dictionary<string, string> GetBindedProperties(int gfv, Attributes attributes);
        FormatPropertiesContainer FormatPropertiesContainer { get; }
    }
}
