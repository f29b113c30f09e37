using System;

namespace TelnoVik.LIT.DOM.Documents.PFR.Tools
{
    /// <summary>
    /// Name of an EDPFR file: ПФР_{registration number}_{UPFR code without dashes}_{form}_{yyyyMMdd}_{GUID}.XML.
    /// </summary>
    public static class EdPfrFilenameGenerator
    {
        public static string Generate(string upfrCode, string formName, string regNumber, DateTime? documentDateTime, Guid documentId)
        {
            var date = (documentDateTime ?? DateTime.Now).ToString("yyyyMMdd");
            return string.Format("ПФР_{0}_{1}_{2}_{3}_{4}.XML", regNumber, (upfrCode ?? "").Replace("-", ""), formName, date, documentId);
        }
    }
}
