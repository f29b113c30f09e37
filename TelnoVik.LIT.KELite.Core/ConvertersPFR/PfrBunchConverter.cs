/*
 * Reads a pension fund bunch file with the DOM's PfrDocumentFactory from an in-memory stream and
 * maps its header onto a PfrBunchDescriptor. XML and application errors from the reader come back
 * as PfrBunchFormatException, which carries the file name. Any other exception passes through
 * unchanged. The period comes from the bunch's reporting period when it has one, otherwise from
 * its calculation year.
 */
using System;
using System.IO;
using System.Xml;
using TelnoVik.LIT.DOM.Documents.PFR;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrBunchesGrouping;
using TelnoVik.LIT.KELite.Tools.Formats.Data;

namespace TelnoVik.LIT.KELite.Core.ConvertersPFR
{
    /// <summary>A file that the pension fund's reader can't read as a bunch.</summary>
    public class PfrBunchFormatException : FormatException
    {
        /// <summary>
        /// innerException must not be null, because its Message is put into this exception's
        /// message.
        /// </summary>
        public PfrBunchFormatException(string fileName, Exception innerException)
            : base($"Файл {fileName} не является пачкой ПФР: {innerException.Message}", innerException)
        {
            FileName = fileName;
        }

        public string FileName { get; }
    }

    /// <summary>
    /// Reads a bunch file with the pension fund reader of the DOM and turns its header into the core's bunch: the
    /// form's kind by its name, the period (the whole calculation year when the bunch names no period).
    /// </summary>
    public static class PfrBunchConverter
    {
        public static IPfrBunchDescriptor Read(byte[] content, string fileName)
        {
            if (content == null) throw new ArgumentNullException(nameof(content));
            IPFRDocument document;
            try
            {
                using (var stream = new MemoryStream(content))
                    document = new PfrDocumentFactory(stream).GetPfrDocument();
            }
            catch (Exception exception) when (exception is XmlException || exception is ApplicationException)
            {
                throw new PfrBunchFormatException(fileName, exception);
            }
            return Convert(document);
        }

        public static IPfrBunchDescriptor Convert(IPFRDocument document)
        {
            if (document == null) throw new ArgumentNullException(nameof(document));
            // BunchNumber falls back to UnitBatchNumber when BatchNumber is 0. For example,
            // BatchNumber 0 and UnitBatchNumber 7 give 7. The bunch type is found by the form's
            // name.
            return new PfrBunchDescriptor
                {
                    FormName = document.FormName,
                    PfrBunchType = PfrBunchTypeCaption.FindByFormName(document.FormName),
                    FileName = document.FileName,
                    PfrRegistrationNumber = document.PFRRegistrationNumber,
                    Inn = document.Inn,
                    Kpp = document.Kpp,
                    EmployerName = document.EmployerName,
                    BunchNumber = document.BatchNumber == 0 ? document.UnitBatchNumber : document.BatchNumber,
                    FormType = document.FormType,
                    CorrectionType = document.CorrectionType,
                    ReportingPeriod = PeriodOf(document)
                };
        }

        private static KELiteDatePeriod PeriodOf(IPFRDocument document)
        {
            // An explicit reporting period always wins over the calculation year.
            if (document.ReportingPeriod != null)
                return new KELiteDatePeriod {Begin = document.ReportingPeriod.Begin, End = document.ReportingPeriod.End};
            // A year outside 1 to 9999 cannot make a DateTime, so it gives null instead of
            // throwing. For example, CalculatingPeriod 0 gives null, while a year N gives 1
            // January to 31 December of N.
            if (document.CalculatingPeriod < 1 || document.CalculatingPeriod > 9999)
                return null;
            return new KELiteDatePeriod {Begin = new DateTime(document.CalculatingPeriod, 1, 1), End = new DateTime(document.CalculatingPeriod, 12, 31)};
        }
    }
}
