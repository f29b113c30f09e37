/*
 * Decides which of the received docflows should become further work, based on how the docflow list
 * was requested. For a start-date request, it either passes the whole list through or lets the
 * user narrow it in a start-date dialog. For a period request, it always asks the user through a
 * period dialog. For any other request type it selects nothing. Dialogs are reached only through
 * the injected form controller, and package marks are only queried per account.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Docflows.Models;
using TelnoVik.LIT.KELite.Core.Docflows.Receiving.Jobs.DocflowsList;
using TelnoVik.LIT.KELite.Core.Service.Accounts;

namespace TelnoVik.LIT.ReportsSender.Jobs.DocflowsList
{
    public class KELiteDocflowsChooser : IKELiteDocflowsChooser
    {
        public KELiteDocflowsChooser([NotNull] IAccountPackageMarkService accountPackageMarkService, [NotNull] ISelectKELiteDocflowsFormController formController)
        {
            if (accountPackageMarkService == null)
                throw new ArgumentNullException(nameof(accountPackageMarkService));
            if (formController == null)
                throw new ArgumentNullException(nameof(formController));

            this.accountPackageMarkService = accountPackageMarkService;
            this.formController = formController;
        }

        public System.Collections.Generic.IEnumerable<KELiteDocflow> ChooseDocflows(RequestType requestType,
                                                                          System.Collections.Generic.IEnumerable<RequestDocflowsListJobParameters> parametersCollection,
                                                                          IAccount account,
                                                                          System.Collections.Generic.ICollection<KELiteDocflow> docflowsList)
        {
            if (parametersCollection == null)
                throw new ArgumentNullException(nameof(parametersCollection));
            if (account == null)
                throw new ArgumentNullException(nameof(account));
            if (docflowsList == null)
                throw new ArgumentNullException(nameof(docflowsList));

            switch (requestType)
            {
            case RequestType.FromDate:
                // Any stops at the first parameter whose document type has an empty package mark
                // for this account; with an empty parameter collection no dialog is shown and the
                // full list is returned.
                if (parametersCollection.Any(x => accountPackageMarkService.IsPackageMarkEmpty(account, x.DCType)))
                    return formController.GetChosenDocflowsUsingDateTimeFromForm(account, docflowsList);
                return docflowsList;
            case RequestType.Period:
                return formController.GetChosenDocflowsUsingDateTimePeriodForm(account, docflowsList);
            // Unrecognised request types yield an empty sequence rather than an exception, so no
            // follow-up jobs result from them.
            default:
                return Enumerable.Empty<KELiteDocflow>();
            }
        }

        private readonly IAccountPackageMarkService accountPackageMarkService;
        private readonly ISelectKELiteDocflowsFormController formController;
    }
}
