/*
 * Groups the constraint kinds for one target, each with a JsonIgnore'd Has flag that is true when
 * that part is non-null; the IP-address members are marked Obsolete with error set, so code using
 * them fails to compile.
 */
using System;
using Newtonsoft.Json;

namespace Portal.DataModel.Cerberus
{
    public class ConstraintsSet
    {
        public AuthModeConstraints AuthMode { get; set; }
        [JsonIgnore]
        public bool HasAuthModeConstraints => AuthMode != null;

        [Obsolete("Deprecated api. Contact #portal, please", true)]
        public IpAddressConstraints IpAddress { get; set; }
        [Obsolete("Deprecated api. Contact #portal, please", true)]
        [JsonIgnore]
        public bool HasIpAddressConstraints => IpAddress != null;
    }
}
