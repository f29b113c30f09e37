/*
 * IP-range constraint request that holds lists of ranges to append and to remove, with its Type
 * always IpAddress.
 */
using System;
using System.Collections.Generic;


namespace Portal.DataModel.Cerberus
{
    /// <summary>
    /// The error flag on Obsolete makes any use of this type a compile error.
    /// </summary>
    [Obsolete("Deprecated api. Contact #portal, please", true)]
    public class SetIpAddressConstraintsRequest : SetConstraintsRequest
    {
        public SetIpAddressConstraintsRequest(ServiceArea area) : base(area)
        {
        }

        public List<IpAddressRange> AppendRanges { get; set; }

        public List<IpAddressRange> RemoveRanges { get; set; }

        protected internal override ConstraintType Type
        {
            get { return ConstraintType.IpAddress; }
        }
    }
}
