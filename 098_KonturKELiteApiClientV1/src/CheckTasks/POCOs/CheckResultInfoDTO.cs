/*
 * Result of a check: the checked documents, one protocol per Guid key, and metadata that may be
 * null.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace Kontur.KELite.Api.Client.V1.CheckTasks.POCOs
{
    public class CheckResultInfoDTO
    {
        [NotNull]
        public CheckDocumentDTO[] Documents { get; set; }

        /// <summary>
        /// Keyed by Guid; each value holds that entry's warnings and errors.
        /// </summary>
        [NotNull]
        public IDictionary<Guid, CheckProtocolDTO> CheckProtocols { get; set; }

        [CanBeNull]
        public IDictionary<string, string> MetaInfo { get; set; }
    }
}
