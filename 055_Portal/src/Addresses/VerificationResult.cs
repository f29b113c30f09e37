/*
 * Verification outcome: KLADR and FIAS validity flags, an invalid level for each, and an Address.
 */
using Core.Json;

namespace Portal.Addresses
{
    public class VerificationResult
    {
        [JsonName("IsKladrAddress")]
        public bool IsKladrAddress { get; set; }

        [JsonName("IsFiasAddress")]
        public bool IsFiasAddress { get; set; }

        [JsonName("FiasInvalidItem")]
        public AddressObjectLevel FiasInvalidItem { get; set; }

        /// <summary>
        /// The JSON key is InvalidItem, not the property name, so KladrInvalidItem reads and writes
        /// that key.
        /// </summary>
        [JsonName("InvalidItem")]
        public AddressObjectLevel KladrInvalidItem { get; set; }

        [JsonName("Address")]
        public Address Address { get; set; }
    }
}
