/*
 * Derives the texts shown for a bad DC from its transaction list. GetMainTransaction picks the
 * transaction that represents the DC, and GetTitle and GetToolTipText then take that same
 * instance. The title comes from form names, and the tooltip lists every other transaction.
 * Callers should pass the main transaction returned here, because the tooltip excludes it by
 * reference.
 */
using System;
using System.Linq;

using JetBrains.Annotations;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Docflows.Receiving.BadDCs.Tools;
using TelnoVik.LIT.KELite.Core.Tool;

namespace TelnoVik.LIT.ReportsSender.BadDCs
{
    public class BadDCInfoPresentationDataProvider : IBadDCInfoPresentationDataProvider
    {
        public BadDCInfoPresentationDataProvider([NotNull] IGfvExtractor gfvExtractor, [NotNull] IFormNameProvider formNameProvider)
        {
            this.gfvExtractor = gfvExtractor ?? throw new ArgumentNullException(nameof(gfvExtractor));
            this.formNameProvider = formNameProvider ?? throw new ArgumentNullException(nameof(formNameProvider));
        }

        [NotNull]
        public IBadTransactionInfo GetMainTransaction(IBadDCInfo badDC)
        {
            if (badDC == null)
                throw new ArgumentNullException(nameof(badDC));

            // Rejected up front because both selection paths below need at least one transaction.
            if (badDC.BadTransactionInfos == null || badDC.BadTransactionInfos.Count == 0)
                throw new ArgumentException("В незагруженном ДО отсутствует информация о документах", nameof(badDC.BadTransactionInfos));

            var badTransactionInfos = badDC.BadTransactionInfos;
            // Prefers the first transaction with non-blank ExceptionData; if none has any, falls
            // back to the first in the list.
            return badTransactionInfos.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x.ExceptionData)) ?? badTransactionInfos.First();
        }

        public string GetTitle(IBadDCInfo badDC, IBadTransactionInfo mainTransaction)
        {
            if (badDC == null)
                throw new ArgumentNullException(nameof(badDC));
            if (mainTransaction == null)
                throw new ArgumentNullException(nameof(mainTransaction));

            // Form names come from the GFVs extracted from the whole DC. With none, the title is
            // the main transaction's user name; otherwise it is the names joined by a comma and
            // space.
            var formNames = formNameProvider.GetFormNames(gfvExtractor.ExtractGFVsFrom(badDC));
            if (formNames.Length == 0)
                return mainTransaction.GetTransactionUserName();

            return string.Join(", ", formNames);
        }

        public string GetToolTipText(IBadDCInfo badDC, IBadTransactionInfo mainTransaction)
        {
            if (badDC == null)
                throw new ArgumentNullException(nameof(badDC));
            if (mainTransaction == null)
                throw new ArgumentNullException(nameof(mainTransaction));

            var notMainTransactionsUserNames = GetNotMainTransactionsUserNames(badDC, mainTransaction);

            // A DC with only the main transaction gets an empty tooltip rather than a header with
            // no names.
            if (notMainTransactionsUserNames.Count == 0)
                return string.Empty;

            var tooltipText = new System.Text.StringBuilder();
            tooltipText.AppendLine("Также не приняты следующие документы:");
            tooltipText.AppendLine(string.Join(", ", notMainTransactionsUserNames));
            return tooltipText.ToString();
        }

        private System.Collections.Generic.List<string> GetNotMainTransactionsUserNames(IBadDCInfo badDC, IBadTransactionInfo mainTransaction)
        {
            if (badDC == null)
                throw new ArgumentNullException(nameof(badDC));
            if (mainTransaction == null)
                throw new ArgumentNullException(nameof(mainTransaction));

            // Interface references are compared by reference, so only the exact instance passed in
            // is excluded; for a DC with three transactions and its main one, two names remain.
            return badDC.BadTransactionInfos.Where(x => x != mainTransaction)
                        .Select(x => x.GetTransactionUserName())
                        .ToList();
        }

        private readonly IGfvExtractor gfvExtractor;
        private readonly IFormNameProvider formNameProvider;
    }
}
