
/*
 * Registers the submission circulation type with its key, display title and DC type. It also wires
 * in the organization filter, list, status filter, banner and tree-view parts defined beside it.
 */
namespace TelnoVik.LIT.ReportsSender.Presentation.Fns534SubmissionDCPresentation
{
	public class Fns534SubmissionDCPresentation : DCPresentation
	{
		public Fns534SubmissionDCPresentation() : base("Fns534Submission",
														   "Представления ФНС",
														   KELite.Core.Data.DocumentCirculations.DCType.Fns534Submission,
														   true,
														   true,
														   new OrganizationFilterFns534SubmissionDCPresentation(),
														   new DCListFns534SubmissionDCPresentation(),
														   new StatusFilterViewFns534SubmissionDCPresentation(),
														   new BannerViewFns534SubmissionDCPresentation(),
														   new DCViewFns534SubmissionDCPresentation())
		{
		}

		/// <summary>
		/// Creates a new descriptors factory on each call.
		/// </summary>
		public override KELite.Core.ViewDescriptors.IDescriptorsFactory GetFactory()
		{
			return new KELite.Core.ViewDescriptors.Fns534Submission.Fns534SubmissionDescriptorsFactory();
		}
	}
}
