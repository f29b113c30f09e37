/*
 * Server-supplied lists of TimeSpan values, one array per kind of failure. All four are marked
 * NotNull.
 */
using System;

using JetBrains.Annotations;

namespace Kontur.KELite.Api.Client.V1.KELiteWebEditorTimeouts.POCOs
{
    public class KELiteWebEditorTimeoutsDTO
    {
        [NotNull]
        public TimeSpan[] TaskDataGettingExceptionTimeouts { get; set; }
        [NotNull]
        public TimeSpan[] ClientExceptionTimeouts { get; set; }
        [NotNull]
        public TimeSpan[] ServiceExceptionTimeouts { get; set; }
        [NotNull]
        public TimeSpan[] UnknownExceptionTimeouts { get; set; }
    }
}
