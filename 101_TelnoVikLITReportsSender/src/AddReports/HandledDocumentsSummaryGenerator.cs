/*
 * Builds the Russian one-line summary of a batch from the three counts. When all counts are zero,
 * it returns a fixed sentence. Otherwise it writes an "added" verb, the report count and/or the
 * warrant count joined by " и ", then ", " and the failure count when there are failures.
 */
namespace TelnoVik.LIT.ReportsSender.AddReports
{
    using System.Text;

    using TelnoVik.LIT.KELite.Tools;

    public class HandledDocumentsSummaryGenerator : IHandledDocumentsSummaryGenerator
    {
        public string GenerateSummaryText(int reportsCount, int warrantCount, int failsCount)
        {
            var builder = new StringBuilder();
            // These flags only test whether each count is positive; a report count above zero sets
            // hasOnlyReports even if warrants were also added.
            var hasOnlyReports = reportsCount > 0;
            var hasOnlyWarrants = warrantCount > 0;
            var hasFails = failsCount > 0;

            if (!hasOnlyReports && !hasOnlyWarrants && !hasFails)
            {
                return "Не добавлено ни одного отчета и ни одной доверенности";
            }

            // The verb agrees with the report count whenever reports exist, and with the warrant
            // count only when there are no reports.
            if (hasOnlyReports)
            {
                builder.Append(TextHelper.GetSuitableWord(reportsCount, "Добавлен", "", "о", "о") + " ");
            }
            else if (hasOnlyWarrants)
            {
                builder.Append(TextHelper.GetSuitableWord(warrantCount, "Добавлен", "а", "о", "о") + " ");
            }

            if (hasOnlyReports || hasOnlyWarrants)
            {
                if (hasOnlyReports)
                {
                    builder.Append(string.Format("{0} {1}", reportsCount, TextHelper.GetSuitableWord(reportsCount, "отчет")));
                }

                if (hasOnlyReports && hasOnlyWarrants)
                {
                    builder.Append(" и ");
                }

                if (hasOnlyWarrants)
                {
                    builder.Append(string.Format("{0} {1}", warrantCount, TextHelper.GetSuitableWord(warrantCount, "доверенност", "ь", "и", "ей")));
                }

                if (hasFails)
                {
                    builder.Append(", ");
                }
            }

            if (hasFails)
            {
                builder.Append(string.Format("{0} {1} не удалось добавить", failsCount, TextHelper.GetSuitableWord(failsCount, "документ")));
            }

            return builder.ToString();
        }
    }
}
