/*
 * A list of PaymentOrderPaths with an optional filter over collected properties. NeedToCollect
 * returns true when no filter was given, as with the first constructor; otherwise it returns the
 * filter's result for the supplied collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers
{
    public class Paths : List<PaymentOrderPaths>
    {
        private readonly Func<NameValueCollection, bool> needToCollect;

        public Paths(IEnumerable<PaymentOrderPaths> collection)
            : base(collection)
        {
        }

        public Paths(IEnumerable<PaymentOrderPaths> pathses, Func<NameValueCollection, bool> needToCollect)
            : base(pathses)
        {
            this.needToCollect = needToCollect;
        }

        public bool NeedToCollect(NameValueCollection properties)
        {
            return needToCollect == null || needToCollect(properties);
        }
    }
}
