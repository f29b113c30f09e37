/*
 * Data holder for one principal in one service: principal info, role names and a Permissions set.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Portal.DataModel.Cerberus.Entities
{
    public class PrincipalPrivileges
    {
        public PrincipalInfo Principal { get; set; }
        public string Service { get; set; }
        public List<string> Roles { get; set; }
        public Permissions Permissions { get; set; }
    }
}
