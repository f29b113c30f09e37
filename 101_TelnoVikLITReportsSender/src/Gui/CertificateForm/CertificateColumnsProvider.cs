/*
 * Builds the five certificate columns, keyed by the CertificateColumn constants, and pairs each
 * text getter with a comparer on the matching field. The validity column shows ValidToText but
 * sorts on the ValidTo date, so it orders by real dates rather than by the rendered text. Every
 * comparer here puts unexpired certificates ahead of expired ones before the field itself is
 * compared.
 */
using System;
using System.Collections.Generic;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting;
using TelnoVik.LIT.ReportsSender.Settings.ViewSettings;

namespace TelnoVik.LIT.ReportsSender.Gui.CertificateForm
{
    internal class CertificateColumnsProvider : IColumnsProvider<CertificatePresentation>
    {
        public CertificateColumnsProvider()
        {
            Columns = new Dictionary<string, IColumn<CertificatePresentation>>
                {
                    {
                        CertificateColumn.ColumnName,
                        new CertificateColumn(CertificateColumn.ColumnName, "ФИО", cert => cert.FIO, CreateComparer(cert => cert.FIO))
                    },
                    {
                        CertificateColumn.ColumnOrg,
                        new CertificateColumn(CertificateColumn.ColumnOrg, "Организация", cer => cer.OrgName, CreateComparer(cert => cert.OrgName))
                    },
                    {
                        CertificateColumn.ColumnInnKpp,
                        new CertificateColumn(CertificateColumn.ColumnInnKpp, "ИНН-КПП", cer => cer.InnKpp, CreateComparer(cert => cert.InnKpp))
                    },
                    {
                        CertificateColumn.ColumnFssRegNumber,
                        new CertificateColumn(CertificateColumn.ColumnFssRegNumber, "Рег. номер ФСС", cer => cer.FssRegnumber, CreateComparer(cert => cert.FssRegnumber))
                    },
                    {
                        CertificateColumn.ColumnValidTo,
                        new CertificateColumn(CertificateColumn.ColumnValidTo, "Срок действия", cer => cer.ValidToText, CreateComparer(cert => cert.ValidTo))
                    }
                };
        }

        /// <summary>
        /// Orders by expiry state first. When exactly one of the two certificates is expired, the
        /// unexpired one compares as smaller (-1) and sorts first. Only when both share the same
        /// state does the wrapped field comparer decide. For example, a valid and an expired
        /// certificate give -1 whatever their names.
        /// </summary>
        private class SmartComparer : IComparer<CertificatePresentation>
        {
            private readonly IComparer<CertificatePresentation> baseComparer;

            public SmartComparer(IComparer<CertificatePresentation> baseComparer)
            {
                this.baseComparer = baseComparer;
            }

            public int Compare(CertificatePresentation x, CertificatePresentation y)
            {
                if (x.IsExpired != y.IsExpired)
                {
                    if (!x.IsExpired)
                        return -1;
                    return 1;
                }
                return baseComparer.Compare(x, y);
            }
        }

        /// <summary>
        /// Wraps a DefaultComparer built on the key selector in SmartComparer, so each column from
        /// this provider gets the expiry grouping.
        /// </summary>
        private static IComparer<CertificatePresentation> CreateComparer(Func<CertificatePresentation, IComparable> getData)
        {
            return new SmartComparer(new DefaultComparer<CertificatePresentation>(getData));
        }

        public Dictionary<string, IColumn<CertificatePresentation>> Columns { get; private set; }
        public IEnumerable<ColumnSettings> ColumnsDefault { get; private set; }
    }

    public class CertificateListView : ListViewExtendedVirtual<string, CertificatePresentation>
    {
        public CertificateListView()
        {
            // Registers the presentation itself as an extra comparison key. This lets its
            // CompareTo (expiry, then name, validity date and serial) feed into the comparers the
            // factory builds.
            AddAdditionalCompares(certificatePresentation => certificatePresentation);
        }
    }
}
