// TelnoVik.LIT.KELite.Core.ViewDescriptors: the values every kind of docflow shows, and the rules of what may be done.
using System;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.UIStatuses;

namespace TelnoVik.LIT.KELite.Core.ViewDescriptors
{
    /// <summary>
    /// The base of the descriptors of the docflow kinds: reads the docflow's common values when it is made (within the
    /// session that loaded the docflow). What may be done follows the statuses every report goes through: a docflow not
    /// sent yet can be checked, sent (with check errors too, when asked) and removed, unless it is being checked; a
    /// sent one can be archived and its printed form asked for; one whose protocol has come back is over and may be
    /// archived automatically. A kind whose rules differ sets them in its own constructor.
    /// </summary>
    public abstract class DCViewDescriptor : IDCViewDescriptor
    {
        protected DCViewDescriptor(IDC dc)
        {
            if (dc == null) throw new ArgumentNullException(nameof(dc));
            Id = dc.Id;
            DCType = dc.DCType;
            DCUIStatus = dc.UIStatus;
            SendTime = dc.SendTime;
            IsArchived = dc.IsArchived;
            IsRead = dc.IsRead;
            OperatorName = dc.OperatorName ?? string.Empty;
            var organization = dc.Organization;
            OrganizationId = organization == null ? string.Empty : organization.Id.ToString();
            OrganizationTitle = organization?.Title ?? string.Empty;
            OrganizationInn = organization?.Inn ?? string.Empty;
            OrganizationKpp = organization?.Kpp ?? string.Empty;
            var printedForm = dc.GetDocuments().OfType<PrintedFormDocument>().LastOrDefault();
            PrintStatus = printedForm?.Status ?? PrintFormStatus.None;

            var sent = dc.SendTime.HasValue;
            var beingChecked = DCUIStatus == CommonDCUIStatuses.CheckProcessing;
            CanCheck = !sent && !beingChecked;
            CanSendWithErrors = !sent && !beingChecked;
            CanSend = CanSendWithErrors && DCUIStatus != CommonDCUIStatuses.CheckedErrors;
            CanRemove = !sent;
            CanPrint = sent;
            IsArchivable = sent;
            IsAutoArchivable = Array.IndexOf(CommonDCUIStatuses.ProtocolAll, DCUIStatus) >= 0;
        }

        public Guid Id { get; }
        public DCType DCType { get; }
        public DCUIStatus DCUIStatus { get; protected set; }
        public string OrganizationId { get; }
        public string OrganizationTitle { get; protected set; }
        public string OrganizationInn { get; protected set; }
        public string OrganizationKpp { get; protected set; }
        public string OperatorName { get; }
        public DateTime? SendTime { get; set; }
        public bool IsArchived { get; set; }
        public bool IsRead { get; set; }

        public bool CanCheck { get; protected set; }
        public bool CanSend { get; protected set; }
        public bool CanSendWithErrors { get; protected set; }
        public bool CanRemove { get; protected set; }
        public bool CanPrint { get; protected set; }
        public PrintFormStatus PrintStatus { get; }
        public bool IsArchivable { get; protected set; }
        public bool IsAutoArchivable { get; protected set; }

        /// <summary>The lists' default order: those not sent yet first, then by the time they were sent; then by id.</summary>
        public int CompareTo(object obj)
        {
            if (!(obj is IDCViewDescriptor other))
                return 1;
            var bySendTime = Nullable.Compare(SendTime, other.SendTime);
            return bySendTime != 0 ? bySendTime : Id.CompareTo(other.Id);
        }

        public override string ToString() => DCType + " " + Id + " (" + DCUIStatus + ")";
    }
}
