/*
 * Offers two ways of choosing docflows for an account, each through its own date form; both take
 * the existing docflow collection and return a never-null sequence.
 */
using System.Collections.Generic;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Docflows.Models;

namespace TelnoVik.LIT.ReportsSender.Jobs.DocflowsList
{
    public interface ISelectKELiteDocflowsFormController
    {
        [NotNull]
        IEnumerable<KELiteDocflow> GetChosenDocflowsUsingDateTimeFromForm([NotNull] IAccount account, [NotNull] ICollection<KELiteDocflow> docflowsList);

        [NotNull]
        IEnumerable<KELiteDocflow> GetChosenDocflowsUsingDateTimePeriodForm([NotNull] IAccount account, [NotNull] ICollection<KELiteDocflow> docflowsList);
    }
}
