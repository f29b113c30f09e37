using System;

namespace KE.API.FSprinterV3.TransportObjects
{
    /// <summary>
    /// Signature stamp data shared by the NP and KO stamps.
    /// </summary>
    public class StampInfoBase
    {
        public InputContent Certificate { get; set; }

        /// <summary>
        /// Отпечаток сертификата подписи
        /// </summary>
        public string Thumbprint { get; set; }

        /// <summary>
        /// ФИО подписывающего
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Nullable; left out of the JSON when unset.
        /// </summary>
        public DateTime? SignDateTime { get; set; }
    }
}
