/*
 * Builds the string keys for auxiliary certificate requisites by prefixing each name with
 * "auxiliary/". The two obsolete constants hold the same strings as CreatedByService and
 * EditedByService. The static constructor hands this type to
 * CertificatesRequisitesNames.CreateFromType once, and AllRequisites exposes the names that call
 * produced.
 */
using System;
using System.Collections.Generic;

namespace Portal.DataModel.Certificates.Constants
{
    public static class CertificatesAuxiliaryRequisites
    {
        /// <summary>
        /// Has the same value as CreatedByService, so old and new names produce equal keys.
        /// </summary>
        [Obsolete("Use " + nameof(CreatedByService) + " and " + nameof(CreatedByUser) + " instead")]
        public const string CreatedBy = AuxiliaryPrefix + "created-by-service";

        [Obsolete("Use " + nameof(EditedByService) + " and " + nameof(EditedByUser) + " instead")]
        public const string EditedBy = AuxiliaryPrefix + "edited-by-service";

        public const string CreatedByService = AuxiliaryPrefix + "created-by-service";
        public const string CreatedByUser = AuxiliaryPrefix + "created-by-user";
        public const string EditedByService = AuxiliaryPrefix + "edited-by-service";
        public const string EditedByUser = AuxiliaryPrefix + "edited-by-user";
        public const string CreatedAt = AuxiliaryPrefix + "created-at";
        public const string EditedAt = AuxiliaryPrefix + "edited-at";

        public const string Version = AuxiliaryPrefix + "version";

        /// <summary>
        /// Declared after its uses, which works because constants are resolved at compile time
        /// whatever their order.
        /// </summary>
        private const string AuxiliaryPrefix = "auxiliary/";

        private static readonly CertificatesRequisitesNames Names;

        static CertificatesAuxiliaryRequisites()
        {
            // Runs once, before the first use of AllRequisites, so Names is always set when it is
            // read.
            Names = CertificatesRequisitesNames.CreateFromType(typeof(CertificatesAuxiliaryRequisites));
        }

        public static IEnumerable<string> AllRequisites => Names.AllRequisites;
    }
}
