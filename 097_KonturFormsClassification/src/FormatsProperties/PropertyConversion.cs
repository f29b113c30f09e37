/*
 * Holds one conversion entry that links a property name, a code and a value, with an optional
 * description. An entry is read from XML attributes or copied from another entry. Every Init path
 * goes through one private method: it lowercases the name, normalizes the code when the name is
 * "period", and interns all four strings. The matching methods compare against the stored, already
 * normalized fields and normalize only the argument.
 */
using System;
using System.Xml;

namespace Kontur.FormsClassification.FormatsProperties
{
	public class PropertyConversion : ICloneable, IInitableFromXml, IEquatable<PropertyConversion>, IEqualizeable<PropertyConversion>
	{ 
		public PropertyConversion()
		{
		}

		public PropertyConversion(XmlElement element)
		{
			Init(element);
		}

		public PropertyConversion(PropertyConversion otherConversion)
		{
			Init(otherConversion);
		}

		public PropertyConversion(string name, string code, string value)
		{
			Init(name, code, value, "");
		}

		public string Name { get; private set; }

		public string Code { get; private set; }

		public string Value { get; private set; }

		public string UserFriendlyDescription { get; private set; }

		public object Clone()
		{
			return new PropertyConversion(this);
		}

		public void Equalize(PropertyConversion otherConversion)
		{
			Init(otherConversion);
		}

        /// <summary>
        /// Compares Name, Code and Value only. UserFriendlyDescription is ignored.
        /// </summary>
        public bool Equals(PropertyConversion otherConversion)
        {
            if (Name == otherConversion?.Name)
                if (Code == otherConversion?.Code)
                    return Value == otherConversion?.Value;
			
			return false;
        }

		public void Init(XmlElement element)
		{
			Init(element.GetAttribute("property-name"), element.GetAttribute("code"), element.GetAttribute("value"), element.GetAttribute("user-friendly-description"));
		}

		public void Init(PropertyConversion otherConversion)
		{
			Init(otherConversion.Name, otherConversion.Code, otherConversion.Value, otherConversion.UserFriendlyDescription);
		}

		private void Init(string name, string code, string value, string userFriendlyDescription)
		{
			// Name must be set before Code, because NormalizeCode reads Name. For example,
			// "Period" with "04-010-1" stores the code "4-10-1". Missing XML attributes arrive as
			// empty strings. Null arguments throw, because ToLower and string.Intern reject null.
			Name = string.Intern(name.ToLower());
			Code = string.Intern(NormalizeCode(code));
			Value = string.Intern(value);
			UserFriendlyDescription = string.Intern(userFriendlyDescription);
		}

		/// <summary>
		/// The name argument is not lowercased, so callers must pass it in lower case to get a
		/// match.
		/// </summary>
		public bool MatchNameCode(string name, string code)
		{
			return Name == name && Code == NormalizeCode(code);
		}

		public bool MatchNameValue(string name, string value)
		{
			// Values are compared after leading zeros are stripped, so "007" matches "7". A value
			// made only of zeros becomes empty and matches an empty value.
			return Name == name && (NormalizeValue(Value) == NormalizeValue(value));
		}

		public bool MatchName(string name)
		{
			return Name == name;
		}

		private string NormalizeValue(string value)
		{
			return value?.TrimStart('0');
		}
		
		private string NormalizeCode(string code)
		{
			return NormalizeCode(Name, code);
		}

		private string NormalizeCode(string propertyName, string propertyCode)
		{
			if (propertyName == "period")
				return PeriodCodesHelper.NormalizeCode(propertyCode);
			return propertyCode;
		}
	}
}
