/*
 * The requisites key-value type used across this namespace; both constructors defer to
 * RequisitesBase.
 */
using System.Collections.Generic;
using Portal.Common;

namespace Portal.Requisites
{
    public class Requisites : RequisitesBase
    {
        public Requisites() { }

        public Requisites(IDictionary<string, string> dictionary)
            : base(dictionary) { }
    }
}
