/*
 * Declares a factory that returns an IHlPropertiesCollector for a gfv and a classification
 * snapshot; the presentation type defaults to InnerFuf.
 */
using Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector;
using Kontur.FormsClassification.Core;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties
{
    public interface ILegacyPropertiesCollectorFactory
    {
        IHlPropertiesCollector GetCollector(int gfv, IClassificationSnapshot classificationSnapshot, LegacyPresentationType presentationType = LegacyPresentationType.InnerFuf);
    }
}
