/*
 * Shows modal selection dialogs over a fixed owner window and returns the docflows the user
 * picked. Each method builds a dialog for the account and list and shows it with ShowDialog. It
 * reads the choice only when the result is OK, and disposes the dialog when the using block exits.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Docflows.Models;

namespace TelnoVik.LIT.ReportsSender.Jobs.DocflowsList
{
    public class SelectKELiteDocflowsFormController : ISelectKELiteDocflowsFormController
    {
        public SelectKELiteDocflowsFormController([NotNull] Form owner)
        {
            if (owner == null)
                throw new ArgumentNullException(nameof(owner));

            this.owner = owner;
        }

        public System.Collections.Generic.IEnumerable<KELiteDocflow> GetChosenDocflowsUsingDateTimeFromForm(IAccount account, System.Collections.Generic.ICollection<KELiteDocflow> docflowsList)
        {
            if (account == null)
                throw new ArgumentNullException(nameof(account));
            if (docflowsList == null)
                throw new ArgumentNullException(nameof(docflowsList));

            using (var form = new SelectKELiteDocflowsUsingDateTimeFromForm(account, docflowsList))
            {
                // Any result other than OK, such as closing or cancelling the dialog, yields an
                // empty sequence, so the caller creates no jobs for this request.
                return (form.ShowDialog(owner) == DialogResult.OK) ? form.GetChosenDocflows() : Enumerable.Empty<KELiteDocflow>();
            }
        }

        public System.Collections.Generic.IEnumerable<KELiteDocflow> GetChosenDocflowsUsingDateTimePeriodForm(IAccount account, System.Collections.Generic.ICollection<KELiteDocflow> docflowsList)
        {
            if (account == null)
                throw new ArgumentNullException(nameof(account));
            if (docflowsList == null)
                throw new ArgumentNullException(nameof(docflowsList));
            using (var form = new SelectKELiteDocflowsUsingDateTimePeriodForm(account, docflowsList))
            {
                // Same rule as the start-date variant: only an OK result returns the user's
                // choice.
                return (form.ShowDialog(owner) == DialogResult.OK) ? form.GetChosenDocflows() : Enumerable.Empty<KELiteDocflow>();
            }
        }

        private readonly Form owner;
    }
}
