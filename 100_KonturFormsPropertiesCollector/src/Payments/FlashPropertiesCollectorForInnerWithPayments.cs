/*
 * Collects inner-presentation properties for forms that may carry payment data. On each
 * GetProperties call it reads the form's returnPaymentProperties flag and the scenario to pick a
 * payment mode, and logs that mode. It then builds a FlashXmlPropertiesCollector over the shared
 * XmlPropertiesCollector with a matching postprocess strategy: payments removed, payments
 * regrouped by KBK, or payments left as collected. Every read goes through XmlReader.Create
 * directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Kontur.FormsClassification.Core;
using Kontur.FormsClassification.Tools;
using Kontur.Forms.PropertiesCollector.Common;
using Kontur.Forms.PropertiesCollector.Mechanics;
using Vostok.Logging.Abstractions;

namespace Kontur.Forms.PropertiesCollector.Payments
{
    internal class FlashPropertiesCollectorForInnerWithPayments : IPropertiesCollector
    {
        private readonly XmlPropertiesCollector xmlPropertiesCollector;
        private readonly List<object> plugins;
        private readonly int gfv;
        private readonly IClassificationSnapshot classificationSnapshot;
        private readonly string scenario;
        private readonly ILog log;

        public FlashPropertiesCollectorForInnerWithPayments(
            XmlPropertiesCollector xmlPropertiesCollector, List<object> plugins, 
            int gfv, IClassificationSnapshot classificationSnapshot, string scenario, ILog log)
        {
            this.xmlPropertiesCollector = xmlPropertiesCollector;
            this.plugins = plugins;
            this.gfv = gfv;
            this.classificationSnapshot = classificationSnapshot;
            this.scenario = scenario;
            this.log = log;
        }

        /// <summary>
        /// Always InnerFuf. The flash factory sends every request that does not need stat
        /// preloading here.
        /// </summary>
        public PresentationType Type => PresentationType.InnerFuf;

        public IEnumerable<IProperty> GetProperties(Stream file, List<Stream> additionalFiles = null)
        {
            // The mode is recomputed on each call from the snapshot, and nothing is cached between
            // calls.
            var mode = GetPaymentMode();
            log.Info($"Payment will collecting: {mode}");
            switch (mode)
            {
                case PaymentMode.No:
                    // The No mode strips the paymentOrderJson property from the output.
                    return CollectProperties(file, additionalFiles, PaymentPostprocessStrategy.RemovePayments);
                case PaymentMode.WithPaymentsDictionary:
                    // This mode replaces paymentOrderJson with a paymentsGroupedByKBK property.
                    return CollectProperties(file, additionalFiles, PaymentPostprocessStrategy.CollectDictionaryByKBK);
                case PaymentMode.WithPayments:
                    // With no strategy, paymentOrderJson is returned exactly as collected.
                    return CollectProperties(file, additionalFiles);
                default:
                    throw new ArgumentOutOfRangeException($@"Unknown payment mode: '{mode}'");
            }
        }

        private IEnumerable<IProperty> CollectProperties(Stream file, List<Stream> additionalFiles, IPostprocessStrategy postprocessStrategy = null)
        {
            // A new wrapper is made on each call; the heavy XmlPropertiesCollector it wraps is
            // shared.
            var collector = new FlashXmlPropertiesCollector(xmlPropertiesCollector, plugins, gfv, scenario, PresentationType.InnerFuf, XmlReader.Create, postprocessStrategy);
            return collector.GetProperties(file, additionalFiles);
        }

        private PaymentMode GetPaymentMode()
        {
            var form = classificationSnapshot.Classification.GetForm(gfv);
            // A null result from GetBoolAttribute counts as false.
            var returnPaymentProperties = form.GetBoolAttribute("returnPaymentProperties") ?? false;
            // A null scenario and the literal 'default' are treated alike.
            var onlyDefaultScenario = scenario == null || scenario == "default";
            // The grouped scenario is checked first. For example, flag true with scenario
            // 'paymentsGroupedByKBK' gives WithPaymentsDictionary, and flag true with a null
            // scenario gives WithPayments. Flag true with any other scenario, or flag false, gives
            // No.
            if (returnPaymentProperties && scenario == "paymentsGroupedByKBK")
            {
                return PaymentMode.WithPaymentsDictionary;
            }
            if (returnPaymentProperties && onlyDefaultScenario)
            {
                return PaymentMode.WithPayments;
            }
            return PaymentMode.No;
        }

        private enum PaymentMode
        {
            No,
            WithPayments,
            WithPaymentsDictionary
        }
    }
}
