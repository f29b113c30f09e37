/*
 * Holds the options for exporting DCs to a folder: base directory, per-key content flags, grouping
 * by organization and signature export. All values are fixed at construction, and a null directory
 * or content map is rejected. The parameterless constructor uses the user's Desktop, an empty
 * content map and both flags on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using TelnoVik.LIT.Core;

namespace TelnoVik.LIT.ReportsSender.Actions.ExportDC
{
    internal class ExportDCSettings : IExportDCSettings
    {
        public ExportDCSettings(
            [NotNull] Directory baseDirectory,
            [NotNull] Dictionary<string, bool> exportContent,
            bool groupByOrganizations,
            bool exportSignatures)
        {
            if (baseDirectory == null)
                throw new ArgumentNullException("baseDirectory");
            if (exportContent == null)
                throw new ArgumentNullException("exportContent");
            BaseDirectory = baseDirectory;
            ExportContent = exportContent;
            GroupByOrganizations = groupByOrganizations;
            ExportSignatures = exportSignatures;
        }

        public ExportDCSettings() : this(
            new Directory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop)),
            new Dictionary<string, bool>(),
            true,
            true)
        {
        }

        public bool GroupByOrganizations { get; private set; }
        public bool ExportSignatures { get; private set; }

        [NotNull]
        public Dictionary<string, bool> ExportContent { get; private set; }

        [NotNull]
        public Directory BaseDirectory { get; private set; }

        public bool Equals(ExportDCSettings obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // The directory is compared through static object.Equals, and the content maps are
            // compared entry by entry, so two separate dictionaries with the same contents count
            // as equal.
            return Equals(obj.BaseDirectory, BaseDirectory) && EqualsExportContent(obj.ExportContent)
                && obj.ExportSignatures.Equals(ExportSignatures) && obj.GroupByOrganizations.Equals(GroupByOrganizations);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // This exact type check means a subclass instance never equals a plain
            // ExportDCSettings, which keeps equality symmetric.
            if (obj.GetType() != typeof(ExportDCSettings))
                return false;
            return Equals((ExportDCSettings)obj);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiply-by-397 and XOR chain wrap on overflow even if the
            // project is built with overflow checking.
            unchecked
            {
                var result = BaseDirectory.GetHashCode();
                result = (result * 397) ^ ExportContent.GetHashCode();
                result = (result * 397) ^ ExportSignatures.GetHashCode();
                result = (result * 397) ^ GroupByOrganizations.GetHashCode();
                return result;
            }
        }

        /// <summary>
        /// The maps are equal when their counts match and every key here exists in the other with
        /// the same flag. For example, {a:true} against {a:false} passes the count and key checks
        /// but fails on the value.
        /// </summary>
        private bool EqualsExportContent(IDictionary<string, bool> otherExportContent)
        {
            if (otherExportContent.Count != ExportContent.Count)
                return false;
            foreach (var item in ExportContent)
            {
                if (!otherExportContent.ContainsKey(item.Key))
                    return false;
                if (otherExportContent[item.Key] != item.Value)
                    return false;
            }
            return true;
        }
    }
}
