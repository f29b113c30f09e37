/*
 * A document type filter whose combo box offers Initial and Corrective, each labelled by its enum
 * description. The chosen type becomes a LIKE condition on PrizVidDocField that matches the
 * description text instead of comparing enum values.
 */
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534Submission.Documents;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.KELite.Tools.EnumDescription;
using TelnoVik.LIT.ReportsSender.Views.Search.Standart;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Fns534Submission
{
    public class SubmissionDocumentTypeFilter : EnumFilter<SubmissionDocumentType>
    {
        public SubmissionDocumentTypeFilter(ComboBoxSubmissionDocumentType comboBox)
            : base(comboBox,
                   "любой", Fns534SubmissionDocument.PrizVidDocField)
        {
        }

        /// <summary>
        /// Returns no restriction when the any item is selected or when the selected item maps to
        /// no values. Otherwise it takes only the first value of the set and matches that value's
        /// description against Field with LIKE in Normal mode; for example, choosing Corrective
        /// searches for Corrective's description text.
        /// </summary>
        public override DbExpression GetDbExpression()
        {
            if (IsAnySelected)
            {
                return DbExpression.True;
            }
            var selectedTypes = ComboBox.GetValuesForSelectedItem();
            if (selectedTypes == null || selectedTypes.Length == 0)
            {
                return DbExpression.True;
            }
            var selectedType = selectedTypes.First();
            return DbExpressionHelper.GetLikeTextExpression(Field, SqlOperator.Like, LikeMode.Normal, selectedType.GetEnumDescription());
        }

        /// <summary>
        /// Each leaf uses its enum description both as its label and, in GetDbExpression, as the
        /// searched text, and each label maps to exactly one type.
        /// </summary>
        protected override Dictionary<string, HashSet<SubmissionDocumentType>> CreateFilterDescriptors()
        {
            return Inset.RootDescriptor<SubmissionDocumentType>(
                Inset.Descriptor(
                    SubmissionDocumentType.Initial.GetEnumDescription(),
                    SubmissionDocumentType.Initial
                ),
                Inset.Descriptor(
                    SubmissionDocumentType.Corrective.GetEnumDescription(),
                    SubmissionDocumentType.Corrective
                )
            ).Build();
        }
    }
}
