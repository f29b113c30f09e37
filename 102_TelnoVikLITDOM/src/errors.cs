/*
 * Models validation errors and their XML round trip. An Error pairs a description with an
 * ErrorSource, an ErrorLevel and an ErrorType, plus an optional id, tags, justification and
 * success flag. ErrorLog is a list of errors: it reads an errors element by deserializing each
 * child error element, and it hands writing to an ErrorLogXmlRepresentor obtained from
 * XmlSerializationFactory. ErrorLevel wraps a two-value enum so that levels compare by value
 * rather than by reference.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using TelnoVik.LIT.DOM.Helpers;

namespace TelnoVik.LIT.DOM
{
    public class Error
    {
        public string Description { get; set; }
        public string Justification { get; set; }
        public ErrorSource Source { get; set; }
        public ErrorLevel Level { get; set; }
        public ErrorType Type { get; set; }
        public string Id { get; set; }
        public string Tags { get; set; }
        public bool Success { get; set; }

        public Error(string description, ErrorSource source, ErrorLevel level)
            : this(description, source, level, new ErrorType { Value = ErrorType.InnerErrorType.Unknown })
        {}

        public Error(string description, ErrorSource source, ErrorLevel level, string id)
            : this(description, source, level, new ErrorType{Value = ErrorType.InnerErrorType.Unknown}, id)
        {}

        /// <summary>
        /// Every other constructor ends here. A null errorType becomes an Unknown ErrorType, so
        /// Type is set even when callers pass nothing.
        /// </summary>
        public Error(string description, ErrorSource source, ErrorLevel level, ErrorType errorType, string id = null, string tags = null, string justification = null,
                     bool success = false)
        {
            Description = description;
            Source = source;
            Level = level;
            Type = errorType ?? new ErrorType {Value = ErrorType.InnerErrorType.Unknown};
            Id = id;
            Tags = tags;
            Justification = justification;
            Success = success;
        }

        /// <summary>
        /// Returns null when the element is not named error. XmlElement.GetAttribute returns an
        /// empty string for a missing attribute, so an absent level parses to Error and an absent
        /// success flag to false. A level or success text that is neither empty nor valid throws.
        /// The source is built from the first child element through ErrorSource.Deserialize.
        /// </summary>
        public static Error Deserialize(XmlElement errorElement)
        {
            if (errorElement.Name != "error")
                return null;
            var description = errorElement.GetAttribute("description");
            var level = ErrorLevel.Parse(errorElement.GetAttribute("level"));
            var type = ErrorType.Parse(errorElement.GetAttribute("errorType"));
            var tags = errorElement.GetAttribute("tags");
            var justification = errorElement.GetAttribute("justification");
            var id = errorElement.GetAttribute("id");
            var success = ParseBool(errorElement.GetAttribute("success"));
            return ((XmlElement)errorElement.SelectSingleNode("*")).Return(ErrorSource.Deserialize).Return(errorSource => new Error(description, errorSource, level, type, id, tags, justification, success));
        }

        /// <summary>
        /// Requires the exact same runtime type, so a subclass instance never equals a plain Error.
        /// Then all eight properties must match, with Source, Level and Type compared through their
        /// own Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((Error)obj);
        }

        protected bool Equals(Error other)
        {
            return string.Equals(Description, other.Description)
                   && object.Equals(Source, other.Source)
                   && object.Equals(Level, other.Level)
                   && object.Equals(Type, other.Type)
                   && string.Equals(Id, other.Id)
                   && string.Equals(Tags, other.Tags)
                   && string.Equals(Justification, other.Justification)
                   && Success == other.Success;
        }

        /// <summary>
        /// Folds the same eight members that Equals compares, using multiply-by-397 and xor, with
        /// null members counting as 0, so equal errors hash alike. The unchecked block lets the
        /// multiplication wrap instead of throwing.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var result = (Description != null ? Description.GetHashCode() : 0);
                result = (result*397) ^ (Source != null ? Source.GetHashCode() : 0);
                result = (result*397) ^ (Level != null ? Level.GetHashCode() : 0);
                result = (result*397) ^ (Type != null ? Type.GetHashCode() : 0);
                result = (result*397) ^ (Id != null ? Id.GetHashCode() : 0);
                result = (result*397) ^ (Tags != null ? Tags.GetHashCode() : 0);
                result = (result*397) ^ (Justification != null ? Justification.GetHashCode() : 0);
                result = (result*397) ^ Success.GetHashCode();
                return result;
            }
        }

        /// <summary>
        /// The static object.Equals treats two nulls as equal and a single null as unequal, then
        /// calls the virtual Equals.
        /// </summary>
        public static bool operator ==(Error left, Error right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(Error left, Error right)
        {
            return !Equals(left, right);
        }
        /// <summary>
        /// An empty string gives the default. Any other text goes to bool.Parse, which accepts true
        /// or false in any case and throws FormatException otherwise.
        /// </summary>
        private static bool ParseBool(string value, bool defaultValue = false)
        {
            return string.IsNullOrEmpty(value) ? defaultValue : bool.Parse(value);
        }
    }

    /// <summary>
    /// The Error and Warning properties build a new instance on every read, so levels must be
    /// compared with == or Equals, both overridden here to compare Value.
    /// </summary>
    public class ErrorLevel
    {
        public enum InnerErrorLevel
        {
            Error = 0,
            Warning = 1,
        }

        public InnerErrorLevel Value { get; set; }

        public static ErrorLevel Error {get { return new ErrorLevel {Value = InnerErrorLevel.Error}; } }
        public static ErrorLevel Warning {get { return new ErrorLevel { Value = InnerErrorLevel.Warning }; } }

        public static string[] GetNames()
        {
            return typeof (InnerErrorLevel).GetEnumNames();
        }

        /// <summary>
        /// An empty string maps to Error, and other text must match an enum name ignoring case. For
        /// example, "warning" yields Warning, while "1", which Enum.Parse alone would accept as a
        /// number, is rejected by AllowValue and throws FormatException.
        /// </summary>
        public static ErrorLevel Parse(string levelString)
        {
            if (!AllowValue(levelString))
                throw new System.FormatException("Requested value " + levelString + " was not found.");
            return levelString == "" ? Error : new ErrorLevel{Value = (InnerErrorLevel) System.Enum.Parse(typeof (InnerErrorLevel), levelString, true)};
        }

        public static bool AllowValue(string levelString)
        {
            return levelString == "" || typeof (InnerErrorLevel).GetEnumNames().Any(levelName => levelName.ToLower() == levelString.ToLower());
        }
        
		public override string ToString()
		{
			return this.Value.ToString();			
		}

		public override bool Equals(object obj)
		{
			return this.Equals(obj as ErrorLevel);
		}

		public bool Equals(ErrorLevel other)
		{
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
			return this.Value == other.Value;
		}

		public override int GetHashCode()
		{
			return this.Value.GetHashCode();
		}

		/// <summary>
		/// A null left operand is handled here because calling left.Equals on it would throw;
		/// Equals(ErrorLevel) returns false for a null right operand.
		/// </summary>
		public static bool operator ==(ErrorLevel left, ErrorLevel right)
		{
			if (ReferenceEquals(left, null))
				return ReferenceEquals(right, null);
			return left.Equals(right);
		}

		public static bool operator !=(ErrorLevel left, ErrorLevel right)
		{
			return !(left == right);
		}
	}

    [System.Serializable]
    public class ErrorLog : List<Error>
    {
        public ErrorLog(){}

        public ErrorLog(IEnumerable<Error> errorLog) : base(errorLog)
        { }

        /// <summary>
        /// Reads only child elements. Elements not named error come back null from
        /// Error.Deserialize and are dropped.
        /// </summary>
        private ErrorLog(XmlNode errorLogElement)
        {
            errorLogElement.SelectNodes("*").Do(nodes => AddRange(nodes.Cast<XmlElement>().Select(Error.Deserialize).Where(e => e!=null)));
        }

        public GroupByLevelSet CreateGroupByLevelSet()
        {
            return new GroupByLevelSet(this);
        }

        public XmlDocument Serialize()
        {
            var result = new XmlDocument();
            (new XmlSerializationFactory()).GetErrorLogXmlRepresentor().GetXmlRepresentation(this, result);
            return result;
        }

        /// <summary>
        /// The errors element is looked up directly under the document, that is, as its root
        /// element.
        /// </summary>
        public static ErrorLog Deserialize(XmlDocument errorLogDocument)
        {
            return errorLogDocument.SelectSingleNode("errors").Return(e => new ErrorLog(e));
        }

	    public static ErrorLog NewLogWithError(string errorSource, string errorMessage, ErrorType type = null, string id = null, string tags = null)
	    {
            return new ErrorLog { NewError(errorSource, errorMessage, type, id, tags) };
	    }

        /// <summary>
        /// NewError and NewWarning differ only in level. Both wrap the source text in a
        /// StringErrorSource.
        /// </summary>
        public static Error NewError(string errorSource, string errorMessage, ErrorType type = null, string id = null, string tags = null)
        {
            return new Error(errorMessage, new StringErrorSource(errorSource), ErrorLevel.Error, type, id, tags);
        }

        public static Error NewWarning(string errorSource, string errorMessage, ErrorType type = null, string id = null, string tags = null)
        {
            return new Error(errorMessage, new StringErrorSource(errorSource), ErrorLevel.Warning, type, id, tags);
        }
    }

    /// <summary>
    /// Base for writers that put an error log's XML under a given node; subclasses get the factory
    /// passed in here.
    /// </summary>
    public abstract class ErrorLogXmlRepresentor
    {
        protected XmlRepresentationFactory XmlRepresentationFactory { get; private set; }

        public ErrorLogXmlRepresentor(XmlRepresentationFactory xmlRepresentationFactory)
        {
            XmlRepresentationFactory = xmlRepresentationFactory;
        }

        public abstract void GetXmlRepresentation(ErrorLog errorLog, XmlNode parentNode);
    }
}
