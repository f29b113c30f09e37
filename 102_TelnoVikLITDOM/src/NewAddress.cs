/*
 * Validates postal addresses, read either from a data tree node's child elements or from a
 * comma-separated string, and turns the findings into CheckResult lists. The four public entry
 * points differ only in the input source and in which checker runs: AddressCheck, or
 * AddressCheck2, which can also require a non-empty address. Each checker validates the index and
 * region code formats locally, then uses AddressChecker for dictionary checks at warning level.
 * Each public method returns at least one result, a single success result when nothing is wrong.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TelnoVik.LIT.DOM.Helpers;

namespace TelnoVik.LIT.DOM
{
	public static class NewAddress
	{
		/// <summary>
		/// Each AddressError becomes one CheckResult that keeps its description, value and level.
		/// With no errors, the list holds one success result instead of being empty.
		/// </summary>
		public static List<CheckResult> CheckAddressNode(DataTreeNode dataTreeNode)
		{
			var checkResult = new List<CheckResult>();
			var addressErrors = AddressCheck(new Address(dataTreeNode));
			if (addressErrors.Count == 0)
			{
				checkResult.Add(new CheckResult());
				return checkResult;
			}
			foreach (AddressError ae in addressErrors)
				checkResult.Add(new CheckResult(ae.Description, ae.Value, ae.ErrorLevel));
			return checkResult;
		}

		/// <summary>
		/// Same mapping as CheckAddressNode, but through AddressCheck2, so an empty address can be
		/// rejected and town and locality are checked together.
		/// </summary>
		public static List<CheckResult> CheckAddressNode2(DataTreeNode dataTreeNode, bool addressMustBeNotEmpty)
		{
			var checkResult = new List<CheckResult>();
			List<AddressError> addressErrors = AddressCheck2(new Address(dataTreeNode), addressMustBeNotEmpty);
			if (addressErrors.Count == 0)
			{
				checkResult.Add(new CheckResult());
				return checkResult;
			}
			foreach (AddressError ae in addressErrors)
				checkResult.Add(new CheckResult(ae.Description, ae.Value, ae.ErrorLevel));
			return checkResult;
		}

		/// <summary>
		/// The string must split into 9 or 10 comma-separated parts; otherwise the Address
		/// constructor throws ArgumentException before any check runs.
		/// </summary>
		public static List<CheckResult> CheckAddressValue(string value)
		{
			var checkResult = new List<CheckResult>();
			List<AddressError> addressErrors = AddressCheck(new Address(value));
			if (addressErrors.Count == 0)
			{
				checkResult.Add(new CheckResult());
				return checkResult;
			}
			foreach (AddressError ae in addressErrors)
				checkResult.Add(new CheckResult(ae.Description, ae.Value, ae.ErrorLevel));
			return checkResult;
		}

		public static List<CheckResult> CheckAddressValue2(string value, bool addressMustBeNotEmpty)
		{
			var checkResult = new List<CheckResult>();
			List<AddressError> addressErrors = AddressCheck2(new Address(value), addressMustBeNotEmpty);
			if (addressErrors.Count == 0)
			{
				checkResult.Add(new CheckResult());
				return checkResult;
			}
			foreach (AddressError ae in addressErrors)
				checkResult.Add(new CheckResult(ae.Description, ae.Value, ae.ErrorLevel));
			return checkResult;
		}

		/// <summary>
		/// An empty address yields no errors. A bad index is recorded and checking continues, while
		/// a bad region code returns at once and skips the dictionary checks.
		/// </summary>
		private static List<AddressError> AddressCheck(Address address)
		{
			var addressErrors = new List<AddressError>();
			if (address.IsEmpty)
				return addressErrors;

			string postIndex = address.Index;
			if (!string.IsNullOrEmpty(postIndex) && !new Regex(@"^\d{6}$").IsMatch(postIndex))
				addressErrors.Add(new AddressError("Индекс должен состоять из 6 цифр", ErrorLevel.Error, postIndex));
			if (!string.IsNullOrEmpty(address.RegionCode) && !new Regex(@"^\d{2}$").IsMatch(address.RegionCode))
			{
				addressErrors.Add(new AddressError("Код региона должен состоять из 2 цифр", ErrorLevel.Error, address.RegionCode));
				return addressErrors;
			}
			try
			{
				// The checks run from region down to street, and each call appends its findings to
				// the shared list at warning level.
				var addressChecker = new AddressChecker("", address.RegionCode, address.Area, address.Town, address.InhabitedLocality, address.Street);
				addressChecker.CheckRegion(addressErrors, ErrorLevel.Warning);
				addressChecker.CheckDistrict(addressErrors, ErrorLevel.Warning);
				addressChecker.CheckTown(addressErrors, ErrorLevel.Warning);
				addressChecker.CheckPunkt(addressErrors, ErrorLevel.Warning);
				addressChecker.CheckStreet(addressErrors, ErrorLevel.Warning);
			}
			catch (System.Data.SqlClient.SqlException)
			{
				// A fresh empty list replaces everything collected so far, including an index
				// format error, so the caller reports a single success result.
				return new List<AddressError>();
				//Если словаря вида "<tableName> (system)" существует, это наверное значит, что отключено соединение с этими словарями. 
				//Ничего не аним и возвращаем Success
			}
			catch (System.InvalidOperationException)
			{
				return new List<AddressError>();
			}
			return addressErrors;
		}

		/// <summary>
		/// When the address is empty, the flag decides between no errors and a single error whose
		/// value is null.
		/// </summary>
		private static List<AddressError> AddressCheck2(Address address, bool addressMustBeNotEmpty)
		{
			var addressErrors = new List<AddressError>();
			if (address.IsEmpty)
			{
				if (addressMustBeNotEmpty)
					addressErrors.Add(new AddressError("Адрес не может быть пустым", ErrorLevel.Error, null));
				return addressErrors;
			}

			string postIndex = address.Index;
			if (!string.IsNullOrEmpty(postIndex) && !new Regex(@"^\d{6}$").IsMatch(postIndex))
				addressErrors.Add(new AddressError("Индекс должен состоять из 6 цифр", ErrorLevel.Error, postIndex));
			if (!string.IsNullOrEmpty(address.RegionCode) && !new Regex(@"^\d{2}$").IsMatch(address.RegionCode))
			{
				addressErrors.Add(new AddressError("Код региона должен состоять из 2 цифр", ErrorLevel.Error, address.RegionCode));
				return addressErrors;
			}
			try
			{
				var addressChecker = new AddressChecker("", address.RegionCode, address.Area, address.Town, address.InhabitedLocality, address.Street);
				addressChecker.CheckRegion(addressErrors, ErrorLevel.Warning);
				addressChecker.CheckDistrict(addressErrors, ErrorLevel.Warning);
				addressChecker.CheckTown(addressErrors, ErrorLevel.Warning);
				addressChecker.CheckPunkt(addressErrors, ErrorLevel.Warning);
				// The combined town and locality check runs only for addresses that must be filled
				// in, and it runs before the street check.
				if (addressMustBeNotEmpty)
					addressChecker.CheckTownPunktNotEmptyTogether(addressErrors, ErrorLevel.Warning);
				addressChecker.CheckStreet(addressErrors, ErrorLevel.Warning);
			}
			catch (System.Data.SqlClient.SqlException)
			{
				return new List<AddressError>();
				//Если словаря вида "<tableName> (system)" существует, это наверное значит, что отключено соединение с этими словарями. 
				//Ничего не аним и возвращаем Success
			}
			catch (InvalidOperationException)
			{
				return new List<AddressError>();
			}
			return addressErrors;
		}

		/// <summary>
		/// Holds the nine address parts; both constructors assign every property.
		/// </summary>
		public class Address
		{
			public Address(DataTreeNode node)
			{
				Index = GetIfExists(node, "Индекс");
				RegionCode = GetIfExists(node, "КодРегион");
				Area = GetIfExists(node, "Район");
				Town = GetIfExists(node, "Город");
				InhabitedLocality = GetIfExists(node, "НасПункт");
				Street = GetIfExists(node, "Улица");
				House = GetIfExists(node, "Дом");
				// Building and Flat are looked up with two alternative names separated by '|',
				// passed to GetSingleNode as written.
				Building = GetIfExists(node, "Корп|Корпус");
				Flat = GetIfExists(node, "Кварт|Квартира");
			}

			public Address(string value)
			{
				// Parts are trimmed, so spaces around commas do not matter. With 10 parts the
				// first is skipped; with 9 the index comes first, so "101000, 77, , , , , 1, , 5"
				// gives index 101000, region 77, house 1 and flat 5.
				string[] splitAddress = value.Split(new[] {','});
				for (int i = 0; i < splitAddress.Length; i++)
					splitAddress[i] = splitAddress[i].Trim();
				if (splitAddress.Length == 10)
				{
					Index = splitAddress[1];
					RegionCode = splitAddress[2];
					Area = splitAddress[3];
					Town = splitAddress[4];
					InhabitedLocality = splitAddress[5];
					Street = splitAddress[6];
					House = splitAddress[7];
					Building = splitAddress[8];
					Flat = splitAddress[9];
				}
				else if (splitAddress.Length == 9)
				{
					Index = splitAddress[0];
					RegionCode = splitAddress[1];
					Area = splitAddress[2];
					Town = splitAddress[3];
					InhabitedLocality = splitAddress[4];
					Street = splitAddress[5];
					House = splitAddress[6];
					Building = splitAddress[7];
					Flat = splitAddress[8];
				}
				else
					throw new ArgumentException(@"""{0}"" - совсем не похоже на адрес", value);
			}

			private static string GetIfExists(DataTreeNode node, string nodeName)
			{
				return node.GetSingleNode(nodeName).Return(n => n.Value, string.Empty);
			}

			/// <summary>
			/// True only when all nine parts, including house, building and flat, are string.Empty,
			/// so an address holding just a house number still goes through the checks.
			/// </summary>
			public bool IsEmpty { get { return Index == string.Empty && RegionCode == string.Empty && Area == string.Empty && Town == string.Empty && InhabitedLocality == string.Empty && Street == string.Empty && House == string.Empty && Building == string.Empty && Flat == string.Empty; } }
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
