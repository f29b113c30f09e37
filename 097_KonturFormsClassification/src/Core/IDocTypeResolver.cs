using System.Collections.Generic;

namespace Kontur.FormsClassification.Core
{
    public interface IDocTypeResolver
    {
        List<int> GetGfvsByDocType(string docType);
        /// <summary>
        /// The int? return allows this to report no value as null.
        /// </summary>
        int? GetContractGfByDocType(string docType);
    }
}
