/*
 * Constraint holding allowed IP address ranges, marked Obsolete with error set, so using it fails
 * to compile.
 */
using System;
using System.Collections.Generic;

namespace Portal.DataModel.Cerberus
{
    [Obsolete("Deprecated api. Contact #portal, please", true)]
    public class IpAddressConstraints : Constraints
    {
        public IList<IpAddressRange> AllowedRanges { get; set; }
    }
}
