/*
 * Derives a request's reporting period from its requisites. The КодЗапр code picks which date
 * fields to read, and each branch turns them into a DatePeriod. An unknown code, a missing field
 * or a rejected range falls through to the widest period, DateTime.MinValue to DateTime.MaxValue.
 * Dates are parsed by ParseDateExact, which is internal so the same dd.MM.yyyy rule can be used
 * elsewhere in the assembly.
 */
using System;
using System.Globalization;
using Kontur.FormsClassification;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools.ReportProperties.PropertiesCollector
{
	public class ReportingPeriodReaderIon
	{
		public static DatePeriod Read(XmlRequisiteReaderLegacy reader)
		{
			var code = reader.Read("ЗапрИнфУсл@КодЗапр");
			switch (code)
			{
				case "1":
					var date = reader.Read("СпрРасБюд@НаДату");
					if (date != null)
					{
						var dateTime = ParseDateExact(date);
						return new DatePeriod(dateTime, dateTime);
					}
					break;
				case "2":
					var yearStr = reader.Read("ВыпОперРас@Год");
					if (yearStr != null)
					{
						int year;
						int.TryParse(yearStr, out year);
						// A non-numeric year leaves year at 0 after the failed TryParse, so it
						// takes the else branch and yields the widest period.
						if (year >= 1 && year <= 9999)
						{
							return new DatePeriod(new DateTime(year, 1, 1), new DateTime(year, 12, 31));
						}
						else
						{
							return new DatePeriod(DateTime.MinValue, DateTime.MaxValue);
						}
					}
					break;
				case "3":
					var dateStart = reader.Read("ПеречНалДекл@ДатаНач");
					var dateEnd = reader.Read("ПеречНалДекл@ДатаКон");
					if (dateStart != null && dateEnd != null)
					{
						var dateTimeStart = ParseDateExact(dateStart);
						var dateTimeEnd = ParseDateExact(dateEnd);
						// A start later than the end breaks out and falls through to the widest
						// period at the end of the method.
						if (dateTimeStart.Date <= dateTimeEnd.Date)
						{
							return new DatePeriod(dateTimeStart, dateTimeEnd);
						}
					}
					break;
				case "4":
					var day = reader.Read("АктСвер@НаДату");
					var year1 = reader.Read("АктСвер@Год");
					if (day != null && year1 != null)
					{
						// A day without a year, e.g. "15.03" with year "2020", becomes
						// "15.03.2020"; a full three-part date is used as it is.
						var dateTime = day.Split('.').Length == 3
							? ParseDateExact(day)
							: ParseDateExact(day + "." + year1);
						return new DatePeriod(dateTime, dateTime);
					}
					break;
				case "5":
					var date1 = reader.Read("СпрИспОбяз@НаДату");
					if (date1 != null)
					{
						var dateTime = ParseDateExact(date1);
						return new DatePeriod(dateTime, dateTime);
					}
					break;
			}
			return new DatePeriod(DateTime.MinValue, DateTime.MaxValue);
		}

		/// <summary>
		/// Returns default(DateTime), which is DateTime.MinValue, when the string does not match
		/// dd.MM.yyyy exactly, because the TryParseExact result is not checked.
		/// </summary>
		internal static DateTime ParseDateExact(string date)
		{
			DateTime.TryParseExact(
				date,
				"dd.MM.yyyy",
				CultureInfo.InvariantCulture,
				DateTimeStyles.None,
				out var result);
			return result;
		}
	}
}
