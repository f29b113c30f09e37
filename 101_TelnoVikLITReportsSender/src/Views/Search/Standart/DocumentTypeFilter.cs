/*
 * Filters reports by document kind, initial or corrective. Unlike its EnumFilter base, it matches
 * text rather than numeric codes. It applies a LIKE on prizVidDocField against the enum
 * description of the selected value.
 */
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data.MNSReport;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.KELite.Tools.EnumDescription;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Standart
{
    public class DocumentTypeFilter : EnumFilter<ReportDocumentType>
    {
        public DocumentTypeFilter(ComboBoxReportDocumentType comboBox)
            : base(comboBox, "любой", Report.prizVidDocField)
        {
        }

        #region Overrides of EnumFilter<ReportDocumentType>

        public override DbExpression GetDbExpression()
        {
            if (IsAnySelected)
            {
                return DbExpression.True;
            }
            // Only the first value of the selected entry is used. An entry bound to several values
            // would filter by the first alone.
            var selectedItems = ComboBox.GetValuesForSelectedItem();
            if (selectedItems != null && selectedItems.Length > 0)
            {
                var selectedItem = selectedItems.First();
                // The description text is matched, so the column must hold the same wording that
                // GetEnumDescription returns.
                return DbExpressionHelper.GetLikeTextExpression(Field, SqlOperator.Like, LikeMode.Normal, selectedItem.GetEnumDescription());
            }
            // A null or empty selection adds no restriction.
            return DbExpression.True;
        }

        #endregion

        #region Overrides of EnumFilter<ReportDocumentType>

        /// <summary>
        /// Each label is the enum description, the same text GetDbExpression matches against the
        /// column.
        /// </summary>
        protected override Dictionary<string, HashSet<ReportDocumentType>> CreateFilterDescriptors()
        {
            return
                Inset.RootDescriptor(
                    Inset.Descriptor(ReportDocumentType.Initial.GetEnumDescription(), ReportDocumentType.Initial),
                    Inset.Descriptor(ReportDocumentType.Corrective.GetEnumDescription(), ReportDocumentType.Corrective)
                )
                    .Build();
        }

        #endregion
    }
}
