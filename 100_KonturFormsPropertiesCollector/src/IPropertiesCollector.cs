/*
 * The common contract for every collector: the presentation it produces, and reading properties
 * from a main stream plus optional extra streams.
 */
using System.Collections.Generic;
using System.IO;
using Kontur.Forms.PropertiesCollector.Common;

namespace Kontur.Forms.PropertiesCollector
{
    public interface IPropertiesCollector
    {
        PresentationType Type { get; }
        IEnumerable<IProperty> GetProperties(Stream file, List<Stream> additionalFiles = null);
    }
}
