using System;
using System.Collections.Generic;
using System.Linq;

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations
{
    /// <summary>The kinds of docflow the program keeps.</summary>
    public interface IDCTypesProvider
    {
        IEnumerable<DCType> Get();
    }

    /// <summary>Every kind of docflow once (a kind's other names are the same value), without the pages that are no kind.</summary>
    public class DCTypesProvider : IDCTypesProvider
    {
        public IEnumerable<DCType> Get() =>
            Enum.GetValues(typeof(DCType)).Cast<DCType>().Distinct().Where(dcType => (int)dcType < (int)DCType.Unknown).OrderBy(dcType => (int)dcType);
    }
}
