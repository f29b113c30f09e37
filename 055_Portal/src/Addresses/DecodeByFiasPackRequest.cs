/*
 * Batch form of DecodeByFiasRequest: an array of FIAS GUIDs plus inherited Version.
 */
using System;

namespace Portal.Addresses
{
    public class DecodeByFiasPackRequest : RequestWithVersion
    {
        public Guid[] Codes { get; set; }
    }
}
