/*
 * Base for the address requests, adding a nullable Version date that callers may leave unset.
 */
using System;

namespace Portal.Addresses
{
    public class RequestWithVersion
    {
        public DateTime? Version { get; set; }
    }
}
