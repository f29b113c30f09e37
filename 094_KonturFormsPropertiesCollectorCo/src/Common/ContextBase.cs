using System.Collections.Generic;

namespace Kontur.Forms.PropertiesCollector.Common
{
    /// <summary>
    /// Base of the compiled context of a property set: it holds the values read from the document
    /// (fields of the compiled type) and gathers the raised properties.
    /// </summary>
    public abstract class ContextBase
    {
        /// <summary>
        /// Set by the compiled Execute once the document-level properties are raised.
        /// </summary>
        public bool IsPropertiesCalculated;

        protected ContextBase(GlobalContainer globalContainer)
        {
            GlobalContainer = globalContainer;
        }

        public GlobalContainer GlobalContainer { get; }

        public List<IProperty> Properties { get; } = new List<IProperty>();

        public void RaiseProperty(IProperty property)
        {
            Properties.Add(property);
        }
    }
}
