/*
 * Holds the found principals and, in a separate list, PrincipalPrivileges entries.
 */
using System.Collections.Generic;

using Portal.DataModel.Cerberus.Entities;

namespace Portal.DataModel.Cerberus
{
    public class SearchPrincipalsByQueryResponse
    {
        public IList<PrincipalInfo> Principals { get; set; }
        public IList<PrincipalPrivileges> PrincipalPrivileges { get; set; }
    }
}
