/*
 * Aggregates the V2 entry points. It holds a checker for each of Fns534 report, Ion, Fss, Stat and
 * Fns534 submission, with the Fns534 report checker marked obsolete; there is none for Pfr or Sfr.
 * It also holds an IApiDocflowService typed for each docflow description, plus the load service.
 * Because each service property is bound to one description type, passing the wrong description
 * fails at compile time.
 */
using System;
using KE.API.ExternDocflowServiceV2.DocflowDescriptions;
using KE.API.ExternDocflowServiceV2.TransportObjects;
using KE.API.TransportObjects.TransportPackage;

namespace KE.API.ExternDocflowServiceV2
{
    public interface IExternDocflowsApiV2Service
    {
        [Obsolete("Пока не используется")]
        IExternDocflowApiV2Checker Fns534ReportDocflowChecker { get; }

        IExternDocflowApiV2Checker Fns534IonDocflowChecker { get; }

        IExternDocflowApiV2Checker FssReportDocflowChecker { get; }

        IExternDocflowApiV2Checker StatReportDocflowChecker { get; }

        IExternDocflowApiV2Checker Fns534SubmissionDocflowChecker { get; }

        IApiDocflowService<Fns534ReportDocflowDescription> Fns534ReportServiceApi { get; }

        IApiDocflowService<StatReportDocflowDescription> StatReportServiceApi { get; }

        IApiDocflowService<FnsIonReportDocflowDescription> FnsIonReportServiceApi { get; }

        IApiDocflowService<Fss4ReportDocflowDescription> Fss4ReportServiceApi { get; }

        IApiDocflowService<PfrReportDocflowDescription> PfrReportServiceApi { get; }

        IApiDocflowService<SfrReportDocflowDescription> SfrReportServiceApi { get; }

        IApiDocflowService<Fns534SubmissionDocflowDescription> Fns534SubmissionServiceApi { get; }

        IExternApiLoadService LoadService { get; }
    }
}
