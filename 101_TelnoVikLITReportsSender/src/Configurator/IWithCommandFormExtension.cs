/*
 * Extension methods that run a long command on a form through a ContinuousProcessController bound
 * to the form's progress control. The overload with a three-argument callback wraps it, dropping
 * the exception, and delegates to the four-argument overload.
 */
using System;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Tools.Commands;
using TelnoVik.LIT.ReportsSender.Tools;

namespace TelnoVik.LIT.ReportsSender.Configurator
{
	public static class IWithCommandFormExtension
	{
		public static void RunLongCommand<TResult>([NotNull] this IWithCommandForm<TResult> form, [NotNull] ICommandWithResult<TResult> command, [NotNull] Action<bool, ResultStatus, TResult> onResultReceived,
		                                           [NotNull] string errorMessage, [CanBeNull] string successfulMessage = null, bool showCancelLink = true)
		{
			RunLongCommand(
				form,
				command,
				(done, status, result, exception) => onResultReceived(done, status, result),
				errorMessage,
				successfulMessage,
				showCancelLink
				);
		}

		public static void RunLongCommand<TResult>([NotNull] this IWithCommandForm<TResult> form, [NotNull] ICommandWithResult<TResult> command, [NotNull] Action<bool, ResultStatus, TResult, Exception> onResultReceived,
		                                           [NotNull] string errorMessage, [CanBeNull] string successfulMessage = null, bool showCancelLink = true)
		{
			var processController =
				new ContinuousProcessController<TResult>(form.ContinuousProcessControl, onResultReceived)
				{
					ErrorMessage = errorMessage
				};
			// A null success message leaves the controller's own default in place.
			if(successfulMessage != null)
				processController.SuccessfulMessage = successfulMessage;
			// Any close attempt is cancelled while the controller reports IsBusy, checked at the
			// moment of closing.
			form.Closing += (sender, args) => args.Cancel = processController.IsBusy;

			// Run comes last, after the close guard is attached.
			processController.Run(command, showCancelLink);
		}
	}
}
