/*
 * State of a document check task, together with its result, links and response headers. The state
 * is a URN string checked against fixed lists.
 */
using System.Collections.Generic;
using System.Linq;
using KE.API.Tools.Http;
using KE.API.Tools.Http.Json;

namespace KE.API.ExternDocflowServiceV2.TransportObjects
{
	public class CheckTask
	{
		public System.Guid Id { get; set; }
		
		public string State { get; set; }

		public string DocflowType { get; set; }

		public string ErrorMessage { get; set; }

		public DocflowCheckResult Result { get; set; }

		public List<Link> Links { get; set; }

		public IDictionary<HttpResponseHeader, string> ResponseHeaders { get; set; }

		/// <summary>
		/// Executing is known but not final, so HasFinalState stays false while a task runs. All
		/// comparisons are case-sensitive ordinal string matches.
		/// </summary>
		private static readonly string[] knownStates = new[] { "urn:check:executing", "urn:check:completed", "urn:check:failed" };
		private static readonly string[] finalStates = new[] { "urn:check:completed", "urn:check:failed" };


		/// <param name="throwWhenFailed">бросать исключение, когда задача завершилась ошибкой</param>
		/// <exception cref="CheckTaskException">Задача имеет неизвестный статус или завершилась с ошибкой</exception>
		public void ValidateState(bool throwWhenFailed)
		{
			if (!HasKnownState)
				throw new CheckTaskException("Неизвестный статус задачи на проверку", this);
			if (throwWhenFailed && IsFailed)
				throw new CheckTaskException(this);
		}

		public string TaskLinkHref => Links.GetSelf().HRef;
		public bool IsExecuting => State == "urn:check:executing";
		public bool IsFailed => State == "urn:check:failed";
		public bool HasFinalState => finalStates.Contains(State);
		private bool HasKnownState => State != null && knownStates.Contains(State);
	}
}
