/*
 * Entry point exposing each docflow-specific service, news and content loading. It also has a
 * lookup that returns the shared docflow service for a given docflow kind.
 */
using KE.API.TransportObjects;

namespace KE.API.ExternApiService
{
    public interface IExternApiService
    {
        IExternApiDocflowService GetDocflowService(ExternDocFlowEnum docFlow);

        IExternApiFns534ReportService Fns534ReportService { get;}
        IExternApiFns534IonService Fns534IonService { get;}
        IExternApiFss4ReportService Fss4ReportService { get;}
        IExternApiStatReportService StatReportService { get;}

        IExternApiNewsService NewsService { get;}

        IExternApiLoadService LoadContentService { get; }
    }
}
