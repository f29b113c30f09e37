/*
 * Provides a report-form filter for a combo box whose entries may be aliases from a dictionary of
 * string arrays, with an optional "любая" any-item entry. The chosen entry is matched
 * case-insensitively against the form name, or against the KND field when an alias is chosen.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.KELite.Core.Data.MNSReport;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.ReportsSender.Views.Search.Standart;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Fns
{
    public class FnsFormNameTextFilter : TextFilter
    {
        public FnsFormNameTextFilter(ComboBox comboBox, bool needAnyItem, IDictionary<string, string[]> aliases)
            : base(comboBox, aliases, needAnyItem ? "любая" : null, LikeCase.Insensitive, LikeMode.Normal, formNameField)
        {
        }

        /// <summary>
        /// With an empty expression the filter spans both the KND and form-name columns.
        /// </summary>
        protected override Field[] GetFieldsForEmptyExpression()
        {
            return new[] { kndField, formNameField };
        }

        protected override Field[] GetFields()
        {
            // The base decides IsAliasSelected, and this choice swaps the matched column: an alias
            // matches on KND only, and plain text matches on form name only.
            return IsAliasSelected ? new[] { kndField } : new[] { formNameField };
        }

        private static readonly Field formNameField = Report.formNameField;
        private static readonly Field kndField = Report.kndField;
    }
}
