// TelnoVik.LIT.KELite.Core.Tasks.ErrorPresentations: how the failure of a job is shown to the user.
using System;
using TelnoVik.LIT.KELite.Core.Jobs;

namespace TelnoVik.LIT.KELite.Core.Tasks.ErrorPresentations
{
    public interface IJobErrorPresentationFactory
    {
        IJobErrorPresentation Create(Exception exception);
    }
}
