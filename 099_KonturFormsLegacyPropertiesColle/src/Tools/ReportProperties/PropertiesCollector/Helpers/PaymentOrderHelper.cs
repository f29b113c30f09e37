/*
 * Builds a JSON payment order from a form's XML document, with one record per KBK, OKTMO and sum
 * found. The constructor decides once, from the form's classification properties, whether path
 * sets exist for the form version, and both NeedCollect and CollectProperty depend on that choice.
 * CollectProperty walks every path set, selects each repeating element it names, and passes that
 * element to a reader chosen by the set's GeneralKey. Three readers evaluate XPath against the
 * element and pair values by position, while ReadAuto streams the element and emits a record each
 * time the deepest configured element closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Kontur.Forms.LegacyPropertiesCollectors.Highlander.Common;
using Kontur.FormsClassification.Core;
using Newtonsoft.Json;

#nullable disable
namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers
{
    public class PaymentOrderHelper : IPaymentOrderHelper
    {
        /// <summary>
        /// Null unless the form's "returnPaymentProperties" property is exactly "1"; without paths
        /// nothing can be collected.
        /// </summary>
        private readonly Paths paths;

        public PaymentOrderHelper(int gfv, IClassificationSnapshot classificationSnapshot)
        {
            string str = classificationSnapshot.Classification.GetForm(gfv).Properties["returnPaymentProperties"];
            this.paths = !(str == "1") ? null : PaymentOrderPathsByGfv.FindByGfv(gfv);
        }

        public bool NeedCollect(NameValueCollection properties)
        {
            // A helper without paths reports false, so callers that check this first never reach
            // the exception in CollectProperty.
            return this.paths?.NeedToCollect(properties) ?? false;
        }

        public string PropertyName => "paymentOrderJson";

        public string CollectProperty(
          XDocument document,
          string signDate,
          string period,
          string year,
          string periodCode)
        {
            if (document == null)
                return null;
            if (this.paths == null)
                throw new InvalidOperationException("Can't collect if no paths for this");
            // A null period or sign date becomes an empty string; year and periodCode pass through
            // unchanged.
            PaymentOrder paymentOrder = new PaymentOrder(period ?? string.Empty, signDate ?? string.Empty, year, periodCode);
            // Records from every path set and every matched element go into one PaymentOrder,
            // grouped by path set and in document order within each set.
            foreach (PaymentOrderPaths paths in this.paths)
            {
                foreach (XElement element in document.XPathSelectElements(paths.GeneralMultipleElement))
                {
                    IEnumerable<PaymentOrderData> data = this.ReadData(element, paths);
                    if (data != null)
                        paymentOrder.AddPaymentInfos(data.ToList<PaymentOrderData>());
                }
            }
            return JsonConvert.SerializeObject(paymentOrder);
        }

        private IEnumerable<PaymentOrderData> ReadData(
          XElement element,
          PaymentOrderPaths paymentOrderPaths)
        {
            // With Kbk or Oktmo, the named value occurs once per element and the other value
            // repeats; Auto streams the element; any other key uses SimpleRead, where only the sum
            // repeats.
            switch (paymentOrderPaths.GeneralKey)
            {
                case GeneralKey.Kbk:
                    return this.ReadByKbk(element, paymentOrderPaths);
                case GeneralKey.Oktmo:
                    return this.ReadByOktmo(element, paymentOrderPaths);
                case GeneralKey.Auto:
                    return PaymentOrderHelper.ReadAuto(element, paymentOrderPaths);
                default:
                    return this.SimpleRead(element, paymentOrderPaths);
            }
        }

        private static IEnumerable<PaymentOrderData> ReadAuto(
          XElement element,
          PaymentOrderPaths paymentOrderPaths)
        {
            // Values are read from the reader's current start tag, so every path must end in an
            // attribute.
            if (paymentOrderPaths.Kbk.Path == null || !PathHelper.IsAttribute(paymentOrderPaths.Kbk.Path) || (paymentOrderPaths.Oktmo.Path == null || !PathHelper.IsAttribute(paymentOrderPaths.Oktmo.Path)) || (paymentOrderPaths.Amount.Path == null || !PathHelper.IsAttribute(paymentOrderPaths.Amount.Path)))
                throw new InvalidOperationException("Auto mode support only paths to attributes");
            // current is shared by all the callbacks: start tags fill its fields, end tags clear
            // them, and a clone is yielded at each record boundary so later changes leave emitted
            // records untouched.
            XmlReader reader = element.CreateReader();
            PathLocator locator = new PathLocator();
            PaymentOrderData current = new PaymentOrderData();
            string yieldElementPath = PaymentOrderHelper.GetYieldElementPath(paymentOrderPaths);
            string path = PaymentOrderHelper.ReplaceFirstTokenOnElement(paymentOrderPaths.GeneralMultipleElement, paymentOrderPaths.Kbk.Path);
            PaymentOrderHelper.Add(locator, path, reader, (val => current.KBK = val), (() => current.KBK = null));
            path = PaymentOrderHelper.ReplaceFirstTokenOnElement(paymentOrderPaths.GeneralMultipleElement, paymentOrderPaths.Oktmo.Path);
            PaymentOrderHelper.Add(locator, path, reader, (val => current.OKTMO = val), (() => current.OKTMO = null));
            path = PaymentOrderHelper.ReplaceFirstTokenOnElement(paymentOrderPaths.GeneralMultipleElement, paymentOrderPaths.Amount.Path);
            PaymentOrderHelper.Add(locator, path, reader, (val => current.Sum = val), (() => current.Sum = null));
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        locator.StartElement(reader.Name);
                        if (reader.IsEmptyElement)
                        {
                            // A self-closing element produces no EndElement node, so its record is
                            // yielded here, before the locator leaves it.
                            if (locator.CurrentPath == yieldElementPath)
                                yield return current.Clone();
                            locator.EndElement();
                            continue;
                        }
                        continue;
                    case XmlNodeType.EndElement:
                        // Yielding before locator.EndElement keeps the values set inside this
                        // element available for the clone.
                        if (locator.CurrentPath == yieldElementPath)
                            yield return current.Clone();
                        locator.EndElement();
                        continue;
                    default:
                        continue;
                }
            }
        }

        private static string ReplaceFirstTokenOnElement(
          string generalElement,
          string relativePath)
        {
            // Example: if generalElement splits into A, B, C and relativePath into X, Y, @z, the
            // result joins C, Y, @z, so paths match the reader, which starts at the element
            // itself.
            string end = PathHelper.SplitPath(generalElement).Last<string>();
            IEnumerable<string> second = PathHelper.SplitPath(relativePath).Skip<string>(1);
            return PathHelper.JoinPath(new string[1]{ end }.Concat<string>(second));
        }

        private static void Add(
          PathLocator locator,
          string path,
          XmlReader reader,
          Action<string> set,
          Action clear)
        {
            string pathToElement = PathHelper.GetPathToElement(path);
            string attributeName = PathHelper.GetAttributeName(path);
            locator.AddOnStart(pathToElement, (() =>
            {
                // A missing attribute leaves the field unchanged, which is null once an earlier
                // matching element has closed.
                if (reader.MoveToAttribute(attributeName))
                    set(reader.Value);
                // Returning to the element node is required because the caller then reads
                // reader.IsEmptyElement, which is false on an attribute node, and continues Read
                // from here.
                reader.MoveToElement();
            }));
            // Clearing on the closing tag stops a value from one element leaking into a later
            // sibling that lacks the attribute.
            locator.AddOnEnd(pathToElement, clear);
        }

        private static string GetYieldElementPath(PaymentOrderPaths paymentOrderPaths)
        {
            // The longest path string counts as the deepest. For example, with X/@k, X/Y/@s and
            // X/@o under a general element ending in C, records end at C/Y.
            return PaymentOrderHelper.ReplaceFirstTokenOnElement(paymentOrderPaths.GeneralMultipleElement, PathHelper.GetPathToElement(new string[3]
            {
        paymentOrderPaths.Amount.Path,
        paymentOrderPaths.Kbk.Path,
        paymentOrderPaths.Oktmo.Path
            }.OrderByDescending<string, int>((x => x.Length)).First<string>()));
        }

        private IEnumerable<PaymentOrderData> ReadByOktmo(
          XElement element,
          PaymentOrderPaths paymentOrderPaths)
        {
            string oktmo = this.ReadValueOrEvaluatePathForAttributeOrElement(element, paymentOrderPaths.Oktmo);
            IEnumerable<string> kbks = this.ReadValueOrEvaluatePathForAttributesOrElements(element, paymentOrderPaths.Kbk);
            IEnumerable<string> amounts = this.ReadValueOrEvaluatePathForAttributesOrElements(element, paymentOrderPaths.Amount);
            // The single OKTMO is copied onto every KBK, and amounts are matched by position. For
            // example, KBKs k1, k2, k3 with amounts a1, a2 give (k1, a1), (k2, a2), (k3, null),
            // because ElementAtOrDefault returns null past the end.
            int kbksIsList = kbks is IList<string> ? 1 : 0;
            IList<string> enumerableKbks = !(kbksIsList != 0) ? kbks.ToList<string>() : (IList<string>) kbks;
            IList<string> enumerableAmounts = amounts as IList<string> ?? amounts.ToList<string>();
            return enumerableKbks.Select<string, PaymentOrderData>(((kbk, i) => new PaymentOrderData()
            {
                Sum = enumerableAmounts.ElementAtOrDefault<string>(i),
                OKTMO = oktmo ?? string.Empty,
                KBK = kbk
            }));
        }

        private IEnumerable<PaymentOrderData> ReadByKbk(
          XElement element,
          PaymentOrderPaths paymentOrderPaths)
        {
            string kbk = this.ReadValueOrEvaluatePathForAttributeOrElement(element, paymentOrderPaths.Kbk);
            IEnumerable<string> oktmos = this.ReadValueOrEvaluatePathForAttributesOrElements(element, paymentOrderPaths.Oktmo);
            IEnumerable<string> amounts = this.ReadValueOrEvaluatePathForAttributesOrElements(element, paymentOrderPaths.Amount);
            // This mirrors ReadByOktmo with the roles swapped: there is one KBK per element, and
            // each OKTMO is paired with the amount at the same index. A null OKTMO becomes an
            // empty string, while the KBK may stay null.
            int oktmosIsList = oktmos is IList<string> ? 1 : 0;
            IList<string> enumerableOktmos = !(oktmosIsList != 0) ? oktmos.ToList<string>() : (IList<string>) oktmos;
            IList<string> enumerableAmounts = amounts as IList<string> ?? amounts.ToList<string>();
            return enumerableOktmos.Select<string, PaymentOrderData>(((oktmo, i) => new PaymentOrderData()
            {
                Sum = enumerableAmounts.ElementAtOrDefault<string>(i),
                OKTMO = oktmo ?? string.Empty,
                KBK = kbk
            }));
        }

        private IEnumerable<PaymentOrderData> SimpleRead(
          XElement element,
          PaymentOrderPaths paymentOrderPaths)
        {
            string oktmo = this.ReadValueOrEvaluatePathForAttributeOrElement(element, paymentOrderPaths.Oktmo);
            string kbk = this.ReadValueOrEvaluatePathForAttributeOrElement(element, paymentOrderPaths.Kbk);
            IEnumerable<string> amounts = this.ReadValueOrEvaluatePathForAttributesOrElements(element, paymentOrderPaths.Amount);
            // Produces one record per amount, all sharing the same OKTMO and KBK, so an element
            // with no amounts contributes no records.
            return !(amounts is IList<string>) ? amounts.ToList<string>().Select<string, PaymentOrderData>(((amount, _) => new PaymentOrderData()
            {
                Sum = amount,
                OKTMO = oktmo ?? string.Empty,
                KBK = kbk
            })) : amounts.Select<string, PaymentOrderData>(((amount, _) => new PaymentOrderData()
            {
                Sum = amount,
                OKTMO = oktmo ?? string.Empty,
                KBK = kbk
            }));
        }

        private string ReadValueOrEvaluatePathForAttributeOrElement(
          XElement element,
          PathOrValue pathOrValue)
        {
            // A missing PathOrValue gives null, and one without a path gives its constant.
            if (pathOrValue == null)
                return null;
            if (pathOrValue.Path == null)
                return pathOrValue.ConstValue;
            // A string-valued expression yields a string here; a location path yields a sequence
            // of nodes.
            object obj = element.XPathEvaluate(pathOrValue.Path);
            if (obj is string)
                return (string) obj;
            // A path containing "@" is read as attributes and any other path as elements; the
            // value of the first match is used, or null when nothing matches.
            return !pathOrValue.Path.Contains("@") ? ((IEnumerable) obj).Cast<XElement>().FirstOrDefault<XElement>()?.Value : ((IEnumerable) obj).Cast<XAttribute>().FirstOrDefault<XAttribute>()?.Value;
        }

        private IEnumerable<string> ReadValueOrEvaluatePathForAttributesOrElements(
          XElement element,
          PathOrValue pathOrValue)
        {
            // Unlike the single-value reader, a constant without a path is not used here, so the
            // list is empty and the readers build no records from it.
            if (pathOrValue?.Path == null)
                return new List<string>();
            if (pathOrValue.Path.Contains("@"))
                return ((IEnumerable) element.XPathEvaluate(pathOrValue.Path)).Cast<XAttribute>().Select<XAttribute, string>((a => a.Value)).ToList<string>();
            object obj = element.XPathEvaluate(pathOrValue.Path);
            // A string result becomes a one-item list.
            return obj is string ? new List<string>()
            {
                (string) obj
            } : ((IEnumerable) obj).Cast<XElement>().Select<XElement, string>((a => a.Value)).ToList<string>();
        }
    }
}
