/*
 * A read-only view of export options (grouping, signatures, content flags, base folder), plus an
 * internal store that loads and saves one such set per DC type.
 */
using System.Collections.Generic;
using TelnoVik.LIT.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;

namespace TelnoVik.LIT.ReportsSender.Actions.ExportDC
{
    public interface IExportDCSettings
    {
        bool GroupByOrganizations { get; }
        bool ExportSignatures { get; }

        Dictionary<string, bool> ExportContent { get; }

        Directory BaseDirectory { get; }
    }

    internal interface IExportDCSettingsStore
    {
        IExportDCSettings Load(DCType type);
        void Save(DCType type, IExportDCSettings exportDCSettings);
    }
}
