/*
 * Location and MIME type of a finished print result.
 */
using System;

using JetBrains.Annotations;

namespace Kontur.KELite.Api.Client.V1.PrintTasks.POCOs
{
    public class PrintResultInfoDTO
    {
        [NotNull]
        public Uri ResultUri { get; set; }

        [NotNull]
        public string ResultMimeType { get; set; }
    }
}
