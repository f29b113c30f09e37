/*
 * Body posted to create a check task. It holds the documents, an optional signing certificate
 * thumbprint, a string metadata map, the organization id and optional patching parameters.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace Kontur.KELite.Api.Client.V1.CheckTasks.POCOs
{
    public class CheckRequestDTO
    {
        [NotNull]
        public CheckDocumentDTO[] Documents { get; set;  }

        [CanBeNull]
        public string SignCertificateThumbprint { get; set; }

        [NotNull]
        public Dictionary<string, string> MetaInfo { get; set; }

        public Guid OrganizationId { get; set; }

        [CanBeNull]
        public PatchingParametersDTO PatchingParameters { get; set; }
    }
}
