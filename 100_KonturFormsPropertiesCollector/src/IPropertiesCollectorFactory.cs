using Kontur.FormsClassification.Core;

namespace Kontur.Forms.PropertiesCollector
{
    /// <summary>
    /// Creates the collector of a form: the mode comes from the form's "propertiesCollectionMode"
    /// unless forced.
    /// </summary>
    public interface IPropertiesCollectorFactory
    {
        IPropertiesCollector GetCollector(int gfv, IClassificationSnapshot classificationSnapshot, PresentationType presentation, string scenario = null, PropertiesCollectionMode? forceMode = null);
    }

    public interface IPropertiesCollectorSettings
    {
        /// <summary>
        /// Whether legacy collectors first convert the file into the presentation they read.
        /// </summary>
        bool NeedBeforePreload { get; }
    }
}
