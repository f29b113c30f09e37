/*
 * Adapts one certificate list column to the sortable list view's column interface. Cell text comes
 * from the supplied delegate, the column never overrides the item colour, and search uses
 * substring matching. Sorting wraps the supplied comparer in a SubGroupComparer, which also
 * receives the sort direction and a selector for the certificate's IsExpired flag. The string
 * constants are the keys that the columns provider and the column settings use to name each
 * column.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting;

namespace TelnoVik.LIT.ReportsSender.Gui.CertificateForm
{
    internal class CertificateColumn : IColumn<CertificatePresentation>
    {
        public CertificateColumn(string name, string caption,
                                 [NotNull] Func<CertificatePresentation, string> getTextFromCert,
                                 IComparer<CertificatePresentation> comparer)
        {
            Name = name;
            Caption = caption;
            this.getTextFromCert = getTextFromCert;
            this.comparer = comparer;
            FindStrategy = TextFindStrategy.Contains;
        }

        public string GetText(CertificatePresentation org)
        {
            return getTextFromCert(org);
        }

        public Color GetColor(CertificatePresentation org)
        {
            // Color.Empty tells the drawer to fall back to the list item's own foreground colour.
            return Color.Empty;
        }

        public IComparer<CertificatePresentation> CreateComparer(bool isAscending)
        {
            return new SubGroupComparer<CertificatePresentation>(comparer, isAscending, certPresentation => certPresentation.IsExpired);
        }

        public string Name { get; private set; }
        public string Caption { get; private set; }
        public TextFindStrategy FindStrategy { get; private set; }

        public const string ColumnName = "name";
        public const string ColumnOrg = "org";
        public const string ColumnInnKpp = "inn-kpp";
        public const string ColumnFssRegNumber = "fss-regnumber";
        public const string ColumnValidTo = "valid-to";

        private readonly Func<CertificatePresentation, string> getTextFromCert;
        private readonly IComparer<CertificatePresentation> comparer;
    }
}
