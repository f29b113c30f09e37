/*
 * Collects a statistical report's properties: OKPO, payer name, form and period identifiers, the
 * period bounds as DateTime ticks, a readable period description and a generated file name. For
 * three gfv values the OKPO is read from okato; otherwise it is the first present of eight item
 * paths, in fixed order. OKUD and IDP are cut from the report code. The period bounds come from
 * the classification's period helpers through GetPeriodDescription.
 */
using System;
using System.Text;
using Kontur.FormsClassification.Core;
using TelnoVik.LIT.DOM.Helpers;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector
{
	public class StatPropertiesCollector : BasePropertiesCollector
	{
		public StatPropertiesCollector(int gfv, IClassificationSnapshot classificationSnapshot)
			: base(gfv, classificationSnapshot)
		{
		}

		protected override void Collect(XmlRequisiteReaderLegacy reader)
		{
			var okudStr = reader.Read("report@code");
			var yearStr = reader.Read("requisites@year");
			var periodCodeStr = reader.Read("requisites@period");
			int periodCode;
			// A missing or non-numeric period leaves periodCode at 0, which GetPeriodDescription
			// treats as having no period bounds.
			int.TryParse(periodCodeStr, out periodCode);
			var okpoAsOgrnip = gfv == 410201 || gfv == 410301 || gfv == 410401;
			var okpo1Path = "item.okpo@value";
			var okpo2Path = "item.min_okpo1@value";
			var okpo3Path = "item.okpo1t@value";
			var okpo4Path = "item.mal_vb_j@value";
			var okpo5Path = "item.mal_vb_r@value";
			var okpo6Path = "item.stroyka@value";
			var okpo7Path = "item.ferm_vb_r@value";
			var okpo8Path = "item.ferm_vb_j@value";
			var okpoType = okpoAsOgrnip ? reader.Read("item.okato@value") : reader.Read(okpo1Path) ?? reader.Read(okpo2Path) ?? reader.Read(okpo3Path) ?? reader.Read(okpo4Path) ?? reader.Read(okpo5Path) ?? reader.Read(okpo6Path) ?? reader.Read(okpo7Path) ?? reader.Read(okpo8Path);
			var okpo = okpoType;
			AddProperty("OKPO", okpo);
			AddProperty("PayerName", reader.Read("item.name@value"));
			var okud = "0000000";
			// The lambda left-pads the form code with zeros to three characters, e.g. "7" becomes
			// "007"; longer codes are kept as they are.
			var idf = Maybe.Return(reader.Read("report@form"), s => s.PadLeft(3, '0'));
			AddProperty("IDF", idf);
			var idp = "000";
			var accountDescriptionBuilder = new StringBuilder();
			// For the 12-character code "123456789012", OKUD is everything but the last six
			// characters, "123456", padded to "0123456", and IDP is the last three, "012". Shorter
			// or missing codes keep the zero defaults and add no OKUD property.
			if (okudStr != null && okudStr.Length >= 12)
			{
				okud = okudStr.Substring(0, okudStr.Length - 6).PadLeft(7, '0');
				idp = okudStr.Substring(okudStr.Length - 3, 3);
				accountDescriptionBuilder.AppendFormat("код по ОКУД: {0}; ", okud);
				AddProperty("OKUD", okud);
			}
			AddProperty("IDP", idp);
			int year;
			int.TryParse(yearStr, out year);

			var periodDescription = GetPeriodDescription(periodCode, year, out DateTime periodBegin, out DateTime periodEnd);

			// YearDecimal is added only for a parseable year, while the period lookup above uses
			// year 0 when parsing fails.
			if (int.TryParse(yearStr, out int y))
			{
				AddProperty("YearDecimal", y.ToString());
			}

			// Bounds are stored as ticks; when no period was built they are 0, the ticks of
			// DateTime.MinValue.
			AddProperty("AccountingPeriodBegin", periodBegin.Ticks.ToString());
			AddProperty("AccountingPeriodEnd", periodEnd.Ticks.ToString());

			// Includes the current local time and a new GUID, so every call yields a different
			// name even for the same report.
			AddProperty("CorrectFileName", $"{okud}_{idf}_{idp}_{okpo}_{yearStr}_{periodCodeStr}__{DateTime.Now:yyyyMMddHHmm}_{Guid.NewGuid():D}.xml");
			AddProperty("AccountDescription", accountDescriptionBuilder.ToString());
			AddProperty("AccountingPeriod", periodDescription);
			AddProperty("AccountingPeriodCode", periodCodeStr);
		}

		/// <summary>
		/// The description is always requested, but dates are built only for a positive period code
		/// and a year in DateTime's 1..9999 range; otherwise both bounds stay DateTime.MinValue.
		/// </summary>
		private string GetPeriodDescription(int periodCode, int year, out DateTime periodBegin, out DateTime periodEnd)
		{
			periodBegin = periodEnd = DateTime.MinValue;
			var periodDescription = classificationSnapshot.DescriptionPeriodHelper.GetPeriodDescription(gfv, year, periodCode.ToString());
			if (periodCode > 0 && (year >= 1 && year <= 9999))
			{
				var datePeriod = classificationSnapshot.PeriodCodesHelper.BuildDatePeriod(gfv, year, periodCode);
				periodBegin = datePeriod.Begin;
				periodEnd = datePeriod.End;
			}
			return periodDescription;
		}
	}
}
