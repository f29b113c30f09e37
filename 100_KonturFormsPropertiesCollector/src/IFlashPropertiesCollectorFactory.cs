/*
 * The contract for building a flash-mode collector for one form, classification snapshot,
 * presentation and scenario.
 */
using Kontur.FormsClassification.Core;

namespace Kontur.Forms.PropertiesCollector
{
    public interface IFlashPropertiesCollectorFactory
    {
        IPropertiesCollector GetCollector(int gfv, IClassificationSnapshot classificationSnapshot,
            PresentationType presentation, string scenario);
    }
}
