/*
 * Creates an automation core from a core instance and a job execution controller, both required.
 */
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Jobs;

namespace TelnoVik.LIT.ReportsSender.Automation
{
	public interface IAutomationCoreFactory
	{
		[NotNull]
		IAutomationCore Create([NotNull] IKELiteCore keLiteCore,
		                       [NotNull] IJobExecutionController jobExecutionController);
	}
}
