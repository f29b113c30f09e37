/*
 * Registers a new sub-organization on the server under the account of a given organization
 * presentation, and reports the identifier the server assigns. ExecuteInternal first updates the
 * progress text. RegisterOrganization then builds an API client for that account and sends the
 * organization's INN, KPP and title. The returned id is packed, together with the unchanged
 * presentation, into a CreateOrganizationCommandResult.
 */
using System;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;
using TelnoVik.LIT.KELite.Core.Service.Accounts;
using TelnoVik.LIT.KELite.Core.Service.KELiteApi;
using TelnoVik.LIT.KELite.Core.Service.Organizations;
using TelnoVik.LIT.KELite.Core.Utility;
using TelnoVik.LIT.KELite.Tools.Commands;
using TelnoVik.LIT.ReportsSender.Tools;
using Kontur.KELite.Api.Client.V1.Organizations.POCOs;
using TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts;

namespace TelnoVik.LIT.ReportsSender.Configurator.AddOrganization
{
	/// <summary>
	/// Carries the submitted presentation, a creation flag and the new organization's id; none of
	/// these can change after construction.
	/// </summary>
	public class CreateOrganizationCommandResult
	{
		public CreateOrganizationCommandResult(IOrganizationPresentation organizationPresentation, bool isCreated, Guid organizationId)
		{
			OrganizationPresentation = organizationPresentation;
			IsCreated = isCreated;
			OrganizationId = organizationId;
		}

		public IOrganizationPresentation OrganizationPresentation { get; private set; }
		public bool IsCreated { get; private set; }
		public Guid OrganizationId { get; private set; }
	}

	public class CreateOrganizationCommand : CommandWithResult<CreateOrganizationCommandResult>
	{
		public CreateOrganizationCommand(IOrganizationPresentation organizationModel, IKELiteApiClientFactory keLiteApiClientFactory)
			: base("Регистрация новой организации")
		{
			this.organizationModel = organizationModel;
			this.keLiteApiClientFactory = keLiteApiClientFactory;
		}

		protected override CreateOrganizationCommandResult ExecuteInternal()
		{
			ChangeText("Отправка на сервер запроса на регистрацию организации");

			// An exception from the API call leaves this method before any result is built, so a
			// returned result always has IsCreated set to true.
			var id = RegisterOrganization();

			return new CreateOrganizationCommandResult(organizationModel, true, id);
		}

		private Guid RegisterOrganization()
		{
			var client = keLiteApiClientFactory.CreateFor(organizationModel.Account);
			// The title is sent as FullName, and only the Id of the server response is kept.
			return client.V1.OrganizationsClient.CreateSubOrganization(
				organizationModel.Account.GetAccountKey(),
				new OrganizationDto
				{
					Inn = organizationModel.Inn,
					Kpp = organizationModel.Kpp,
					FullName = organizationModel.Title
				}).Id;
		}

		private readonly IKELiteApiClientFactory keLiteApiClientFactory;
		private readonly IOrganizationPresentation organizationModel;
	}
}
