/*
 * A step that takes the collected properties and returns the set to hand back, filtered or
 * extended.
 */
using System.Collections.Generic;
using Kontur.Forms.PropertiesCollector.Common;

namespace Kontur.Forms.PropertiesCollector
{
    public interface IPostprocessStrategy
    {
        IEnumerable<IProperty> Process(IEnumerable<IProperty> originProperties);
    }
}
