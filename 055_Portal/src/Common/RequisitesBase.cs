/*
 * Map of requisites from string key to string value, with typed read and write helpers. Keys
 * compare ordinally and ignore case unless a comparer is passed, so "INN" and "inn" are one entry.
 * Values are stored as text: setters call ToString or join lists, and getters parse the text back.
 * GetBooleanValue and GetGuidValue throw on a missing or bad value, while the OrNull and OrEmpty
 * getters return null or an empty result instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Portal.Common
{
	public class RequisitesBase : Dictionary<string, string>
	{
		public RequisitesBase()
			: base(StringComparer.OrdinalIgnoreCase)
		{
		}

		public RequisitesBase(IEqualityComparer<string> comparer)
			: base(comparer)
		{
		}

		/// <summary>
		/// Copies the source into a map that ignores case; keys that differ only by case make the
		/// Dictionary constructor throw ArgumentException.
		/// </summary>
		public RequisitesBase(IDictionary<string, string> dictionary)
			: base(dictionary, StringComparer.OrdinalIgnoreCase)
		{
		}

		public RequisitesBase(IDictionary<string, string> dictionary, StringComparer stringCompararer)
			: base(dictionary, stringCompararer)
		{
		}

		/// <summary>
		/// value must not be null, since ToString is called on it; the value's own ToString decides
		/// the stored format.
		/// </summary>
		public void SetValue<T>(string name, T value)
		{
			this[name] = value.ToString();
		}

		public void SetValueIfNotPresent<T>(string name, T value)
		{
			if (!ContainsKey(name))
				this[name] = value.ToString();
		}

		public bool HasNotEmptyValue(string name)
		{
			// A value made only of whitespace counts as empty.
			return TryGetValue(name, out string value) && !string.IsNullOrWhiteSpace(value);
		}

		public bool HasValueOfLength(string name, int length)
		{
			return TryGetValue(name, out string value) && value != null && value.Length == length;
		}

		public bool GetBooleanValue(string name)
		{
			// A missing key throws KeyNotFoundException; bool.Parse accepts True or false in any
			// case and throws on any other text.
			return bool.Parse(this[name]);
		}

		public Guid GetGuidValue(string name)
		{
			return Guid.Parse(this[name]);
		}

		public IEnumerable<Guid> GetGuidSequence(string name, char separator = ';')
		{
			var value = GetValueOrNull(name);
			// Empty segments are dropped, so two GUIDs separated by ";;" yield two items. Select
			// is lazy, so an invalid GUID throws only while the result is enumerated.
			return string.IsNullOrEmpty(value)
				? Enumerable.Empty<Guid>()
				: value.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries).Select(Guid.Parse);
		}

		public IEnumerable<Guid> GetGuidSequence(string name, params char[] separators)
		{
			var value = GetValueOrNull(name);
			return string.IsNullOrEmpty(value)
				? Enumerable.Empty<Guid>()
				: value.Split(separators, StringSplitOptions.RemoveEmptyEntries).Select(Guid.Parse);
		}

		public IList<string> GetListOrEmpty(string name, char separator = ';')
		{
			return GetListOrEmpty(name, new[] { separator });
		}

		public IList<string> GetListOrEmpty(string name, params char[] separators)
		{
			var value = GetValueOrNull(name);
			// A missing or empty value gives a new empty array. Results are always arrays, so
			// calling Add on them throws NotSupportedException.
			return string.IsNullOrEmpty(value)
				? new string[0]
				: value.Split(separators, StringSplitOptions.RemoveEmptyEntries);
		}

		public void SetListIfPresent<T>(string name, List<T> values, string separator)
		{
			// Leaves the map unchanged when name is absent.
			if (ContainsKey(name))
				this[name] = string.Join(separator, values);
		}

		public void ToLowerIfPresent(string name)
		{
			// Lowers an existing value using the current culture.
			if (ContainsKey(name))
				this[name] = this[name].ToLower();
		}

		public void SetList<T>(string name, List<T> values, string separator = ";")
		{
			this[name] = string.Join(separator, values);
		}

		public string GetValueOrNull(string name)
		{
			// TryGetValue leaves result null when the key is missing.
			TryGetValue(name, out string result);
			return result;
		}

		public int? GetIntOrNull(string name)
		{
			return TryGetValue(name, out var value) && int.TryParse(value, out int result)
				? result
				: null;
		}

		public Guid? GetGuidOrNull(string name)
		{
			return TryGetValue(name, out var value) && Guid.TryParse(value, out var result) ? result : null;
		}

		public DateTime? GetDateTimeOrNull(string name)
		{
			// Parses with the invariant culture. RoundtripKind reads a trailing Z as UTC and an
			// offset as local time, which matches the "o" format written by SetDateTime.
			return TryGetValue(name, out var value) && DateTime.TryParse(
				value,
				DateTimeFormatInfo.InvariantInfo,
				DateTimeStyles.RoundtripKind,
				out var result)
				? result
				: null;
		}

		public void SetDateTime(string key, DateTime dateTime)
		{
			// The round-trip "o" format keeps ticks and Kind, so GetDateTimeOrNull reads the same
			// value back.
			this.SetValue(key, dateTime.ToString("o"));
		}
	}
}
