/*
 * Turns arrays of bad document circulations into user-facing Russian texts: a full clipboard
 * report, a short error message and a hint. The clipboard report starts with assembly information,
 * then lists every failed transaction of every circulation with UTC times and technical
 * identifiers. The error and hint texts are produced only when exactly one circulation is given,
 * and are empty otherwise. For the error text, the technology detector decides between a
 * per-document summary and the first non-blank exception message.
 */
using System;
using System.Text;
using JetBrains.Annotations;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Docflows.Receiving.BadDCs.Tools;
using TelnoVik.LIT.KELite.Tools.Text;
using TelnoVik.LIT.KELite.Tools.Types;

namespace TelnoVik.LIT.ReportsSender.BadDCs
{
    public class BadDCInformationProvider : IBadDCInformationProvider
    {
        public BadDCInformationProvider(
            [NotNull] ITypeInformationProvider typeInformationProvider,
            [NotNull] IDocflowReceivingTechnologyDetector docflowReceivingTechnologyDetector,
            [NotNull] IWordDecliner wordDecliner)
        {
            this.typeInformationProvider = typeInformationProvider ?? throw new ArgumentNullException(nameof(typeInformationProvider));
            this.docflowReceivingTechnologyDetector = docflowReceivingTechnologyDetector ?? throw new ArgumentNullException(nameof(docflowReceivingTechnologyDetector));
            this.wordDecliner = wordDecliner ?? throw new ArgumentNullException(nameof(wordDecliner));
        }

        /// <summary>
        /// Each circulation gets its own header and a closing separator line. Every transaction
        /// inside it gets a separator, user-facing fields, technical identifiers and raw exception
        /// data. An empty array yields only the assembly line.
        /// </summary>
        public string GetClipboardText(BadDCInfo[] badDCs)
        {
            if (badDCs == null)
                throw new ArgumentNullException(nameof(badDCs));

            var messageBuilder = new StringBuilder();
            messageBuilder.AppendLine("Сборка: '" + typeInformationProvider.GetAssemblyInformation(typeof(BadDCInfo)) + "'");

            foreach (var badDC in badDCs)
            {
                messageBuilder.AppendLine("Не удалось получить следующие документы в документообороте:");
                foreach (var transactionInfo in badDC.BadTransactionInfos)
                {
                    messageBuilder.AppendLine("------------------------------");
                    messageBuilder.AppendLine("Документ: '" + transactionInfo.GetTransactionUserName() + "'");
                    // Times are printed without conversion to local time, which matches the UTC
                    // labels.
                    messageBuilder.AppendLine($"Дата и время документа в UTC: '{transactionInfo.PackageDateTime}'");
                    messageBuilder.AppendLine("Ошибка: '" + transactionInfo.ExceptionMessage + "'");
                    messageBuilder.AppendLine($"Дата и время последней попытки в UTC: '{transactionInfo.AttemptTime}'");
                    messageBuilder.AppendLine();

                    messageBuilder.AppendLine("Техническая информация:");
                    messageBuilder.AppendLine($"Транзакция '{transactionInfo.TransactionName}' с идентификатором '{transactionInfo.PackageId}'");
                    messageBuilder.AppendLine($"ДО '{badDC.PackageInfoTypeMark.DCType}' с идентификатором '{badDC.DocumentCirculationId}'");
                    messageBuilder.AppendLine($"Организация '{badDC.OrgId}'");
                    messageBuilder.AppendLine($"Пользователь '{badDC.Account.GetAccountKey()}'");
                    messageBuilder.AppendLine();

                    messageBuilder.AppendLine("Информация об ошибке:");
                    // Blank or whitespace-only exception data is replaced by a fixed placeholder,
                    // so this section is never empty.
                    messageBuilder.AppendLine(string.IsNullOrWhiteSpace(transactionInfo.ExceptionData) ? "Информация отсутствует" : transactionInfo.ExceptionData);
                }
                messageBuilder.AppendLine("------------------------------------------------------------");
                messageBuilder.AppendLine();
            }

            return messageBuilder.ToString();
        }

        public string GetErrorText(BadDCInfo[] badDCs)
        {
            if (badDCs == null)
                throw new ArgumentNullException(nameof(badDCs));

            // With zero or several circulations there is no single error to show, so the caller
            // gets an empty string; GetHintText follows the same rule.
            if (badDCs.Length != 1)
                return string.Empty;

            var badDC = badDCs[0];

            // For circulations received through the docflows list, every failed document is
            // summarized. For example, three failures produce a count line followed by three
            // name-and-message lines, each followed by a blank line.
            if (docflowReceivingTechnologyDetector.WasReceivedUsingDocflowsList(badDC.PackageInfoTypeMark.DCType))
            {
                var count = badDC.BadTransactionInfos.Count;
                if (count == 0)
                    return defaultErrorTextMessage;

                var sb = new StringBuilder();
                // The decliner receives the base word, the count and three candidate endings, and
                // returns the word form used in the count phrase.
                sb.AppendLine($"Не удалось получить {count} {wordDecliner.GetSuitable("документ", count, "", "а", "ов")}.");
                sb.AppendLine();
                foreach (var badTransactionInfo in badDC.BadTransactionInfos)
                {
                    sb.AppendLine(badTransactionInfo.GetTransactionUserName() + " - " + badTransactionInfo.ExceptionMessage.Trim());
                    sb.AppendLine();
                }
                return sb.ToString();
            }

            // Otherwise the first transaction with a non-blank exception message wins; if none has
            // one, the default retry suggestion is returned.
            foreach (var badTransactionInfo in badDC.BadTransactionInfos)
            {
                if (!string.IsNullOrWhiteSpace(badTransactionInfo.ExceptionMessage))
                    return badTransactionInfo.ExceptionMessage;
            }

            return defaultErrorTextMessage;
        }

        public string GetHintText(BadDCInfo[] badDCs)
        {
            if (badDCs == null)
                throw new ArgumentNullException(nameof(badDCs));

            // A single circulation always gets the same generic advice to contact technical
            // support.
            return badDCs.Length == 1
                       ? "Для данной ошибки не удается найти подходящий совет. Обратитесь, пожалуйста, в службу технической поддержки."
                       : string.Empty;
        }

        private readonly ITypeInformationProvider typeInformationProvider;
        private readonly IDocflowReceivingTechnologyDetector docflowReceivingTechnologyDetector;
        private readonly IWordDecliner wordDecliner;

        private const string defaultErrorTextMessage = "Возможно, ошибка уже исправлена. Повторите попытку получения данного документа.";
    }
}
