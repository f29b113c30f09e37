/*
 * Technological document data for printing: content, period text, ReportGfv, CorrNum, report file
 * name and a nullable certification flag.
 */
namespace KE.API.FSprinterV3.TransportObjects
{
    public class TechnologicalDocumentInfo
    {
        public InputContent Fuf { get; set; }

        public string PeriodDescription { get; set; }

        public int? ReportGfv { get; set; }

        public int? CorrNum { get; set; }

        public string ReportFileName { get; set; }

        /// <summary>
        /// Включен ли режим сертификации
        /// </summary>
        public bool? IsCertificationMode { get; set; }
    }
}
