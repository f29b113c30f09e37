/*
 * Describes a principal by its Cerberus type, string id and display name.
 */
using System;
using Newtonsoft.Json;

namespace Portal.DataModel.CerberusV2
{
    public class PrincipalInfo
    {
        public Portal.DataModel.Cerberus.PrincipalType Type { get; set; }

        public string Id { get; set; }

        public string FriendlyName { get; set; }
    }
}
