/*
 * Abstract base for value types defined by schema type nodes: the constructor reads shared
 * settings from node attributes, and CreateDataType instantiates the class named by the node's
 * progid. Normalize and Check settle the empty-string case here and pass every other value to the
 * EmptylessNormalize and EmptylessAllowValue hooks that subclasses override. Equals lets TypesBase
 * accept a repeated type name only when both definitions match.
 */
using System;
using System.Reflection;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
	public abstract class DataType
	{
		private readonly string name; // Уникальное имя типа данных
		private readonly bool trimWhenNormalize; // Следует ли обрезать пробелы с обоих концов строки при нормализации значения

		public abstract string Object2String(object value);
		public abstract object String2Object(string value);

		/// <summary>
		/// The trim attribute overrides the subclass default only when it is present, and any value
		/// other than "true" turns trimming off. Only the exact text "true" in can_be_empty allows
		/// empty values.
		/// </summary>
		public DataType(SchemaTreeNode schemaTreeNode, bool trimWhenNormalize)
		{
			this.trimWhenNormalize = trimWhenNormalize;
			string trimAttribute = schemaTreeNode.GetAttribute("trim");
			if (trimAttribute != "")
				this.trimWhenNormalize = ("true" == trimAttribute);
			name = schemaTreeNode.GetAttribute("name"); // Получение уникального имени типа данных
			if (name == "")
				throw new Exception("У узла type обязательно наличие непустого атрибута name. " + schemaTreeNode.xml);
			CanBeEmpty = schemaTreeNode.GetAttribute("can_be_empty") == "true"; // Получение признака возможности пустого значения
			ErrorLevel = ErrorLevel.Error; // Получение стандартного уровня ошибки проверки поля данного типа
			string errorLevelString = schemaTreeNode.GetAttribute("error_level");
			if (errorLevelString != "")
				ErrorLevel = ErrorLevel.Parse(errorLevelString);
			Quote = schemaTreeNode.GetAttribute("quote"); // Получение характера кавычек
		}

		protected DataType()
		{
		}

		public virtual string DefaultValue
		{
			get { return ""; }
		}

		public virtual string Name
		{
			get { return name; }
		}

		public bool CanBeEmpty { get; }
		public ErrorLevel ErrorLevel { get; }
		public string Quote { get; }


		/// <summary>
		/// The progid must be a type name that Type.GetType can resolve. That type needs a public
		/// constructor taking (SchemaTreeNode, TypesBase), or Activator.CreateInstance throws.
		/// </summary>
		public static DataType CreateDataType(SchemaTreeNode schemaTreeNode, TypesBase typesBase)
		{
			string progId = schemaTreeNode.GetAttribute("progid");
			Type type = Type.GetType(progId);
			if (type == null)
				throw new Exception("Не существует типа с ProgId = '" + progId + "'");
			return (DataType)Activator.CreateInstance(type, new object[] { schemaTreeNode, typesBase });
		}


		/// <summary>
		/// Trims first when configured. A value that trims to empty comes back as "" if empty is
		/// allowed; otherwise the untrimmed input is returned, so "  " stays "  ".
		/// </summary>
		public string Normalize(string value)
		{
			string internalValue = trimWhenNormalize ? value.Trim() : value;
			return internalValue == "" ? (CanBeEmpty ? "" : value) : EmptylessNormalize(internalValue);
		}


		/// <summary>
		/// Unlike Normalize, this does not trim, so "  " reaches EmptylessAllowValue as a non-empty
		/// value.
		/// </summary>
		public virtual CheckResult Check(string value)
		{
			string internalValue = value;
			return internalValue == "" ? (CanBeEmpty ? new CheckResult() : new CheckResult("Значение не может быть пустым.", value, ErrorLevel)) : EmptylessAllowValue(internalValue);
		}

		/// <summary>
		/// Two types are equal only if they share a runtime class, CanBeEmpty and ErrorLevel. They
		/// must also match on the non-public instance fields that reflection returns for that
		/// class, such as a subclass's length or table settings.
		/// </summary>
		public override bool Equals(object o)
		{
			if (o == null) return false;
			if (GetType() != o.GetType()) return false;
			DataType _o = (DataType)o;
			if (CanBeEmpty != _o.CanBeEmpty) return false;
			if (ErrorLevel != _o.ErrorLevel) return false;
			foreach (FieldInfo fi in GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
				if (!fi.GetValue(this).Equals(fi.GetValue(_o))) return false;
			return true;
		}


		protected internal virtual decimal Distance(object obj)
		{
			return 0;
		}

		protected bool AllowEmptyValue(string value)
		{
			return (value == "" && CanBeEmpty);
		}


		protected virtual string EmptylessNormalize(string value)
		{
			return value;
		}

		protected virtual CheckResult EmptylessAllowValue(string value)
		{
			return new CheckResult();
		}
	}
}
