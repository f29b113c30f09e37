// TelnoVik.LIT.KELite.Core.ViewDescriptors.FnsIon: a request to the information service as its list shows it.
using System;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.ION;

namespace TelnoVik.LIT.KELite.Core.ViewDescriptors.FnsIon
{
    public interface IFnsIonDCViewDescriptor : IDCViewDescriptor
    {
        string ServiceId { get; }
        string ServiceDescription { get; }
        DateTime BeginPeriod { get; }
        DateTime EndPeriod { get; }
        /// <summary>When the inspection's answer came; null while there is none.</summary>
        DateTime? ReceiveDateTime { get; }
        string ResponseFormat { get; }
        /// <summary>The organization the statement is asked about.</summary>
        string RequestInn { get; }
        string RequestKpp { get; }
        /// <summary>The code of the inspection asked.</summary>
        string InspectionCode { get; }
        /// <summary>The code of the inspection of the organization, when it is not the one asked; empty otherwise.</summary>
        string TerritorialInspCode { get; }
    }

    /// <summary>
    /// The request's values, read from its request when the descriptor is made. A request not sent can be checked,
    /// sent (with check errors too, when asked) and removed; one the inspection has answered is over.
    /// </summary>
    public class FnsIonDCViewDescriptor : DCViewDescriptor, IFnsIonDCViewDescriptor
    {
        public FnsIonDCViewDescriptor(IFnsIonDC dc) : base(dc)
        {
            var request = dc.FindDocument<FnsIonRequestDocument>() ?? throw new ArgumentException($"В документообороте {dc.Id} нет запроса", nameof(dc));
            ServiceId = request.ServiceId;
            ServiceDescription = request.ServiceDescription;
            BeginPeriod = request.BeginPeriod;
            EndPeriod = request.EndPeriod;
            ReceiveDateTime = dc.FindDocuments<FnsIonResponseDocument>().Select(response => (DateTime?)response.CreateTime).LastOrDefault();
            ResponseFormat = request.ResponseFormat;
            RequestInn = request.Inn;
            RequestKpp = request.Kpp;
            InspectionCode = request.IfnsCode;
            var inspCode = (dc as FnsIonDC)?.InspCode;
            TerritorialInspCode = string.IsNullOrEmpty(inspCode) || inspCode == request.IfnsCode ? string.Empty : inspCode;

            var notSent = Array.IndexOf(FnsIonDCStatuses.NotSentService, DCUIStatus) >= 0;
            CanCheck = notSent;
            CanSendWithErrors = notSent;
            CanSend = notSent && DCUIStatus != FnsIonDCStatuses.CheckedErrors;
            CanRemove = notSent;
            IsAutoArchivable = Array.IndexOf(FnsIonDCStatuses.Processed, DCUIStatus) >= 0;
        }

        public string ServiceId { get; }
        public string ServiceDescription { get; }
        public DateTime BeginPeriod { get; }
        public DateTime EndPeriod { get; }
        public DateTime? ReceiveDateTime { get; }
        public string ResponseFormat { get; }
        public string RequestInn { get; }
        public string RequestKpp { get; }
        public string InspectionCode { get; }
        public string TerritorialInspCode { get; }
    }

    public class FnsIonDescriptorsFactory : DescriptorsFactory<IFnsIonDC>
    {
        public override DCType DCType => DCType.FnsIon;

        protected override IDCViewDescriptor CreateDescriptor(IFnsIonDC dc) => new FnsIonDCViewDescriptor(dc);
    }
}
