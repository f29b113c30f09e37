using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Portal.DataModel.Certificates.Constants
{
    /// <summary>
    /// The requisite names a constants class declares: the values of its public string constants,
    /// each once (two constants with one value, as an obsolete alias, give one name).
    /// </summary>
    public class CertificatesRequisitesNames
    {
        private CertificatesRequisitesNames(IReadOnlyList<string> allRequisites)
        {
            AllRequisites = allRequisites;
        }

        public IReadOnlyList<string> AllRequisites { get; }

        public static CertificatesRequisitesNames CreateFromType(Type type)
        {
            var names = type.GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(f => f.IsLiteral && f.FieldType == typeof(string))
                .Select(f => (string)f.GetRawConstantValue())
                .Distinct()
                .ToList();
            return new CertificatesRequisitesNames(names);
        }
    }
}
