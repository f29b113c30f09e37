using System.Collections.Generic;
using System.IO;
using Kontur.FormsClassification.Resolver;

namespace Kontur.FormsClassification.Core.Resolver
{
    public interface IResolver
    {
        Form Resolve(Stream stream, string scenarioName = null);
        /// <summary>
        /// Same as the overload above, plus a list of int restrictions.
        /// </summary>
        Form Resolve(Stream stream, List<int> restrictions, string scenarioName = null);
        /// <summary>
        /// Returns a ResolvingResult instead of only the Form.
        /// </summary>
        ResolvingResult ExtendResolve(Stream stream, string scenarioName = null);
        ResolvingResult ExtendResolve(Stream stream, List<int> restrictions, string scenarioName = null);
    }
}
