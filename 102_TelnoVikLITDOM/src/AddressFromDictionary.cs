/*
 * Validates an address typed as a comma-separated string against the regular expression of the
 * base type, and then against the address directory. Validation stops at the first failed stage.
 * The string is split into fixed positions by Address. CheckAddress applies local rules and then
 * runs AddressChecker against the cached directory tables. The AddressError entries it collects
 * are merged into a single CheckResult, whose level is the most severe entry.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;

using TelnoVik.LIT.DOM.Storage.Schema;
using TelnoVik.LIT.DOM;

namespace TelnoVik.LIT.DOM
{
	///<summary>
	///Класс, представляющий в системе DOM поля типа Адрес из справочника КЛАДР (FIAS)
	///</summary>
	///<summary>
	///Класс, предоставляющий описание типа данных в системе
	///</summary>
	public class AddressFromDictionary : RegularExpressionType
	{
		///<summary>
		///Конструктор
		///<param name="schemaTreeNode">секция в которой хранится информация о типе</param>
		///<param name="typesBase">ссылка на объект, содержащий всю совокупность типов</param>
		///</summary>
		public AddressFromDictionary(SchemaTreeNode schemaTreeNode, TypesBase typesBase)
			: base(schemaTreeNode, typesBase)
		{
		}

		///<summary>
		///Проверяет корректность значений
		///</summary>
		///<param name="value"> Проверяемая строка </param>
		///<returns> CheckResult объект с результатом проверки </returns>
		protected override CheckResult EmptylessAllowValue(string value)
		{
			// The base pattern is checked first and a failure is returned unchanged, so Address
			// parsing only runs on strings that already matched it.
			var baseResult = base.EmptylessAllowValue(value);
			if (!baseResult.Succeeded)
				return baseResult; //нарушение основного регулярного выражения

			var errors = CheckAddress(new Address(value));
			if (errors.Count == 0)
				return new CheckResult();
			// One Error entry makes the whole result an Error; for example, a list holding only a
			// missing-street warning yields ErrorLevel.Warning.
			var errorLevel = ContainsStrictErrors(errors) ? ErrorLevel.Error : ErrorLevel.Warning;
			var description = new StringBuilder();
			foreach (var error in errors)
				description.AppendFormat("{0} (Значение: '{1}')<br><br>", error.Description, error.Value);
			return new CheckResult(description.ToString(), errorLevel);
		}
		private static bool ContainsStrictErrors(List<AddressError> errors)
		{
			return errors.Exists(e => e.ErrorLevel == DOM.ErrorLevel.Error);
		}

		private static List<AddressError> CheckAddress(Address address)
		{
			var errors = new List<AddressError>();
			// For any country code other than "643", only the rule that the region must be "00" is
			// applied, and no directory lookup is made.
			if (address.CountryCode != "643")
			{
				if (address.RegionCode != "00")
					errors.Add(new AddressError("При заполнении иностранного адреса код региона должен быть равен '00'", DOM.ErrorLevel.Error, address.RegionCode));
				return errors;
			}
			if (address.RegionCode == String.Empty)
			{
				errors.Add(new AddressError("Не выбран код региона", DOM.ErrorLevel.Error));
				return errors;
			}
			// Region codes 77 and 78 are exempt from this warning.
			if (address.Town == String.Empty && address.InhabitedLocality == String.Empty
				&& address.RegionCode != "77" && address.RegionCode != "78")
				errors.Add(new AddressError("Пустое значение города и населенного пункта", DOM.ErrorLevel.Warning));

			if (address.Index.Length != 6)
				errors.Add(new AddressError("Индекс должен состоять из 6 цифр", DOM.ErrorLevel.Error, address.Index));

			try
			{
				// CheckRegion runs before the district, town, locality and street checks so that
				// their messages carry the region name it found rather than the raw code.
				var checker = new AddressChecker(
					address.CountryCode,
					address.RegionCode,
					address.Area,
					address.Town,
					address.InhabitedLocality,
					address.Street);
				checker.CheckState(errors, DOM.ErrorLevel.Error);
				checker.CheckRegion(errors, DOM.ErrorLevel.Error);
				checker.CheckDistrict(errors, DOM.ErrorLevel.Error);
				checker.CheckTown(errors, DOM.ErrorLevel.Error);
				checker.CheckPunkt(errors, DOM.ErrorLevel.Warning);
				checker.CheckStreet(errors, DOM.ErrorLevel.Warning);
			}
			catch (SqlException)		// Доступа к базе справочников может не быть
			{
				return new List<AddressError>();
			}
			catch (InvalidOperationException)
			{
				return new List<AddressError>();
			}
			return errors;
		}

		private class Address
		{
			public Address(string address)
			{
				// Exactly positions 0–9 are read, so a string with fewer than ten comma-separated
				// parts throws IndexOutOfRangeException, and any extra parts are ignored. Each
				// part is trimmed at both ends.
				var parts = address.Split(',');
				for (var i = 0; i < parts.Length; i++)
					parts[i] = parts[i].Trim();
				CountryCode = parts[0];
				Index = parts[1];
				RegionCode = parts[2];
				Area = parts[3];
				Town = parts[4];
				InhabitedLocality = parts[5];
				Street = parts[6];
				House = parts[7];
				Building = parts[8];
				Flat = parts[9];
			}
			public string CountryCode { get; }
			public string Index { get; }
			public string RegionCode { get; }
			public string Area { get; }
			public string Town { get; }
			public string InhabitedLocality { get; }
			public string Street { get; }
			public string House { get; }
			public string Building { get; }
			public string Flat { get; }
		}
	}
}
