/*
 * Builds the display model for one bad document circulation. The data provider picks its main
 * transaction and supplies the title and tooltip text, and the transaction's package and attempt
 * times are converted to local time for display.
 */
using System;

using JetBrains.Annotations;

using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.ReportsSender.BadDCs
{
    public class BadDCInfoPresentationFactory : IBadDCInfoPresentationFactory
    {
        public BadDCInfoPresentationFactory([NotNull] IBadDCInfoPresentationDataProvider presentationDataProvider)
        {
            this.presentationDataProvider = presentationDataProvider ?? throw new ArgumentNullException(nameof(presentationDataProvider));
        }

        public BadDCInfoPresentation Create(BadDCInfo badDC)
        {
            if (badDC == null)
                throw new ArgumentNullException(nameof(badDC));

            // The main transaction is fetched once and passed to both GetTitle and GetToolTipText,
            // so every field describes the same transaction.
            var badTransactionInfo = presentationDataProvider.GetMainTransaction(badDC);
            return new BadDCInfoPresentation(
                badDCInfo: badDC,
                title: presentationDataProvider.GetTitle(badDC, badTransactionInfo),
                transactionTime: badTransactionInfo.PackageDateTime.ToLocalTime(),
                attemptTime: badTransactionInfo.AttemptTime.ToLocalTime(),
                toolTipText: presentationDataProvider.GetToolTipText(badDC, badTransactionInfo));
        }

        private readonly IBadDCInfoPresentationDataProvider presentationDataProvider;
    }
}
