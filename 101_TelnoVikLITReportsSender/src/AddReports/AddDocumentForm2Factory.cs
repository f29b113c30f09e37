/*
 * Builds AddDocumentsForm2 windows for adding document workflows. The constructor captures six
 * collaborators once, and each Create call combines them with per-call data into a new form: the
 * commands, the accounts, an exception handler selector, the interface tab name and a batch id.
 * Every form created by one factory instance shares the same collaborator objects.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Metrics.Organizations;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.ReportsSender.AddReports.CommandHolder;
using TelnoVik.LIT.ReportsSender.AddReports.CommandHolder.CommandLinkDataGenerators;
using TelnoVik.LIT.ReportsSender.AddReports.ExceptionHandlers;
using TelnoVik.LIT.ReportsSender.Metrics.DCs.Addition;

namespace TelnoVik.LIT.ReportsSender.AddReports
{
	public class AddDocumentForm2Factory : IAddDocumentForm2Factory
	{
		/// <summary>
		/// Every dependency is required, and a null one throws ArgumentNullException naming that
		/// parameter. A misconfigured setup therefore fails when the factory is built, not later
		/// when a form is created.
		/// </summary>
		public AddDocumentForm2Factory([NotNull] IDCsAdditionMetricsSender dcsAdditionMetricsSender,
		                               [NotNull] IOrganizationMetricsSender organizationMetricsSender,
		                               [NotNull] IAddDCCommandLinkActionHandler commandLinkActionHandler,
		                               [NotNull] ICommandLinkOrganizationExtractor commandLinkOrganizationExtractor,
		                               [NotNull] ICommandLinkDataGenerator commandLinkDataGenerator,
		                               [NotNull] IBrowser browser)
		{
			if(dcsAdditionMetricsSender == null)
				throw new ArgumentNullException("dcsAdditionMetricsSender");
			if(organizationMetricsSender == null)
				throw new ArgumentNullException("organizationMetricsSender");
			if(commandLinkActionHandler == null)
				throw new ArgumentNullException("commandLinkActionHandler");
			if(commandLinkOrganizationExtractor == null)
                throw new ArgumentNullException("commandLinkOrganizationExtractor");
			if(commandLinkDataGenerator == null)
				throw new ArgumentNullException("commandLinkDataGenerator");
			if(browser == null) 
				throw new ArgumentNullException("browser");
			this.dcsAdditionMetricsSender = dcsAdditionMetricsSender;
			this.organizationMetricsSender = organizationMetricsSender;
			this.commandLinkActionHandler = commandLinkActionHandler;
			this.commandLinkOrganizationExtractor = commandLinkOrganizationExtractor;
			this.commandLinkDataGenerator = commandLinkDataGenerator;
			this.browser = browser;
		}

		/// <summary>
		/// Only the four reference arguments are null-checked, since batchId is a Guid value type.
		/// An empty commands list or an empty accounts array is accepted and passed through
		/// unchanged.
		/// </summary>
		public AddDocumentsForm2 Create(List<IAddDCCommand> commands,
		                                IAccount[] allAccounts,
		                                IAddDocumentExceptionHandlerSelector addDocumentExceptionHandlerSelector,
		                                string invocationInterfaceTab,
		                                Guid batchId)
		{
			if(commands == null)
				throw new ArgumentNullException("commands");
			if(allAccounts == null)
				throw new ArgumentNullException("allAccounts");
			if(addDocumentExceptionHandlerSelector == null)
				throw new ArgumentNullException("addDocumentExceptionHandlerSelector");
			if (invocationInterfaceTab == null)
				throw new ArgumentNullException("invocationInterfaceTab");
			// The window title is fixed here. The argument order must match the AddDocumentsForm2
			// constructor, which interleaves the per-call values (commands, selector, tab,
			// accounts, batchId) with the stored collaborators.
			return new AddDocumentsForm2(
				commands,
				"Добавление документооборотов",
				commandLinkActionHandler,
				addDocumentExceptionHandlerSelector,
				dcsAdditionMetricsSender,
				organizationMetricsSender,
				commandLinkOrganizationExtractor,
				commandLinkDataGenerator,
				invocationInterfaceTab,
				allAccounts,
				browser,
				batchId);
		}

		/// <summary>
		/// Assigned once in the constructor and reused by every form this instance creates.
		/// </summary>
		private readonly IDCsAdditionMetricsSender dcsAdditionMetricsSender;
		private readonly IOrganizationMetricsSender organizationMetricsSender;
		private readonly IAddDCCommandLinkActionHandler commandLinkActionHandler;
		private readonly ICommandLinkOrganizationExtractor commandLinkOrganizationExtractor;
		private readonly ICommandLinkDataGenerator commandLinkDataGenerator;
		private readonly IBrowser browser;
	}
}
