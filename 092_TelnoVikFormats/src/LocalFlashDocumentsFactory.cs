/*
 * Builds documents in three steps: resolve the form, collect its properties with a properties
 * collector, and hand the properties to DocumentProvider. When the inputs carry an UpfrCode, it is
 * first wrapped into a small ClientInfo XML stream, which LocalPropertiesProvider passes to the
 * collector as extra content. DocumentProvider then turns the resulting PropEntry list into an
 * IDocument, and failures are rethrown as DocumentFormatException. PropEntriesExtensions
 * separately flattens PropEntry lists into a NameValueCollection with single-line values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using TelnoVik.Formats;

using System.Xml.Linq;

using Kontur.FormsClassification.Core;

using Vostok.Logging.Abstractions;

using static TelnoVik.Formats.PropEntryExtender;

using Kontur.Forms.PropertiesCollector.Common;
using Kontur.Forms.PropertiesCollector;

namespace TelnoVik.Formats
{
	internal class LocalFlashDocumentsFactory
	{
		private readonly IClassificationProvider classificationProvider;
		private readonly DocumentProvider documentProvider;
		private readonly LocalPropertiesProvider propertiesProvider;

		public LocalFlashDocumentsFactory(IClassificationProvider classificationProvider)
		{
			this.classificationProvider = classificationProvider;
			this.propertiesProvider = new LocalPropertiesProvider(classificationProvider);
			this.documentProvider = new DocumentProvider(classificationProvider);
		}

		public IDocument Create(Stream content, IEnumerable<PropEntry> inputProperties, string scenarioName, string propertiesScenario=null)
		{
			if (content == null)
				throw new ArgumentNullException(nameof(content));
			if (content.CanSeek)
				content.Seek(0, SeekOrigin.Begin);

			try
			{
				return UnsafeGetReportInfo(content, inputProperties, scenarioName, propertiesScenario);
			}
			catch (Exception exception)
			{
				// The prefix is removed from the inner message before being prepended, so nested
				// format errors show it only once: an inner "Неверный формат документа. X" becomes
				// the prefix followed by "X".
				const string prefix = "Неверный формат документа. ";
				throw new DocumentFormatException(prefix + exception.GetFormatExceptionMessage()?.Replace(prefix, ""), exception);
			}
		}

		protected IDocument UnsafeGetReportInfo(Stream content, IEnumerable<PropEntry> inputProperties, string scenarioName, string propertiesScenario)
		{
			var form = classificationProvider.Snapshot.Resolver.Resolve(content, scenarioName, out var formResolvingMethod);

			var clientInfo = ConstructClientInfo(inputProperties);

			// The out value formResolvingMethod is passed to Get as its gfv argument and to
			// TryGetDocument. The ClientInfo stream, when present, is the only additional content.
			var propertiesForExport = propertiesProvider.Get(content, formResolvingMethod, clientInfo != null ? new List<Stream> { clientInfo } : null, propertiesScenario);

			return documentProvider.TryGetDocument(propertiesForExport, formResolvingMethod, form);
		}

		/// <summary>
		/// Returns null when there are no input properties or the UpfrCode lookup yields null.
		/// Otherwise it returns a MemoryStream holding ClientInfo/Recipient/UpfrCode, which the
		/// caller then owns.
		/// </summary>
		public static Stream ConstructClientInfo(IEnumerable<PropEntry> inputProperties)
		{
			var upfrOrDefault = inputProperties?.GetValueOrDefault("UpfrCode");

			if (upfrOrDefault == null)
				return null;

			var stream = new MemoryStream();

			var xDocument = new XElement("ClientInfo",
				new XElement("Recipient",
					new XElement("UpfrCode", upfrOrDefault)));
			xDocument.Save(stream);

			return stream;
		}
	}

	internal class LocalPropertiesProvider
	{
		private readonly IClassificationProvider classificationProvider;
		private readonly IPropertiesCollectorFactory propertiesCollectorFactory;

		public LocalPropertiesProvider(IClassificationProvider classificationProvider)
		{
			this.classificationProvider = classificationProvider;
			// Both the collector factory and the flash collector factory log to SilentLog, so
			// their diagnostics are discarded.
			propertiesCollectorFactory = new PropertiesCollectorFactory(
				new FlashPropertiesCollectorFactory(new AssemblyResourceProvider(), new SilentLog()),
				new FormatsPropertiesCollectorSettings(),
				new SilentLog());
		}

		/// <summary>
		/// A collector is fetched on every call for the given gfv and scenario in presentation
		/// mode. Its key/value pairs are converted to PropEntry lazily, only when the result is
		/// enumerated.
		/// </summary>
		public IEnumerable<PropEntry> Get(Stream content, int gfv, List<Stream> additionalContents = null, string scenario = null)
		{
			var collector = propertiesCollectorFactory.GetCollector(gfv, classificationProvider.Snapshot, PresentationType.Presentation, scenario);
			return collector.GetProperties(content, additionalContents)
				.Select(x => new PropEntry(x.Key, x.Value));
		}
	}

	public static class PropEntriesExtensions
	{
		/// <summary>
		/// Every line break in a value is replaced by a space. The "\n\r" and "\r\n" pairs are
		/// replaced first so each pair becomes one space, turning "a\r\nb" into "a b". Repeated
		/// keys become multiple values under one NameValueCollection key.
		/// </summary>
		public static System.Collections.Specialized.NameValueCollection ToNameValueCollection(this IEnumerable<PropEntry> source)
		{
			var result = new System.Collections.Specialized.NameValueCollection();
			foreach (var propEntry in source)
				result.Add(propEntry.Key, propEntry.Value.Replace("\n\r", " ").Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " "));

			return result;
		}
	}
}
