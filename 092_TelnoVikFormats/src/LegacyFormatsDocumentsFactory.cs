/*
 * Turns a report stream into an IDocument by resolving its form through the classification
 * snapshot and then choosing a builder from that form's traits. UnsafeGetReportInfo does the
 * dispatch with an ordered chain of checks that picks an FNS, ION, statistics, FSS or PFR
 * document. Each builder reads its properties from the same stream after it has been rewound.
 * Create wraps the dispatch, so any exception from resolving or reading leaves as a
 * DocumentFormatException whose text chains every inner message. The only state is the
 * classification provider, whose Snapshot is read afresh inside each call.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Kontur.FormsClassification;
using Kontur.FormsClassification.Core;
using Kontur.FormsClassification.Core.Tools;
using Kontur.FormsClassification.Trash;

using TelnoVik.Formats.Fns;
using TelnoVik.Formats.Fns.PropertiesGetters;
using TelnoVik.Formats.Fns.ReportingPeriodReaders;
using TelnoVik.Formats.Fns.Tools;
using TelnoVik.Formats.Fss;
using TelnoVik.Formats.Ion;
using TelnoVik.Formats.Pfr;
using TelnoVik.Formats.Pfr.PropertiesGetters;
using TelnoVik.Formats.Stat;
using TelnoVik.LIT.DOM.Documents.PFR;
using TelnoVik.LIT.Forms.Ndfl2;

using Vostok.Logging.Abstractions;

namespace TelnoVik.Formats
{
	public class LegacyFormatsDocumentsFactory : IDocumentsFactory<IDocument>
	{
		private readonly IClassificationProvider classificationProvider;

		public LegacyFormatsDocumentsFactory(IClassificationProvider classificationProvider)
		{
			this.classificationProvider = classificationProvider;
		}

		#region IDocumentsFactory methods

		/// <summary>
		/// Both interface overloads forward to the three-argument Create with no scenario name, and
		/// the first one also passes no input properties.
		/// </summary>
		public IDocument Create(Stream content, string propertiesScenario = null)
		{
			return Create(content, null, (string)null);
		}

		public IDocument Create(Stream content, IEnumerable<PropEntry> inputProperties, DocumentsFactoryMode mode = DocumentsFactoryMode.Full, ILog log = null, string propertiesScenario = null)
		{
			return Create(content, inputProperties, (string)null);
		}
		#endregion

		/// <summary>
		/// Seekable streams are rewound first because the caller may pass a stream already read
		/// past its start. Every failure below is rethrown as DocumentFormatException with the
		/// original kept as the inner exception, including the FormatException raised when no
		/// branch matches.
		/// </summary>
		public IDocument Create(Stream content, IEnumerable<PropEntry> inputProperties, string scenarioName)
		{
			if (content == null)
				throw new ArgumentNullException(nameof(content));
			if (content.CanSeek)
				content.Seek(0, SeekOrigin.Begin);

			try
			{
				return UnsafeGetReportInfo(content, inputProperties, scenarioName);
			}
			catch (Exception exception)
			{
				throw new DocumentFormatException($"Неверный формат документа. {GetFormatExceptionMessage(exception)}", exception);
			}
		}

		/// <summary>
		/// Concatenates messages from the outer exception down the InnerException chain with no
		/// separator, so outer "A." with inner "B." gives "A.B.".
		/// </summary>
		private static string GetFormatExceptionMessage(Exception exception)
		{
			if (exception.InnerException != null)
				return exception.Message + GetFormatExceptionMessage(exception.InnerException);
			return exception.Message;
		}

		private IDocument UnsafeGetReportInfo(Stream content, IEnumerable<PropEntry> inputProperties, string scenarioName)
		{
			// Resolve reads from the stream, which is why the stream is rewound below before any
			// properties getter reads it.
			var form = classificationProvider.Snapshot.Resolver.Resolve(content, scenarioName, out var formResolvingMethod);
			var classificationTrash = classificationProvider.Snapshot.ClassificationTrash;
			// With the stat scenario, an unresolved form still yields a StatDocument that has no
			// name and form id 0. In other scenarios a null form reaches form.Id, and the
			// resulting exception comes out of Create as DocumentFormatException.
			if (form == null && scenarioName == "stat")
				return CreateStatDocument(classificationProvider, null, content);
			var gfv = form.Id;
			if (content.CanSeek)
				content.Seek(0, SeekOrigin.Begin);
			// Branch order matters here. The narrower tests (2-NDFL, spirit forms in format 2, two
			// format-5 families and fixed GF codes) come before the broad IsFormat2/3/4/5 checks
			// that would otherwise also match those forms.
			if (classificationTrash.Is2Ndfl(gfv))
			{
				// Variants 3 and later use the generic FNS document with the 2-NDFL properties
				// getter. Earlier variants are parsed into an Ndfl2Document and mapped by
				// CreateFrom2Ndfl.
				if (form.VariantId >= 3)
					return new FnsDocument(classificationTrash, form, new PropertiesGetter2Ndfl(classificationProvider, content, gfv, new ReportingPeriodReader2Ndfl()));
				var document = new Ndfl2Document(content);
				return CreateFrom2Ndfl(classificationTrash, document, form);
			}
			if (classificationTrash.IsSpirtForm(gfv) && classificationTrash.IsFormat2(gfv))
				return new FnsDocument(classificationTrash, form, new PropertiesGetterTxt(classificationProvider, content, gfv, new ReportingPeriodReaderAlcoF2(), false));
			// Format-5 forms that match IsBuhOtchetnost or IsNds504 get dedicated getters, and
			// every other format-5 form falls through to PropertiesGetterF5 further down.
			if (classificationTrash.IsFormat5(gfv) && IsBuhOtchetnost(form))
				return new FnsDocument(classificationTrash, form, new PropertiesGetterF5BuhOtch(classificationProvider, content, gfv, new ReportingPeriodReaderF5(gfv)));
			if (classificationTrash.IsFormat5(gfv) && IsNds504(form))
				return new FnsDocument(classificationTrash, form, new PropertiesGetterF5Nds504(classificationProvider, content, gfv, new ReportingPeriodReaderF5(gfv)));
			// These two fixed codes are compared with IdHelperCore.GetGF(gfv) before the format
			// checks, so they are decided here even when a later format check would also match.
			if (Kontur.FormsClassification.Tools.IdHelperCore.GetGF(gfv) == 106200)
				return new FnsDocument(classificationTrash, form, new PropertiesGetterRequestCU(classificationProvider, content, gfv, new ReportingPeriodReaderRequestCU()));
			if (Kontur.FormsClassification.Tools.IdHelperCore.GetGF(gfv) == 107400)
				return new FnsDocument(classificationTrash, form, new PropertiesGetterInventory(classificationProvider, content, gfv, new ReportingPeriodReaderF5(gfv)));
			// The format-2 and format-3 getters also receive inputProperties, unlike the
			// spirit-form getter above.
			if (classificationTrash.IsFormat2(gfv))
				return new FnsDocument(classificationTrash, form, new PropertiesGetterTxt(classificationProvider, content, gfv, new ReportingPeriodReaderF2(), inputProperties, false));
			if (classificationTrash.IsFormat3(gfv))
				return new FnsDocument(classificationTrash, form, new PropertiesGetterTxt(classificationProvider, content, gfv, new ReportingPeriodReaderF3(), inputProperties, false));
			if (classificationTrash.IsFormat4(gfv))
				return new FnsDocument(classificationTrash, form, new PropertiesGetterF4(classificationProvider, content, gfv, new ReportingPeriodReaderF4()));
			// Besides every remaining format-5 form, four fixed GF codes are read with the F5
			// getter as well.
			if (classificationTrash.IsFormat5(gfv)
				|| Kontur.FormsClassification.Tools.IdHelperCore.GetGF(gfv) == 600400
				|| Kontur.FormsClassification.Tools.IdHelperCore.GetGF(gfv) == 600500
				|| Kontur.FormsClassification.Tools.IdHelperCore.GetGF(gfv) == 600600
				|| Kontur.FormsClassification.Tools.IdHelperCore.GetGF(gfv) == 600700)
				return new FnsDocument(classificationTrash, form, new PropertiesGetterF5(classificationProvider, content, gfv, new ReportingPeriodReaderF5(gfv)));
			if (classificationTrash.IsIonForm(gfv))
				return new IonDocument(classificationTrash, form, new PropertiesGetterIon(classificationProvider, content, gfv, new ReportingPeriodReaderIon()));
			if (classificationTrash.IsStatForm(gfv))
				return CreateStatDocument(classificationProvider, form, content);
			if (classificationTrash.IsFssForm(gfv))
				return CreateFssDocument(classificationProvider, form, content);
			if (classificationTrash.IsPfrForm(gfv))
				return CreatePfrDocument(form, content, inputProperties);
			// Reached only when no check above matches. Create rewraps this exception as
			// DocumentFormatException.
			throw new FormatException("Не удалось определить форму по содержимому отчета");
		}

		/// <summary>
		/// Parses the PFR file, derives its period and its form-specific extra properties, and
		/// packs them together with the parsed requisites into a PfrDocument.
		/// </summary>
		private PfrDocument CreatePfrDocument(Form form, Stream content, IEnumerable<PropEntry> inputProperties)
		{
			try
			{
				// Rewinds the stream because PfrDocumentFactory and the additional-properties
				// getters read from its start.
				content.Seek(0, SeekOrigin.Begin);
				var pfrDocument = new PfrDocumentFactory(content).GetPfrDocument();
				var period = GetPfrReportingPeriod(pfrDocument.ReportingPeriod, pfrDocument.CalculatingPeriod);
				var additionalProperties = GetPfrAdditionalProperties(content, pfrDocument, form);
				// A BatchNumber of 0 falls back to UnitBatchNumber.
				return new PfrDocument(
					PfrDocumentsFactory.GetFilename(pfrDocument, inputProperties),
					form.ShortName,
					pfrDocument.BatchNumber == 0 ? pfrDocument.UnitBatchNumber : pfrDocument.BatchNumber,
					period,
					pfrDocument.PFRRegistrationNumber,
					pfrDocument.CorrectionType,
					pfrDocument.FormType,
					additionalProperties,
					form.Id,
					pfrDocument.EmployerName,
					pfrDocument.Inn,
					pfrDocument.Kpp);
			}
			catch (PFRFileNameNotFoundException ex)
			{
				// A missing PFR file name becomes a DocumentFormatException here, and Create then
				// wraps it again with its own prefix.
				throw new DocumentFormatException("Не указано имя файла", ex);
			}
		}

		/// <summary>
		/// Accepts a null form, as in the stat-scenario fallback. In that case the name and short
		/// name become null and the form id becomes 0.
		/// </summary>
		private static StatDocument CreateStatDocument(IClassificationProvider classificationProvider, Form form, Stream content)
		{
			var statPropertiesGetter = GetStatPropertiesGetter(classificationProvider, form, content);
			return new StatDocument(
				form?.Name,
				form?.ShortName,
				statPropertiesGetter.PeriodCode,
				statPropertiesGetter.PeriodCodeString,
				statPropertiesGetter.Period,
				statPropertiesGetter.PeriodDescription,
				statPropertiesGetter.Okpo,
				statPropertiesGetter.Okud,
				statPropertiesGetter.Idf,
				statPropertiesGetter.Idp,
				statPropertiesGetter.ReportType,
				statPropertiesGetter.FileName,
				statPropertiesGetter.AdditionalProperties,
				form?.Id ?? 0);
		}

		private static IStatPropertiesGetter GetStatPropertiesGetter(IClassificationProvider classificationProvider, Form form, Stream content)
		{
			// When IsBuhStatActualForm holds, the stream is resolved a second time with no
			// scenario to obtain the accounting form id. It is then rewound so the getter reads
			// from the start.
			if (form != null && classificationProvider.Snapshot.ClassificationTrash.IsBuhStatActualForm(form.Id))
			{
				var buhForm = classificationProvider.Snapshot.Resolver.Resolve(content, (string)null);
				content.SeekToOrigin();
				return new BuhStatPropertiesGetter(classificationProvider, form.Id, buhForm.Id, content);
			}

			return new StatPropertiesGetter(classificationProvider, form?.Id ?? 0, content);
		}

		private static FssDocument CreateFssDocument(IClassificationProvider classificationProvider, Form form, Stream content)
		{
			var propertiesGetter = new FssPropertiesGetter(classificationProvider, form, content);
			return new FssDocument(
				form.Name,
				form.ShortName,
				propertiesGetter.PeriodCode,
				propertiesGetter.Period,
				propertiesGetter.PeriodDescription,
				propertiesGetter.NumCorr,
				propertiesGetter.Name,
				propertiesGetter.Inn,
				propertiesGetter.Kpp,
				propertiesGetter.Ogrn,
				propertiesGetter.RegNum,
				propertiesGetter.DopNum,
				propertiesGetter.KpsNum,
				propertiesGetter.Upoln,
				propertiesGetter.FileName,
				propertiesGetter.AdditionalProperties,
				form.Id);
		}

		/// <summary>
		/// Prefers the explicit reporting period. Otherwise the period spans the whole calculating
		/// year from January 1 to December 31. A calculatingPeriod of 0 or 10000 gives null,
		/// because that year is outside the 1–9999 range checked here.
		/// </summary>
		private static DatePeriod GetPfrReportingPeriod(ReportingPeriod reportingPeriod, int calculatingPeriod)
		{
			if (reportingPeriod == null)
			{
				if (calculatingPeriod < 1 || calculatingPeriod > 9999)
					return null;
				return new DatePeriod(new DateTime(calculatingPeriod, 1, 1), new DateTime(calculatingPeriod, 12, 31));
			}
			return new DatePeriod(reportingPeriod);
		}

		/// <summary>
		/// Picks an additional-properties getter by the form's short name, then always adds
		/// CorrectionNumber and Gfv. Forms with an unmatched short name get only those two entries.
		/// </summary>
		private IEnumerable<PropEntry> GetPfrAdditionalProperties(Stream content, IPFRDocument document, Form form)
		{
			// A non-numeric CorrectionType leaves correctionNumber at 0, so CorrectionNumber
			// becomes "0".
			int.TryParse(document.CorrectionType, out var correctionNumber);
			HashSet<PropEntry> additionalProperties;

			switch (form.ShortName)
			{
				case "АДВ-6-2":
					additionalProperties = new AdditionalPropertiesGetterAdv62(content, classificationProvider, form.Id).GetAdditionalProperties();
					break;

				case "АДВ-11":
					additionalProperties = new AdditionalPropertiesGetterAdv11(content, classificationProvider, form.Id).GetAdditionalProperties();
					break;

				case "АДВ-10":
					additionalProperties = new AdditionalPropertiesGetterAdv10(content, classificationProvider, form.Id).GetAdditionalProperties();
					break;

				case "РСВ-1":
					additionalProperties = new AdditionalPropertiesGetterRsv1(content).GetAdditionalProperties();
					break;

				case "РСВ-2":
					additionalProperties = new AdditionalPropertiesGetterRsv2(content).GetAdditionalProperties();
					break;

				case "РСВ-1 (Раздел 6)":
					additionalProperties = new AdditionalPropertiesGetterRsv1_6(content).GetAdditionalProperties();
					break;

				default:
					additionalProperties = new HashSet<PropEntry>();
					break;
			}

			additionalProperties.Add(new PropEntry("CorrectionNumber", correctionNumber.ToString("D")));
			additionalProperties.Add(new PropEntry("Gfv", form.Id.ToString()));

			return additionalProperties;
		}

		private static bool IsNds504(Form form)
		{
			return form.GroupId == 1 && form.FormatId == 10 && form.VariantId >= 12;
		}

		/// <summary>
		/// Only the format-29 clause checks GroupId. Formats 32, 33 and 45 match in any group, so
		/// format 33 with variant 1 is true whatever the group.
		/// </summary>
		private static bool IsBuhOtchetnost(Form form)
		{
			return (form.GroupId == 2 && form.FormatId == 29 && form.VariantId >= 2)
				   || (form.FormatId == 32 && form.VariantId >= 1)
				   || (form.FormatId == 33 && form.VariantId >= 1)
				   || (form.FormatId == 45 && form.VariantId >= 1);
		}

		/// <summary>
		/// Maps an early-variant 2-NDFL document onto an FnsDocument. Sender INN and KPP come from
		/// the parsed IdFile, and several properties are fixed constants, such as reporting period
		/// code "34" and correction number "0".
		/// </summary>
		private FnsDocument CreateFrom2Ndfl(IClassificationTrash classificationTrash, Ndfl2Document document, Form form)
		{
			var gfv = form.Id;
			var payer = GetTaxPayer(document.CorporatePerson, document.NaturalPerson);
			var idFile = IdFile.Parse(document.IdFile);
			// The file name is the IdFile text plus ".xml", so IdFile X gives "X.xml".
			var fns2NdflFilename = document.IdFile + ".xml";

			var additionalProperties = new[]
				{
					new PropEntry("DocId", document.DocId),
					new PropEntry("IdFile", document.IdFile),
					new PropEntry("RecordCount", document.RecordCount.ToString()),
					new PropEntry("ReportingYear", document.ReportingYear.ToString()),
					new PropEntry("FileCreationDate", document.FileCreationDate.ToString("yyyy-MM-dd")),
					new PropEntry("ReportingPeriodCode", "34"),
					new PropEntry("CorrectionNumber", "0"),
					new PropEntry("Gfv", gfv.ToString("D")),
					new PropEntry("FilenamePrefix", "ДОХОД_2НДФЛ"),
					new PropEntry("ContentType", "xml"),
					new PropEntry("Is2ndfl", "true"),
					new PropEntry("Filename", fns2NdflFilename)
				};

			// isNotFlc is true only when the classification reports the form's content type as
			// Xml.
			var isNotFlc = classificationTrash.GetContentType(form.Id) == ContentType.Xml;

			return new FnsDocument(classificationTrash,
				form.Name, form.ShortName, form.FormatProperties["КНД"],
				document.Form.PrizVidDoc, new DatePeriod(document.Form.ReportingPeriodBegin, document.Form.ReportingPeriodEnd),
				idFile.SenderInn, idFile.SenderKpp, payer, document.IdPol, isNotFlc,
				null, "ДОХОД", document.IdPol,
				additionalProperties, 0);
		}

		/// <summary>
		/// A natural person takes precedence over the corporate one. The natural-person payer gets
		/// a null KPP and repeats its full name as the last argument.
		/// </summary>
		private static TaxPayer GetTaxPayer(CorporatePerson corporatePerson, NaturalPerson naturalPerson)
		{
			if (naturalPerson != null)
				return new TaxPayer(naturalPerson.FullName, naturalPerson.Inn, null, naturalPerson.FullName);
			return new TaxPayer(corporatePerson.FullName, corporatePerson.Inn, corporatePerson.Kpp, null);
		}
	}
}
