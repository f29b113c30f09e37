/*
 * Chooses docflows for a request type from a set of job parameters, an account and an existing
 * docflow collection; all reference arguments and the result are NotNull.
 */
using System.Collections.Generic;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Docflows.Models;
using TelnoVik.LIT.KELite.Core.Docflows.Receiving.Jobs.DocflowsList;

namespace TelnoVik.LIT.ReportsSender.Jobs.DocflowsList
{
    public interface IKELiteDocflowsChooser
    {
        [NotNull]
        IEnumerable<KELiteDocflow> ChooseDocflows(RequestType requestType, [NotNull] IEnumerable<RequestDocflowsListJobParameters> parametersCollection, [NotNull] IAccount account, [NotNull] ICollection<KELiteDocflow> docflowsList);
    }
}
