/*
 * Commands callable from a UI shell: finding an FNS report DC by id, checking and sending DC lists
 * of one type, creating PFR report DCs from file proxies, and choosing the start-up view.
 */
using System.Collections.Generic;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.KELite.Core.Data.MNSReport;

namespace TelnoVik.LIT.ReportsSender.Data
{
    /// <summary>
    ///     Методы мира KELite, повторяющие функционал миров Core и Gui.
    ///     Позволяют вызывать команды из UI-shell.
    /// </summary>
    public interface IReportSenderCoreForSimpleIntegration
    {
        /// <summary>
        /// May return null; check the result before use.
        /// </summary>
        [CanBeNull]
        MNSReportDC FindFnsReportDC(System.Guid dcId);

        void Check(DCType dcType, IList<DC> dcs, bool requestLog);
        /// <summary>
        /// Unlike Check, Send takes ignoreCheckErrors, which defaults to false.
        /// </summary>
        void Send(DCType dcType, IList<DC> dcs, bool requestLog, bool ignoreCheckErrors = false);
        IPFRReportDC CreatePfrReportDC(
            [NotNull] IFileDocumentProxy[] bunches,
            [NotNull] IFileDocumentProxy[] attachments);

        /// <summary>
        /// Overload that also takes protocol files; all three arrays are marked never null, so pass
        /// empty arrays rather than null.
        /// </summary>
        IPFRReportDC CreatePfrReportDC(
            [NotNull] IFileDocumentProxy[] bunches,
            [NotNull] IFileDocumentProxy[] attachments,
            [NotNull] IFileDocumentProxy[] protocols);

        void SwitchUIToViewAtStartup(DCType dcType);
    }
}
