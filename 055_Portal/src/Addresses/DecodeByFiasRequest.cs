/*
 * Request carrying one FIAS GUID in Code, plus inherited optional Version.
 */
using System;

namespace Portal.Addresses
{
    public class DecodeByFiasRequest : RequestWithVersion
    {
        public Guid Code { get; set; }
    }
}
