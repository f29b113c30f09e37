/*
 * Builds a phrase that names every check document in dc whose IsOK returns false. Each name is its
 * UserType in guillemets, and the names follow a singular or plural "in document(s)" prefix.
 */
using System;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.ReportsSender.Presentation.Fss
{
	public class CheckDocumentsReferenceInfoProvider : ICheckDocumentsReferenceInfoProvider
	{
		public string Get(IDC dc)
		{
			if (dc == null) throw new ArgumentNullException("dc");

			var errorCheckDocuments = dc.CheckDocuments.Where(checkDocument => !checkDocument.IsOK()).ToArray();

			var countOfErrorDocuments = errorCheckDocuments.Count();
			// Only a count of exactly one takes the singular form. With no failing documents the
			// plural prefix is still returned, followed by an empty list.
			var pluralize = countOfErrorDocuments == 1 ? "в документе" : "в документах";

			var documentReferences = errorCheckDocuments.Select(document => "«" + document.UserType + "»");
			// Up to two names are separated by " и "; three or more switch the separator to ", и
			// ".
			var linkDelimiter = countOfErrorDocuments <= 2 ? " и " : ", и ";
			var documentsReferencesString = TextHelper.Join(linkDelimiter, documentReferences);

			return pluralize + " " + documentsReferencesString;
		}
	}
}
