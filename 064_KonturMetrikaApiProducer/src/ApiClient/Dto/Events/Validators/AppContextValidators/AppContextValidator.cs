/*
 * Checks an application context and yields one message for each broken rule; only the name is
 * required.
 */
using System.Collections.Generic;
using Kontur.Metrika.Api.Producer.ApiClient.Dto.Events.AppContextModels;

namespace Kontur.Metrika.Api.Producer.ApiClient.Dto.Events.Validators.AppContextValidators
{
	internal class AppContextValidator
	{
		public IEnumerable<string> Validate(ApplicationContext appContext)
		{
			// Empty and whitespace-only names count as missing.
			if (string.IsNullOrWhiteSpace(appContext.Name))
				yield return "app context name is required";
		}
	}
}
