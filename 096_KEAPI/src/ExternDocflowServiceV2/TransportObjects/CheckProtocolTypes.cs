/*
 * URN names of the protocol types accepted for document checks. There are base and warrant pairs
 * for the FNS 534 report, submission and ION request and for the NDS report, plus
 * warrant-not-found and SFR report.
 */
namespace KE.API.ExternDocflowServiceV2.TransportObjects
{
	/// <summary>
    /// Типы протоколов, которые допустимы при проверки документов 
    /// </summary>   
    public class CheckProtocolTypes
    {
    	/// <summary>
    	/// These are const, so other assemblies compile the values in and must be rebuilt if a
    	/// value changes.
    	/// </summary>
    	public const string Report           = "urn:protocol:fns534-report";
        public const string ReportWarrant    = "urn:protocol:fns534-report-warrant";
    
        public const string Submission       = "urn:protocol:fns534-submission-message";
        public const string SubmissionWarrant = "urn:protocol:fns534-submission-warrant";

        public const string NDSReport = "urn:protocol:main-check";
        public const string NDSReportWarrant = "urn:protocol:warrant-check";

        public const string Request = "urn:protocol:fns534-ion-request";
        public const string RequestWarrant = "urn:protocol:fns534-ion-warrant";

        public const string WarrantNotFound = "urn:protocol:warrant-not-found";

        public const string SfrReport = "urn:protocol:sfr-report";
    }
}
