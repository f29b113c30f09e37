using System.Collections.Generic;
using TelnoVik.Formats;

namespace TelnoVik.LIT.KELite.Core.Data
{
    /// <summary>
    /// What the program knows of a report file besides its content, handed to the format readers with it: the pension
    /// fund office the report is for, which the file itself may not name.
    /// </summary>
    public class KELiteInputProperties
    {
        public string UpfrCode { get; set; }

        /// <summary>The properties as the format readers take them (only those that are set).</summary>
        public IEnumerable<PropEntry> GetPropEntries()
        {
            if (!string.IsNullOrEmpty(UpfrCode))
                yield return new PropEntry("UpfrCode", UpfrCode);
        }
    }
}
