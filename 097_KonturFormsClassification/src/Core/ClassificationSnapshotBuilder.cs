/*
 * Turns two XML resources, the classification and the formats properties, into a ready snapshot of
 * collaborators. The XML comes either from two separate streams or from a zip archive holding
 * both. Every entry point ends in Build, which constructs each helper in dependency order and
 * hands them all to ClassificationSnapshot. Several objects are shared: one BindingResolver, one
 * Classification, one TitleDescriptionContainer and one ClassificationTrash go into many helpers,
 * so every part of a snapshot works on the same parsed data.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Ionic.Zip;
using Kontur.FormsClassification.Core.Exceptions;
using Kontur.FormsClassification.Core.FormatsProperties;
using Kontur.FormsClassification.Core.Periods;
using Kontur.FormsClassification.FictionTools;
using Kontur.FormsClassification.FormatsProperties;
using Kontur.FormsClassification.Packs;
using Kontur.FormsClassification.Resolver;
using Kontur.FormsClassification.Tools;
using Kontur.FormsClassification.Trash;
using Vostok.Logging.Abstractions;
using ClassificationTrash = Kontur.FormsClassification.Trash.ClassificationTrash;

namespace Kontur.FormsClassification.Core;

public class ClassificationSnapshotBuilder : IClassificationSnapshotBuilder
{
	private readonly ILog log;

	public ClassificationSnapshotBuilder(ILog log)
	{
		this.log = log;
	}

	public IClassificationSnapshot BuildFromServerBundleStreams(Stream classificationXmlStream, Stream formatsPropertiesXmlDocumentStream)
	{
		// A null XmlResolver stops XmlDocument from fetching external DTDs or entities while
		// loading.
		var classificationXml = new XmlDocument { XmlResolver = null };
		classificationXml.Load(classificationXmlStream);
		var formatsPropertiesXmlDocument = new XmlDocument { XmlResolver = null };
		formatsPropertiesXmlDocument.Load(formatsPropertiesXmlDocumentStream);
		return Build(classificationXml, formatsPropertiesXmlDocument);
	}

	public IClassificationSnapshot BuildFromServerArchive(Stream serverArchiveStream)
	{
		XmlDocument? classificationXml = null;
		XmlDocument? formatsPropertiesXmlDocument = null;
		// The true argument keeps the caller's stream open when the zip reader is disposed.
		using (var zis = new ZipInputStream(serverArchiveStream, true))
		{
			while (zis.GetNextEntry() is { } entry)
			{
				if (entry.IsDirectory)
				{
					continue;
				}

				// Names are matched exactly, so a file stored inside a folder of the archive is
				// not picked up. If a name repeats, the last matching entry wins.
				if (entry.FileName == "classification.xml")
				{
					classificationXml = new XmlDocument { XmlResolver = null };
					// Load reads only the current entry's data from the zip stream.
					classificationXml.Load(zis);
				}
				else if (entry.FileName == "formats-properties.xml")
				{
					formatsPropertiesXmlDocument = new XmlDocument { XmlResolver = null };
					formatsPropertiesXmlDocument.Load(zis);
				}
			}

			// Both documents are required, and a missing one throws before anything is built.
			if (classificationXml == null)
			{
				throw new Exception("");
			}

			if (formatsPropertiesXmlDocument == null)
			{
				throw new Exception("");
			}

			return Build(classificationXml, formatsPropertiesXmlDocument);
		}
	}

	public IClassificationSnapshot Build(XmlDocument classificationXml, XmlDocument formatsPropertiesXmlDocument)
	{
		// Construction follows the dependencies. FormatPropertiesInternal must exist before
		// Classification, and ClassificationTrash before PeriodCodesHelper and the other helpers
		// that take it. TitleResolver comes after everything it needs.
		var propertiesBindingResolver = new BindingResolver();
		var formatPropertiesInternal = new FormatPropertiesInternal(formatsPropertiesXmlDocument, propertiesBindingResolver);
		var classification = new Classification(classificationXml, log, formatPropertiesInternal);
		var titleDescriptionContainer = new TitleDescriptionContainer(classification);
		// The name is fully qualified to pick the FormatProperties type from the FormatsProperties
		// namespace.
		var formatProperties = new Kontur.FormsClassification.FormatsProperties.FormatProperties(classification, formatPropertiesInternal, titleDescriptionContainer, propertiesBindingResolver);
		var classificationTrash = new ClassificationTrash(classification);
		var periodCodesHelper = new PeriodCodesHelper(formatProperties, classificationTrash);
		var descriptionPeriodHelper = new DescriptionPeriodHelper(formatProperties, classification, periodCodesHelper);
		var emptyFilesCache = new EmptyFilesCache(classification, classificationTrash, log);
		var formInPackHelper = new FormInPackHelper(classification);
		var sppfd = new Sppfd(classification, classificationTrash, log);
		var resolver = new Kontur.FormsClassification.Resolver.Resolver(classification, log);
		var formatsSynonyms = new FormatsSynonyms(classification, formatProperties);
		// The TitleResolver constructor calls Init(log) on the shared TitleDescriptionContainer,
		// so the container built above is only initialized at this point.
		var titleResolver = new TitleResolver(classification, periodCodesHelper, sppfd, formatProperties, resolver, classificationTrash, log, titleDescriptionContainer);
		var docTypeResolver = new DocTypeResolver(classification, log);
		var periodConverter = new PeriodConverter(classification, formatProperties);
		var result = new ClassificationSnapshot(
			classification, 
			emptyFilesCache, 
			sppfd, 
			formInPackHelper, 
			classificationTrash, 
			formatProperties, 
			resolver, 
			formatsSynonyms, 
			periodCodesHelper, 
			titleResolver, 
			descriptionPeriodHelper, 
			docTypeResolver, 
			periodConverter
		);
		log.Info("ClassificationSnapshot was built from resources.");
		return result;
	}
}
