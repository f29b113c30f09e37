/*
 * Wraps the list of PrincipalInfo entries returned as a service's admins.
 */
using System.Collections.Generic;

using Portal.DataModel.Cerberus.Entities;

namespace Portal.DataModel.Cerberus
{
    public class GetServiceAdminsResponse
    {
        public IList<PrincipalInfo> Admins { get; set; }
    }
}
