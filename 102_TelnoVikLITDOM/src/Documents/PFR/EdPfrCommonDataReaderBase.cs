/*
 * Template for reading the common header of a ЕДПФР form. Subclasses supply the element paths and
 * map the period code and form-type number, and ReadCommonData reads the values from the bunch
 * element and assembles a CommonData. The form name, bunch element, EdPfrData and path tools are
 * fixed at construction and shared by every read. The file name is built from the registration
 * number together with the date and GUID in the EdPfrData passed in, so those values should be set
 * before ReadCommonData runs.
 */
using System;
using System.Xml;

using TelnoVik.LIT.DOM.Documents.PFR.Tools;

namespace TelnoVik.LIT.DOM.Documents.PFR
{
    internal abstract class EdPfrCommonDataReaderBase : IEdPfrCommonDataReader
    {
        protected EdPfrCommonDataReaderBase(string formName, XmlElement elementBunch, EdPfrData edPfrData, XPath xpath, XPathValueGetter xPathValueGetter)
        {
            this.formName = formName;
            this.elementBunch = elementBunch;
            this.edPfrData = edPfrData;
            this.xpath = xpath;
            this.xPathValueGetter = xPathValueGetter;
        }

        public CommonData ReadCommonData()
        {
            string regNumber = xPathValueGetter.SafeGetString(elementBunch, RegNumberXPath);
            // A subclass may return null for the form-type path; SafeGetOrDefault then skips the
            // read and yields 0, which every form-type mapping shown treats as the original form.
            int formTypeNumber = SafeGetOrDefault(FormTypeNumberXPath, x => xPathValueGetter.SafeGetInt(elementBunch, x));
            int reportingPeriodYear = xPathValueGetter.SafeGetInt(elementBunch, ReportingPeriodYearXPath);
            // The batch, unit batch and unit numbers are fixed at 0 and the document count at 1,
            // and the reporting year fills both the ReportingPeriod and CalculatingPeriod.
            return new CommonData
                {
                    Format = PfrFormat.FormatEDPFR,
                    FileName = GetFileName(regNumber),
                    FormName = formName,
                    QuantityOfDocuments = 1,
                    BatchNumber = 0,
                    UnitBatchNumber = 0,
                    PFRRegistrationNumber = regNumber,
                    EmployerName = xPathValueGetter.SafeGetString(elementBunch, OrganizationNameXPath),
                    Inn = xPathValueGetter.SafeGetString(elementBunch, InnXPath),
                    Kpp = xPathValueGetter.SafeGetString(elementBunch, KppXPath),
                    UnitNumber = 0,
                    ReportingPeriod = GetReportingPeriod(reportingPeriodYear),
                    CalculatingPeriod = reportingPeriodYear,
                    FormType = GetFormType(formTypeNumber),
                    CorrectionType = GetCorrectionType(formTypeNumber),
                };
        }

        protected abstract XPath RegNumberXPath { get; }

        protected abstract XPath FormTypeNumberXPath { get; }

        protected abstract XPath ReportingPeriodYearXPath { get; }

        protected abstract XPath OrganizationNameXPath { get; }

        protected abstract XPath InnXPath { get; }

        protected abstract XPath KppXPath { get; }

        /// <summary>
        /// When the path is null, returns default(T), e.g. 0 for int, without calling getValue.
        /// </summary>
        private T SafeGetOrDefault<T>(XPath path, Func<XPath, T> getValue)
        {
            if (path == null)
                return default(T);
            return getValue(path);
        }

        protected abstract ReportingPeriod GetReportingPeriod(int reportingPeriodYear);

        protected abstract PFRDocument.AbbreviatedValue GetFormType(int formTypeNumber);

        protected abstract PFRDocument.AbbreviatedValue GetCorrectionType(int formTypeNumber);

        /// <summary>
        /// The first argument is the first seven characters of the registration number, or null
        /// when the number is null or shorter than seven; e.g. "087-123-456789" gives "087-123".
        /// </summary>
        private string GetFileName(string regNumber) =>
            EdPfrFilenameGenerator.Generate(
                                            (regNumber == null) || (regNumber.Length < 7) ? null : regNumber.Substring(0, 7),
                                            formName,
                                            regNumber,
                                            edPfrData.DocumentDateTime,
                                            edPfrData.DocumentId);

        protected readonly EdPfrData edPfrData;
        protected readonly XmlElement elementBunch;
        protected readonly string formName;
        protected readonly XPath xpath;
        protected readonly XPathValueGetter xPathValueGetter;
    }
}
