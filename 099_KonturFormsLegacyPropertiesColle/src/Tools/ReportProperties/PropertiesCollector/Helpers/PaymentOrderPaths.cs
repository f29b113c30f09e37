/*
 * Describes one repeating element and where its KBK, OKTMO and amount values come from.
 */
#nullable disable
namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers
{
    public class PaymentOrderPaths
    {
        public string GeneralMultipleElement { get; set; }

        public PathOrValue Kbk { get; set; }

        public PathOrValue Oktmo { get; set; }

        public PathOrValue Amount { get; set; }

        /// <summary>
        /// Chooses which PaymentOrderHelper reader handles each matched element.
        /// </summary>
        public GeneralKey GeneralKey { get; set; }
    }
}
