/*
 * Base for collectors that record report requisites as named string properties through
 * AddProperty. Subclasses pass values they have read to AddPayerProperties and AddReportProperties
 * or AddReportProperties2. The period range, code and text come from the helper field when the
 * classification marks the form as FST, and from the snapshot's period helpers otherwise. The
 * Get…Path methods shorten property paths stored in the format properties to the names subclasses
 * look up. Report descriptions join the helper's form code, the VidDocHelper text and the period
 * text.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Kontur.FormsClassification;
using Kontur.FormsClassification.Core;
using Kontur.FormsClassification.Core.FormatsProperties;
using Kontur.FormsClassification.FormatsProperties;
using Kontur.FormsClassification.Tools;
using Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector.Helpers;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector
{
	public abstract class XmlPropertiesCollector : BasePropertiesCollector
	{
		/// <summary>
		/// Form-specific period and form-code rules; GetReportDescription always calls it and
		/// AddReportProperties2 calls it for FST forms, so it has to be set before those run.
		/// </summary>
		protected Helper helper;

		protected XmlPropertiesCollector(int gfv, IClassificationSnapshot clsClassificationSnapshot)
			: base(gfv, clsClassificationSnapshot)
		{
		}

		/// <summary>
		/// The legal-entity INN is added with KPP even when kpp is null, then the individual INN is
		/// added too when non-null, so both INN calls can happen; the payer name is added only when
		/// non-empty.
		/// </summary>
		protected void AddPayerProperties(string innul, string innfl, string kpp, string naimOrg = null)
		{
			if (innul != null)
			{
				AddProperty("INN", innul);
				AddProperty("KPP", kpp);
			}
			if (innfl != null)
				AddProperty("INN", innfl);
			if (!string.IsNullOrEmpty(naimOrg))
				AddProperty("PayerName", naimOrg);
		}

		/// <summary>
		/// Passes isCorrectiveWithoutNumber as null, so the corrective flag and correction number
		/// are derived from vidDoc.
		/// </summary>
		protected void AddReportProperties(string vidDoc, string year, string period, string date = null, string customPeriodBegin = null, string customPeriodEnd = null)
		{
			AddReportProperties2(vidDoc, year, period, date, isCorrectiveWithoutNumber : null, customPeriodBegin, customPeriodEnd);
		}

		protected void AddReportProperties2(string vidDoc, string year, string period, string date, bool? isCorrectiveWithoutNumber, string customPeriodBegin = null, string customPeriodEnd = null)
		{
			AddCorrProperties(vidDoc, isCorrectiveWithoutNumber);

			DateTime periodBegin;
			DateTime periodEnd;
			string dateYear = null;
			string periodCodeString;
			string periodDescription;
			bool isLikvidation;
			// FST forms take dates and code from helper; on either path a negative code is
			// recorded as an empty string.
			if (classificationSnapshot.ClassificationTrash.IsFstForm(gfv))
			{
				int periodCodeInt;
				helper.InitPeriods(year, period, out periodBegin, out periodEnd, out periodCodeInt);
				periodCodeString = periodCodeInt >= 0 ? periodCodeInt.ToString() : "";
			}
			else
			{
				int periodCodeInt;
				InitPeriods(year, period, out periodBegin, out periodEnd, out periodCodeInt, out periodCodeString, date, out dateYear, customPeriodBegin, customPeriodEnd);
				if (periodCodeInt < 0)
					periodCodeString = "";
			}
			// dateYear is filled only on the non-FST path, so for FST forms a null year stays
			// null.
			if (year == null)
				year = dateYear;
			if (classificationSnapshot.ClassificationTrash.IsFstForm(gfv))
				periodDescription = helper.BuildPeriodDescription(year, period);
			else
				periodDescription = BuildPeriodDescription(year, period, date, customPeriodBegin, customPeriodEnd);
			AddProperty("PeriodCode", period);
			AddProperty("AccountingYear", year);
			AddProperty("AccountingPeriod", periodDescription);
			// A given isCorrectiveWithoutNumber picks the description built from the flag;
			// otherwise it is built from vidDoc.
			AddProperty("AccountDescription", isCorrectiveWithoutNumber.HasValue ? GetReportDescription(isCorrectiveWithoutNumber.Value, periodDescription) : GetReportDescription(vidDoc, periodDescription));
			isLikvidation = classificationSnapshot.PeriodCodesHelper.IsLiquidation(gfv, period);
			AddProperty("IsLikvidation", isLikvidation ? "true" : "false");
			// Ticks are written only when both ends were resolved; MinValue on either side, which
			// the helpers return on failure, writes empty strings for both.
			if (periodBegin != DateTime.MinValue && periodEnd != DateTime.MinValue)
			{
				AddProperty("AccountingPeriodBegin", periodBegin.Ticks.ToString());
				AddProperty("AccountingPeriodEnd", periodEnd.Ticks.ToString());
			}
			else
			{
				AddProperty("AccountingPeriodBegin", "");
				AddProperty("AccountingPeriodEnd", "");
			}
			AddProperty("AccountingPeriodCode", periodCodeString);
		}

		protected void AddCorrProperties(string vidDoc, bool? isCorrectiveWithoutNumber = null)
		{
			AddProperty("VidDoc", vidDoc);
			// A given flag overrides what VidDocHelper derives from vidDoc, and then no
			// CorrectionNumber is written.
			AddProperty("IsCorrective", (isCorrectiveWithoutNumber ?? VidDocHelper.IsCorrective(vidDoc)) ? "true" : "false");
			if (!isCorrectiveWithoutNumber.HasValue)
			{
				int correctionNumber;
				// A vidDoc that isn't an integer, including null, gives CorrectionNumber "0"; "2"
				// gives "2".
				int.TryParse(vidDoc, out correctionNumber);
				AddProperty("CorrectionNumber", correctionNumber.ToString());
			}
		}

		private void InitPeriods(string year, string period, out DateTime periodBegin, out DateTime periodEnd, out int periodCodeInt, out string periodCodeString, string date, out string dateYear, string customPeriodBegin, string customPeriodEnd)
		{
			// Copies the classification's period result into the out parameters, including the
			// year derived from date for callers whose year is null.
			PeriodsInstance periods = classificationSnapshot.PeriodCodesHelper.InitPeriodsDate(gfv, year, period, date, customPeriodBegin, customPeriodEnd);
			dateYear = periods.DateYear;
			periodBegin = periods.PeriodBegin;
			periodEnd = periods.PeriodEnd;
			periodCodeString = periods.PeriodCodeString;
			periodCodeInt = periods.PeriodCode;
		}

		private string BuildPeriodDescription(string year, string period, string date, string customPeriodBegin, string customPeriodEnd)
		{
			string periodDescription;
			var descriptionHelper = classificationSnapshot.DescriptionPeriodHelper;
			var titleDescription = classificationSnapshot.FormatProperties.GetTitleDescription(gfv);
			
			DateTime dateParsed;
			// A dd.MM.yyyy date is used only when the format is described on a date; otherwise
			// forms with the OtherPeriods flag use the custom range, and the rest use year and
			// period, with an unparseable year passed as 0.
			if (DateTime.TryParseExact(date, "dd.MM.yyyy", DateTimeFormatInfo.CurrentInfo, DateTimeStyles.None, out dateParsed) && titleDescription.IsOnDate)
			{
				periodDescription = descriptionHelper.GetPeriodDescription(gfv, dateParsed);
			}
			else if ((titleDescription.Period & PeriodsEnum.OtherPeriods) == PeriodsEnum.OtherPeriods)
			{
				periodDescription = descriptionHelper.GetPeriodDescription(gfv, customPeriodBegin, customPeriodEnd);
			}
			else
			{
				int yearInt;
				int.TryParse(year, out yearInt);
				periodDescription = descriptionHelper.GetPeriodDescription(gfv, yearInt, period);
			}

			return periodDescription;
		}

		protected string GetDatePath()
		{
			return GetAttributePropertyPath(classificationSnapshot.FormatProperties.GetPropertyPath(gfv, PropertyEnum.Date));
		}

		protected string GetBeginPeriodPath()
		{
			return GetAttributePropertyPath(classificationSnapshot.FormatProperties.GetPropertyPath(gfv, "beginDate"));
		}

		protected string GetEndPeriodPath()
		{
			return GetAttributePropertyPath(classificationSnapshot.FormatProperties.GetPropertyPath(gfv, "endDate"));
		}

		private string GetAttributePropertyPath(string fullAttributePath)
		{
			// Keeps the last path step without its leading "@", e.g. "a/b/@c" gives "c"; a null
			// path gives an empty string.
			return ((fullAttributePath ?? string.Empty).Split('/').LastOrDefault() ?? string.Empty).TrimStart('@');
		}

		protected string GetPeriodCodePath()
		{
			// Returns the last step alone when it is an element and joined to its parent when it
			// is an attribute, e.g. "a/b/@c" gives "b@c" and "a/b/c" gives "c".
			var steps = GetSteps(PropertyEnum.PeriodCode);
			if (steps.IsEmpty())
				return null;
			var lastOrDefault = steps.LastOrDefault() ?? string.Empty;
			if (steps.Length == 1)
				return lastOrDefault;
			var previousStep = steps.ElementAtOrDefault(steps.Length - 2) ?? string.Empty;
			if (!lastOrDefault.StartsWith("@"))
				return lastOrDefault;
			return previousStep + lastOrDefault;
		}

		protected string GetYearPath()
		{
			// Same rule as GetPeriodCodePath, applied to the year path.
			var steps = GetSteps(PropertyEnum.Year);
			if (steps.IsEmpty())
				return null;
			var lastOrDefault = steps.LastOrDefault() ?? string.Empty;
			if (steps.Length == 1)
				return lastOrDefault;
			var previousStep = steps.ElementAtOrDefault(steps.Length - 2) ?? string.Empty;
			if (!lastOrDefault.StartsWith("@"))
				return lastOrDefault;
			return previousStep + lastOrDefault;
		}

		private string[] GetSteps(PropertyEnum prop)
		{
			return (classificationSnapshot.FormatProperties.GetPropertyPath(gfv, prop) ?? string.Empty).Split('/');
		}

		/// <summary>
		/// Produces "код: &lt;form code&gt;; " followed by the VidDocHelper text and the period
		/// text; the two overloads differ only in how the correction part is built.
		/// </summary>
		protected string GetReportDescription(string видДок, string periodDescription)
		{
			var str = new StringBuilder();
			str.AppendFormat("код: {0}; ", helper.GetFormatCode(gfv));
			str.Append(VidDocHelper.Build(видДок));
			str.Append(periodDescription);
			return str.ToString();
		}

		protected string GetReportDescription(bool isCorrective, string periodDescription)
		{
			var str = new StringBuilder();
			str.AppendFormat("код: {0}; ", helper.GetFormatCode(gfv));
			str.Append(VidDocHelper.Build(isCorrective));
			str.Append(periodDescription);
			return str.ToString();
		}
	}
}
