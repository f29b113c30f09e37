/*
 * Describes where an error came from and how that origin is stored in XML. ErrorSource.Serialize
 * writes a source element tagged with the concrete class's full name, then lets each subclass fill
 * in its own content. Deserialize reads that name back, picks the class by reflection and calls
 * its XmlElement constructor; it uses UnknownErrorSource when the name does not resolve to a
 * concrete ErrorSource subclass. The string-based sources carry a description, optionally with an
 * editor path and argument set or a form path, while the tree-node sources are built from a
 * DataTreeNode. IVisitor lets callers branch on the kind of source without type tests.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using TelnoVik.LIT.DOM.Helpers;

namespace TelnoVik.LIT.DOM
{
	/// <summary>
	/// A string source that also records an editor path and an optional set of used arguments. A
	/// null set and an empty set stay distinct through both serialization and equality.
	/// </summary>
	public class EditorErrorSource : StringErrorSource
	{
		public string EditorPath { get; set; }
		public HashSet<string> UsedArguments { get; set; }

		/// <summary>
		/// The base description comes from the Description child and the path from EditorPath.
		/// UsedArguments stays null when no UsedArguments element exists. When it does exist, each
		/// UsedArgument child's text is added to the set, so repeated arguments collapse into one
		/// entry.
		/// </summary>
		public EditorErrorSource(XmlElement errorSourceElement)
			: base(errorSourceElement.SelectSingleNode("Description") as XmlElement)
		{
			EditorPath = errorSourceElement.SelectSingleNode("EditorPath").Return(node => node.InnerText);
			UsedArguments = null;
			var usedArgumentsElement = errorSourceElement.SelectSingleNode("UsedArguments");
			if (usedArgumentsElement != null)
			{
				UsedArguments = new HashSet<string>();
				var usedArgumentNodeList = usedArgumentsElement.SelectNodes("UsedArgument");
				if (usedArgumentNodeList == null) return;
				foreach (XmlNode node in usedArgumentNodeList)
				{
					UsedArguments.Add(node.InnerText);
				}
			}
		}

		public EditorErrorSource(string description, string editorPath, HashSet<string> usedArguments = null)
			: base(description)
		{
			EditorPath = editorPath;
			UsedArguments = usedArguments;
		}

		public EditorErrorSource(){}

		/// <summary>
		/// The UsedArguments element is written only for a non-null set. An empty set therefore
		/// round-trips as an empty element and a null set as no element, which matches what the XML
		/// constructor expects.
		/// </summary>
		protected override void SerializeInternalData(XmlElement parentElement)
		{
			var document = parentElement.OwnerDocument;
			var descriptionElem = document.CreateElement("Description");
			var editorPathElem = document.CreateElement("EditorPath");
			descriptionElem.InnerText = Description;
			editorPathElem.InnerText = EditorPath;
			parentElement.AppendChild(descriptionElem);
			parentElement.AppendChild(editorPathElem);
			if (UsedArguments == null) return;
			var usedArgumentsListElem = document.CreateElement("UsedArguments");
			foreach (var arg in UsedArguments)
			{
				var usedArgumentElem = document.CreateElement("UsedArgument");
				usedArgumentElem.InnerText = arg;
				usedArgumentsListElem.AppendChild(usedArgumentElem);
			}
			parentElement.AppendChild(usedArgumentsListElem);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
				return false;
            if (ReferenceEquals(this, obj))
                return true;
            var editorSource = obj as EditorErrorSource;
            return editorSource != null && this.Equals(editorSource);

		}

		public bool Equals(EditorErrorSource other)
		{
            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // Arguments are compared as sets, ignoring order: {a, b} equals {b, a}. A null set
            // equals only another null set, never an empty one.
            return Equals(other.Description, Description) && Equals(other.EditorPath, EditorPath) && (UsedArguments == null ? other.UsedArguments == null : other.UsedArguments != null && UsedArguments.SetEquals(other.UsedArguments));
		}

		public override int GetHashCode()
		{
            // Adds the two string hashes, plus 1 when a set is present. Set contents are left out;
            // this agrees with Equals, because sets that compare equal are both non-null.
            return (Description != null ? Description.GetHashCode() : 0) + (EditorPath != null ? EditorPath.GetHashCode() : 0) + (UsedArguments != null ? 1 : 0);
		}
	}

    public abstract class ErrorSource
    {
        protected const string typeAttributeName = "type";
        private const string rootElementName = "source";

        static public Type StringType { get { return typeof(StringErrorSource); } }
        static public Type EditorType { get { return typeof(EditorErrorSource); } }
        static public Type InnerDataType { get { return typeof(InnerDataErrorSource); } }
        static public Type FileLineType { get { return typeof(FileLineErrorSource); } }
        static public Type PayerRequisitesType { get { return typeof(PayerRequisitesErrorSource); } }
        static public Type FormRequisitesType { get { return typeof(FormRequisitesErrorSource); } }
        static public Type FormActivitiesType { get { return typeof(FormActivitiesErrorSource); } }
        static public Type TaxPayerType { get { return typeof(TaxPayerErrorSource); } }
        static public Type FileElementType { get { return typeof (FileElementErrorSource); } }
        static public Type UnknownErrorSourceType { get {return typeof (UnknownErrorSource);} }

        /// <summary>
        /// Builds a new array of the ten concrete types named above on every call.
        /// </summary>
        static public Type[] AllTypes
        {
            get { return new[] { StringType, EditorType, InnerDataType, FileLineType, PayerRequisitesType, FormActivitiesType, FormRequisitesType, TaxPayerType, FileElementType, UnknownErrorSourceType, }; }
        }

        public abstract void Visit(IVisitor visitor);

        /// <summary>
        /// Appends a source child whose type attribute holds the runtime type's full name, which
        /// Deserialize resolves later; the subclass then writes its data inside that child.
        /// </summary>
        public void Serialize(XmlElement parentElement)
        {
            var errorSourceElement = CreateChildElement(parentElement, rootElementName);
            errorSourceElement.SetAttribute(typeAttributeName, GetType().FullName);
            SerializeInternalData(errorSourceElement);
        }

        protected abstract void SerializeInternalData(XmlElement parentElement);

        /// <summary>
        /// Returns null unless the element is named source. The chosen type is instantiated with
        /// the element as its only constructor argument, so every concrete ErrorSource that is
        /// stored needs a public constructor taking an XmlElement.
        /// </summary>
        public static ErrorSource Deserialize(XmlElement errorSourceElement)
        {
            if (errorSourceElement.Name != rootElementName)
                return null;
			return (ErrorSource)Activator.CreateInstance(GetErrorSourceType(errorSourceElement), new object[] { errorSourceElement });
        }

        /// <summary>
        /// An XmlDocument's own OwnerDocument is null, so when the parent is the document itself it
        /// is used to create the element.
        /// </summary>
        protected static XmlElement CreateChildElement(XmlNode parent, string name)
        {
            var owner = parent.OwnerDocument;
            var document = parent as XmlDocument;
            if(document!=null)
                owner = document;
            var child = owner.CreateElement(name);
            parent.AppendChild(child);
            return child;
        }

        /// <summary>
        /// The stored name is not assembly-qualified, so Type.GetType searches only the calling
        /// assembly and the core library. A missing type, an abstract type or a type outside the
        /// ErrorSource hierarchy all map to UnknownErrorSourceType.
        /// </summary>
        private static Type GetErrorSourceType(XmlElement errorSourceElement)
        {
            try
            {
                var type = Type.GetType(errorSourceElement.GetAttribute(typeAttributeName));
                if (type == null || type.IsAbstract || !typeof(ErrorSource).IsAssignableFrom(type))
                    return UnknownErrorSourceType;
                return type;
            }
            catch (TypeLoadException)
            {
                //сущность источника ошибки была изменена или удалена
                return UnknownErrorSourceType;
            }
        }

        /// <summary>
        /// Has overloads for seven source classes. EditorErrorSource, FileElementErrorSource and
        /// FormPathErrorSource do not override Visit, so they arrive through the StringErrorSource
        /// overload.
        /// </summary>
        public interface IVisitor
        {
            void VisitErrorSource(StringErrorSource stringErrorSource);
            void VisitErrorSource(InnerDataErrorSource innerDataErrorSource);
            void VisitErrorSource(FileLineErrorSource fileLineErrorSource);
            void VisitErrorSource(PayerRequisitesErrorSource payerRequisitesErrorSource);
            void VisitErrorSource(FormRequisitesErrorSource formRequisitesErrorSource);
            void VisitErrorSource(FormActivitiesErrorSource formActivitiesErrorSource);
            void VisitErrorSource(TaxPayerErrorSource taxPayerErrorSource);
        }
    }

    /// <summary>
    /// Its XmlElement constructor takes the whole source element's inner text as the description.
    /// Visit is inherited, so visitors see it as a StringErrorSource.
    /// </summary>
    public class FileElementErrorSource : StringErrorSource
    {
        public FileElementErrorSource(string description) : base(description)
        {
        }

        public FileElementErrorSource(XmlElement errorSourceElement) : base(errorSourceElement)
        {
        }
    }

    /// <summary>
    /// Like FileElementErrorSource, it takes the element's full inner text as the description, but
    /// it overrides Visit so the visitor's FileLineErrorSource overload is chosen.
    /// </summary>
    public class FileLineErrorSource : StringErrorSource
    {
        public FileLineErrorSource(XmlElement errorSourceElement) : base(errorSourceElement)
        {}

        public FileLineErrorSource(string description) : base(description)
        {}

        public override void Visit(IVisitor visitor)
        {
            visitor.VisitErrorSource(this);
        }
    }

    public class FormActivitiesErrorSource : TreeNodeErrorSource
    {
        public FormActivitiesErrorSource(XmlElement errorSourceElement)
            : base(errorSourceElement)
        { }

        public FormActivitiesErrorSource(DataTreeNode dataTreeNode) : base(dataTreeNode)
        {}

        public override void Visit(IVisitor visitor)
        {
            visitor.VisitErrorSource(this);
        }
    }

	/// <summary>
	/// A string source that also stores FromPath and FromPathName, written as sibling children
	/// after Description.
	/// </summary>
	public class FormPathErrorSource : StringErrorSource
	{
		public string FromPath { get; private set; }
		public string FromPathName { get; private set; }

		/// <summary>
		/// After the description is read from the Description child, the loop scans direct child
		/// elements and picks FromPath and FromPathName by name. It ignores everything else, so a
		/// property whose element is missing stays null.
		/// </summary>
		public FormPathErrorSource(XmlElement errorSourceElement)
			: base(errorSourceElement.SelectSingleNode("Description") as XmlElement)
		{
			foreach (XmlNode node in errorSourceElement.ChildNodes)
			{
				var element = (node as XmlElement);
				if (element == null)
					continue;
				switch (element.Name)
				{
					case "FromPath":
						FromPath = element.InnerText;
						break;
					case "FromPathName":
						FromPathName = element.InnerText;
						break;
				}
			}
		}

		public FormPathErrorSource(string description, string formPath, string formPathName)
			: base(description)
		{
			FromPath = formPath;
			FromPathName = formPathName;
		}

		protected override void SerializeInternalData(XmlElement parentElement)
		{
			var document = parentElement.OwnerDocument;
			var descriptionElem = document.CreateElement("Description");
			var formPathElem = document.CreateElement("FromPath");
			var formPathNameElem = document.CreateElement("FromPathName");
			descriptionElem.InnerText = Description;
			formPathElem.InnerText = FromPath;
			formPathNameElem.InnerText = FromPathName;
			parentElement.AppendChild(descriptionElem);
			parentElement.AppendChild(formPathElem);
			parentElement.AppendChild(formPathNameElem);
		}
	}

    public class FormRequisitesErrorSource : TreeNodeErrorSource
    {
        public FormRequisitesErrorSource(XmlElement errorSourceElement)
            : base(errorSourceElement)
        {}

        public FormRequisitesErrorSource(DataTreeNode dataTreeNode)
            : base(dataTreeNode)
        {}

        public override void Visit(IVisitor visitor)
        {
            visitor.VisitErrorSource(this);
        }
    }

    /// <summary>
    /// Carries no data: the XML constructor ignores its element, and nothing is written inside the
    /// source element.
    /// </summary>
    public class InnerDataErrorSource : ErrorSource
    {
        public override void Visit(IVisitor visitor)
        {
            visitor.VisitErrorSource(this);
        }

        public InnerDataErrorSource(XmlElement errorSourceElement)
        {
        }

        public InnerDataErrorSource()
        { }

        protected override void SerializeInternalData(XmlElement parentElement)
        {}
    }

    public class PayerRequisitesErrorSource : TreeNodeErrorSource
    {
        public PayerRequisitesErrorSource(XmlElement errorSourceElement)
            : base(errorSourceElement)
        {}

        public PayerRequisitesErrorSource(DataTreeNode dataTreeNode) : base(dataTreeNode)
        {}

        public override void Visit(IVisitor visitor)
        {
            visitor.VisitErrorSource(this);
        }
    }

    /// <summary>
    /// Base for sources that hold only a description. Its SerializeInternalData stores the
    /// description as the text of the source element itself, which is why the XmlElement
    /// constructor reads InnerText of the element it is given.
    /// </summary>
    public class StringErrorSource : ErrorSource
    {
        public string Description { get; set; }

        public override void Visit(IVisitor visitor)
        {
            visitor.VisitErrorSource(this);
        }

        public StringErrorSource(XmlAttribute errorSourceAttribute)
            : this(errorSourceAttribute.Return(a => a.Value))
        {}

        public StringErrorSource(XmlElement errorSourceElement)
            : this(errorSourceElement.Return(e => e.InnerText))
        { }

        public StringErrorSource(string description)
        {
            Description = description;
        }

        public StringErrorSource()
        {}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
				return false;
            if (ReferenceEquals(this, obj))
                return true;
            var stringErrorSource = obj as StringErrorSource;
            return stringErrorSource != null && Equals(stringErrorSource);

		}

		/// <summary>
		/// Compares only Description, so from this side any two instances derived from
		/// StringErrorSource with the same text are equal.
		/// </summary>
		public bool Equals(StringErrorSource other)
		{
            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return Equals(other.Description, Description);
		}

		public override int GetHashCode()
		{
			return Description != null ? Description.GetHashCode() : 0;
		}

		/// <summary>
		/// The static object.Equals handles nulls and then calls the left operand's virtual Equals.
		/// </summary>
		public static bool operator ==(StringErrorSource left, StringErrorSource right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(StringErrorSource left, StringErrorSource right)
		{
			return !Equals(left, right);
		}

        protected override void SerializeInternalData(XmlElement parentElement)
        {
            parentElement.InnerText = Description;
        }
    }

	[Serializable]
    public class TaxPayerErrorSource : TreeNodeErrorSource
    {
        /// <summary>
        /// Set only by the DataTreeNode constructor, to the XPath of the node itself or of its
        /// nearest ancestor named Данные_о_налогоплательщике. An instance rebuilt from XML leaves
        /// it null.
        /// </summary>
        public string TaxPayerTreeNodeXPath { get; private set; }

        public TaxPayerErrorSource(XmlElement errorSourceElement)
            : base(errorSourceElement)
        {}

        public TaxPayerErrorSource(DataTreeNode dataTreeNode) : base(dataTreeNode)
        {
            TaxPayerTreeNodeXPath = dataTreeNode.GetSingleNode("ancestor-or-self::Данные_о_налогоплательщике").XPath;
        }

        public override void Visit(IVisitor visitor)
        {
            visitor.VisitErrorSource(this);
        }
    }
}
