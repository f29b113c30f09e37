/*
 * Immutable display record for one bad DC, holding the DC itself, a title, the transaction and
 * attempt times, and a fixed tooltip text returned through IToolTipProvider. The constructor
 * null-checks every reference argument, so the properties and the tooltip are never null.
 */
using System;

using JetBrains.Annotations;

using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.ReportsSender.BadDCs
{
    public class BadDCInfoPresentation : IToolTipProvider
    {
        public BadDCInfoPresentation([NotNull] BadDCInfo badDCInfo, [NotNull] string title, DateTime transactionTime, DateTime attemptTime, [NotNull] string toolTipText)
        {
            BadDCInfo = badDCInfo ?? throw new ArgumentNullException(nameof(badDCInfo));
            Title = title ?? throw new ArgumentNullException(nameof(title));
            TransactionTime = transactionTime;
            AttemptTime = attemptTime;
            this.toolTipText = toolTipText ?? throw new ArgumentNullException(nameof(toolTipText));
        }

        public string GetToolTipText()
        {
            return toolTipText;
        }

        [NotNull]
        public BadDCInfo BadDCInfo { get; }

        [NotNull]
        public string Title { get; }

        public DateTime TransactionTime { get; }

        public DateTime AttemptTime { get; }

        private readonly string toolTipText;
    }
}
