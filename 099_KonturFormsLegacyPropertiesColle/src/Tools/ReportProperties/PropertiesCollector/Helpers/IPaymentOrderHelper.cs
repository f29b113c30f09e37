/*
 * Declares a helper that decides from collected properties whether to collect, names its property,
 * and computes that property's string value from an XDocument.
 */
using System.Collections.Specialized;
using System.Xml.Linq;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers
{
    public interface IPaymentOrderHelper
    {
        bool NeedCollect(NameValueCollection properties);
        string PropertyName { get; }
        string CollectProperty(XDocument document, string signDate, string period, string year, string periodCode);
    }
}
