/*
 * Holds the outcome of a fast check: either the error log and the extracted properties, or a
 * not-applicable marker whose log and properties are null.
 */
namespace TelnoVik.LIT.DOM.FastChecker
{
    public class FastCheckResult
    {
        public FastCheckResult(ErrorLog errorLog, PropertiesCollection properties)
        {
            ErrorLog = errorLog;
            Properties = properties;
            IsApplicable = true;
        }

        private FastCheckResult()
        {
            ErrorLog = null;
            Properties = null;
            IsApplicable = false;
        }

        public ErrorLog ErrorLog { get; }

        public PropertiesCollection Properties { get; }

        public bool IsApplicable { get; }

        /// <summary>
        /// A new not-applicable instance is built on every access.
        /// </summary>
        internal static FastCheckResult NotApplicable => new FastCheckResult();
    }
}
